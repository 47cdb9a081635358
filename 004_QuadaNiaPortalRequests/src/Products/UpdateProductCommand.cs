/*
 * Carries a product's changed fields, keyed by Id, plus Updated and ChangedByUser;
 * UpdateProductCommandValidator applies the creation rules to Name, Price and the enums but checks
 * neither Id nor those two.
 */
using System;
using MediatR;
using QuadaNia.Portal.Shared.Dtos;
using QuadaNia.Portal.Shared;

namespace QuadaNia.Portal.Requests.Products
{
    public class UpdateProductCommand : ICommand<RequestResult<ProductDto>>
    {
        public Guid Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public decimal Price { get; set; }
        public ProductType ProductType { get; set; }
        public PeriodType PeriodType { get; set; }
        public string ChangedByUser { get; set; }
        public DateTime Updated { get; set; }
        public ProductCategory ProductCategory { get; set; }
    }
}
