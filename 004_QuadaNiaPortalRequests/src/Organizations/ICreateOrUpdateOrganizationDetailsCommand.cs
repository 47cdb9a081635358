/*
 * A shared contract for commands that set an organization's invoicing details, such as the company
 * identity, postal address, invoice email, label and reference, plus audit fields.
 */
using System;
namespace QuadaNia.Portal.Requests.Organizations
{
    public interface ICreateOrUpdateOrganizationDetailsCommand
    {
        bool Disabled { get; set; }

        string OrganizationNumber { get; set; }
        string CompanyName { get; set; }
        string InvoiceAddress { get; set; }
        string PostalNumber { get; set; }
        string City { get; set; }
        string Country { get; set; }
        string InvoiceEmail { get; set; }
        string Label { get; set; }
        string Reference { get; set; }
        DateTime Updated { get; set; }
        /// <summary>
        /// This is the only nullable member of this contract.
        /// </summary>
        string? ChangedByUser { get; set; }
    }
}
