/*
 * Mirrors an unmanaged structure field for field. Sequential layout keeps the declaration order,
 * and each string is marshalled as a pointer to a UTF-16 string.
 */
using System;
using System.Runtime.InteropServices;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ProfileInfo
    {
        public int dwSize;

        public int dwFlags;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpUserName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpProfilePath;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpDefaultPath;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpServerName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpPolicyPath;

        /// <summary>
        /// A handle-sized field, 4 or 8 bytes depending on the process's bitness.
        /// </summary>
        public IntPtr hProfile;
    }
}
