/*
 * Command that adds a user and carries an authenticator code through MfaCommand. Its validator
 * adds name and email rules to the code rules inherited from MfaValidator. Names must be 2 to 64
 * characters and start with a listed letter, apostrophe, hyphen or dot. Email must be well formed
 * and must match ConfirmEmail when both are given.
 */
using System;
using FluentValidation;
using QuadaNia.Portal.Shared;

namespace QuadaNia.Portal.Requests.Users;

public class AddUserCommand : MfaCommand, ICommand<RequestResult<MayFail>>
{
    public string Email { get; set; } = string.Empty;
    public string ConfirmEmail { get; set; } = string.Empty;
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public Uri SiteUrl { get; set; }
}

public sealed class AddUserCommandValidator : MfaValidator<AddUserCommand>
{
    public AddUserCommandValidator()
    {
        RuleFor(x => x.FirstName).NotEmpty().WithMessage("First name cannot be empty");
        RuleFor(x => x.FirstName).MaximumLength(64)
            .WithMessage("First name must be at most 64 characters long");
        // First character must be a listed letter, apostrophe, hyphen or dot, then at least one
        // more character outside the excluded set, so the total is at least two characters.
        RuleFor(x => x.FirstName).Matches("^[a-zA-ZåäöÅÄÖ'\\-.][^0-9_!¡?÷?¿/\\\\+=@#$%^&*(){}|~<>;:\\\\]{1,}$")
            .WithMessage("First name can only contain letters, hyphens, or apostrophes and must be at least 2 characters long.");

        RuleFor(x => x.LastName).NotEmpty().WithMessage("Last name cannot be empty");
        RuleFor(x => x.LastName).MaximumLength(64)
            .WithMessage("Last name must be at most 64 characters long");
        // Uses the same pattern as the first name. Characters after the first may be spaces or any
        // letter outside the excluded set, so "Anne Marie" passes, while "A" fails for being too
        // short.
        RuleFor(x => x.LastName).Matches("^[a-zA-ZåäöÅÄÖ'\\-.][^0-9_!¡?÷?¿/\\\\+=@#$%^&*(){}|~<>;:\\\\]{1,}$")
            .WithMessage("Last name can only contain letters, hyphens, or apostrophes and must be at least 2 characters long.");

        // WithMessage binds only to EmailAddress, so an empty Email fails with the library's
        // default NotEmpty message.
        RuleFor(x => x.Email)
            .NotEmpty()
            .EmailAddress().WithMessage("Must be a valid email address");

        // Each direction of the match runs only when the other field is non-empty, so leaving
        // ConfirmEmail blank skips the check. A mismatch is reported twice, once under each
        // property.
        RuleFor(x => x.Email)
            .Equal(x => x.ConfirmEmail)
            .WithMessage("Emails must match")
            .When(x => !string.IsNullOrEmpty(x.ConfirmEmail));

        RuleFor(x => x.ConfirmEmail)
            .Equal(x => x.Email)
            .WithMessage("Emails must match")
            .When(x => !string.IsNullOrEmpty(x.Email));
    }
}
