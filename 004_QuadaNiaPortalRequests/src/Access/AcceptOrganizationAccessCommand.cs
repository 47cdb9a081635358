/*
 * A command carrying an account id, an organization role and a code, whose result wraps an
 * AccountRoleDto; no MFA base or validator is attached.
 */
using FluentValidation;
using MediatR;

using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;
namespace QuadaNia.Portal.Requests.Access
{
    public class AcceptOrganizationAccessCommand : ICommand<RequestResult<AccountRoleDto>>
    {
        public int AccountId { get; set; }
        public OrganizationRole Role { get; set; }
        public string Code { get; set; }

    }
}
