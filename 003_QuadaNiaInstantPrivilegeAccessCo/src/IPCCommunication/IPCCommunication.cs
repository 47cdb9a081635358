/*
 * Moves JSON messages between processes over local named pipes, one message per connection. The
 * constructor starts a background listener. It repeatedly creates a pipe instance under an access
 * list, waits for a peer, reads one line, learns the peer's Windows name by impersonating it, and
 * passes the message to the orchestrator. Sending opens a fresh connection for each message,
 * writes one line and waits until that line has been read. The service listens on the shared
 * channel and sends on per-user channels, and a client does the opposite, so each side's sends
 * meet the other side's listener.
 */
using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.Json;
using System.Threading;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public class IPCCommunication
    {
        /// <summary>
        /// Static, so one event is shared by the listeners of every instance in the process.
        /// </summary>
        private static readonly ManualResetEvent manualResetEvent = new ManualResetEvent(false);
        private bool _isStopping;
        private readonly ILoggingService logger;
        private readonly Thread listenerThread;
        /// <summary>
        /// In milliseconds. SendClientMessage drops a reply once its request is this old.
        /// </summary>
        private const int MAX_REQUEST_AGE = 1000;
        private readonly IOrchestrator _orchestrator;
        private readonly string _channelPath;
        private readonly CommunicationMode _mode;
        private readonly PipeSecurity _pipeSecurity;
        /// <summary>
        /// The most pipe instances that may exist at once under one name; it is passed to each
        /// instance Listen creates.
        /// </summary>
        private readonly int _maxNumberInstances;

        public IPCCommunication(string channelName, ILoggingService logger, IOrchestrator orchestrator, CommunicationMode mode)
        {
            this._orchestrator = orchestrator;
            this._channelPath = channelName;
            this.logger = logger;
            this._mode = mode;
            this._maxNumberInstances = 3;

            this._pipeSecurity = new PipeSecurity();
            this._pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), PipeAccessRights.FullControl, AccessControlType.Allow));
            SecurityIdentifier peerSid;
            // A client's pipe admits only the user running that process; the service pipe admits
            // any authenticated user, but only LocalSystem may create instances of it.
            if (mode == CommunicationMode.Client)
            {
                using (WindowsIdentity processIdentity = WindowsIdentity.GetCurrent())
                {
                    peerSid = processIdentity.User;
                }
            }
            else
            {
                peerSid = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            }

            this._pipeSecurity.AddAccessRule(new PipeAccessRule(peerSid, PipeAccessRights.ReadData | PipeAccessRights.WriteData | PipeAccessRights.ReadAttributes | PipeAccessRights.WriteAttributes | PipeAccessRights.ReadExtendedAttributes | PipeAccessRights.WriteExtendedAttributes | PipeAccessRights.ReadPermissions | (mode == CommunicationMode.Client ? PipeAccessRights.CreateNewInstance : 0), AccessControlType.Allow));

            this._isStopping = false;
            // Listening starts here rather than in Start. The orchestrator must therefore already
            // answer GetCurrentUserAndSid and ReportConnectionStatus when this constructor runs.
            this.listenerThread = new Thread(new ThreadStart(this.Listen));
            this.listenerThread.IsBackground = true;
            this.listenerThread.Start();
        }

        public void Start()
        {
        }

        public void Stop()
        {
            // Listen reads this flag only at the top of its loop, after the current connection
            // attempt has ended.
            this._isStopping = true;
        }

        /// <summary>
        /// Sends a service reply stamped with the request's ClientRequestTime and the current UTC
        /// time. It returns true once SendMessage has been called, whatever that call reports. It
        /// returns false when the reply is too old or an exception occurs.
        /// </summary>
        public bool SendClientMessage(PipeMessage message, PipeMessage clientOriginalMessage = null)
        {
            try
            {
                message.ClientRequestTime = clientOriginalMessage?.ClientRequestTime;
                message.ServerResponseTime = DateTime.UtcNow;
                int requestAge = 0;
                // Without an original request, requestAge stays 0 and the age check always passes.
                if (message.ClientRequestTime != null)
                {
                    var age = message.ServerResponseTime - message.ClientRequestTime;
                    // Example: a request stamped 10:00:00.000 and a reply at 10:00:01.250 give
                    // 1250, which is not below 1000, so the reply is not sent. The cast drops
                    // fractional milliseconds.
                    requestAge = (int)age.Value.TotalMilliseconds;
                }

                if (requestAge < MAX_REQUEST_AGE)
                {
                    this.SendMessage(message);
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.logger.LogError(LogEvents.CommunicationError(), "Failed to send message to client " + message.UserName + ": " + ex.Message);
            }

            return false;
        }

        public bool SendMessage(PipeMessage message)
        {
            // Becomes false on a connect timeout, which is not logged, or on any other exception,
            // which is logged. In service mode that includes a null UserName while the pipe name
            // is built.
            var success = true;
            try
            {
                // The client writes to the shared pipe. The service writes to a per-user pipe, so
                // channel "X" and user DOMAIN\alice give "X_DOMAIN_alice". The peer may identify
                // this process but not act as it.
                string pipeName = this._mode == CommunicationMode.Client ? this._channelPath : this._channelPath + "_" + message.UserName.Replace("\\", "_");
                using (NamedPipeClientStream namedPipeClientStream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous, TokenImpersonationLevel.Identification))
                {
                    // Waits at most 3000 ms for the listener to have a free instance.
                    namedPipeClientStream.Connect(3000);
                    var writeStream = new StreamString(namedPipeClientStream);
                    string json = JsonSerializer.Serialize<PipeMessage>(message);
                    writeStream.WriteString(json);
                    // Blocks until the peer has read every byte, so disposing the stream cannot
                    // cut the message short.
                    namedPipeClientStream.WaitForPipeDrain();
                }
            }
            catch (TimeoutException ex)
            {
                success = false;
            }
            catch (Exception ex)
            {
                this.logger.LogError(LogEvents.CommunicationError(), ex.Message);
                success = false;
            }

            return success;
        }

        private void Listen()
        {
            // Resolved once, before the loop. In client mode the name comes from the
            // orchestrator's current user and matches the per-user name the service's SendMessage
            // builds, so replies land here.
            var channel = this._mode == CommunicationMode.Server ? this._channelPath : this._channelPath + "_" + _orchestrator.GetCurrentUserAndSid().Item1.Replace("\\", "_");            
            while (!this._isStopping)
            {
                // A fresh instance is created for each connection and disposed afterwards, so each
                // connection yields one message.
                using (NamedPipeServerStream namedPipeServerStream = NamedPipeServerStreamAcl.Create(channel, PipeDirection.InOut, this._maxNumberInstances, PipeTransmissionMode.Message, PipeOptions.Asynchronous, 0, 0, this._pipeSecurity))
                {
                    try
                    {
                        namedPipeServerStream.WaitForConnectionEx(manualResetEvent);

                        var readStream = new StreamString(namedPipeServerStream);
                        // A read error or a closed pipe gives null, and deserializing null throws,
                        // so such a connection ends in the catch below.
                        PipeMessage receivedMessage = JsonSerializer.Deserialize<PipeMessage>(readStream.ReadString());
                        string upn = string.Empty;
                        // RunAsClient runs the delegate while impersonating the connected peer, so
                        // the identity read inside is the caller's. The service passes that name
                        // to SyncronousResponse.
                        namedPipeServerStream.RunAsClient(new PipeStreamImpersonationWorker(() =>
                        {
                            using WindowsIdentity identity = WindowsIdentity.GetCurrent();
                            upn = identity.Name;
                        }));

                        // Reported for each message that was read and identified, before it is
                        // dispatched.
                        _orchestrator.ReportConnectionStatus(true);
                        if (_mode == CommunicationMode.Server)
                        {
                            PipeMessage response = _orchestrator.SyncronousResponse(receivedMessage, upn);
                            // The request is passed along so the reply's age is measured from the
                            // client's ClientRequestTime.
                            this.SendClientMessage(response, receivedMessage);
                        }
                        else
                        {
                            _orchestrator.OnMessageReceived(receivedMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while waiting, reading, identifying or dispatching is logged
                        // at debug level and reported as a lost connection. A one-second pause
                        // follows before the next instance is created.
                        logger.LogDebug("Listen() failed connect to pipe: " + ex.Message);
                        _orchestrator.ReportConnectionStatus(false);
                        Thread.Sleep(1000);
                        continue;
                    }
                }
            }
        }
    }
}
