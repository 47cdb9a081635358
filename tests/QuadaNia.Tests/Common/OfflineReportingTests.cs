/*
 * Exercises the client's offline buffer and the services that write to it, each test against its
 * own temporary database. OfflineStorageService is checked for stamping, upserting, finding and
 * removing logs and statuses, and for retrying while the file is locked. RestClient is checked for
 * how it behaves with no licence. LoggingService is checked for which logs reach the portal, with
 * which session id, message and elevation reason. Elevations are set up by inserting ElevatedUser
 * rows straight into collection "ElevatedUsers", as LoggingService reads them.
 */
using Microsoft.Extensions.Configuration;
using QuadaNia.Crypto;
using QuadaNia.Instant.Privilege.Access.Common;
using QuadaNia.Instant.Privilege.Access.Common.Models;
using QuadaNia.Portal.Requests.Clients;

namespace QuadaNia.Tests.Common;

public sealed class OfflineReportingTests : IDisposable
{
    /// <summary>
    /// xUnit creates one instance of the class per test, so each test gets a fresh database folder,
    /// which Dispose removes.
    /// </summary>
    private readonly TempDatabase _db = new();

    public void Dispose() => _db.Dispose();

    [Fact]
    public void StoredLogIsStampedAndFoundAndRemovedById()
    {
        // One second of slack allows for clock resolution between this line and the moment the log
        // is stored.
        var before = DateTime.UtcNow.AddSeconds(-1);
        var stamped = new CreateClientLogCommand { Message = "stamped" };
        // This log carries its own creation time, which storage must keep rather than overwrite.
        var kept = new CreateClientLogCommand { Message = "kept", Created = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc) };

        _db.Storage.StoreClientLog(stamped);
        _db.Storage.StoreClientLog(kept);

        var logs = _db.Storage.RetrieveStoredLogs().ToList();
        // Logs come back in the order they were stored.
        Assert.Equal(new[] { "stamped", "kept" }, logs.Select(l => l.Message));
        // A log stored without a creation time is stamped when stored. Values are compared in UTC
        // because the time read back may be local.
        Assert.True(logs[0].Created!.Value.ToUniversalTime() > before);
        Assert.Equal(kept.Created, logs[1].Created!.Value.ToUniversalTime());

        // Storing a log again, as a replay that fails again does, keeps one copy of it.
        _db.Storage.StoreClientLog(logs[1]);
        // Storing a log with the same Id replaces it, so the count stays at 2.
        Assert.Equal(2, _db.Storage.RetrieveStoredLogs().Count());

