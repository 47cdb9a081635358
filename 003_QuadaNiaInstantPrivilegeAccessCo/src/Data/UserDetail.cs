/*
 * Carries one user's account and password settings as plain properties with no logic. Both dates
 * are nullable, so either can be absent.
 */
using System;

namespace QuadaNia.Instant.Privilege.Access.Common.Data
{
    public class UserDetail
    {
        public string UserName { get; set; }

        public string DisplayName { get; set; }

        public DateTime? LastPasswordSet { get; set; }

        public bool UserCannotChangePassword { get; set; }

        public bool PasswordNeverExpires { get; set; }

        public DateTime? AccountExpirationDate { get; set; }

        public long MaxPasswordAge { get; set; }
    }
}
