/*
 * Runs a delegate under another Windows account and exposes registry access for the identity in
 * use. RunAsImpersonated logs the account on interactively through LogonUser, passes the token to
 * WindowsIdentity.RunImpersonated and then closes it. RegOpenCurrentUser opens the hive of the
 * identity the calling thread is using, so called within that delegate it gives the impersonated
 * account's hive, which GetImpersonatedUserRegistry wraps in a RegistryKey. Construction and
 * Dispose do nothing, and no state is kept between calls.
 */
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    /// <summary>
    /// Plain credential holder; nothing in this file reads it.
    /// </summary>
    public class ImpersonationOptions
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class Impersonator : IDisposable
    {
        // logon types
        const int LOGON32_LOGON_INTERACTIVE = 2;
        const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public extern static bool LogonUser(
                                    string Username,
                                    string Domain,
                                    string Password,
                                    int LogonType,
                                    int LogonProvider,
                                    out SafeAccessTokenHandle Token);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public extern static int RegOpenCurrentUser(int samDesired, out IntPtr phkResult);

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms724211(v=vs.85).aspx
        /// Closes an open object handle.
        /// </summary>
        /// <param name="handle">handle to close</param>
        /// <returns>true if succeeded</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private extern static bool CloseHandle(IntPtr handle);

        public Impersonator()
        {
        }

        public void Dispose()
        {
        }

        public void RunAsImpersonated(string userName, string domainName, string password, Action code)
        {
            LogonUser(userName, domainName, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out SafeAccessTokenHandle TokenHandle);
            System.Security.Principal.WindowsIdentity.RunImpersonated(TokenHandle, code);
            // RunImpersonated has reverted the thread's identity by this point, so the token can
            // be released after the delegate has returned.
            if (TokenHandle != null && !TokenHandle.IsClosed)
            {
                TokenHandle.Close();
                TokenHandle.Dispose();
            }
        }

        public IntPtr GetImpersonateUserRegistryHandle(RegistrySecurity access)
        {
            IntPtr ptrKey = new IntPtr();
            RegOpenCurrentUser((int)access, out ptrKey);
            return ptrKey;
        }

        public RegistryKey GetImpersonatedUserRegistry(IntPtr hKey, bool writable, bool ownsHandle)
        {
            // ownsHandle decides whether disposing the returned key also closes hKey.
            return RegistryKey.FromHandle(new SafeRegistryHandle(hKey, ownsHandle));
        }
    }
}
