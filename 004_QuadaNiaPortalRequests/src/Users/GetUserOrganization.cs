/*
 * Query by integer account id that returns a collection of organization Guids.
 */
using System;
using System.Collections.Generic;

namespace QuadaNia.Portal.Requests.Users;

public class GetUserOrganization : IQuery<RequestResult<ICollection<Guid>>>
{
    public int AccountId { get; set; }
}
