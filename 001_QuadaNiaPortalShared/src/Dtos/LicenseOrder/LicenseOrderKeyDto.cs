/*
 * Carries a single license key string, or a failure reason.
 */
namespace QuadaNia.Portal.Shared.Dtos.LicenseOrder
{
    public class LicenseOrderKeyDto : MayFail
    {
        public string Key { get; set; }
    }
}
