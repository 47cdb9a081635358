/*
 * Reads the stored license through Util.GetLicense and decodes or checks it against the PublicKey
 * configuration value through CryptoUtils. Both methods read the license and the key afresh on
 * every call, so nothing is cached.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;
using QuadaNia.Crypto;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public class LicenseHandler : ILicenseHandler
    {
        private readonly IConfiguration _configuration;

        public LicenseHandler(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public QuadaNiaLicense GetLicense()
        {
            return CryptoUtils.GetLicense(Util.GetLicense(), _configuration.GetValue<string>("PublicKey"));
        }
        public bool Validate()
        {
            return CryptoUtils.Validate(Util.GetLicense(), _configuration.GetValue<string>("PublicKey"));
        }
    }
}
