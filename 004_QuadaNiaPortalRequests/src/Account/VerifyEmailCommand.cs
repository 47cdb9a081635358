/*
 * A command carrying an email verification token; its validator rejects an empty token, which is
 * the default, so an unset token fails.
 */
using FluentValidation;
using MediatR;
namespace QuadaNia.Portal.Requests.Account
{
    public class VerifyEmailCommand : ICommand<RequestResult<bool>>
    {
        public string VerificationToken { get; set; } = string.Empty;
    }
    public sealed class VerifyEmailCommmandValidator : AbstractValidator<VerifyEmailCommand>
    {
        public VerifyEmailCommmandValidator()
        {
            RuleFor(x => x.VerificationToken).NotEmpty().WithMessage("Invalid verification token");
        }
    }
}
