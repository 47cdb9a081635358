/*
 * Command that edits a user, carries an authenticator code through MfaCommand and returns a
 * MayFail result. Names and email carry DataAnnotations attributes. The FluentValidation validator
 * checks only the authenticator code and the names, so email format and length are enforced only
 * where the attributes are evaluated. The two reset flags are plain booleans with no rules.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FluentValidation;
using QuadaNia.Portal.Shared;

namespace QuadaNia.Portal.Requests.Users;

public class EditUserCommand : MfaCommand, ICommand<RequestResult<MayFail>>
{
    /// <summary>
    /// Required on a non-nullable int always passes because an int is never null, so an Id of 0 is
    /// accepted.
    /// </summary>
    [Required]
    public int Id { get; set; }

    [Required(ErrorMessage = "First name cannot be empty")]
    [StringLength(64, ErrorMessage = "First name must be at most {1} characters long")]
    [RegularExpression("^[a-zA-ZåäöÅÄÖ'\\-.][^0-9_!¡?÷?¿/\\\\+=@#$%^&*(){}|~<>;:\\\\]{1,}$", ErrorMessage = "First name can only contain letters, hyphens, or apostrophes and must be at least 2 characters long.")]
    public string FirstName { get; set; }

    [Required(ErrorMessage = "Last name cannot be empty")]
    [StringLength(64, ErrorMessage = "Last name must be at most {1} characters long")]
    [RegularExpression("^[a-zA-ZåäöÅÄÖ'\\-.][^0-9_!¡?÷?¿/\\\\+=@#$%^&*(){}|~<>;:\\\\]{1,}$", ErrorMessage = "Last name can only contain letters, hyphens, or apostrophes and must be at least 2 characters long.")]
    public string LastName { get; set; }


    [Required(ErrorMessage = "Email cannot be empty")]
    [StringLength(128, ErrorMessage = "Email must be at most {1} characters long")]
    [EmailAddress(ErrorMessage = "Must be a valid email address")]
    public string Email { get; set; } = string.Empty;

    public Uri SiteUrl { get; set; }

    public bool ResetPassword { get; set; }
    public bool ResetAuthenticator { get; set; }
}

public sealed class EditUserCommandValidator : MfaValidator<EditUserCommand>
{
    public EditUserCommandValidator()
    {
       
        // These rules repeat the name attributes so FluentValidation reports the same errors. The
        // authenticator code rules were already added by the MfaValidator constructor, which runs
        // before this body.
        RuleFor(x => x.FirstName).NotEmpty().WithMessage("First name cannot be empty");
        RuleFor(x => x.FirstName).MaximumLength(64).WithMessage("First name must be at most 64 characters long");
        RuleFor(x => x.FirstName).Matches("^[a-zA-ZåäöÅÄÖ'\\-.][^0-9_!¡?÷?¿/\\\\+=@#$%^&*(){}|~<>;:\\\\]{1,}$").WithMessage("First name can only contain letters, hyphens, or apostrophes and must be at least 2 characters long.");

        RuleFor(x => x.LastName).NotEmpty().WithMessage("Last name cannot be empty");
        RuleFor(x => x.LastName).MaximumLength(64).WithMessage("Last name must be at most 64 characters long");
        RuleFor(x => x.LastName).Matches("^[a-zA-ZåäöÅÄÖ'\\-.][^0-9_!¡?÷?¿/\\\\+=@#$%^&*(){}|~<>;:\\\\]{1,}$").WithMessage("Last name can only contain letters, hyphens, or apostrophes and must be at least 2 characters long.");

    }
}
