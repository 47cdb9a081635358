/*
 * Stores client log commands and client status commands in the local LiteDB database, in the
 * client_logs and client_status collections. Each operation opens its own connection from
 * DbContext inside RetryHelper.RetryOnException, so calls share no open connection and a failing
 * operation is attempted up to the configured number of times. Callers store items, read them all
 * back with RetrieveStoredLogs or RetrieveStoredStatuses, and remove each by id. HasOfflineLog
 * reports whether a stored log has the event id "clientoffline".
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaNia.Crypto;
using QuadaNia.Instant.Privilege.Access.Common.Models;
using QuadaNia.Portal.Requests.Clients;
using QuadaNia.Instant.Privilege.Access.Common.IPCCommunication;
using Microsoft.Extensions.Configuration;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public class OfflineStorageService
    {
        private DbContext _dbContext;
        private readonly IRetryHelper _retryHelper;

        /// <summary>
        /// Default retry count, used unless AppSettings:maxRetriesDatabaseAccess is set.
        /// </summary>
        private readonly int _maxRetriesDatabaseAccess = 8;

        public OfflineStorageService(DbContext context, IRetryHelper retryHelper, IConfiguration configuration)
        {
            _dbContext = context;
            _retryHelper = retryHelper;

            // Replaces the default of 8 when the setting is present.
            _maxRetriesDatabaseAccess = configuration.GetValue("AppSettings:maxRetriesDatabaseAccess", _maxRetriesDatabaseAccess);
        }

        /// <summary>
        /// Starts false and becomes true only when the query inside the retried action completes
        /// and finds a match.
        /// </summary>
        public bool HasOfflineLog()
        {
            bool result = false;

            _retryHelper.RetryOnException(() =>
            {
                using (var database = _dbContext.CreateConnection())
                    result = database.GetCollection<CreateClientLogCommand>("client_logs").FindOne(log => log.EventId == "clientoffline") != null;
            }, _maxRetriesDatabaseAccess, 100);

            return result;
        }

        public void StoreClientLog(CreateClientLogCommand log)
        {
            _retryHelper.RetryOnException(() =>
            {
                using (var database = _dbContext.CreateConnection())
                {
                    var logs = database.GetCollection<CreateClientLogCommand>("client_logs");
                    // Stamps only entries without a time, so a Created value set by the caller is
                    // kept. A log that is already stored, such as a replayed one that failed again,
                    // is updated rather than added twice.
                    if (!log.Created.HasValue) log.Created = DateTime.UtcNow;
                    logs.Upsert(log);
                }
            }, _maxRetriesDatabaseAccess, 100);
        }

        public void StoreClientStatus(CreateClientStatusCommand status)
        {
            _retryHelper.RetryOnException(() =>
            {
                using (var database = _dbContext.CreateConnection())
                {
                    var statuses = database.GetCollection<CreateClientStatusCommand>("client_status");
                    if (!status.Created.HasValue) status.Created = DateTime.UtcNow;

                    // A status counts as a repeat when LoggedInUsers, DeviceName and
                    // SubscriptionId all match. Storing the same status three times therefore
                    // leaves one record whose Created is the latest one passed in.
                    var existing = statuses.FindOne(s => s.LoggedInUsers == status.LoggedInUsers && s.DeviceName == status.DeviceName && s.SubscriptionId == status.SubscriptionId);
                    if (existing != null)
                    {   // update timestamps on record, so the entry is considered newer than the next
                        existing.Created = status.Created;
                        statuses.Update(existing);
                    }
                    else
                        statuses.Insert(status);
                }
            }, _maxRetriesDatabaseAccess, 100);
        }

        /// <summary>
        /// Returns null, not an empty list, if the retried action never assigns the result. An
        /// empty collection gives an empty list.
        /// </summary>
        public IEnumerable<CreateClientLogCommand> RetrieveStoredLogs()
        {
            List<CreateClientLogCommand> logs = null;
            _retryHelper.RetryOnException(() =>
            {
                using (var database = _dbContext.CreateConnection())
                    logs = database.GetCollection<CreateClientLogCommand>("client_logs").FindAll().ToList();
            }, _maxRetriesDatabaseAccess, 100);

            return logs;
        }

        /// <summary>
        /// Same null-or-list rule as RetrieveStoredLogs, for the client_status collection.
        /// </summary>
        public IEnumerable<CreateClientStatusCommand> RetrieveStoredStatuses()
        {
            List<CreateClientStatusCommand> statuses = null;

            _retryHelper.RetryOnException(() =>
            {
                using (var database = _dbContext.CreateConnection())
                    statuses =  database.GetCollection<CreateClientStatusCommand>("client_status").FindAll().ToList();
            }, _maxRetriesDatabaseAccess, 100);

            return statuses;
        }

        /// <summary>
        /// logId is matched against the document _id. Deleting an id that is not stored changes
        /// nothing.
        /// </summary>
        public void RemoveStoredLogById(BsonValue logId)
        {
            _retryHelper.RetryOnException(() =>
            {
                using (var database = _dbContext.CreateConnection())
                    database.GetCollection<CreateClientLogCommand>("client_logs").Delete(logId);
            }, _maxRetriesDatabaseAccess, 100);
        }

        /// <summary>
        /// Same as RemoveStoredLogById, for the client_status collection.
        /// </summary>
        public void RemoveStoredStatusById(BsonValue statusId)
        {
            _retryHelper.RetryOnException(() =>
            {
                using (var database = _dbContext.CreateConnection())
                    database.GetCollection<CreateClientStatusCommand>("client_status").Delete(statusId);
            }, _maxRetriesDatabaseAccess, 100);
        }
    }
}
