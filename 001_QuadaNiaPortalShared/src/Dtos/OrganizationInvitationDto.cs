/*
 * Describes a pending invitation: who sent it, which organization it is for, and when it expires.
 */
using System;

namespace QuadaNia.Portal.Shared.Dtos
{
    public class OrganizationInvitationDto : MayFail
    {
        public string InviterName { get; set; }

        public string OrganizationName { get; set; }

        public Guid OrganizationId { get; set; }

        public DateTime Expires { get; set; }
    }
}
