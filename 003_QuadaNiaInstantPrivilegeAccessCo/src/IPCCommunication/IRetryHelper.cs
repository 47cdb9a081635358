/*
 * Contract for retry loops with doubling delays. Two forms retry on IOException, and one retries
 * while the function returns false.
 */
using System;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public interface IRetryHelper
    {
        void RetryOnException(Action action, int maxRetries, int initialDelayMilliseconds = 100);
        T RetryOnException<T>(Func<T> func, int maxRetries, int initialDelayMilliseconds = 100);
        bool RetryOnFailure(Func<bool> func, int maxRetries, int initialDelayMilliseconds = 100);
    }
}
