/*
 * Describes one client log entry, stored through LiteDB under its own ObjectId key. The validator
 * only limits ElevationReason to 50 characters and Message to 256 when each has content. The
 * static Sanitize methods are separate from validation and strip characters outside a fixed
 * allowed set, so callers must apply them themselves.
 */
using FluentValidation;
using LiteDB;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using QuadaNia.Portal.Shared.Dtos;


namespace QuadaNia.Portal.Requests.Clients
{
    public class CreateClientLogCommand : ICommand<RequestResult<ClientLogDto?>>
    {
        /// <summary>
        /// A fresh ObjectId is generated for each instance, and because JSON ignores this property
        /// in both directions, an incoming id is never read.
        /// </summary>
        [BsonId]
        [JsonIgnore] // Don't include in serialization. Let LiteDB do its thing.
        public BsonValue Id { get; set; } = ObjectId.NewObjectId();
        public Guid OrganizationId { get; set; }
        public Guid SubscriptionId { get; set; }
        public string SessionId { get; set; }
        public string Level { get; set; } = string.Empty;
        public string EventId { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public DateTime? Created { get; set; }
        public string ElevationReason { get; set; } = string.Empty;
        public string IpAddress { get; set; } = string.Empty;
        public string DeviceName { get; set; } = string.Empty;
    }
    public sealed class CreateClientLogCommandValidator : AbstractValidator<CreateClientLogCommand>
    {
        // Matches all disallowed characters
        internal static readonly Regex DisallowedCharactersReason = new Regex(@"[^a-zA-ZåäöÅÄÖ0-9 \.,\-!?]", RegexOptions.Compiled);
        /// <summary>
        /// Allows everything the reason pattern allows, plus colon, parentheses and backslash.
        /// </summary>
        internal static readonly Regex DisallowedCharactersMessage = new Regex(@"[^a-zA-ZåäöÅÄÖ0-9 \.,\-!?:()\\ ]", RegexOptions.Compiled);

        // Strip all illegal characters
        public static string SanitizeReason(string reason)
        {
            // The negated class matches each disallowed character, and Replace drops every match:
            // "Need admin: now!" becomes "Need admin now!".
            return DisallowedCharactersReason.Replace(reason, string.Empty);
        }

        // Strip all illegal characters
        public static string SanitizeMessage(string message)
        {
            return DisallowedCharactersMessage.Replace(message, string.Empty);
        }

        public CreateClientLogCommandValidator()
        {
            // When covers the whole chain, so a blank or whitespace-only reason skips every check
            // and only the 50-character limit can fail.
            RuleFor(x => x.ElevationReason)
                .NotEmpty()
                .WithMessage("Reason cannot be empty.")
                .MaximumLength(50)
                .WithMessage("Reason must be 50 characters or fewer.")
                .When(x => !string.IsNullOrWhiteSpace(x.ElevationReason));
            RuleFor(x => x.Message)
                .MaximumLength(256)
                .WithMessage("Message must be 256 characters or fewer.")
                .When(x => !string.IsNullOrWhiteSpace(x.Message));
        }
    }
}
