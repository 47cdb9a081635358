/*
 * Validates an UpdateAccountCommand: FirstName, LastName and ConfirmPassword must be non-empty,
 * and Email must pass the AspNetCoreCompatible address check; AccountId goes unchecked.
 */
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using QuadaNia.Portal.Shared;
using FluentValidation;
using FluentValidation.Validators;

namespace QuadaNia.Portal.Requests.Users;

public sealed class UpdateUserCommandValidator : AbstractValidator<UpdateAccountCommand>
{
    public UpdateUserCommandValidator()
    {
        RuleFor(x => x.FirstName).NotEmpty();
        RuleFor(x => x.LastName).NotEmpty();
        RuleFor(x => x.Email).EmailAddress(EmailValidationMode.AspNetCoreCompatible);
        RuleFor(x => x.ConfirmPassword).NotEmpty();
    }
}
