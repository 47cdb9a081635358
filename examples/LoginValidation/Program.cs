// Validates a login the way the portal does, then buffers a client log saying so in the client's
// offline store, as it is kept while the portal cannot be reached.
//   dotnet run --project examples/LoginValidation -- <email> <password> <database file>
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;
using QuadaNia.Instant.Privilege.Access.Common;
using QuadaNia.Instant.Privilege.Access.Common.IPCCommunication;
using QuadaNia.Portal.Requests.Authentication;
using QuadaNia.Portal.Requests.Clients;

if (args.Length != 3)
{
    Console.Error.WriteLine("usage: dotnet run --project examples/LoginValidation -- <email> <password> <database file>");
    return 1;
}

var login = new LoginCommand { Email = args[0], Password = args[1] };
var validation = new LoginCommandValidator().Validate(login);
foreach (var error in validation.Errors)
{
    Console.WriteLine(error.ErrorMessage);
}
if (validation.IsValid)
{
    Console.WriteLine("The login is valid.");
}

var configuration = new ConfigurationBuilder()
    .AddInMemoryCollection(new Dictionary<string, string?> { ["AppSettings:maxRetriesDatabaseAccess"] = "8" })
    .Build();
var storage = new OfflineStorageService(new DbContext(args[2]), new RetryHelper(new Lazy<ILoggingService>(() => null!)), configuration);
storage.StoreClientLog(new CreateClientLogCommand
{
    Level = validation.IsValid ? "Information" : "Warning",
    EventId = "loginvalidation",
    Message = validation.IsValid ? $"Login of {login.Email} is valid." : $"Login of {login.Email} is invalid: {validation}",
    DeviceName = Environment.MachineName
});
Console.WriteLine($"The offline buffer holds {storage.RetrieveStoredLogs().Count()} log(s).");
return 0;
