/*
 * Login request with an email, a password and an optional organization id; the validator checks
 * all three.
 */
using FluentValidation;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Authentication
{
    public class LoginCommand : ICommand<RequestResult<AuthenticationDto?>>
    {
        public string? Email { get; set; }
        public string? Password { get; set; }  
        public Guid? OrganizationId { get; set; }
    }


    public class LoginCommandValidator : AbstractValidator<LoginCommand>
    {
        public LoginCommandValidator()
        {
            // The custom message replaces only the EmailAddress error; null or empty input gets
            // the library's default NotNull and NotEmpty messages.
            RuleFor(x => x.Email)
                .NotNull()
                .NotEmpty()
                .EmailAddress()
                .WithMessage("Must be a valid email address");

            RuleFor(x => x.Password)
                .NotNull()
                .NotEmpty()
                .WithMessage("Enter a password");

            // Null passes, which leaves the organization unset; only Guid.Empty is rejected, with
            // the library's default message since none is given.
            RuleFor(x => x.OrganizationId)
                .Must(x => x == null || x != Guid.Empty);


        }
    }
}
