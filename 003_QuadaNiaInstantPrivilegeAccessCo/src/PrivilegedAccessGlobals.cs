/*
 * Shared constants: registry root identifiers, registry key paths and value names, administrator
 * SIDs, boundary dates and an encoded newline.
 */
using System;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public static class PrivilegedAccessGlobals
    {
        // Registry
        public const int HKEY_CLASSES_ROOT = 0x08000000;
        public const int HKEY_CURRENT_USER = 0x08000001;
        public const int HKEY_LOCAL_MACHINE = 0x08000002;
        public const int HKEY_USERS = 0x08000003;
        public const int HKEY_PERFORMANCE_DATA = 0x08000004;
        public const int HKEY_CURRENT_CONFIG = 0x08000005;
        public const int HKEY_DYN_DATA = 0x08000006;

        public const string THEME_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize";

        public const string QUADANIA_PRIVILEGED_ACCESS_KEY = "SOFTWARE\\\\quadaNia\\\\InstantPrivilegeAccess";
        public const string QUADANIA_PRIVILEGED_ACCESS_CONFIGURATION_KEY = "SOFTWARE\\\\quadaNia\\\\InstantPrivilegeAccess\\\\Settings";
        public const string QUADANIA_POLICY_KEY = "SOFTWARE\\\\Policies\\\\quadaNia\\\\InstantPrivilegeAccess\\\\Settings";
        public const string EndpointRegistryKey = "ServiceEndpoint";
        public const string LicenseRegistryKey = "LicenseKey";

        /// <summary>
        /// Built-in Administrators (S-1-5-32-544), local account and member of Administrators
        /// (S-1-5-114), plus each domain's Administrator account (-500) and Domain Admins group
        /// (-512), where * stands in the place of the domain part.
        /// </summary>
        public static readonly string[] ADMIN_GROUPS = new string[] { "S-1-5-32-544", "S-1-5-114", "S-1-5-*-500", "S-1-5-*-512" };


        /// <summary>
        /// DateTime.Parse uses the current culture and returns a value of unspecified kind;
        /// EmptyDate is the Unix epoch date.
        /// </summary>
        public static DateTime EmptyDate = DateTime.Parse("1970-01-01 00:00:00");
        public static DateTime MaxDate = DateTime.Parse("2051-01-01 00:00:00");

        /// <summary>
        /// Percent-encoded carriage return and line feed.
        /// </summary>
        public static string Newline = "%0d%0A";
    }
}
