using System;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    [Serializable]
    public class PipeMessage
    {
        public PipeMessage()
        {
            // Every new message gets a fresh Id; a deserializer that sets Id afterwards overwrites
            // this value.
            Id = Guid.NewGuid();
        }
        public Guid Id { get; set; }
        public ActionType Action { get; set; }
        public string Text { get; set; }
        public string UserName { get; set; }
        public string Sid { get; set; }
        public bool InstallationCorrupt { get; set; }
        public bool HasAdminRights { get; set; }
        public bool IsAdmin { get; set; }
        public byte[] Icon { get; set; }
        public string? ProcessName { get; set; }
        public string? ServerId { get; set; }

        /// <summary>
        /// Null means the time was not set.
        /// </summary>
        public DateTime? ClientRequestTime { get; set; }
        public DateTime? ServerResponseTime { get; set; }

        /// <summary>
        /// Indicates whether the server wants to receive notifications when the admin token is activated.
        /// </summary>
        public bool NotifyIsAdmin { get; set; }

        /// <summary>
        /// Indicates whether the server wants to prompt the user for an elevation reason.
        /// </summary>
        public bool PromptElevationReason { get; set; }

        /// <summary>
        /// The reason for elevation provided by the user.
        /// </summary>
        public string ElevationReason { get; set; }

        /// <summary>
        /// Null when no settings source is reported.
        /// </summary>
        public string? SettingsSource { get; set; }
    }
}
