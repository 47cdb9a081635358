/*
 * Returns an invitation link, or a failure reason.
 */
namespace QuadaNia.Portal.Shared.Dtos
{
    public class OrganizationInvitationLinkDto : MayFail
    {
        public string Link { get; set; }
    }
}
