/*
 * A forgot-password request with an email, a confirmation copy and an origin, plus a validator for
 * the email format and matching addresses.
 */
using FluentValidation;
using MediatR;
namespace QuadaNia.Portal.Requests.Account
{
    public class ForgotPasswordCommand : ICommand<RequestResult<bool>>
    {
        public string Email { get; set; } = string.Empty;
        public string ConfirmEmail { get; set; } = string.Empty;
        public string Origin { get; set; } = string.Empty;

    }
    public sealed class ForgotPasswordCommandValidator : AbstractValidator<ForgotPasswordCommand>
    {
        public ForgotPasswordCommandValidator()
        {
            // In FluentValidation, WithMessage applies only to the rule just before it, so an
            // empty Email keeps NotEmpty's default message.
            RuleFor(x => x.Email).NotEmpty().EmailAddress().WithMessage("Must be a valid email address");
            When(x => !string.IsNullOrEmpty(x.ConfirmEmail), () =>
                RuleFor(x => x.Email).Equal(x => x.ConfirmEmail).WithMessage("Emails must match"));
            When(x => !string.IsNullOrEmpty(x.Email), () =>
                RuleFor(x => x.ConfirmEmail).Equal(x => x.Email).WithMessage("Emails must match"));
        }
    }
}
