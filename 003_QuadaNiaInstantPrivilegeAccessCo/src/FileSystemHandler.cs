/*
 * Builds the machine-wide paths used for local data, all under the common application data folder
 * plus PROGRAMDATA_DIRECTORY. GetDataDir returns that directory, GetDBPath the database file
 * inside it, and GetSocketPath a subdirectory beside the file, so changing PROGRAMDATA_DIRECTORY
 * moves all three together.
 */
using System;
using System.IO;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public static class FileSystemHandler
    {
        public static readonly string PROGRAMDATA_DIRECTORY = "quadania";
        public static readonly string SOCKET_DIRECTORY = "socket";
        public static readonly string DBFILE = "InstantPrivilegeAccess.db";

        /// <summary>
        /// Only builds the string; neither this method nor the two below creates the directory.
        /// </summary>
        public static string GetDataDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PROGRAMDATA_DIRECTORY);
        }

        /// <summary>
        /// The file name is appended with a literal backslash rather than through Path.Combine.
        /// </summary>
        public static string GetDBPath()
        {
            // On a default install this gives C:\ProgramData\quadania\InstantPrivilegeAccess.db.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PROGRAMDATA_DIRECTORY) + "\\" + DBFILE;
        }

        public static string GetSocketPath()
        {
            // A directory next to the database file, e.g. C:\ProgramData\quadania\socket.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PROGRAMDATA_DIRECTORY, SOCKET_DIRECTORY);
        }
    }
}
