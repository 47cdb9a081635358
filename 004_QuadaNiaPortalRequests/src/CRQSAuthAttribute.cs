/*
 * Attaches a list of Role values to a class; the attribute can be applied more than once and is
 * inherited by subclasses.
 */
using System;
using System.Collections.Generic;
using QuadaNia.Portal.Shared;

namespace QuadaNia.Portal.Requests;
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class CRQSAuthAttribute : Attribute
{
    public CRQSAuthAttribute(params Role[] roles)
    {
        Roles = roles;
    }

    public IList<Role> Roles { get; set; }
}
