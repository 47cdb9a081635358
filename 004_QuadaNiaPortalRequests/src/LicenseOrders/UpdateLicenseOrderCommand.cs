using FluentValidation;
using QuadaNia.Portal.Shared.Dtos.LicenseOrder;

namespace QuadaNia.Portal.Requests.LicenseOrders
{
    /// <summary>
    /// Holds both the new and the previous license id and quantity, so the handler can compare old
    /// against new.
    /// </summary>
    public class UpdateLicenseOrderCommand : ICommand<RequestResult<CreateLicenseOrderResponseDto?>>
    {
        /// <summary>
        /// License Id
        /// </summary>
        public Guid LicenseId { get; set; }

        /// <summary>
        /// Organization Id
        /// </summary>
        public Guid OrganizationId { get; set; }

        /// <summary>
        /// Product Id
        /// </summary>
        public Guid ProductId { get; set; }

        /// <summary>
        /// Number of licenses ordered
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Number of days licenses are valid
        /// </summary>
        public int ActiveDays { get; set; }

        /// <summary>
        /// Purchase date
        /// </summary>
        public DateTime? PurchaseDate { get; set; }

        /// <summary>
        /// License created
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// Old License Id
        /// </summary>
        public Guid OldLicenseId { get; set; }

        /// <summary>
        /// Old Quantity
        /// </summary>
        public int OldQuantity { get; set; }    
    }
    public sealed class UpdateLicenseOrderCommandValidator : AbstractValidator<UpdateLicenseOrderCommand>
    {
        public UpdateLicenseOrderCommandValidator() 
        {
            // Quantity may stay equal to OldQuantity or grow, never shrink; e.g. OldQuantity 10
            // allows 10 or 12 but rejects 8. No other field is validated here.
            RuleFor(x => x.Quantity)
                .GreaterThanOrEqualTo(x => x.OldQuantity)
                .WithMessage("Quantity can only be increased.");
        }
    }
}
