/*
 * Holds an organization's elevation and sync settings, matching those on OrganizationDto, plus a
 * license quantity flag and a new license string. It does not derive from MayFail, so it carries
 * no failure reason.
 */
namespace QuadaNia.Portal.Shared.Dtos
{
    public class OrganizationSettingsDto
    {
        public string TargetApplications { get; set; }

        public bool DefaultAllow { get; set; }

        public bool NotifyIsAdmin { get; set; }

        public bool PromptElevationReason { get; set; }

        public bool RestoreAfterProcessClose { get; set; }

        /// <summary>
        /// Unlike on OrganizationDto, these two timeouts are not nullable, so a missing value
        /// arrives as 0.
        /// </summary>
        public int ElevationAllowanceTime { get; set; }

        public int ElevationOneOffTimeout { get; set; }

        public bool StoreOffline { get; set; }

        public bool EnableSettingsSync { get; set; }

        public ElevationMode ElevationMode { get; set; }

        public bool IsLicenseQuantityExceeded { get; set; }

        public string NewLicense { get; set; }
    }
}
