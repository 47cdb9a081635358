/*
 * Static helpers for a Windows service: they read product settings and the license from the
 * registry, list signed-in terminal sessions, choose an IPv4 address, read registry key write
 * times, fetch the machine UUID, and format, hash and convert values. GetGroup maps a RegistryHive
 * number to its predefined root key, and the registry readers start from that root. Read failures
 * are mostly swallowed and reported as null, an empty string or a default value rather than
 * thrown. The class holds no state, so its methods can be called in any order.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using System.Security.Cryptography;
using System.Text;
using QuadaNia.Crypto;
using QuadaNia.Instant.Privilege.Access.Common.IPCCommunication;
using static QuadaNia.Instant.Privilege.Access.Common.IPCCommunication.DeviceService;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public class Util
    {
        /// <summary>
        /// Chooses which key GetConfiguration reads. LocalRegistry uses the product's own settings
        /// key, and any other value uses the machine policy key.
        /// </summary>
        public enum ConfigurationType
        {
            LocalRegistry = 0,
            Policy  = 1
        }

        /// <summary>
        /// Reads one value from the machine's settings key for LocalRegistry, or from its policy
        /// key for any other type. Returns null if the key or value is absent or
        /// Convert.ChangeType cannot convert to t.
        /// </summary>
        public static object GetConfiguration(string configurationKey, ConfigurationType confType, Type t)
        {
            var group = Util.GetGroup((int)RegistryHive.LocalMachine);
            // The key is opened read-only. If it does not exist, null is returned before the try
            // block, so only a key that was actually opened is closed later.
            RegistryKey settingsKey = confType == ConfigurationType.LocalRegistry ? group.OpenSubKey(@"SOFTWARE\quadaNia\InstantPrivilegeAccess\Settings") : group.OpenSubKey(@"SOFTWARE\Policies\quadaNia\InstantPrivilegeAccess\Settings");

            if (settingsKey == null)
            {
                return null;
            }

            try
            {
                object obj = settingsKey.GetValue(configurationKey);

                if (obj != null)
                {
                    // ChangeType converts the stored registry type to the caller's type. For
                    // example, a DWORD 1 becomes true for typeof(bool). A string "1" asked for as
                    // bool throws FormatException, and that is caught and returned as null.
                    return Convert.ChangeType(obj, t);
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (settingsKey != null)
                {
                    settingsKey.Close();
                }
            }
            // Reached when the key exists but holds no value under that name.
            return null;
        }

        /// <summary>
        /// Reads a per-user policy value under HKEY_USERS\&lt;sid&gt;. It returns null when no hive
        /// is loaded for that SID, the policy key or value is missing, or the conversion fails.
        /// </summary>
        public static object GetPolicyConfigurationUserContext(string configurationKey, string sid, Type t)
        {
            RegistryKey usersKey = Util.GetGroup((int)RegistryHive.Users);
            // Only the subkey named sid itself is used, not one whose name merely begins with it.
            string userKey = usersKey.GetSubKeyNames().FirstOrDefault(x => x.Equals(sid, StringComparison.OrdinalIgnoreCase));

            if (userKey == null)
            {
                return null;
            }

            // Path.Combine joins the SID and the relative key path with a backslash, which is the
            // separator OpenSubKey expects.
            RegistryKey settingsKey = usersKey.OpenSubKey(Path.Combine(userKey, @"SOFTWARE\Policies\quadaNia\InstantPrivilegeAccess\Settings"));

            if (settingsKey == null)
            {
                return null;
            }

            try
            {
                object obj = settingsKey.GetValue(configurationKey);

                if (obj != null)
                {
                    return Convert.ChangeType(obj, t);
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (settingsKey != null)
                {
                    settingsKey.Close();
                }
            }
            return null;
        }

        public static string GetLoggedInUsers()
        {
            List<string> users = new List<string>();

            IntPtr serverHandle = IntPtr.Zero;
            IntPtr userPtr = IntPtr.Zero;
            Int32 userCount;

            // A zero server handle addresses the local server. The reserved argument must be 0 and
            // the version 1. If enumeration fails, the method returns an empty string.
            if (DeviceService.WTSEnumerateSessions(serverHandle, 0, 1, out userPtr, out userCount))
            {
                // Sessions come back as a contiguous native array, so the loop steps the pointer
                // by one structure size per entry.
                Int32 dataSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));
                IntPtr currentSession = userPtr;

                for (int i = 0; i < userCount; i++)
                {
                    WTS_SESSION_INFO sessionData = (WTS_SESSION_INFO)Marshal.PtrToStructure(currentSession, typeof(WTS_SESSION_INFO));
                    // Only active and connected sessions are reported.
                    if (sessionData.State == WTS_CONNECTSTATE_CLASS.WTSActive || sessionData.State == WTS_CONNECTSTATE_CLASS.WTSConnected)
                    {
                        uint userNameBytes = 0;
                        uint domainBytes = 0;
                        IntPtr domain = IntPtr.Zero;
                        IntPtr user = IntPtr.Zero;

                        DeviceService.WTSQuerySessionInformation(serverHandle, sessionData.SessionId, WTS_INFO_CLASS.WTSUserName, out user, out userNameBytes);
                        DeviceService.WTSQuerySessionInformation(serverHandle, sessionData.SessionId, WTS_INFO_CLASS.WTSDomainName, out domain, out domainBytes);

                        // Both strings are copied into managed memory before their native buffers
                        // are freed on the next lines. Each buffer must be freed once.
                        var userName = Marshal.PtrToStringUni(user);
                        var domainData = Marshal.PtrToStringUni(domain);
                        DeviceService.WTSFreeMemory(user);
                        DeviceService.WTSFreeMemory(domain);
                        if (!string.IsNullOrEmpty(userName))
                        {
                            users.Add(domainData + "\\" + userName);
                        }
                    }
                    // The pointer advances for every session, including skipped ones, so it stays
                    // aligned with the array index.
                    currentSession += dataSize;
                }
                // The session array itself is released after the walk, since the loop reads
                // through it.
                DeviceService.WTSFreeMemory(userPtr);
            }
            return string.Join(";", users);
        }

        /// <summary>
        /// Reads the stored license string and returns the Endpoint from the license info that
        /// CryptoUtils.GetLicense builds from it and the public key.
        /// </summary>
        public static string GetEndpoint(string publicKey)
        {
            string licenseString = Util.GetLicense();
            var licenseInfo = CryptoUtils.GetLicense(licenseString, publicKey);
            return licenseInfo.Endpoint;
        }

        /// <summary>
        /// Returns the LicenseKey value as a string. It returns null if the product key or the
        /// value is missing or reading fails.
        /// </summary>
        public static string GetLicense()
        {
            var group = Util.GetGroup((int)RegistryHive.LocalMachine);
            RegistryKey registryKey = group.OpenSubKey(@"SOFTWARE\quadaNia\InstantPrivilegeAccess", false);

            if (registryKey == null)
            {
                return null;
            }

            try
            {
                object obj = registryKey.GetValue("LicenseKey");

                if (obj != null)
                {
                    return Convert.ChangeType(obj, typeof(string)) as string;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (registryKey != null)
                {
                    registryKey.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the license string to LicenseKey. If the product key does not exist, nothing is
        /// written and nothing is logged. A write failure is logged, not thrown.
        /// </summary>
        public static void UpdateLicense(string licenseKey, ILoggingService logger)
        {
            var group = Util.GetGroup((int)RegistryHive.LocalMachine);
            RegistryKey registryKey = group.OpenSubKey(@"SOFTWARE\quadaNia\InstantPrivilegeAccess", true);
            if (registryKey != null)
            {
                try
                {
                    registryKey.SetValue("LicenseKey", licenseKey);
                }
                catch (Exception ex)
                {
                    // The log shows only the first ';'-separated field of the license, labelled as
                    // the renewal date, together with the exception.
                    logger.LogError($"License update failed. New Renewal Date: {licenseKey.Split(';').FirstOrDefault()}\n Exception: {ex}");
                }
                finally
                {
                    if (registryKey != null)
                    {
                        registryKey.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns an IPv4 address of an adapter that is up and has a gateway other than 0.0.0.0.
        /// It returns "" if there is none or if enumeration throws.
        /// </summary>
        public static string GetIPAddress()
        {
            string ip = "";

            try
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (NetworkInterface adapter in networkInterfaces)
                {
                    if (adapter.OperationalStatus.Equals(OperationalStatus.Up))
                    {
                        IPInterfaceProperties adapterProperties = adapter.GetIPProperties();
                        GatewayIPAddressInformationCollection addresses = adapterProperties.GatewayAddresses;
                        if (addresses.Count > 0)
                        {
                            string gatewayIP = "";

                            // Only whether any non-zero gateway remains matters. The loop keeps
                            // the last one, and it is used just to test for emptiness.
                            foreach (GatewayIPAddressInformation address in addresses
                                .Where(gatewayaddress => !gatewayaddress.Address.ToString().Equals("0.0.0.0"))
                                .Select(gatewayaddress => gatewayaddress))
                            {
                                gatewayIP = address.Address.ToString();
                            }
                            if (!gatewayIP.Equals(string.Empty))
                            {
                                foreach (UnicastIPAddressInformation ip4 in adapterProperties.UnicastAddresses)
                                {
                                    // The first IPv4 unicast address is taken. The break leaves
                                    // only this inner loop, so a later qualifying adapter
                                    // overwrites ip and the last match wins.
                                    if (ip4.Address.AddressFamily.Equals(AddressFamily.InterNetwork))
                                    {
                                        ip = ip4.Address.ToString();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Prevent Exception to stop request
            }
            return ip;
        }

        /// <summary>
        /// Maps a RegistryHive value to its predefined RegistryKey. Any other number yields null.
        /// </summary>
        public static RegistryKey GetGroup(int group)
        {
            RegistryKey rootGroup;
            switch (group)
            {
                case (int)RegistryHive.ClassesRoot:
                    {
                        rootGroup = Registry.ClassesRoot;
                        break;
                    }
                case (int)RegistryHive.CurrentUser:
                    {
                        rootGroup = Registry.CurrentUser;
                        break;
                    }
                case (int)RegistryHive.LocalMachine:
                    {
                        rootGroup = Registry.LocalMachine;
                        break;
                    }
                case (int)RegistryHive.Users:
                    {
                        rootGroup = Registry.Users;
                        break;
                    }
                case (int)RegistryHive.PerformanceData:
                    {
                        rootGroup = Registry.PerformanceData;
                        break;
                    }
                case (int)RegistryHive.CurrentConfig:
                    {
                        rootGroup = Registry.CurrentConfig;
                        break;
                    }
                default:
                    {
                        return null;
                    }
            }
            return rootGroup;
        }

        /// <summary>
        /// FILETIME stores one 64-bit count of 100-nanosecond intervals since 1601 UTC, split into
        /// two 32-bit halves. Marshalling it to memory and reading back one long rejoins the
        /// halves, and FromFileTime converts that count to local time.
        /// </summary>
        private static DateTime ToDateTime(FILETIME ft)
        {
            IntPtr buf = IntPtr.Zero;

            try
            {
                var ticks = new long[] { 0 };
                buf = Marshal.AllocHGlobal(Marshal.SizeOf(ft));
                Marshal.StructureToPtr(ft, buf, false);
                Marshal.Copy(buf, ticks, 0, 1);
                return DateTime.FromFileTime(ticks[0]);
            }
            finally
            {
                if (buf != IntPtr.Zero)
                {
                    // The unmanaged buffer is freed even if marshalling or the conversion throws.
                    Marshal.FreeHGlobal(buf);
                }
            }
        }

        /// <summary>
        /// Returns the last write time of a registry key through the native API. It returns null if
        /// the key cannot be opened, the query fails or anything throws.
        /// </summary>
        public static DateTime? GetDateModified(RegistryHive registryHive, string path)
        {
            FILETIME lastWriteTime = default;
            uint ignored = 0;
            IntPtr ptrZero = IntPtr.Zero;
            UIntPtr subKey = UIntPtr.Zero;

            try
            {
                // The RegistryHive value is passed as the predefined root handle; for example,
                // LocalMachine is 0x80000002, which is HKEY_LOCAL_MACHINE. A nonzero status means
                // the open failed.
                if (Util.RegOpenKeyEx(new UIntPtr((uint)registryHive), path, 0, (int)RegistrySecurity.KEY_READ, out subKey) != 0)
                {                    
                    return null;
                }

                if (Util.RegQueryInfoKey(subKey, out StringBuilder keyClass, ref ignored, ptrZero, out uint subKeyCount, out uint maxSubKeyLength, out ignored, out uint valueCount, out ignored, out ignored, out ignored, ref lastWriteTime) != 0)
                {
                    return null;
                }
                return ToDateTime(lastWriteTime);
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                // The handle is closed only if the open produced one.
                if (subKey != UIntPtr.Zero)
                {
                    Util.RegCloseKey(subKey);
                }
            }

        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegQueryInfoKey(UIntPtr hkey, out StringBuilder lpClass, ref uint lpcbClass, IntPtr lpReserved, out uint lpcSubKeys, out uint lpcbMaxSubKeyLen, out uint lpcbMaxClassLen, out uint lpcValues, out uint lpcbMaxValueNameLen, out uint lpcbMaxValueLen, out uint lpcbSecurityDescriptor, ref FILETIME lpftLastWriteTime);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RegCloseKey(UIntPtr hKey);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        private static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, int ulOptions, int samDesired, out UIntPtr hkResult);

        /// <summary>
        /// Queries WMI Win32_ComputerSystemProduct for the machine UUID. If several objects are
        /// returned, the last one's value is kept.
        /// </summary>
        public static Guid? GetUUID()
        {
            var result = (IsGuidFetched: false, Guid: Guid.Empty, Exception: (Exception)null);

            try
            {
                using var mos = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystemProduct");
                using var moc = mos.Get();
                var uuid = string.Empty;
                foreach (var o in moc)
                {
                    using var mo = (ManagementObject)o;
                    uuid = (string)mo["UUID"];
                }

                // TryParse sets the Guid to Guid.Empty when the UUID string is null or malformed.
                result.IsGuidFetched = Guid.TryParse(uuid, out result.Guid);
            }
            catch (Exception ex)
            {
                result.IsGuidFetched = false;
                result.Exception = ex;
            }

            // Only the Guid is returned. After a failed query or parse it is Guid.Empty, not null.
            return result.Guid;
        }

        /// <summary>
        /// Chains the messages from the outer to the innermost exception. If the innermost message
        /// differs from the outer one, its stack trace is added. For example, outer "A" with inner
        /// "B" gives "A  Exception: B - &lt;stack of B&gt;".
        /// </summary>
        public static string GetExceptionMessage(Exception ex)
        {
            Exception current = ex;
            string errorMessage = ex.Message + " ";
            while (current.InnerException != null)
            {
                current = current.InnerException;
                errorMessage += " Exception: " + current.Message;
            }
            if (ex.Message != current.Message)
            {
                errorMessage += " - " + current.StackTrace;
            }
            return (errorMessage);
        }

        /// <summary>
        /// Builds an MD5 digest of the GUIDs' default string forms joined in list order, so the
        /// same GUIDs in a different order give a different hash.
        /// </summary>
        public static string GetMD5ForGuids(List<Guid> guids)
        {
            StringBuilder sb = new StringBuilder(guids.Count() * 32);

            foreach (Guid guid in guids)
            {
                sb.Append(guid.ToString());
            }

            // Default GUID strings contain only hex digits and hyphens, so ASCII-compatible code
            // pages encode them to the same bytes.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(sb.ToString());

            MD5 md5 = MD5.Create();

            var hash = md5.ComputeHash(bytes);

            // The builder is cleared and reused for the hex output.
            sb.Length = 0;

            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" writes two lowercase hex digits per byte, so the 16-byte hash becomes a
                // 32-character string.
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses binary megabytes: 1,572,864 bytes gives 1,572,864 / 1,048,576 = 1.5.
        /// </summary>
        public static double ConvertByteToMegabyte(long bytenumber)
        {
            return (bytenumber / Math.Pow(1024, 2));
        }

        /// <summary>
        /// Uses binary gigabytes: 1,073,741,824 bytes gives 1.0, and 536,870,912 bytes gives 0.5.
        /// </summary>
        public static double ConvertByteToGigabyte(long bytenumber)
        {
            return (bytenumber / Math.Pow(1024, 3));
        }
    }
}
