// Stand-in for the NLog.Extensions.Hosting package, which no package source here serves. It is
// compiled into the tray and hands on to NLog.Extensions.Logging, which does the logging.
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;

namespace NLog.Extensions.Hosting
{
    public static class ConfigureExtensions
    {
        /// <summary>
        /// Adds NLog, configured from the host's configuration, as the host's logging provider. It
        /// runs after the ConfigureLogging calls before it, so a ClearProviders there keeps NLog.
        /// </summary>
        public static IHostBuilder UseNLog(this IHostBuilder builder)
        {
            return builder.ConfigureLogging((context, logging) => logging.AddNLog(context.Configuration));
        }
    }
}
