/*
 * Validates a DeleteOrganizationCommand solely through the rules MfaValidator defines, adding none
 * of its own.
 */
using FluentValidation;
using System.Net.Http.Headers;

namespace QuadaNia.Portal.Requests.Organizations
{
    public class DeleteOrganizationCommandValidator : MfaValidator<DeleteOrganizationCommand>
    {
    }
}
