/*
 * Command carrying one organization id, answered with a bool.
 */
namespace QuadaNia.Portal.Requests.Organizations
{
    public class VerifyOrganizationCommand : ICommand<RequestResult<bool>>
    {
        public Guid OrganizationId { get; set; }
    }
}
