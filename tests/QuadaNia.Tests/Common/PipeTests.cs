/*
 * Tests StreamString's framing of one string per write over any stream, and WaitForConnectionEx's
 * two outcomes on a real named pipe: a client connects, or the stop event is set. A broken or
 * closed stream shows up as null from ReadString and -1 from WriteString rather than as an
 * exception.
 */
using System.IO.Pipes;
using QuadaNia.Instant.Privilege.Access.Common.IPCCommunication;

namespace QuadaNia.Tests.Common;

public class PipeTests
{
    [Fact]
    public void StreamStringCarriesOneLine()
    {
        using var stream = new MemoryStream();

        // WriteString returns 0 on success. The stream is rewound so the same bytes can be read
        // back.
        Assert.Equal(0, new StreamString(stream).WriteString("{\"Action\":7}"));
        stream.Position = 0;

        Assert.Equal("{\"Action\":7}", new StreamString(stream).ReadString());
    }

    [Fact]
    public void StreamStringReportsABrokenStream()
    {
        // On a disposed stream, ReadString gives null and WriteString gives -1.
        var stream = new MemoryStream();
        stream.Dispose();

        Assert.Null(new StreamString(stream).ReadString());
        Assert.Equal(-1, new StreamString(stream).WriteString("lost"));
    }

    [Fact]
    public void WaitForConnectionExReturnsWhenAClientConnects()
    {
        var name = "quadania-test-" + Guid.NewGuid().ToString("N");
        // A unique name keeps parallel tests apart. PipeOptions.Asynchronous lets
        // WaitForConnectionAsync be waited on.
        using var server = new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        using var client = new NamedPipeClientStream(".", name, PipeDirection.InOut);
        using var stop = new ManualResetEvent(false);

        // The client connects on another thread because WaitForConnectionEx blocks the test thread
        // until a connection or the stop event.
        var connecting = Task.Run(() => client.Connect(5000));
        server.WaitForConnectionEx(stop);
        connecting.Wait();

        Assert.True(server.IsConnected);
        new StreamString(client).WriteString("hello");
        Assert.Equal("hello", new StreamString(server).ReadString());
    }

    [Fact]
    public void WaitForConnectionExClosesTheStreamWhenStopped()
    {
        using var server = new NamedPipeServerStream("quadania-test-" + Guid.NewGuid().ToString("N"), PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        // The event is already set and no client exists, so WaitAny picks the stop event and the
        // stream is closed.
        using var stop = new ManualResetEvent(true);

        server.WaitForConnectionEx(stop);

        // After that the stream is disposed, so waiting again throws and reading gives null.
        Assert.Throws<ObjectDisposedException>(() => server.WaitForConnection());
        Assert.Null(new StreamString(server).ReadString());
    }
}
