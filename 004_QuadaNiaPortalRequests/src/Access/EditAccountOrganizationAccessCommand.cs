/*
 * A command to change an account's organization role, using the MFA command base; its validator
 * relies entirely on inherited MFA rules.
 */
using FluentValidation;
using MediatR;

using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;
namespace QuadaNia.Portal.Requests.Access
{
    public class EditAccountOrganizationAccessCommand : MfaCommand, ICommand<RequestResult<AccountRoleDto>>
    {
        public int AccountId { get; set; }
        public OrganizationRole Role { get; set; }
    }
    public sealed class EditAccountOrganizationAccessCommandValidator : MfaValidator<EditAccountOrganizationAccessCommand>
    {
    }
}
