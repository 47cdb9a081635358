using LiteDB;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    /// <summary>
    /// Opens the local LiteDB database: the offline buffer of portal logs and statuses, and the
    /// users' elevations.
    /// </summary>
    public class DbContext
    {
        private readonly string _databasePath;

        /// <summary>
        /// Without a path the database lies at FileSystemHandler.GetDBPath().
        /// </summary>
        public DbContext(string? databasePath = null)
        {
            _databasePath = databasePath ?? FileSystemHandler.GetDBPath();
        }

        /// <summary>
        /// Returns a new connection on every call; the caller disposes it.
        /// </summary>
        public LiteDatabase CreateConnection()
        {
            return new LiteDatabase(new ConnectionString { Filename = _databasePath });
        }
    }
}
