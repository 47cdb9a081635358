/*
 * A password-reset request carrying a reset token, the new password with its confirmation, and an
 * origin, plus a validator for the token, password length and matching.
 */
using FluentValidation;
using MediatR;
namespace QuadaNia.Portal.Requests.Account
{
    public class ResetPasswordCommand : ICommand<RequestResult<bool>>
    {
        public string ResetToken { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string ConfirmPassword { get; set; } = string.Empty;
        public string Origin { get; set; } = string.Empty;

    }
    public sealed class ResetPasswordCommandValidator : AbstractValidator<ResetPasswordCommand>
    {
        public ResetPasswordCommandValidator()
        {
            RuleFor(x => x.ResetToken).NotEmpty().WithMessage("Invalid token");
            RuleFor(x => x.Password).NotEmpty().WithMessage("Password cannot be empty");
            // An empty password fails both this rule and NotEmpty, so the defaults produce two
            // messages; "abc12" fails with length 5.
            RuleFor(x => x.Password).MinimumLength(6).WithMessage("Password must be at least 6 characters");
            // Both conditions need both fields non-empty, so an empty ConfirmPassword skips
            // matching entirely; "abcdef" against "abcdeg" reports "Passwords must match" on both
            // fields.
            When(x => !string.IsNullOrEmpty(x.ConfirmPassword) && !string.IsNullOrEmpty(x.Password), () =>
                RuleFor(x => x.Password).Equal(x => x.ConfirmPassword).WithMessage("Passwords must match"));
            When(x => !string.IsNullOrEmpty(x.Password) && !string.IsNullOrEmpty(x.ConfirmPassword), () =>
                RuleFor(x => x.ConfirmPassword).Equal(x => x.Password).WithMessage("Passwords must match"));

        }
    }
}
