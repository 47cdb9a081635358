using System;
using System.IO.Pipes;
using System.Threading;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public static class PipeStreamExtensions
    {
        /// <summary>
        /// Waits until a client connects or stopEvent is set. When the event comes first the stream
        /// is closed, so the read that follows fails.
        /// </summary>
        public static void WaitForConnectionEx(this NamedPipeServerStream stream, ManualResetEvent stopEvent)
        {
            var connection = stream.WaitForConnectionAsync();
            if (WaitHandle.WaitAny(new[] { ((IAsyncResult)connection).AsyncWaitHandle, stopEvent }) == 1)
            {
                stream.Close();
                return;
            }

            connection.GetAwaiter().GetResult();
        }
    }
}
