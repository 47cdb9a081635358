/*
 * Carries an Address and an AccountId to a handler that answers with an
 * OrganizationInvitationLinkDto.
 */
using System;
using MediatR;
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Organizations;

public class CreateOrganizationInvitationLinkCommand : ICommand<RequestResult<OrganizationInvitationLinkDto>>
{
    public Uri Address { get; set; }
    public int AccountId { get; set; }
}
