/*
 * Describes one license order that ties an organization to a product, with quantity, active days
 * and purchase and audit dates.
 */
using System;

namespace QuadaNia.Portal.Shared.Dtos.LicenseOrder
{
    public class LicenseOrderDto : MayFail
    {
        public Guid Id { get; set; }

        public Guid OrganizationId { get; set; }

        public Guid ProductId { get; set; }

        public string LicenseKey { get; set; } = string.Empty;

        public int Quantity { get; set; }

        public int ActiveDays { get; set; }

        public DateTime PurchaseDate { get; set; }

        public DateTime Created { get; set; }

        public DateTime Updated { get; set; }

        /// <summary>
        /// Organization and Product start as new empty objects rather than null, and they sit
        /// beside the raw OrganizationId and ProductId.
        /// </summary>
        public OrganizationDto Organization { get; set; } = new OrganizationDto();

        public ProductDto Product { get; set; } = new ProductDto();
    }
}
