/*
 * Validates a JoinOrgCommand in one of two modes chosen by InvitationCode: with a non-blank code,
 * every organization and invoice field must be empty and the code exactly 128 characters; without
 * one, OrganizationNumber and CompanyName are required. Email and AcceptTerms are checked in both
 * modes.
 */
using FluentValidation;

namespace QuadaNia.Portal.Requests.Users;

public sealed class JoinOrgCommandValidator : AbstractValidator<JoinOrgCommand>
{
    public JoinOrgCommandValidator()
    {
        // With a non-blank invitation code the number must be empty; without one it is required.
        // Two rules each: a second When in one chain would also guard the Empty check before it.
        RuleFor(x => x.OrganizationNumber).Empty().When(x => !string.IsNullOrWhiteSpace(x.InvitationCode));
        RuleFor(x => x.OrganizationNumber).NotNull().NotEmpty().When(x => string.IsNullOrWhiteSpace(x.InvitationCode));
        RuleFor(x => x.CompanyName).Empty().When(x => !string.IsNullOrWhiteSpace(x.InvitationCode));
        RuleFor(x => x.CompanyName).NotNull().NotEmpty().When(x => string.IsNullOrWhiteSpace(x.InvitationCode));

        // Scopes all seven Empty rules to the invitation mode; without a code these invoice fields
        // are not checked at all.
        When(x => !string.IsNullOrWhiteSpace(x.InvitationCode), () =>
        {
            RuleFor(x => x.InvoiceAddress).Empty();
            RuleFor(x => x.PostalNumber).Empty();
            RuleFor(x => x.City).Empty();
            RuleFor(x => x.Country).Empty();
            RuleFor(x => x.InvoiceEmail).Empty();
            RuleFor(x => x.Label).Empty();
            RuleFor(x => x.Reference).Empty();
        });

        // Length(128) means exactly 128 characters, so a 127-character code fails; a blank code
        // skips this rule.
        RuleFor(x => x.InvitationCode).Length(128).When(x => !string.IsNullOrWhiteSpace(x.InvitationCode));
        RuleFor(x => x.Email).NotEmpty().WithMessage("Email cannot be empty");
        When(x => !string.IsNullOrEmpty(x.Email), () =>
        {
            RuleFor(x => x.Email).MaximumLength(128).WithMessage("Email must be at most 128 characters long");
        });
        RuleFor(x => x.Email).EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible).WithMessage("Must be a valid email address");
        RuleFor(x => x.AcceptTerms).Equal(true).WithMessage("Terms must be accepted");
    }
}
