/*
 * Shapes one client status row for OData queries: user, product, license validity, origin,
 * application version and timestamps.
 */
using System;

namespace QuadaNia.Portal.Shared.Dtos.ODataDtos
{
    public class ClientStatusODataDto : MayFail
    {
        public int Id { get; set; }

        public string User { get; set; } = string.Empty;

        public string ProductName { get; set; } = string.Empty;

        public bool ValidLicense { get; set; }

        public string IpAddress { get; set; }

        public string DeviceName { get; set; }

        public DateTime Updated { get; set; }

        public DateTime Created { get; set; }

        public string ApplicationVersion { get; set; }

        /// <summary>
        /// Deletedby is a plain int, so an unset value reads as 0.
        /// </summary>
        public int Deletedby { get; set; }
    }
}
