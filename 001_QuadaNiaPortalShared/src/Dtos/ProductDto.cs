/*
 * Describes a product for sale: its price, one-time or subscription type, billing period, category
 * and who changed it last.
 */
using System;

namespace QuadaNia.Portal.Shared.Dtos
{
    public class ProductDto : MayFail
    {
        public Guid Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public decimal Price { get; set; }

        public ProductType ProductType { get; set; }

        public PeriodType PeriodType { get; set; }

        public DateTime Created { get; set; }

        public DateTime Updated { get; set; }

        public string ChangedByUser { get; set; }

        /// <summary>
        /// ChangedByUserId is a plain int here but nullable on OrganizationDto, so an unset value
        /// reads as 0.
        /// </summary>
        public int ChangedByUserId { get; set; }

        public ProductCategory ProductCategory { get; set; }
    }
}
