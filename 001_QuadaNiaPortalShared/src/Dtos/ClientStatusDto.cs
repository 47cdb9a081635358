/*
 * Describes a client's last known state: its organization, license validity, subscription,
 * logged-in users, origin and timestamps.
 */
using System;

namespace QuadaNia.Portal.Shared.Dtos
{
    public class ClientStatusDto : MayFail
    {
        /// <summary>
        /// Id is nullable here, so a status may be sent without one.
        /// </summary>
        public int? Id { get; set; }

        public string Organization { get; set; } = string.Empty;

        public bool ValidLicense { get; set; }

        public string Subscription { get; set; } = string.Empty;

        public string LoggedInUsers { get; set; } = string.Empty;

        public DateTime Updated { get; set; }

        public DateTime Created { get; set; }

        public string IpAddress { get; set; } = string.Empty;

        public string DeviceName { get; set; } = string.Empty;
    }
}
