using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace QuadaNia.Crypto
{
    /// <summary>
    /// Checks licence keys of the form "renewal date;organization id;subscription id;endpoint;signature",
    /// where the signature is base64 RSA PKCS#1 v1.5 SHA-256 over the UTF-8 text before the last ';'
    /// and the public key is a base64 SubjectPublicKeyInfo.
    /// </summary>
    public static class CryptoUtils
    {
        private const int FieldCount = 5;

        /// <summary>
        /// Returns the licence only when its signature verifies with publicKey; a missing key, bad
        /// base64, a wrong field count or a bad signature gives null.
        /// </summary>
        public static QuadaNiaLicense? GetLicense(string? license, string? publicKey)
        {
            if (string.IsNullOrEmpty(license) || string.IsNullOrEmpty(publicKey))
            {
                return null;
            }

            var fields = license.Split(';');
            if (fields.Length != FieldCount)
            {
                return null;
            }

            try
            {
                var signedText = Encoding.UTF8.GetBytes(license.Substring(0, license.LastIndexOf(';')));
                using (var rsa = RSA.Create())
                {
                    rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
                    if (!rsa.VerifyData(signedText, Convert.FromBase64String(fields[4]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                    {
                        return null;
                    }
                }

                return new QuadaNiaLicense
                {
                    RenewalDate = DateTime.ParseExact(fields[0], "yyyy-MM-dd", CultureInfo.InvariantCulture),
                    OrganizationId = Guid.Parse(fields[1]),
                    SubscriptionId = Guid.Parse(fields[2]),
                    Endpoint = fields[3]
                };
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// True only for a verified licence whose renewal date is today or later (UTC).
        /// </summary>
        public static bool Validate(string? license, string? publicKey)
        {
            var licenseInfo = GetLicense(license, publicKey);
            return licenseInfo != null && licenseInfo.RenewalDate >= DateTime.UtcNow.Date;
        }
    }
}
