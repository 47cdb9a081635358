/*
 * Order request for a product and a license count, answered with a nullable
 * CreateLicenseOrderResponseDto.
 */
using FluentValidation;
using QuadaNia.Portal.Shared.Dtos.LicenseOrder;

namespace QuadaNia.Portal.Requests.LicenseOrders
{
    public class CreateLicenseOrderCommand : ICommand<RequestResult<CreateLicenseOrderResponseDto?>>
    {
        /// <summary>
        /// The product identifier
        /// </summary>
        public Guid ProductId { get; set; }

        /// <summary>
        /// The number of licenses ordered
        /// </summary>
        public int Quantity { get; set; }
    }

    public sealed class CreateLicenseOrderCommandValidator : AbstractValidator<CreateLicenseOrderCommand>
    {
        public CreateLicenseOrderCommandValidator() 
        {
            // An unassigned ProductId is Guid.Empty and fails here. Quantity must be at least 1,
            // so a count of 0 or below is rejected.
            RuleFor(x => x.ProductId).NotEqual(Guid.Empty).WithMessage("Must select a product");
            RuleFor(x => x.Quantity).GreaterThan(0).WithMessage("Quantity must be greater than 0");
        }
    }
}
