/*
 * Query keyed by a Guid account id that returns account details.
 */
using System;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Users;

public class GetAccountDetailsQuery : IQuery<RequestResult<AccountDetailsDto>>
{
    public Guid AccountId { get; set; }
}
