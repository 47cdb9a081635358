/*
 * A plain record that pairs a user name and SID with a logon time.
 */
using System;

namespace QuadaNia.Instant.Privilege.Access.Common.Data
{
    public class UserInformation
    {
        public string UserName { get; set; }

        public DateTime LogonTime { get; set; }

        public string Sid { get; set; }
    }
}
