/*
 * Reports an account's role in one organization, or a failure reason through MayFail.
 */
using System;

namespace QuadaNia.Portal.Shared.Dtos
{
    public class AccountRoleDto : MayFail
    {
        public Guid AccountId { get; set; }

        public Guid OrganizationId { get; set; }

        public string OrganizationName { get; set; }

        /// <summary>
        /// An unset Role holds 0, which matches no OrganizationRole member.
        /// </summary>
        public OrganizationRole Role { get; set; }
    }
}
