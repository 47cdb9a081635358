/*
 * Contract to fetch the current license object and check whether it is valid.
 */
namespace QuadaNia.Instant.Privilege.Access.Common
{
    public interface ILicenseHandler
    {
        QuadaNia.Crypto.QuadaNiaLicense GetLicense();
        bool Validate();
    }
}
