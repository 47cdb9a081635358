/*
 * Carries one log entry reported by a client device: level, event, message, elevation reason,
 * subscription and origin.
 */
using System;

namespace QuadaNia.Portal.Shared.Dtos
{
    public class ClientLogDto : MayFail
    {
        public int Id { get; set; }

        public string Level { get; set; } = string.Empty;

        public string EventId { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;

        public DateTime Created { get; set; }

        public string ElevationReason { get; set; } = string.Empty;

        public string Subscription { get; set; } = string.Empty;

        public string IpAddress { get; set; } = string.Empty;

        /// <summary>
        /// Every other string starts empty, so only DeviceName may be null.
        /// </summary>
        public string DeviceName { get; set; }
    }
}
