/*
 * Sign-up command checked with DataAnnotations that yields an AccountDto. InvitationCode decides
 * the organization path. When the code is blank, ShouldCreateOrganization is true and
 * RequiredIfNoInvitationCodeAttribute requires an organization number and a company name. When a
 * code is present, the same attribute requires the invoice, address, label and reference fields to
 * be empty. The attribute reads InvitationCode through the validation context, so these rules only
 * work when the attribute sits on this command.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Users;

public class CreateAccountWithOrgCommand : ICommand<RequestResult<AccountDto>>
{
    [Required(ErrorMessage = "First name cannot be empty")]
    [StringLength(64, ErrorMessage = "First name must be at most {1} characters long")]
    [RegularExpression("^[a-zA-ZåäöÅÄÖ'\\-.][^0-9_!¡?÷?¿/\\\\+=@#$%^&*(){}|~<>;:\\\\]{1,}$", ErrorMessage = "First name can only contain letters, hyphens, or apostrophes and must be at least 2 characters long.")]
    public string FirstName { get; set; }

    [Required(ErrorMessage = "Last name cannot be empty")]
    [StringLength(64, ErrorMessage = "Last name must be at most {1} characters long")]
    [RegularExpression("^[a-zA-ZåäöÅÄÖ'\\-.][^0-9_!¡?÷?¿/\\\\+=@#$%^&*(){}|~<>;:\\\\]{1,}$", ErrorMessage = "Last name can only contain letters, hyphens, or apostrophes and must be at least 2 characters long.")]
    public string LastName { get; set; }

    /// <summary>
    /// A Range from true to true accepts only true, so an unchecked box fails with the agreement
    /// message. NotMapped keeps the property out of Entity Framework mapping.
    /// </summary>
    [NotMapped] 
    [Display(Name = "Accept Terms")]
    [Range(typeof(bool), "true", "true", ErrorMessage = "Please read and accept the license agreement to proceed.")]
    public bool AcceptTerms { get; set; }
    /// <summary>
    /// A whitespace-only code counts as missing, which is the same test the conditional attribute
    /// uses.
    /// </summary>
    public bool ShouldCreateOrganization => string.IsNullOrWhiteSpace(InvitationCode);
    [Required(ErrorMessage = "Email cannot be empty")]
    [StringLength(128, ErrorMessage = "Email must be at most {1} characters long")]
    [EmailAddress(ErrorMessage = "Must be a valid email address")]
    public string Email { get; set; } = string.Empty;
    /// <summary>
    /// Compare checks equality only, so two empty values match here, and the Required rule on Email
    /// reports the empty case.
    /// </summary>
    [Compare(nameof(Email), ErrorMessage = "Emails must match")]
    public string ConfirmEmail { get; set; } = string.Empty;

    [Required(ErrorMessage = "Password cannot be empty")]
    [MinLength(6, ErrorMessage = "Password must be at least {1} characters")]
    public string Password { get; set; }

    [Compare(nameof(Password), ErrorMessage = "Passwords must match")]
    public string ConfirmPassword { get; set; }
    public string Origin { get; set; }

    /// <summary>
    /// Only the length is limited here, and any non-blank code moves validation onto the invitation
    /// path.
    /// </summary>
    [StringLength(128, ErrorMessage = "Invitation code must be at most 128 characters long")]
    public string InvitationCode { get; set; }
    public string VerificationToken { get; set; }

    /// <summary>
    /// Passing true makes the field required only when no invitation code is given. With a code, a
    /// blank value is allowed.
    /// </summary>
    [RequiredIfNoInvitationCode(true, ErrorMessage = "Organization number is required.")]
    [StringLength(64, ErrorMessage = "Organization number must be at most {1} characters long")]
    public string OrganizationNumber { get; set; }

    [RequiredIfNoInvitationCode(true, ErrorMessage = "Company name is required.")]
    [StringLength(64, ErrorMessage = "Company name must be at most {1} characters long")]
    public string CompanyName { get; set; }

    /// <summary>
    /// Passing false makes the field forbidden once an invitation code is given. For example, an
    /// InvoiceAddress of "Main St 1" passes without a code and fails with one, and a blank value
    /// always passes.
    /// </summary>
    [RequiredIfNoInvitationCode(false, ErrorMessage = "Invoice address must be empty.")]
    [StringLength(128, ErrorMessage = "Invoice address must be at most {1} characters long")]
    public string InvoiceAddress { get; set; }

    [RequiredIfNoInvitationCode(false, ErrorMessage = "Postal number must be empty.")]
    [StringLength(32, ErrorMessage = "Postal number must be at most {1} characters long")]
    public string PostalNumber { get; set; }

    [RequiredIfNoInvitationCode(false, ErrorMessage = "City must be empty.")]
    [StringLength(64, ErrorMessage = "City must be at most {1} characters long")]
    public string City { get; set; }

    [RequiredIfNoInvitationCode(false, ErrorMessage = "Country must be empty.")]
    [StringLength(32, ErrorMessage = "Country must be at most {1} characters long")]
    public string Country { get; set; }

    [RequiredIfNoInvitationCode(false, ErrorMessage = "Invoice email must be empty.")]
    [StringLength(64, ErrorMessage = "Invoice email must be at most {1} characters long")]
    public string InvoiceEmail { get; set; }

    [RequiredIfNoInvitationCode(false, ErrorMessage = "Label must be empty.")]
    [StringLength(32, ErrorMessage = "Label must be at most {1} characters long")]
    public string Label { get; set; }

    [RequiredIfNoInvitationCode(false, ErrorMessage = "Reference must be empty.")]
    [StringLength(64, ErrorMessage = "Reference must be at most {1} characters long")]
    public string Reference { get; set; }

}

/// <summary>
/// Conditional check bound to CreateAccountWithOrgCommand. isRequired chooses between requiring a
/// value when there is no code and forbidding one when there is a code.
/// </summary>
public class RequiredIfNoInvitationCodeAttribute : ValidationAttribute
{
    private readonly bool _isRequired;

    public RequiredIfNoInvitationCodeAttribute(bool isRequired)
    {
        _isRequired = isRequired;
    }

    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        // The explicit cast throws InvalidCastException if the attribute is placed on a property
        // of any other type.
        var instance = (CreateAccountWithOrgCommand)validationContext.ObjectInstance;
        var invitationCode = instance.InvitationCode;

        if (_isRequired)
        {
            // The "as string" cast makes null and any non-string value count as empty, and
            // whitespace counts as empty too.
            if (string.IsNullOrWhiteSpace(invitationCode) && string.IsNullOrWhiteSpace(value as string))
            {
                // Passing the member name attaches the error to this property rather than to the
                // object as a whole.
                return new ValidationResult(ErrorMessage, new[] { validationContext.MemberName });
            }
        }
        else
        {
            if (!string.IsNullOrWhiteSpace(invitationCode) && !string.IsNullOrWhiteSpace(value as string))
            {
                return new ValidationResult(ErrorMessage, new[] { validationContext.MemberName });
            }
        }

        // ValidationResult.Success is null, which the validation framework reads as valid.
        return ValidationResult.Success;
    }
}
