/*
 * Returns a JWT to the caller; RefreshToken and OrganizationId are JsonIgnore, so the JSON holds
 * only JwtToken and FailureReason.
 */
using System;

using System.Text.Json.Serialization;

namespace QuadaNia.Portal.Shared.Dtos
{
    public class AuthenticationDto : MayFail
    {
        public string JwtToken { get; set; }

        [JsonIgnore]
        public string RefreshToken { get; set; }

        [JsonIgnore]
        public Guid OrganizationId { get; set; }
    }
}
