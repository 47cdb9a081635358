/*
 * Carries a new product's Name, Price and three enum classifications to a handler answering with a
 * ProductDto; CreateProductCommandValidator limits Name to 64 characters and Price to two
 * decimals.
 */
using MediatR;
using QuadaNia.Portal.Shared.Dtos;
using QuadaNia.Portal.Shared;

namespace QuadaNia.Portal.Requests.Products
{
    public class CreateProductCommand : ICommand<RequestResult<ProductDto>>
    {
        public string Name { get; set; } = string.Empty;
        public decimal Price { get; set; }
        public ProductType ProductType { get; set; }
        public PeriodType PeriodType { get; set; }
        public ProductCategory ProductCategory { get; set; }
    }
}
