/*
 * Runs the user-side end of the pipe link. Initialize creates a client-mode transport with this
 * object as orchestrator and starts a background thread that asks for a status update every five
 * seconds. Each request is a PipeMessage stamped with the current user's name, SID and UTC time.
 * Replies come back through the listener to OnMessageReceived and go on to the IReceiver, which
 * also gets every connection result. The current user is the process identity unless
 * ImpersonationOptions names an account, which is then used through Impersonator.
 */
using Microsoft.Extensions.Options;
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Threading;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public class UserClient : IUserClient, IOrchestrator
    {
        /// <summary>
        /// The shared pipe the service listens on. This side's own listener adds the user name to
        /// it.
        /// </summary>
        private const string CHANNEL_NAME = "QuadaniaPrivilegedAccessSRV";
        /// <summary>
        /// Milliseconds between the starts of successive status requests.
        /// </summary>
        private const int TIMER_INTERVAL = 5000;

        private IPCCommunication _communication;
        private IReceiver? receiver;
        private bool _started = false;
        /// <summary>
        /// The polling thread compares itself with this field, so only the most recently started
        /// thread keeps running.
        /// </summary>
        private Thread workerThread;

        private readonly ILoggingService logger;
        private readonly IOptions<ImpersonationOptions?> impersonation;

        public UserClient(ILoggingService logger, IOptions<ImpersonationOptions?> impersonation)
        {
            this.logger = logger;
            this.impersonation = impersonation;
        }

        /// <summary>
        /// Must run before any request method, since those use _communication and receiver. Calling
        /// it again stops the previous transport before creating a new one, and the previous
        /// polling thread ends.
        /// </summary>
        public void Initialize(IReceiver reciever)
        {
            receiver = reciever;
            if (_communication != null)
            {
                _communication.Stop();
                _communication = null;
            }

            // receiver is assigned above first, because the new listener starts at once and may
            // call ReportConnectionStatus, which uses it.
            _communication = new IPCCommunication(CHANNEL_NAME, logger, this, CommunicationMode.Client);
            _started = true;

            workerThread = new Thread(new ThreadStart(DoWork));
            workerThread.IsBackground = true;
            workerThread.Start();
            _communication.Start();
        }

        private void DoWork()
        {
            // Stops when Dispose clears _started or when Initialize has since put a newer thread
            // in workerThread.
            while (_started && workerThread == Thread.CurrentThread)
            {
                DateTime timeNow = DateTime.UtcNow;
                try
                {
                    RequestStatusUpdate();
                }
                catch(Exception ex)
                {
                    logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, LogEvents.Error(), "Error when requesting status update: " + ex.Message);
                }

                // Keeps the period near 5000 ms. A request taking 1200 ms leaves a 3800 ms sleep,
                // and one taking 5000 ms or more sleeps just 1 ms.
                double timeDiff = TIMER_INTERVAL - (DateTime.UtcNow - timeNow).TotalMilliseconds;
                Thread.Sleep((int)(timeDiff <= 0 ? 1 : timeDiff));
            }
        }

        /// <summary>
        /// The caller owns the returned identity and disposes it.
        /// </summary>
        public WindowsIdentity GetCurrentUser()
        {
            if(impersonation.Value == null || impersonation.Value.Username == null)            
                return WindowsIdentity.GetCurrent();
            else
            {
                logger.Log(Microsoft.Extensions.Logging.LogLevel.Debug, LogEvents.Information(), "CurrentUser is impersonated from appsettings: " + impersonation.Value.Username);
                // "DOMAIN\alice" gives domain DOMAIN and user alice. A name without a backslash is
                // used as both, and an empty name leaves no parts, so the indexing below throws.
                var splittedUsername = impersonation.Value.Username.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                var username = splittedUsername[splittedUsername.Length - 1];
                var domain = splittedUsername[0];

                WindowsIdentity impersonatedUser = null;
                Impersonator impersonator = new Impersonator();
                impersonator.RunAsImpersonated(username, domain, impersonation.Value.Password, () => { 
                    impersonatedUser = WindowsIdentity.GetCurrent();
                });
                return impersonatedUser;
            }
        }

        /// <summary>
        /// SystemUsesLightTheme equal to 0 means dark; a missing key or value gives false.
        /// </summary>
        public bool IsDarkTheme()
        {
            string themeString = string.Empty;
            if (impersonation.Value == null || impersonation.Value.Username == null)
            {
                var theme = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize", false)?.GetValue("SystemUsesLightTheme");
                if(theme != null)
                    themeString = theme.ToString();
            }
            else
            {
                var splittedUsername = impersonation.Value.Username.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                var username = splittedUsername[splittedUsername.Length - 1];
                var domain = splittedUsername[0];

                Impersonator impersonator = new Impersonator();
                impersonator.RunAsImpersonated(username, domain, impersonation.Value.Password, () => {
                    // Under impersonation, the configured account's hive is opened from a handle
                    // the Impersonator gives, with KEY_EXECUTE access.
                    IntPtr userHandle = impersonator.GetImpersonateUserRegistryHandle(RegistrySecurity.KEY_EXECUTE);
                    using (Microsoft.Win32.RegistryKey userRegistry = impersonator.GetImpersonatedUserRegistry(userHandle, false, true))
                    {
                        var theme = userRegistry.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize", false)?.GetValue("SystemUsesLightTheme");
                        if (theme != null)
                            themeString = theme.ToString();
                    }
                });
            }
            if (themeString == null)
                themeString = string.Empty;
            return themeString == "0";
        }

        /// <summary>
        /// Called for every request, including each poll. With impersonation configured, every call
        /// runs through a new Impersonator.
        /// </summary>
        public (string, string) GetCurrentUserAndSid()
        {
            using (WindowsIdentity currentUser = GetCurrentUser())
            {
                return (currentUser.Name, currentUser.User.ToString());
            };
        }
        /// <summary>
        /// The answer is not returned here; it arrives later as a message to OnMessageReceived. The
        /// service measures the reply's age from ClientRequestTime.
        /// </summary>
        public void RequestStatusUpdate()
        {
            var (userName, sid) = this.GetCurrentUserAndSid();

            SendMessage(new PipeMessage()
            {
                Action = ActionType.RequestStatusUpdate,
                UserName = userName,
                Sid = sid,
                ClientRequestTime = DateTime.UtcNow
            });
        }

        public void RequestAdminRights(string? reason = null)
        {
            var (userName, sid) = this.GetCurrentUserAndSid();

            SendMessage(new PipeMessage()
            {
                Action = ActionType.RequestRights,
                UserName = userName,
                Sid = sid,
                ClientRequestTime = DateTime.UtcNow,
                ElevationReason = reason
            });
        }

        public void RevokeAdminRights()
        {
            var (userName, sid) = this.GetCurrentUserAndSid();
            SendMessage(new PipeMessage()
            {
                Action = ActionType.RevokeRights,
                UserName = userName,
                Sid = sid,
                ClientRequestTime = DateTime.UtcNow
            });
        }

        /// <summary>
        /// Needs Initialize to have run, since receiver is null until then.
        /// </summary>
        public void ReportConnectionStatus(bool connected)
        {
            this.receiver.SetConnectionStatus(connected);
        }

        /// <summary>
        /// The transport reports failure by returning false, which is passed on as disconnected.
        /// The catch covers exceptions such as a call before Initialize or one thrown by the
        /// receiver.
        /// </summary>
        private void SendMessage(PipeMessage message)
        {
            try
            {
                bool connected = _communication.SendMessage(message);
                this.ReportConnectionStatus(connected);
            }
            catch (Exception ex)
            {                
                logger.LogError(LogEvents.CommunicationError(), "Error sending message to client: " + ex.Message, message?.UserName);
            }
        }

        /// <summary>
        /// Returns the named property of the first WMI result. It returns an empty string when
        /// there is no result, the property is null, or anything fails, and failures are logged as
        /// warnings. A non-string property makes the cast throw and also gives empty.
        /// </summary>
        public string GetWMIQueryStringResult(string query, string objectName)
        {
            try
            {
                using var results = new ManagementObjectSearcher(new ObjectQuery(query));
                using var resultCollection = results.Get();
                using var resultObject = resultCollection.OfType<ManagementObject>().FirstOrDefault();
                return (string)(resultObject?[objectName] ?? string.Empty);
            }
            catch (Exception ex)
            {
                logger.LogWarning("Error in GetWMIQueryStringResult() for object " + objectName + ": " + ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Only three actions have a receiver call, and other actions pass through the switch
        /// unhandled. Every non-null message still passes its InstallationCorrupt flag to the
        /// receiver.
        /// </summary>
        public void OnMessageReceived(PipeMessage message)
        {
            if (message is not null)
            {
                switch (message.Action)
                {
                    case ActionType.UpdateClientStatus:
                        this.receiver.UpdateStatus(message);
                        break;
                    case ActionType.ProcessDeniedMessage:
                        this.receiver.ShowDeniedOverlay(message);
                        break;
                    case ActionType.LicenseInvalidMessage:
                        this.receiver.ShowInvalidLicenseMessage(message);
                        break;
                }
                this.receiver.SetCorruptedStatus(message.InstallationCorrupt);
            }
            else
                logger.LogDebug("message is null");
        }

        /// <summary>
        /// Only clears _started, so polling ends after its current sleep while the pipe listener
        /// keeps running.
        /// </summary>
        public void Dispose()
        {
            this._started = false;
        }

        /// <summary>
        /// The transport calls this only in server mode. Here it forwards to OnMessageReceived and
        /// returns no reply.
        /// </summary>
        public PipeMessage SyncronousResponse(PipeMessage message, string upn)
        {
            this.OnMessageReceived(message);
            return null;
        }
    }
}
