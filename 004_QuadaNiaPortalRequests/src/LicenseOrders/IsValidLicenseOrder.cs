namespace QuadaNia.Portal.Requests.LicenseOrders
{
    /// <summary>
    /// Checks whether a valid license order exists for this subscription and organization pair.
    /// </summary>
    public class IsValidLicenseOrder : IQuery<RequestResult<bool>>
    {
        /// <summary>
        /// Subscription Id
        /// </summary>
        public Guid SubscriptionId { get; set; }

        /// <summary>
        /// Organization Id
        /// </summary>
        public Guid OrganizationId { get; set; }
    }
}
