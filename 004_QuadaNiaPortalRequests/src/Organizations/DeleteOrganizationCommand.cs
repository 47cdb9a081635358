/*
 * Requests deletion of an organization, carrying only what MfaCommand supplies; answers with
 * MayFail.
 */
using MediatR;
using QuadaNia.Portal.Shared;

namespace QuadaNia.Portal.Requests.Organizations;

public class DeleteOrganizationCommand : MfaCommand, ICommand<RequestResult<MayFail>>
{
}
