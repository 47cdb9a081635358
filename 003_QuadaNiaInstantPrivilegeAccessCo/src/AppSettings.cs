/*
 * Settings object that carries a list of prohibited application names and has no logic.
 */
using System.Collections.Generic;
using QuadaNia.Crypto;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public class AppSettings
    {
        public List<string> ProhibitedApplications { get; set; }
    }
}
