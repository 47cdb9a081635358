/*
 * A command to grant an account an organization role, using the MFA command base, with a validator
 * that adds an account check to the inherited MFA rules.
 */
using FluentValidation;
using MediatR;

using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;
namespace QuadaNia.Portal.Requests.Access
{
    public class CreateAccountOrganizationAccessCommand : MfaCommand, ICommand<RequestResult<AccountRoleDto>>
    {
        public int AccountId { get; set; }
        public OrganizationRole Role { get; set; }
    }
    public sealed class CreateAccountOrganizationAccessCommandValidator : MfaValidator<CreateAccountOrganizationAccessCommand>
    {
        public CreateAccountOrganizationAccessCommandValidator()
        {
            // The default unset AccountId is 0, so this rejects a command where no account was
            // chosen.
            RuleFor(x => x.AccountId).NotEqual(0).WithMessage("An Account must be selected.");
        }
    }
}