        _db.Storage.RemoveStoredLogById(logs[0].Id);
        Assert.Equal("kept", Assert.Single(_db.Storage.RetrieveStoredLogs()).Message);
    }

    [Fact]
    public async Task WithoutARetrySettingALockedDatabaseIsStillRetried()
    {
        // This configuration lacks AppSettings:maxRetriesDatabaseAccess, so storage must fall back
        // to a retry count of its own.
        var storage = new OfflineStorageService(_db.Context, _db.RetryHelper, new ConfigurationBuilder().Build());
        // FileShare.None holds the database file exclusively, so opening it fails until the stream
        // is disposed 300 ms later.
        var locked = new FileStream(_db.DatabasePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
        var unlock = Task.Delay(300).ContinueWith(_ => locked.Dispose());

        storage.StoreClientLog(new CreateClientLogCommand { Message = "kept" });
        await unlock;

        Assert.Equal("kept", Assert.Single(storage.RetrieveStoredLogs()).Message);
    }

    [Fact]
    public void OfflineMarkerIsFoundByItsEventId()
    {
        // Only a log whose event id is "clientoffline" counts as the offline marker.
        // "clientonline" does not.
        _db.Storage.StoreClientLog(new CreateClientLogCommand { EventId = "clientonline" });
        Assert.False(_db.Storage.HasOfflineLog());

        _db.Storage.StoreClientLog(new CreateClientLogCommand { EventId = "clientoffline" });
        Assert.True(_db.Storage.HasOfflineLog());
    }

    [Fact]
    public void SameStatusIsKeptOnceWithItsTimeRefreshed()
    {
        var subscription = Guid.NewGuid();
        // These statuses differ only in their users and time. Device and subscription are the same
        // for all of them.
        CreateClientStatusCommand Status(string users, DateTime created) => new() { LoggedInUsers = users, DeviceName = "PC1", SubscriptionId = subscription, Created = created };
        var later = new DateTime(2026, 5, 1, 12, 0, 0, DateTimeKind.Utc);

        _db.Storage.StoreClientStatus(Status("DOMAIN\\alice", later.AddHours(-1)));
        // The same users, device and subscription count as one status, kept once with the later
        // time. Bob's status stays separate.
        _db.Storage.StoreClientStatus(Status("DOMAIN\\alice", later));
        _db.Storage.StoreClientStatus(Status("DOMAIN\\bob", later));

        var statuses = _db.Storage.RetrieveStoredStatuses().ToList();
        Assert.Equal(2, statuses.Count);
        Assert.Equal(later, statuses.Single(s => s.LoggedInUsers == "DOMAIN\\alice").Created!.Value.ToUniversalTime());

        // statuses[0] is alice's status, the first one stored, so bob's is the one left.
        _db.Storage.RemoveStoredStatusById(statuses[0].Id);
        Assert.Equal("DOMAIN\\bob", Assert.Single(_db.Storage.RetrieveStoredStatuses()).LoggedInUsers);
    }

    [Fact]
    public async Task RefusedLicenseBuffersTheStatusAndFailsTheLog()
    {
        // With no licence, RestClient cannot reach the portal.
        var client = new RestClient(new FixedLicenseHandler(null), new RecordingLogger(), _db.Configuration, _db.Storage);
        var status = new CreateClientStatusCommand { LoggedInUsers = "DOMAIN\\alice", DeviceName = "PC1" };

        // The status update gives null and the status is buffered with its Id and a creation time.
        // The log post just returns false.
        Assert.Null(await client.CreateStatusUpdate(status));
        Assert.False(await client.PostLog(new CreateClientLogCommand { Message = "hello" }));

        var stored = Assert.Single(_db.Storage.RetrieveStoredStatuses());
        Assert.Equal(status.Id, stored.Id);
        Assert.NotNull(stored.Created);
    }

    [Fact]
    public async Task ALicenceRefusedOnTheFirstCallIsLookedUpAgainWithTheEndpoint()
    {
        var licenses = new FixedLicenseHandler(null);
        var logger = new RecordingLogger();
        var client = new RestClient(licenses, logger, _db.Configuration, _db.Storage);

        // The first call fails on the missing licence. Once a licence is set, the second call gets
        // as far as looking up the endpoint with Util.GetEndpoint, and the last logged message
        // names that method.
        Assert.Null(await client.GetServerSettings(new CreateClientStatusCommand()));
        licenses.License = new QuadaNiaLicense { OrganizationId = Guid.NewGuid(), SubscriptionId = Guid.NewGuid() };
        Assert.Null(await client.GetServerSettings(new CreateClientStatusCommand()));

        // The registry holding the licence key is not on this machine, so the lookup fails there.
        Assert.Contains(nameof(Util.GetEndpoint), logger.Messages.Last());
    }

    private (LoggingService Service, RecordingRestClient Portal, QuadaNiaLicense License) LoggingBehindTheLicense()
    {
        var license = new QuadaNiaLicense { OrganizationId = Guid.NewGuid(), SubscriptionId = Guid.NewGuid() };
        var portal = new RecordingRestClient();
        // Unlike TempDatabase's LoggingService, this one has a licence handler, a portal client
        // and the database, so logs marked for the server are posted.
        return (new LoggingService(new RecordingLogger(), new FixedLicenseHandler(license), portal, _db.Context, _db.RetryHelper), portal, license);
    }

    [Fact]
    public void ServerLogCarriesTheSessionOfTheUsersActiveElevation()
    {
        // Alice's elevation lasts 30 more minutes. Bob's ended a minute ago.
        var active = new ElevatedUser { UserName = "DOMAIN\\alice", AdminUntil = DateTime.UtcNow.AddMinutes(30) };
        using (var database = _db.Context.CreateConnection())
        {
            // BsonAutoId.ObjectId makes Insert fill ElevatedUserId, which the log must then carry
            // as its session id.
            var elevations = database.GetCollection<ElevatedUser>("ElevatedUsers", LiteDB.BsonAutoId.ObjectId);
            elevations.Insert(active);
            elevations.Insert(new ElevatedUser { UserName = "DOMAIN\\bob", AdminUntil = DateTime.UtcNow.AddMinutes(-1) });
        }
        var (service, portal, license) = LoggingBehindTheLicense();

        // The {0} placeholder is filled with "cmd.exe". The log gets alice's elevation id, the
        // level name and the licence's subscription id.
        service.LogWarning("Process {0} denied", "DOMAIN\\alice", true, "cmd.exe");
        service.LogError("Revoke failed", "DOMAIN\\bob", true);

        Assert.Equal(2, portal.Logs.Count);
        Assert.Equal(active.ElevatedUserId.ToString(), portal.Logs[0].SessionId);
        Assert.Equal("Process cmd.exe denied", portal.Logs[0].Message);
        Assert.Equal("Warning", portal.Logs[0].Level);
        Assert.Equal(license.SubscriptionId, portal.Logs[0].SubscriptionId);
        // Bob's elevation has expired, so his log carries no session id.
        Assert.Null(portal.Logs[1].SessionId);
    }

    [Fact]
    public void LogsWithAGivenSessionKeepMessageAndReasonApart()
    {
        var (service, portal, _) = LoggingBehindTheLicense();
        var session = LiteDB.ObjectId.NewObjectId();

        // Given a session directly, the message stays in Message and ElevationReason is empty.
        service.LogInformation("Elevation started", session, true);
        // The reason travels apart from the message, and the event id is expected as
        // "elevationcreated".
        service.LogInformation(LogEvents.ElevationCreated(), "Elevated", session, "Installing drivers", true);
        // Without the server flag this log stays local, so only two logs reach the portal.
        service.LogInformation("Local only", "DOMAIN\\alice");

        Assert.Equal(2, portal.Logs.Count);
        Assert.Equal(("Elevation started", "", session.ToString()), (portal.Logs[0].Message, portal.Logs[0].ElevationReason, portal.Logs[0].SessionId));
        Assert.Equal(("Elevated", "Installing drivers", "elevationcreated"), (portal.Logs[1].Message, portal.Logs[1].ElevationReason, portal.Logs[1].EventId));
    }
}
