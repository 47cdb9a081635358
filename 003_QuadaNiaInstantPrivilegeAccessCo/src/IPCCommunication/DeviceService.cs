/*
 * Declares the Remote Desktop Services (wtsapi32) entry points, and the native structure and
 * enumerations they use, for listing sessions and reading each session's details.
 * WTSEnumerateSessions fills a system-allocated array of WTS_SESSION_INFO, and
 * WTSQuerySessionInformation fills a buffer for one WTS_INFO_CLASS item. The caller releases both
 * with WTSFreeMemory.
 */
using System;
using System.Runtime.InteropServices;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    /// <summary>
    /// The Remote Desktop Services (wtsapi32) calls that Util.GetLoggedInUsers makes to list the
    /// sessions and their users.
    /// </summary>
    public class DeviceService
    {
        /// <summary>
        /// With SetLastError, Marshal.GetLastWin32Error gives the cause when this returns false.
        /// pCount is the number of WTS_SESSION_INFO entries at ppSessionInfo.
        /// </summary>
        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool WTSEnumerateSessions(IntPtr hServer, int Reserved, int Version, out IntPtr ppSessionInfo, out int pCount);

        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool WTSQuerySessionInformation(IntPtr hServer, int SessionId, WTS_INFO_CLASS WTSInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);

        [DllImport("wtsapi32.dll")]
        public static extern void WTSFreeMemory(IntPtr pMemory);

        /// <summary>
        /// Sequential layout and Unicode marshalling make each entry match the native structure, so
        /// the caller can step through the array by Marshal.SizeOf of this struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WTS_SESSION_INFO
        {
            public int SessionId;

            public string pWinStationName;

            public WTS_CONNECTSTATE_CLASS State;
        }

        /// <summary>
        /// The members take their values from their order, starting at 0 for WTSActive. Those
        /// values must match the native constants, so a member must not be moved or inserted.
        /// </summary>
        public enum WTS_CONNECTSTATE_CLASS
        {
            WTSActive,
            WTSConnected,
            WTSConnectQuery,
            WTSShadow,
            WTSDisconnected,
            WTSIdle,
            WTSListen,
            WTSReset,
            WTSDown,
            WTSInit
        }

        /// <summary>
        /// These are positional as well: WTSUserName is 5 and WTSDomainName is 7.
        /// </summary>
        public enum WTS_INFO_CLASS
        {
            WTSInitialProgram,
            WTSApplicationName,
            WTSWorkingDirectory,
            WTSOEMId,
            WTSSessionId,
            WTSUserName,
            WTSWinStationName,
            WTSDomainName,
            WTSConnectState
        }
    }
}
