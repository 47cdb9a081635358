/*
 * Command with the same invitation and organization fields as the sign-up command, identified by
 * Email and Id, and with no validation attributes. A blank or whitespace InvitationCode makes
 * ShouldCreateOrganization true. The command resolves to an OrganizationDto.
 */
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Users;

public class JoinOrgCommand : ICommand<RequestResult<OrganizationDto>>
{
    public string Email { get; set; } = string.Empty;
    public int Id { get; set; }

    public bool AcceptTerms { get; set; }
    public bool ShouldCreateOrganization => string.IsNullOrWhiteSpace(InvitationCode);
    public string Origin { get; set; }
    public string InvitationCode { get; set; }
    public string VerificationToken { get; set; }
    public string OrganizationNumber { get; set; }
    public string CompanyName { get; set; }
    public string InvoiceAddress { get; set; }
    public string PostalNumber { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public string InvoiceEmail { get; set; }
    public string Label { get; set; }
    public string Reference { get; set; }

}
