/*
 * Base for results that can fail; a non-blank FailureReason marks the failure.
 */
using System.Text.Json.Serialization;

namespace QuadaNia.Portal.Shared
{
    public class MayFail
    {
        public string FailureReason { get; set; }

        /// <summary>
        /// IsSuccess is left out of JSON and is worked out again from FailureReason, so null, empty
        /// or whitespace all mean success.
        /// </summary>
        [JsonIgnore]
        public bool IsSuccess => string.IsNullOrWhiteSpace(this.FailureReason);
    }
}
