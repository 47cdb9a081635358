/*
 * Carries the fields for creating an organization: name, description and elevation settings
 * through ICreateOrUpdateOrganizationCommand, and company and invoice details through
 * ICreateOrUpdateOrganizationDetailsCommand. It is sent as a command whose handler answers with a
 * RequestResult wrapping an OrganizationDto.
 */
using MediatR;

namespace QuadaNia.Portal.Requests.Organizations;

using System;
using MediatR;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;

public class CreateOrganizationCommand : ICommand<RequestResult<OrganizationDto>>, ICreateOrUpdateOrganizationCommand, ICreateOrUpdateOrganizationDetailsCommand
{
    public string Name { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public bool Disabled { get; set; }

    public string? TargetApplications { get; set; }

    public bool DefaultAllow { get; set; }

    public bool NotifyIsAdmin { get; set; }

    public bool PromptElevationReason { get; set; }

    public bool RestoreAfterProcessClose { get; set; }

    /// <summary>
    /// Both timings are nullable; CreateOrganizationCommandValidator does not check them, whatever
    /// ElevationMode is set.
    /// </summary>
    public int? ElevationAllowanceTime { get; set; }

    public int? ElevationOneOffTimeout { get; set; }

    public bool StoreOffline { get; set; }

    public bool EnableSettingsSync { get; set; }

    public ElevationMode ElevationMode { get; set; }

    /// <summary>
    /// Unlike Name and Description, these invoice strings have no default and stay null until set;
    /// only OrganizationNumber and CompanyName are validated.
    /// </summary>
    public string OrganizationNumber { get; set; }

    public string CompanyName { get; set; }

    public string InvoiceAddress { get; set; }

    public string PostalNumber { get; set; }

    public string City { get; set; }

    public string Country { get; set; }

    public string InvoiceEmail { get; set; }

    public string Label { get; set; }

    public string? Reference { get; set; }

    public DateTime Updated { get; set; }

    public string? ChangedByUser { get; set; }
}
