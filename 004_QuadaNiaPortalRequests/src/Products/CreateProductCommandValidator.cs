/*
 * Validates a new product before it is handled: Name must be non-empty and at most 64 characters,
 * Price non-negative with at most two decimals, and each enum a defined value.
 */
using FluentValidation;

namespace QuadaNia.Portal.Requests.Products;

public sealed class CreateProductCommandValidator : AbstractValidator<CreateProductCommand>
{
    public CreateProductCommandValidator()
    {
        RuleFor(x => x.Name)
            .NotEmpty()
            .WithMessage("Name cannot be empty.")
            .MaximumLength(64)
            .WithMessage("Name cannot be longer than 64 characters.");

        // With trailing zeros counted, 12.50m has two decimals and passes, but 12.500m has three
        // and fails though it equals 12.5.
        RuleFor(x => x.Price)
            .PrecisionScale(18, 2, false)
            .WithMessage("Price must have at most 18 digits and 2 digits after the decimal.")
            .GreaterThanOrEqualTo(decimal.Zero)
            .WithMessage("Price must be greater than or equal to 0.");

        RuleFor(x => x.ProductType).IsInEnum().WithMessage("Invalid Product type.");
        RuleFor(x => x.PeriodType).IsInEnum().WithMessage("Invalid Period type.");
        RuleFor(x => x.ProductCategory).IsInEnum().WithMessage("Invalid Product category.");
    }
}
