/*
 * Base command carrying the current user and an authenticator code, with a FluentValidation base
 * that makes every derived validator require that code.
 */
using FluentValidation;

namespace QuadaNia.Portal.Requests;

public abstract class MfaCommand
{
    public string CurrentUser { get; set; }
    public string TwoFactorCode { get; set; } = "";
}

public abstract class MfaValidator<T> : AbstractValidator<T> where T : MfaCommand
{
    public MfaValidator()
    {
        RuleFor(x => x.TwoFactorCode).NotEmpty().WithMessage("Authenticator code cannot be empty");
        // \z matches only at the true end of the string, so "123456\n" fails here although a $
        // anchor would accept it.
        RuleFor(x => x.TwoFactorCode).Matches("^[0-9]{6}\\z").WithMessage("Authenticator code can only contain numbers and must be 6 characters long.");
    }
}
