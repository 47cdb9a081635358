using System;

namespace QuadaNia.Crypto
{
    /// <summary>
    /// The fields of a licence key whose signature has been verified by CryptoUtils.
    /// </summary>
    public class QuadaNiaLicense
    {
        public Guid OrganizationId { get; set; }

        public Guid SubscriptionId { get; set; }

        /// <summary>
        /// The portal's base address.
        /// </summary>
        public string Endpoint { get; set; } = string.Empty;

        /// <summary>
        /// CryptoUtils.Validate refuses the licence once this date is past.
        /// </summary>
        internal DateTime RenewalDate { get; set; }
    }
}
