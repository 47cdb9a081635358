/*
 * Checks an UpdateProductCommand with the same rules as product creation: a non-empty Name of up
 * to 64 characters, a Price of at least zero with at most two decimals, and defined enum values.
 */
using FluentValidation;

namespace QuadaNia.Portal.Requests.Products;

public sealed class UpdateProductCommandValidator : AbstractValidator<UpdateProductCommand>
{
    public UpdateProductCommandValidator()
    {
        RuleFor(x => x.Name)
            .NotEmpty()
            .WithMessage("Name cannot be empty.")
            .MaximumLength(64)
            .WithMessage("Name cannot be longer than 64 characters.");

        // Trailing zeros count toward the scale, so 5.500m fails while 5.5m passes.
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
