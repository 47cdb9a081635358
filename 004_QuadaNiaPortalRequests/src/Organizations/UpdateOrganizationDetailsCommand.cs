using FluentValidation;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Organizations
{
    /// <summary>
    /// Also implements ICreateOrUpdateOrganizationDetailsCommand, so these fields are shared with
    /// the create path.
    /// </summary>
    public class UpdateOrganizationDetailsCommand : ICommand<RequestResult<OrganizationDetailsDto?>>, ICreateOrUpdateOrganizationDetailsCommand
    {
        /// <summary>
        /// Setting this to true disables the organization.
        /// </summary>
        public bool Disabled { get; set; }
        /// <summary>
        /// Organization number
        /// </summary>
        public string OrganizationNumber { get; set; }
        
        /// <summary>
        /// Name of the organization
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Life cycle manager invoice address
        /// </summary>
        public string InvoiceAddress { get; set; }

        /// <summary>
        /// Invoice address postal number
        /// </summary>
        public string PostalNumber { get; set; }

        /// <summary>
        /// Invoice address city
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// Country
        /// </summary>
        public string Country { get; set; }
        /// <summary>
        /// Invoice email
        /// </summary>
        public string InvoiceEmail { get; set; }

        /// <summary>
        /// Label
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// Free text
        /// </summary>
        public string Reference { get; set; }


        /// <summary>
        /// Time and date this organization was updated
        /// </summary>
        public DateTime Updated { get; set; }

        /// <summary>
        /// Server side user id
        /// </summary>
        public string? ChangedByUser { get; set; }

        public UpdateOrganizationDetailsCommand() { }
        /// <summary>
        /// Copy constructor that copies every property one by one; a property added later must also
        /// be added here or copies will drop it.
        /// </summary>
        public UpdateOrganizationDetailsCommand(UpdateOrganizationDetailsCommand cmd)
        {
            Disabled = cmd.Disabled;
            OrganizationNumber = cmd.OrganizationNumber;
            CompanyName = cmd.CompanyName;
            InvoiceAddress = cmd.InvoiceAddress;
            PostalNumber = cmd.PostalNumber;
            City = cmd.City;
            Country = cmd.Country;
            InvoiceEmail = cmd.InvoiceEmail;
            Label = cmd.Label;
            Reference = cmd.Reference;
            Updated = cmd.Updated;
            ChangedByUser = cmd.ChangedByUser;
        }
    }

    /// <summary>
    /// Only OrganizationNumber and CompanyName are required; address, email, label and reference
    /// fields pass unchecked, including null.
    /// </summary>
    public sealed class UpdateOrganizationDetailsCommandValidator : AbstractValidator<UpdateOrganizationDetailsCommand>
    {
        public UpdateOrganizationDetailsCommandValidator()
        {
            RuleFor(x => x.OrganizationNumber).NotNull().NotEmpty();
            RuleFor(x => x.CompanyName).NotNull().NotEmpty();
        }
    }
}
