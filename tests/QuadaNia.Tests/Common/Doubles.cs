/*
 * Test doubles shared by the common tests. RecordingLogger keeps each formatted log line.
 * FixedLicenseHandler hands out a licence that a test can set or clear at any time.
 * RecordingRestClient keeps the logs posted to it. TempDatabase wires a DbContext, a RetryHelper
 * and an OfflineStorageService to a fresh database file, and deletes the file's folder when
 * disposed.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using QuadaNia.Crypto;
using QuadaNia.Instant.Privilege.Access.Common;
using QuadaNia.Instant.Privilege.Access.Common.IPCCommunication;
using QuadaNia.Portal.Requests.Clients;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Tests.Common;

/// <summary>
/// Keeps what is logged, formatted.
/// </summary>
public class RecordingLogger : ILogger<ApplicationLogs>
{
    public List<string> Messages { get; } = new();

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        // Applying the formatter stores the final text, so tests compare whole messages,
        // placeholders included.
        Messages.Add(formatter(state, exception));
    }
}

/// <summary>
/// Hands out the licence it is given, or none; the licence check itself is not part of these tests.
/// </summary>
public class FixedLicenseHandler : ILicenseHandler
{
    public FixedLicenseHandler(QuadaNiaLicense? license)
    {
        License = license;
    }

    public QuadaNiaLicense? License { get; set; }

    /// <summary>
    /// This returns License as it is, null included. The null-forgiving operator only silences the
    /// compiler.
    /// </summary>
    public QuadaNiaLicense GetLicense() => License!;

    /// <summary>
    /// The handler counts as valid just while a licence is set. Tests assign License midway to
    /// switch from refusal to acceptance.
    /// </summary>
    public bool Validate() => License != null;
}

/// <summary>
/// Keeps the logs posted to it.
/// </summary>
public class RecordingRestClient : IRestClient
{
    public List<CreateClientLogCommand> Logs { get; } = new();

    public Task<bool> PostLog(CreateClientLogCommand log)
    {
        Logs.Add(log);
        // Each post is reported as delivered, so nothing takes the path for a failed send.
        return Task.FromResult(true);
    }

    /// <summary>
    /// The status calls throw, so a test that reaches them fails at once rather than getting
    /// invented settings.
    /// </summary>
    public Task<OrganizationSettingsDto> CreateStatusUpdate(CreateClientStatusCommand status) => throw new NotSupportedException();

    public Task<OrganizationSettingsDto> GetServerSettings(CreateClientStatusCommand status) => throw new NotSupportedException();
}

/// <summary>
/// A database file in a folder of its own, removed afterwards.
/// </summary>
public sealed class TempDatabase : IDisposable
{
    /// <summary>
    /// CreateTempSubdirectory gives every instance its own folder, so tests running side by side
    /// never share a database file.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("quadania-tests").FullName;

    public TempDatabase()
    {
        DatabasePath = Path.Combine(_folder, "test.db");
        Context = new DbContext(DatabasePath);
        var logger = new RecordingLogger();
        // The Lazy delays building the LoggingService until RetryHelper first logs. It has the
        // recording logger but no licence handler or REST client.
        RetryHelper = new RetryHelper(new Lazy<ILoggingService>(() => new LoggingService(logger, null!, null!)));
        // The configuration sets a limit of 8 database retries, which OfflineStorageService reads
        // under this key.
        Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["AppSettings:maxRetriesDatabaseAccess"] = "8" }).Build();
        Storage = new OfflineStorageService(Context, RetryHelper, Configuration);
    }

    public string DatabasePath { get; }

    public DbContext Context { get; }

    public RetryHelper RetryHelper { get; }

    public IConfiguration Configuration { get; }

    public OfflineStorageService Storage { get; }

    public void Dispose()
    {
        // The recursive delete removes the database and anything else written into the folder.
        Directory.Delete(_folder, true);
    }
}
