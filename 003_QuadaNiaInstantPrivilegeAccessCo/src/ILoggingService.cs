/*
 * Logging contract with one group of methods for each level. An entry is tied either to a user
 * name or to a LiteDB session id, may carry an EventId, and takes a logToServer flag. Because the
 * params args come last, a caller that passes format arguments by position must first supply the
 * optional user and logToServer values.
 */
using LiteDB;
using Microsoft.Extensions.Logging;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public interface ILoggingService
    {
        public void LogDebug(string message, params object[] args);
        public void LogError(string message, string? username = null, bool logToServer = false, params object[] args);
        public void LogError(string message, BsonValue sessionId, bool logToServer = false, params object[] args);
        public void LogWarning(string message, string? username = null, bool logToServer = false, params object[] args);
        public void LogCritical(string message, string? username = null, bool logToServer = false, params object[] args);
        public void LogInformation(string message, string? username = null, bool logToServer = false, params object[] args);
        public void LogInformation(string message, BsonValue sessionId, bool logToServer = false, params object[] args);
        public void LogInformation(EventId eventId, string message, string? username = null, bool logToServer = false, params object[] args);
        /// <summary>
        /// In this overload elevationReason comes before logToServer, so positional calls to it
        /// differ from calls to the others.
        /// </summary>
        public void LogInformation(EventId eventId, string message, BsonValue sessionId, string? elevationReason = "", bool logToServer = false, params object[] args);
        public void LogDebug(EventId eventId, string message, params object[] args);
        public void LogError(EventId eventId, string message, string? username = null, bool logToServer = false, params object[] args);
        public void LogWarning(EventId eventId, string message, string? username = null, bool logToServer = false, params object[] args);
        public void LogCritical(EventId eventId, string message, string? username = null, bool logToServer = false, params object[] args);
        /// <summary>
        /// The general form names the level directly and takes no user or session.
        /// </summary>
        public void Log(LogLevel logLevel, EventId eventId, string message, bool logToServer = false, params object[] args);
    }
}
