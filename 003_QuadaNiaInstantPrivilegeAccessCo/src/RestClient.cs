/*
 * Sends client status and log entries over HTTP to an endpoint derived from configuration, and
 * falls back to local offline storage when sends fail. Each public method first runs
 * InitializeClient, so the shared HttpClient exists and carries the current Organization,
 * Subscription and Username headers. CreateStatusUpdate posts a status. When the server accepts
 * it, stored statuses and then stored logs are replayed; when it fails, the status is stored
 * instead. SendLogDirectly stores a failed log itself, adding a "client offline" warning first
 * when storage reports none. Errors are logged and turned into null or false results, not thrown
 * to callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using QuadaNia.Portal.Requests.Clients;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Instant.Privilege.Access.Common;

public class RestClient : IRestClient
{
    /// <summary>
    /// Null until the first InitializeClient call; after that the one instance is shared by every
    /// send.
    /// </summary>
    private HttpClient _httpClient;
    private readonly ILicenseHandler _licenseHandler;
    private readonly ILogger<ApplicationLogs> _logger;
    private readonly IConfiguration _configuration;
    /// <summary>
    /// Holds statuses and logs queued while the server cannot be reached; the sync methods read it
    /// back and remove what was sent.
    /// </summary>
    private readonly OfflineStorageService? _offlineStorage;

    public RestClient(ILicenseHandler licenseHandler, ILogger<ApplicationLogs> logger, IConfiguration configuration, OfflineStorageService? offlineStorage = null)
    {
        _licenseHandler = licenseHandler;
        _logger = logger;
        _configuration = configuration;
        _offlineStorage = offlineStorage;
    }

    /// <summary>
    /// Creates the HttpClient once, on the first call that gets the licence and endpoint. Later
    /// calls only refresh the Organization, Subscription and Username headers. BaseAddress is
    /// fixed from that call.
    /// </summary>
    private void InitializeClient()
    {
        if (_httpClient == null)
        {
            var license = _licenseHandler.GetLicense();

            var subscription = license.SubscriptionId.ToString();
            var organization = license.OrganizationId.ToString();

            var publicKey = _configuration.GetValue<string>("PublicKey");
            var endpoint = Util.GetEndpoint(publicKey);

            _httpClient = new HttpClient();
            _httpClient.BaseAddress = new Uri(endpoint);
            _httpClient.DefaultRequestHeaders.Add("Organization", organization);
            _httpClient.DefaultRequestHeaders.Add("Subscription", subscription);
            _httpClient.DefaultRequestHeaders.Add("Username", Util.GetLoggedInUsers());
        }
        else
        {
            // The licence and logged-in user are read again on every later call, so a change
            // between calls reaches the headers.
            var license = _licenseHandler.GetLicense();
            var subscription = license.SubscriptionId.ToString();
            var organization = license.OrganizationId.ToString();
            var user = Util.GetLoggedInUsers();

            // A header is replaced only when it exists and any of its values differs. For example,
            // if Organization holds A and the licence now gives B, Remove then Add leaves the
            // single value B. A header that is absent is not added back here.
            if (_httpClient.DefaultRequestHeaders.TryGetValues("Organization", out var orgValues)
             && orgValues.Any(x => !x.Equals(organization)))
            {
                _httpClient.DefaultRequestHeaders.Remove("Organization");
                _httpClient.DefaultRequestHeaders.Add("Organization", organization);
            }

            if (_httpClient.DefaultRequestHeaders.TryGetValues("Subscription", out var subValues)
             && subValues.Any(x => !x.Equals(subscription)))
            {
                _httpClient.DefaultRequestHeaders.Remove("Subscription");
                _httpClient.DefaultRequestHeaders.Add("Subscription", subscription);
            }

            if (_httpClient.DefaultRequestHeaders.TryGetValues("Username", out var userValues)
             && userValues.Any(x => !x.Equals(user)))
            {
                _httpClient.DefaultRequestHeaders.Remove("Username");
                _httpClient.DefaultRequestHeaders.Add("Username", user);
            }
        }
    }

    /// <summary>
    /// Fetches settings with a GET on "Settings". A network error, a non-200 reply and a
    /// deserialization error all end in the catch, so the caller gets null in each case.
    /// </summary>
    public async Task<OrganizationSettingsDto> GetServerSettings(CreateClientStatusCommand status)
    {
        try
        {
            InitializeClient();
            var jsonString = JsonSerializer.Serialize(status);
            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var response = await _httpClient.GetAsync("Settings");
            var contentString = await response.Content.ReadAsStringAsync();
            // Only 200 counts as success, so 201 or 204 also throw. The message joins the status
            // code and the response body with no separator.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                throw new Exception($"{response.StatusCode}{contentString}");
            // Web defaults read the JSON with camelCase, case-insensitive property names.
            return System.Text.Json.JsonSerializer.Deserialize<OrganizationSettingsDto>(contentString,
                new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }
        catch (Exception httpException)
        {
            _logger.Log(LogLevel.Error, $"HTTP error when GetServerSettings: {httpException}");
        }

        return null;
    }

    public async Task<OrganizationSettingsDto> CreateStatusUpdate(CreateClientStatusCommand status)
    {
        try
        {
            // Created is stamped only when it is empty, so a status that already has a time keeps
            // it through storage and later replay.
            if (!status.Created.HasValue)
                status.Created = DateTime.UtcNow;
            InitializeClient();
            var jsonString = JsonSerializer.Serialize(status);
            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            // Any failure from here on, including a non-200 reply, skips the replay and goes to
            // the catch, which stores this status.
            var response = await _httpClient.PostAsync("Settings", content);
            var contentString = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                throw new Exception($"{response.StatusCode}{contentString}");

            // Stored statuses, then stored logs, are replayed only after the server has accepted
            // this status. A failed replay leaves them stored and does not store this status.
            try
            {
                await SyncStoredStatuses();
                await SyncStoredLogs(status.IpAddress, status.DeviceName, status.OrganizationId, status.SubscriptionId);
            }
            catch (Exception syncException)
            {
                _logger.Log(LogLevel.Error, "Error when replaying stored entries: " + syncException.Message);
            }
            return System.Text.Json.JsonSerializer.Deserialize<OrganizationSettingsDto>(contentString,
                new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }
        catch (Exception httpException)
        {
            // Failures of the post are logged at Debug, not Error, before the status is stored.
            _logger.Log(LogLevel.Debug, "HTTP error when CreateStatusUpdate: " + httpException.Message);
            _logger.Log(LogLevel.Debug, "Saving CreateStatusUpdate locally due to offline status.");
            try
            {
                // If storing also fails, that is logged as an Error and the status is lost; the
                // method returns null either way.
                _offlineStorage!.StoreClientStatus(status);
                _logger.Log(LogLevel.Debug, "CreateStatusUpdate saved locally due to offline status.");
            }
            catch (Exception dbException)
            {
                _logger.Log(LogLevel.Error, "Error trying to save CreateStatusUpdate locally: " + dbException.Message);
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true only when SendLogDirectly reports success. On failure that method has already
    /// stored the log, so the exception thrown here only routes the call to the Error log and a
    /// false result.
    /// </summary>
    public async Task<bool> PostLog(CreateClientLogCommand log)
    {
        try
        {
            if (!log.Created.HasValue)
                log.Created = DateTime.UtcNow;
            InitializeClient();

            if (!await SendLogDirectly(log))
                throw new Exception("Failed to send log");
            return true;
        }
        catch (Exception httpException)
        {
            _logger.Log(LogLevel.Error, "HTTP error when PostLog: " + httpException.Message);
        }

        return false;
    }

    /// <summary>
    /// Each stored log is sent through SendLogDirectly and removed from storage only after a
    /// successful send. A failed removal is logged and the loop goes on to the next log.
    /// </summary>
    private async Task SyncStoredLogs(string ipAddress, string deviceName, Guid organizationId, Guid subscriptionId)
    {
        var storedLogs = _offlineStorage.RetrieveStoredLogs();

        foreach (var storedLog in storedLogs)
            if (await SendLogDirectly(storedLog))
                try
                {
                    _offlineStorage.RemoveStoredLogById(storedLog.Id);
                }
                catch (Exception dbException)
                {
                    _logger.Log(LogLevel.Error,
                        $"Error removing stored log with Id {storedLog.Id}: {dbException.Message}");
                }

        // The "back online" entry is sent whenever storage held at least one log when it was read,
        // even if some of those sends failed.
        if (storedLogs.Any())
        {
            var logCommand = new CreateClientLogCommand
            {
                Level = "Information",
                EventId = "clientonline",
                Message = "Client is back online.",
                IpAddress = ipAddress,
                DeviceName = deviceName,
                OrganizationId = organizationId,
                SubscriptionId = subscriptionId,
                Created = DateTime.UtcNow
            };
            await SendLogDirectly(logCommand);
        }
    }

    /// <summary>
    /// Replays stored statuses one by one, removing each only after SendStatusDirectly succeeds. A
    /// null result from storage means there is nothing to replay.
    /// </summary>
    private async Task SyncStoredStatuses()
    {
        var storedStatuses = _offlineStorage.RetrieveStoredStatuses();
        if (storedStatuses is null)
            return;

        foreach (var storedStatus in storedStatuses)
            if (await SendStatusDirectly(storedStatus))
                try
                {
                    _offlineStorage.RemoveStoredStatusById(storedStatus.Id);
                }
                catch (Exception dbException)
                {
                    _logger.Log(LogLevel.Error,
                        $"Error removing stored status with Id {storedStatus.Id}: {dbException.Message}");
                }
    }

    /// <summary>
    /// Makes the same POST to "Settings" as CreateStatusUpdate but only returns a bool. It neither
    /// stores nor replays, so a status that fails during replay stays in storage for the next
    /// successful update, and replay does not call itself again.
    /// </summary>
    private async Task<bool> SendStatusDirectly(CreateClientStatusCommand status)
    {
        try
        {
            if (!status.Created.HasValue)
                status.Created = DateTime.UtcNow;
            InitializeClient();

            var jsonString = JsonSerializer.Serialize(status);
            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var response = await _httpClient.PostAsync("Settings", content);
            var contentString = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                throw new Exception($"{response.StatusCode}{contentString}");

            return true;
        }
        catch (Exception httpException)
        {
            _logger.Log(LogLevel.Error, "Error when sending status directly: " + httpException.Message);
        }

        return false;
    }

    /// <summary>
    /// Posts to "Log" and reports success as a bool. On any failure it stores the log locally, so
    /// every caller that gets false can count on the log being kept.
    /// </summary>
    private async Task<bool> SendLogDirectly(CreateClientLogCommand log)
    {
        try
        {
            if (!log.Created.HasValue)
                log.Created = DateTime.UtcNow;

            InitializeClient();

            var jsonString = JsonSerializer.Serialize(log);
            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var response = await _httpClient.PostAsync("Log", content);
            var contentString = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                throw new Exception($"{response.StatusCode}{contentString}");

            return true;
        }
        catch (Exception httpException)
        {
            _logger.Log(LogLevel.Error, $"Error when sending log directly: Request failed");
            _logger.Log(LogLevel.Debug, httpException, "Error when sending log directly: {Message}", httpException.Message);

            // The offline warning copies the failed log's address, device and organization and
            // subscription IDs. It is stored before the failed log and only when storage reports
            // no offline log yet.
            if (!_offlineStorage!.HasOfflineLog())
            {
                var offlineLog = new CreateClientLogCommand
                {
                    Level = "Warning",
                    EventId = "clientoffline",
                    Message = "Client is offline.",
                    IpAddress = log.IpAddress,
                    DeviceName = log.DeviceName,
                    OrganizationId = log.OrganizationId,
                    SubscriptionId = log.SubscriptionId,
                    Created = DateTime.UtcNow
                };
                _offlineStorage.StoreClientLog(offlineLog);
            }

            // Save the log to local storage
            _offlineStorage!.StoreClientLog(log);
            _logger.Log(LogLevel.Debug, "Log saved locally due to offline status.");
        }

        // Reached only after a failure, once the log has been stored.
        return false;
    }
}
