/*
 * Carries an organization's profile, its elevation settings, its audit data, the current user's
 * role and its invoicing details. The invoicing fields are JsonIgnore, so System.Text.Json neither
 * writes nor reads them and they are only set and used within the process.
 */
using System;

using System.Text.Json.Serialization;

namespace QuadaNia.Portal.Shared.Dtos
{
    public class OrganizationDto : MayFail
    {
        public Guid Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string CompanyName { get; set; } = string.Empty;

        public string TargetApplications { get; set; }

        public bool DefaultAllow { get; set; }

        public bool NotifyIsAdmin { get; set; }

        public bool PromptElevationReason { get; set; }

        public bool RestoreAfterProcessClose { get; set; }

        /// <summary>
        /// Both timeouts are nullable here but plain ints on OrganizationSettingsDto, so copying
        /// between the two needs a value for null.
        /// </summary>
        public int? ElevationAllowanceTime { get; set; }

        public int? ElevationOneOffTimeout { get; set; }

        public bool StoreOffline { get; set; }

        public bool EnableSettingsSync { get; set; }

        public ElevationMode ElevationMode { get; set; }

        public DateTime Created { get; set; }

        public DateTime Updated { get; set; }

        /// <summary>
        /// A null here means no role is given for the current user.
        /// </summary>
        public OrganizationRole? CurrentUserRole { get; set; }

        public string ChangedByUser { get; set; }

        public int? ChangedByUserId { get; set; }

        public Guid? OrganizationDetailsId { get; set; }

        /// <summary>
        /// Every field from here through Reference is JsonIgnore; Verified below is serialized
        /// again.
        /// </summary>
        [JsonIgnore]
        public string OrganizationNumber { get; set; }

        [JsonIgnore]
        public string InvoiceAddress { get; set; }

        [JsonIgnore]
        public string PostalNumber { get; set; }

        [JsonIgnore]
        public string City { get; set; }

        [JsonIgnore]
        public string Country { get; set; }

        [JsonIgnore]
        public string InvoiceEmail { get; set; }

        [JsonIgnore]
        public string Label { get; set; }

        [JsonIgnore]
        public string Reference { get; set; }

        public bool Verified { get; set; }
    }
}
