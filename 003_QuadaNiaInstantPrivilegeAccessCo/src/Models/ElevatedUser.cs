using System;
using LiteDB;

namespace QuadaNia.Instant.Privilege.Access.Common.Models
{
    /// <summary>
    /// A user's elevation, kept in collection "ElevatedUsers". Its id, made on insert, is the
    /// session id of the logs sent while it lasts.
    /// </summary>
    public class ElevatedUser
    {
        [BsonId]
        public ObjectId ElevatedUserId { get; set; }

        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// End of the elevation, in UTC.
        /// </summary>
        public DateTime AdminUntil { get; set; }
    }
}
