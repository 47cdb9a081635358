/*
 * Returns the license key made by creating a license order, or a failure reason.
 */
namespace QuadaNia.Portal.Shared.Dtos.LicenseOrder
{
    public class CreateLicenseOrderResponseDto : MayFail
    {
        public string LicenseKey { get; set; } = string.Empty;
    }
}
