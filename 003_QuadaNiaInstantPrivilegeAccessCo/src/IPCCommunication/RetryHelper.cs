/*
 * Retries an operation with a delay that doubles after each failure. The two RetryOnException
 * forms retry only when the operation throws IOException, and RetryOnFailure retries while it
 * returns false. Each failure raises a count; once the count exceeds maxRetries the method logs an
 * error and gives up, so the operation runs at most maxRetries + 1 times. With maxRetries 3 and
 * 100 ms, the waits are 100, 200 and 400 ms, and the fourth failure ends it.
 */
using System;
using System.IO;
using System.Threading;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public class RetryHelper : IRetryHelper
    {
        /// <summary>
        /// Lazy, so the logging service is first created when a retry method runs, not when the
        /// helper is built.
        /// </summary>
        private readonly Lazy<ILoggingService> _logger;
        public RetryHelper(Lazy<ILoggingService> logger)
        {
            _logger = logger;
        }

        public void RetryOnException(Action action, int maxRetries, int initialDelayMilliseconds = 100)
        {
            var log = _logger.Value;
            var retryCount = 0;
            var delay = initialDelayMilliseconds;

            while (true)
            {
                try
                {
                    action();
                    break;
                }
                #pragma warning disable CS0168 // Variable is declared but never used
                catch (IOException ex)
                {
                    retryCount++;
                    // With maxRetries 0 or less, the first failure already gives up, so the action
                    // runs once.
                    if (retryCount > maxRetries)
                    {
                        log?.LogError("RetryError: Operation failed after " + maxRetries + " retries.");
                        return;
                    }

                    log?.LogDebug("IO operation failed. Retrying in " + delay + "ms... (Attempt " + retryCount + " of " + maxRetries + ")");
                    Thread.Sleep(delay);
                    delay *= 2; // Exponential backoff
                }
            }
        }

        public T RetryOnException<T>(Func<T> func, int maxRetries, int initialDelayMilliseconds = 100)
        {
            var log = _logger.Value;
            var retryCount = 0;
            var delay = initialDelayMilliseconds;

            while (true)
            {
                try
                {
                    // Any exception other than IOException leaves the loop and reaches the caller
                    // at once, with no retry.
                    return func();
                }
                catch (IOException ex)
                {
                    retryCount++;
                    if (retryCount > maxRetries)
                    {
                        log?.LogError("RetryError: Operation failed after " + maxRetries + " retries.");
                        // Giving up yields default(T), such as null or 0, which looks the same as
                        // a real result of that value.
                        return default(T);
                    }

                    log?.LogDebug("IO operation failed. Retrying in " + delay + "ms... (Attempt " + retryCount + " of " + maxRetries + ")");
                    Thread.Sleep(delay);
                    delay *= 2; // Exponential backoff
                }
            }
        }

        public bool RetryOnFailure(Func<bool> func, int maxRetries, int initialDelayMilliseconds = 100)
        {
            var log = _logger.Value;
            var retryCount = 0;
            var delay = initialDelayMilliseconds;

            while (true)
            {
                // Exceptions from func are not caught here, so they end the loop at once.
                var result = func();

                if (result)
                    return result;

                log.LogDebug("Starting retry!");

                retryCount++;
                log.LogDebug("Retry attempt " + retryCount + "/" + maxRetries + " for operation.");
                if (retryCount > maxRetries)
                {
                    log?.LogError("RetryError: Operation failed after " + maxRetries + " retries.");
                    return false;
                }

                // Each failure that is retried is logged at error level as well as at debug level.
                log?.LogError("Exec of command failed. Retrying in " + delay + "ms... (Attempt " + retryCount + " of " + maxRetries + ")");
                Thread.Sleep(delay);
                delay *= 2; // Exponential backoff
            }
        }
    }
}
