/*
 * Writes log entries to the local ILogger and, when asked, sends a copy to a remote service
 * through IRestClient. Every Log method that has a logToServer flag starts the server copy first
 * and then calls the matching ILogger method inside a try/catch that discards any exception from
 * the local logger. Overloads taking a username go through LogToServer, which looks up that user's
 * active elevation in the local LiteDB ElevatedUsers collection to get a session id. Overloads
 * taking a BsonValue hand the session id straight to LogToServerAsync, which adds license, device
 * and IP details and posts the entry.
 */
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using LiteDB;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using QuadaNia.Crypto;
using QuadaNia.Instant.Privilege.Access.Common;
using QuadaNia.Instant.Privilege.Access.Common.IPCCommunication;
using QuadaNia.Instant.Privilege.Access.Common.Models;
using QuadaNia.Portal.Requests.Clients;
using Guid = System.Guid;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    /// <summary>
    /// Event ids used in these logs: informational ones are below 1000, and error and
    /// online/offline status ones start at 1001. The ids do not follow declaration order
    /// (ConnectionBusy is 11, ProcessEnded is 10), so look an id up here instead of assuming a
    /// sequence.
    /// </summary>
    public class LogEvents
    {
        public static EventId Startup() { return new EventId(2, "startup"); }
        public static EventId UserInteraction() { return new EventId(3, "interaction"); }
        public static EventId ConnectionChanged() { return new EventId(4, "connectionchanged"); }
        public static EventId ConnectionBusy() { return new EventId(11, "connectionbusy"); }

        public static EventId ElevationCreated() { return new EventId(5, "elevationcreated"); }
        public static EventId ElevationRemoved() { return new EventId(12, "elevationremoved"); }
        public static EventId ProcessStarted() { return new EventId(6, "processstarted"); }
        public static EventId ProcessEnded() { return new EventId(10, "processended"); }
        public static EventId Information() { return new EventId(7, "information"); }
        public static EventId ExecuteCommand() { return new EventId(8, "executecommand"); }
        public static EventId RecievedMessage() { return new EventId(9, "recievemessage"); }

        public static EventId Error() { return new EventId(1001, "error"); }
        public static EventId DatabaseError() { return new EventId(1002, "databaseerror"); }
        public static EventId CommunicationError() { return new EventId(1003, "communicationerror"); }
        public static EventId LicenseMissing() { return new EventId(1004, "licensemissing"); }
        public static EventId LicenseQuantityExceeded() { return new EventId(1005, "licensequantityexceeded"); }

        public static EventId OfflineStatus() { return new EventId(1006, "offlinestatus"); }
        public static EventId OnlineStatus() { return new EventId(1007, "onlinestatus"); }
    }

    /// <summary>
    /// Category type for the injected ILogger&lt;ApplicationLogs&gt;.
    /// </summary>
    public class ApplicationLogs
    {
    }

    public class LoggingService : ILoggingService
    {
        private readonly ILogger<ApplicationLogs> _logger;
        private readonly ILicenseHandler _licenseHandler;
        private readonly IRestClient _restClient;
        private readonly DbContext _dbContext;
        private readonly IRetryHelper _retryHelper;
        /// <summary>
        /// Fixed at 8 here, unlike OfflineStorageService, which reads its retry count from
        /// configuration.
        /// </summary>
        private readonly int _maxRetriesDatabaseAccess = 8;

        /// <summary>
        /// dbContext and retryHelper are optional. If either is null, LogToServer skips the session
        /// lookup and the server entry has no SessionId.
        /// </summary>
        public LoggingService(ILogger<ApplicationLogs> logger, ILicenseHandler licenseHandler, IRestClient restClient, DbContext dbContext = null, IRetryHelper retryHelper = null)
        {
            _logger = logger;
            _licenseHandler = licenseHandler;
            _restClient = restClient;
            _dbContext = dbContext;
            _retryHelper = retryHelper;
        }

        public void LogToServer(LogLevel logLevel, EventId? eventId, string username, string message, params object[] args)
        {   // log to server. To make it searchable per sessions, we need to get the sessionid. we are already logged in the server

            // Stays null when there is no database or no active elevation matches;
            // LogToServerAsync then sends a null SessionId.
            BsonValue sessionId = null;
            if (_dbContext != null && _retryHelper != null)
            {
                _retryHelper.RetryOnException(() =>
                {
                    using (var database = _dbContext.CreateConnection())
                    {
                        // Matches only this user's elevation whose AdminUntil is still in the
                        // future in UTC. If more than one matches, SingleOrDefault throws inside
                        // the action that the retry helper runs.
                        var elevatedUser = database.GetCollection<ElevatedUser>("ElevatedUsers", BsonAutoId.ObjectId).Query()
                            .Where(e => e.UserName == username && e.AdminUntil > DateTime.UtcNow).SingleOrDefault();

                        sessionId = elevatedUser?.ElevatedUserId;
                    }
                }, _maxRetriesDatabaseAccess, 100);
            }

            // The returned task is not awaited, so this method returns before the post finishes
            // and the caller never sees its outcome. The elevation reason is always empty on this
            // path.
            LogToServerAsync(logLevel, eventId, sessionId, message, string.Empty, args);
        }

        public async Task LogToServerAsync(LogLevel logLevel, EventId? eventId, BsonValue sessionId, string message, string elevationReason, params object[] args)
        {
            // This runs inside the async method, so an exception from GetLicense faults the
            // returned task and is not written to the local logger.
            var licenseInformation = _licenseHandler.GetLicense();
            var organizationId = licenseInformation.OrganizationId;
            var subscriptionId = licenseInformation.SubscriptionId;

            // EventId.ToString gives the name when one is set, so ElevationCreated is sent as
            // "elevationcreated" rather than 5. A missing event id gives an empty string.
            var eventTypeString = eventId.HasValue ? eventId.Value.ToString() : "";
            // Formatting is applied only when args are present. For example, "{0} started" with
            // args ["x"] becomes "x started", while with no args the braces are sent unchanged.
            var messageString = (args == null || args.Length == 0) ? message : String.Format(message, args);

            var log = new CreateClientLogCommand()
            {
                Level = logLevel.ToString(),
                EventId = eventTypeString,
                Message = messageString,
                ElevationReason = elevationReason,
                DeviceName = Environment.MachineName,
                IpAddress = Util.GetIPAddress(),
                OrganizationId = organizationId,
                SubscriptionId = subscriptionId,
                SessionId = sessionId?.RawValue?.ToString()
            };

            // Only the post is guarded. A failure is written to the local logger with the
            // exception message and is neither retried nor stored offline here.
            try
            {
                await _restClient.PostLog(log);
            }
            catch (Exception ex)
            {
                _logger.LogError("Could not log to server: " + ex.Message);
            }
        }

        /// <summary>
        /// Debug entries go only to the local logger and are never sent to the server.
        /// </summary>
        public void LogDebug(string message, params object[] args)
        {
            try
            {
                _logger.LogDebug(message, args);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The server copy is started outside the try, so an exception thrown by the session lookup
        /// in LogToServer is not caught here, while a failure in the local logger is.
        /// </summary>
        public void LogError(string message, string username = null, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServer(LogLevel.Error, null, username, message, args);
            try
            {
                _logger.LogError(message, args);
            }
            catch
            {
            }
        }

        /// <summary>
        /// For callers that already have the session id: the database lookup is skipped and
        /// LogToServerAsync is started without being awaited.
        /// </summary>
        public void LogError(string message, BsonValue sessionId, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServerAsync(LogLevel.Error, null, sessionId, message, string.Empty, args);
            try
            {
                _logger.LogError(message, args);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as LogError: an optional server copy found by user name, then local logging
        /// with any exception discarded.
        /// </summary>
        public void LogWarning(string message, string username, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServer(LogLevel.Warning, null, username, message, args);
            try
            {
                _logger.LogWarning(message, args);
            }
            catch
            {
            }
        }

        public void LogCritical(string message, string username, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServer(LogLevel.Critical, null, username, message, args);
            try
            {
                _logger.LogCritical(message, args);
            }
            catch
            {
            }
        }

        public void LogInformation(string message, string username, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServer(LogLevel.Information, null, username, message, args);
            try
            {
                _logger.LogInformation(message, args);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Like the BsonValue LogError overload, the session id is used as given and the server
        /// task is not awaited.
        /// </summary>
        public void LogInformation(string message, BsonValue sessionId, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServerAsync(LogLevel.Information, null, sessionId, message, string.Empty, args);
            try
            {
                _logger.LogInformation(message, args);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The EventId overloads from here on mirror those above but pass the event id both to the
        /// server entry and to the local logger.
        /// </summary>
        public void LogDebug(EventId eventId, string message, params object[] args)
        {
            try
            {
                _logger.LogDebug(eventId, message, args);
            }
            catch
            {
            }
        }

        public void LogError(EventId eventId, string message, string username, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServer(LogLevel.Error, eventId, username, message, args);
            try
            {
                _logger.LogError(eventId, message, args);
            }
            catch
            {
            }
        }

        public void LogWarning(EventId eventId, string message, string username, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServer(LogLevel.Warning, eventId, username, message, args);
            try
            {
                _logger.LogWarning(eventId, message, args);
            }
            catch
            {
            }
        }

        public void LogCritical(EventId eventId, string message, string username, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServer(LogLevel.Critical, eventId, username, message, args);
            try
            {
                _logger.LogCritical(eventId, message, args);
            }
            catch
            {
            }
        }

        public void LogInformation(EventId eventId, string message, string username, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServer(LogLevel.Information, eventId, username, message, args);
            try
            {
                _logger.LogInformation(eventId, message, args);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The only overload that passes an elevation reason to the server; the local log entry
        /// does not include the reason.
        /// </summary>
        public void LogInformation(EventId eventId, string message, BsonValue sessionId, string elevationReason, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServerAsync(LogLevel.Information, eventId, sessionId, message, elevationReason, args);
            try
            {
                _logger.LogInformation(eventId, message, args);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes a null username, so the session lookup looks for an elevation whose UserName is
        /// null. The null passed to ILogger.Log means no exception is attached to the local entry.
        /// </summary>
        public void Log(LogLevel logLevel, EventId eventId, string message, bool logToServer = false, params object[] args)
        {
            if (logToServer) LogToServer(logLevel, eventId, null, message, args);
            try
            {
                _logger.Log(logLevel, eventId, null, message, args);
            }
            catch
            {
            }
        }
    }
}
