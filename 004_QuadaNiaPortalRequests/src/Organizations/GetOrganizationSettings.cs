/*
 * Queries an OrganizationSettingsDto using a LicenseOrderId Guid and a DeviceName string;
 * DeviceName has no default and stays null until set.
 */
using System;
using MediatR;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;
using System.Net.Http.Headers;

namespace QuadaNia.Portal.Requests.Organizations;

public class GetOrganizationSettings : IQuery<RequestResult<OrganizationSettingsDto>>
{
    public Guid LicenseOrderId { get; set; }

    public string DeviceName { get; set; }
}
