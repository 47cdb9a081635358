/*
 * Command naming one license order by id, answered with a bool.
 */
namespace QuadaNia.Portal.Requests.LicenseOrders
{
    public class DeleteLicenseOrder : ICommand<RequestResult<bool>>
    {
        public Guid LicenseOrderId { get; set; }
    }
}
