/*
 * Query taking one license order id and returning a nullable LicenseOrderKeyDto.
 */
using QuadaNia.Portal.Shared.Dtos.LicenseOrder;

namespace QuadaNia.Portal.Requests.LicenseOrders
{
    public class GetLicenseOrderKeyQuery : IQuery<RequestResult<LicenseOrderKeyDto?>>
    {
        /// <summary>
        /// License order ID
        /// </summary>
        public Guid LicenseOrderId { get; set; }
    }
}
