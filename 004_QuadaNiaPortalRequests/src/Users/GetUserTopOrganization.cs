/*
 * Query by integer account id that returns a single OrganizationDto.
 */
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Users;

public class GetUserTopOrganization : IQuery<RequestResult<OrganizationDto>>
{
    public int AccountId { get; set; }
}
