/*
 * Asks to delete the product with ProductId; the handler answers with a bool.
 */
using System;
using MediatR;

namespace QuadaNia.Portal.Requests.Products
{
    public class DeleteProductCommand : ICommand<RequestResult<bool>>
    {
        public Guid ProductId { get; set; }
    }
}
