/*
 * Looks up an organization invitation by its Code, answered with an OrganizationInvitationDto.
 */
using MediatR;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Organizations;

public class GetOrganizationInvitationQuery : IQuery<RequestResult<OrganizationInvitationDto>>
{
    public string Code { get; set; }
}
