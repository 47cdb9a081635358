/*
 * Shapes one client log entry for OData queries, adding the license order id, the product name and
 * the session id to the level, event, message and origin.
 */
using System;

namespace QuadaNia.Portal.Shared.Dtos.ODataDtos
{
    public class ClientLogODataDto : MayFail
    {
        public int Id { get; set; }

        public Guid LicenseOrderId { get; set; }

        public string ProductName { get; set; } = string.Empty;

        public string Level { get; set; } = string.Empty;

        public string EventId { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;

        public DateTime Created { get; set; }

        public string ElevationReason { get; set; } = string.Empty;

        /// <summary>
        /// IpAddress, DeviceName and SessionId have no default, so they may be null.
        /// </summary>
        public string IpAddress { get; set; }

        public string DeviceName { get; set; }

        public string SessionId { get; set; }
    }
}
