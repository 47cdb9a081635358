/*
 * A command to remove an account's access to an organization, using the MFA command base; its
 * validator relies only on inherited MFA rules.
 */
using System;
using FluentValidation;
using MediatR;

using QuadaNia.Portal.Shared;
namespace QuadaNia.Portal.Requests.Access
{
    public class DeleteAccountOrganizationAccessCommand : MfaCommand, ICommand<RequestResult<MayFail>>
    {
        public int AccountId { get; set; }
        public int? DeletedBy { get; set; }
        public Guid OrganizationId { get; set; }
    }
    public class DeleteAccountOrganizationAccessCommandValidator : MfaValidator<DeleteAccountOrganizationAccessCommand>
    {
    }
}
