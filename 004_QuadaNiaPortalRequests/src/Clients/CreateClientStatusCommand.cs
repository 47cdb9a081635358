/*
 * Describes a client status report, stored through LiteDB under a generated ObjectId, with a
 * validator that accepts any instance.
 */
using FluentValidation;
using LiteDB;
using System.Text.Json.Serialization;

namespace QuadaNia.Portal.Requests.Clients
{
    public class CreateClientStatusCommand : ICommand<RequestResult<bool>>
    {
        /// <summary>
        /// Each new instance gets its own ObjectId. JsonIgnore also skips this property when
        /// reading, so a deserialized status always carries a freshly generated key.
        /// </summary>
        [BsonId]
        [JsonIgnore] // Don't include in serialization. Let LiteDB do its thing.
        public BsonValue Id { get; set; } = ObjectId.NewObjectId();
        public bool ValidLicense { get; set; }
        public Guid SubscriptionId { get; set; }
        public Guid? OldSubscriptionId { get; set; }    
        public Guid OrganizationId { get; set; }
        public string LoggedInUsers { get; set; } = string.Empty;
        public string ApplicationVersion { get; set; }
        public string IpAddress { get; set; } = string.Empty;
        public string DeviceName { get; set; } = string.Empty;
        public DateTime? Created { get; set; }
    }

    /// <summary>
    /// Defines no rules, so every status passes.
    /// </summary>
    public sealed class CreateClientStatusCommandValidator : AbstractValidator<CreateClientStatusCommand>
    {
        public CreateClientStatusCommandValidator() 
        {}
    }
}
