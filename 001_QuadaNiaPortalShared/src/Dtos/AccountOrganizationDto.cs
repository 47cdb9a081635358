/*
 * Links one account to one organization and carries the organization's name and company name; both
 * ids carry [Key], so together they form a composite key.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace QuadaNia.Portal.Shared.Dtos
{
    public class AccountOrganizationDto
    {
        [Key]
        public int ApplicationUserId { get; set; }

        [Key]
        public Guid OrganizationId { get; set; }

        public string Name { get; set; }

        public string CompanyName { get; set; } 
    }
}
