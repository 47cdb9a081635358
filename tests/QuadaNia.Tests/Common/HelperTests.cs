/*
 * Tests the small shared helpers: OneOffScheduler's single delayed run and its per-user
 * bookkeeping, Util's GUID hash, exception text and byte conversions, enum descriptions, and the
 * paths that FileSystemHandler builds.
 */
using System.ComponentModel;
using QuadaNia.Instant.Privilege.Access.Common;
using QuadaNia.Instant.Privilege.Access.Common.IPCCommunication;

namespace QuadaNia.Tests.Common;

public class HelperTests
{
    [Fact]
    public void OneOffRunsOnceAfterItsTimeoutAndHoldsTheUserUntilThen()
    {
        var scheduler = new OneOffScheduler();
        using var ran = new CountdownEvent(1);
        var runs = 0;

        // The final 1 is the delay before the action runs. The action counts its runs and signals
        // the countdown.
        scheduler.Execute("DOMAIN\\alice", () => { Interlocked.Increment(ref runs); ran.Signal(); }, 1);

        // A user is known to the scheduler only while an action for that user is pending. Another
        // user's name is not known.
        Assert.True(scheduler.HasUser("DOMAIN\\alice"));
        Assert.False(scheduler.HasUser("DOMAIN\\bob"));
        Assert.True(ran.Wait(5000));
        // The user may be dropped just after the action signals, so the test spins briefly before
        // asserting.
        SpinWait.SpinUntil(() => !scheduler.HasUser("DOMAIN\\alice"), 2000);
        Assert.False(scheduler.HasUser("DOMAIN\\alice"));
        // Waiting more than a second after the run shows that no second run follows.
        Thread.Sleep(1200);
        Assert.Equal(1, runs);
    }

    [Fact]
    public void MD5OfGuidsDependsOnTheirOrder()
    {
        var a = Guid.Parse("11111111-1111-1111-1111-111111111111");
        var b = Guid.Parse("22222222-2222-2222-2222-222222222222");

        // An empty list still gives a fixed 32-digit lowercase hex hash.
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Util.GetMD5ForGuids(new List<Guid>()));
        Assert.Matches("^[0-9a-f]{32}$", Util.GetMD5ForGuids(new List<Guid> { a, b }));
        Assert.Equal(Util.GetMD5ForGuids(new List<Guid> { a, b }), Util.GetMD5ForGuids(new List<Guid> { a, b }));
        // The hash follows list order, so swapping the same two GUIDs changes it. Callers that
        // need a stable hash must keep a stable order.
        Assert.NotEqual(Util.GetMD5ForGuids(new List<Guid> { a, b }), Util.GetMD5ForGuids(new List<Guid> { b, a }));
    }

    [Fact]
    public void ExceptionMessageNamesEveryInnerException()
    {
        Assert.Equal("A ", Util.GetExceptionMessage(new Exception("A")));
        // These strings fix the exact spacing and separators of the message, from the outer
        // exception down to the innermost. Any change to that format breaks them.
        Assert.Equal("A  Exception: B Exception: C - ", Util.GetExceptionMessage(new Exception("A", new Exception("B", new Exception("C")))));
    }

    [Fact]
    public void BytesConvertInUnitsOf1024()
    {
        // 1,572,864 is 1.5 × 1024 × 1024 and 536,870,912 is 0.5 × 1024³, so both conversions
        // divide by powers of 1024.
        Assert.Equal(1.5, Util.ConvertByteToMegabyte(1_572_864));
        Assert.Equal(0.5, Util.ConvertByteToGigabyte(536_870_912));
    }

    private enum Kind
    {
        [Description("Named kind")] Named,
        Plain
    }

    [Fact]
    public void EnumDescriptionFallsBackToNameAndUnknown()
    {
        Assert.Equal("Named kind", Kind.Named.GetDescription());
        Assert.Equal("Plain", Kind.Plain.GetDescription());
        // A null enum gives "Unknown" rather than throwing.
        Assert.Equal("Unknown", ((Enum)null!).GetDescription());
    }

    [Fact]
    public void DatabaseLiesInTheProgramDataFolder()
    {
        Assert.Equal(Path.Combine(FileSystemHandler.GetDataDir(), "socket"), FileSystemHandler.GetSocketPath());
        // The socket path is built with Path.Combine. The database path is expected as the data
        // folder, a literal backslash and the file name.
        Assert.Equal(FileSystemHandler.GetDataDir() + "\\InstantPrivilegeAccess.db", FileSystemHandler.GetDBPath());
    }
}
