/*
 * Rejects a CreateOrganizationCommand whose OrganizationNumber or CompanyName is null, empty or
 * whitespace; other fields pass unchecked.
 */
using FluentValidation;

namespace QuadaNia.Portal.Requests.Organizations;

public sealed class CreateOrganizationCommandValidator : AbstractValidator<CreateOrganizationCommand>
{
    public CreateOrganizationCommandValidator()
    {
        RuleFor(o => o.OrganizationNumber).NotNull().NotEmpty();
        RuleFor(o => o.CompanyName).NotNull().NotEmpty();
    }
}
