/*
 * Tests RetryHelper: IOException is retried with a delay that doubles from the given start, and
 * other exceptions pass straight through. After the retries run out, the generic form returns the
 * default value, and RetryOnFailure repeats a call until it returns true or the retries are used
 * up. Each retry message goes to a recording logger through a lazily built LoggingService.
 */
using QuadaNia.Instant.Privilege.Access.Common;
using QuadaNia.Instant.Privilege.Access.Common.IPCCommunication;

namespace QuadaNia.Tests.Common;

public class RetryHelperTests
{
    private readonly RecordingLogger _logger = new();
    private readonly RetryHelper _retry;

    public RetryHelperTests()
    {
        _retry = new RetryHelper(new Lazy<ILoggingService>(() => new LoggingService(_logger, null!, null!)));
    }

    [Fact]
    public void IOExceptionsAreRetriedWithDoublingDelays()
    {
        var calls = 0;

        // With 3 retries from 1 ms, the two failures wait 1 ms and then 2 ms, and the third call
        // succeeds.
        _retry.RetryOnException(() =>
        {
            if (++calls < 3)
            {
                throw new IOException("locked");
            }
        }, 3, 1);

        Assert.Equal(3, calls);
        // Each retry log is matched on the 15 characters of "Retrying in Nms" from where
        // "Retrying" starts.
        Assert.Equal(new[] { "Retrying in 1ms", "Retrying in 2ms" }, _logger.Messages.Select(m => m.Substring(m.IndexOf("Retrying"), 15)));
    }

    [Fact]
    public void RetriesEndWithDefaultOnceExhausted()
    {
        var calls = 0;

        // Two retries mean three calls in all. The result is then null and the failure is logged
        // rather than thrown.
        var result = _retry.RetryOnException<string>(() => { calls++; throw new IOException("locked"); }, 2, 1);

        Assert.Null(result);
        Assert.Equal(3, calls);
        Assert.Contains("RetryError: Operation failed after 2 retries.", _logger.Messages);

        calls = 0;
        // The non-generic form also stops without throwing: one retry gives two calls.
        _retry.RetryOnException(() => { calls++; throw new IOException("locked"); }, 1, 1);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void OtherExceptionsAreNotCaught()
    {
        var calls = 0;

        // Exceptions other than IOException escape at once, so calls stays at 1.
        Assert.Throws<InvalidOperationException>(() => _retry.RetryOnException(() => { calls++; throw new InvalidOperationException(); }, 3, 1));
        Assert.Throws<InvalidOperationException>(() => _retry.RetryOnException<int>(() => throw new InvalidOperationException(), 3, 1));
        Assert.Equal(1, calls);
    }

    [Fact]
    public void RetryOnFailureRepeatsUntilTrueOrOutOfRetries()
    {
        var calls = 0;
        // The call returns true on its third try, within 3 retries.
        Assert.True(_retry.RetryOnFailure(() => ++calls == 3, 3, 1));
        Assert.Equal(3, calls);

        calls = 0;
        // With 2 retries the call runs three times, and false comes back.
        Assert.False(_retry.RetryOnFailure(() => { calls++; return false; }, 2, 1));
        Assert.Equal(3, calls);
    }
}
