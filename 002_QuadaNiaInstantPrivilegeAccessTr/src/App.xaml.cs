/*
 * Runs a WPF tray application that shows the current user's elevation state and lets them ask a
 * background service, through a pipe client, for temporary administrator rights or give them back.
 * The constructor builds a generic host with JSON configuration, NLog logging and DI services.
 * OnStartup starts that host, resolves the pipe client, registers this App as its receiver and
 * wires the tray icon's left-click command. Incoming messages enter through the IReceiver methods,
 * which move onto the UI thread, drop messages addressed to another user, update the shared
 * AppViewModel and recompute the tray icon and status text. Theme brushes are chosen once at
 * startup, and a denied message opens one overlay window per screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using H.NotifyIcon.Core;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

using NLog.Extensions.Logging;
using NLog.Extensions.Hosting;

using QuadaNia.Instant.Privilege.Access.Common;
using QuadaNia.Instant.Privilege.Access.Common.IPCCommunication;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using System.Windows.Interop;
using System.Text;
using H.NotifyIcon;
using QuadaNia.Instant.Privilege.Access.TrayClient.ViewModels;

namespace QuadaNia.Instant.Privilege.Access.TrayClient
{

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IReceiver
    {
        /// <summary>
        /// Assigned once in the constructor and started in OnStartup; OnStartup resolves the logger
        /// and pipe client from its Services.
        /// </summary>
        public static IHost? AppHost { get; private set; }
        /// <summary>
        /// Fetched from the "NotifyIcon" resource in OnStartup; the receiver methods skip all work
        /// while it is still null.
        /// </summary>
        TaskbarIcon? notifyIcon;
        ILoggingService? _logger;
        /// <summary>
        /// UTC time of the last accepted tray click. It is seeded in the constructor, so clicks in
        /// the first five seconds after construction are also ignored.
        /// </summary>
        private DateTime _lastClicked;
        /// <summary>
        /// Filled from the pipe client in SetTheme and used only to pick the dark or light brush
        /// set.
        /// </summary>
        private bool _darkTheme = false;
        /// <summary>
        /// Created in OnStartup and bound to the tray icon. HasInvalidState and the Set* methods
        /// dereference it, so they must only be called after OnStartup has created it.
        /// </summary>
        private AppViewModel AppViewModel { get; set; }
        /// <summary>
        /// Singleton from DI; it is given this App as its receiver and serves every user lookup,
        /// elevation request and revoke.
        /// </summary>
        private IUserClient _pipeClient;

        /// <summary>
        /// Left-click command for the tray icon; its action carries a five-second debounce before
        /// HandleTrayClick runs.
        /// </summary>
        private ICommand trayCommand;
        /// <summary>
        /// Overlays on non-primary screens, closed together when the primary overlay closes.
        /// </summary>
        private List<MainWindow> _overlayWindows = new();   

        /// <summary>
        /// Only builds the host; nothing is started until OnStartup.
        /// </summary>
        public App()
        {
            _lastClicked = DateTime.UtcNow;
            AppHost = Host.CreateDefaultBuilder()
                .ConfigureHostConfiguration(hostBuilder => hostBuilder.SetBasePath(AppDomain.CurrentDomain.BaseDirectory))
                .ConfigureAppConfiguration((opt) =>
                {
                    // The executable's folder is used as base path so the JSON files resolve no
                    // matter what the working directory is.
                    opt.SetBasePath(AppDomain.CurrentDomain.BaseDirectory);
                    // Required file: if it is missing, Build throws and the App cannot be
                    // constructed.
                    opt.AddJsonFile("appSettings.json");
                    // Optional overrides; being added after appSettings.json, its values win, and
                    // edits are picked up while running.
                    opt.AddJsonFile("appSettings.local.json", optional: true, reloadOnChange: true);
                })
                .ConfigureServices((context, services) =>
                {
                    // Delegates to the instance method so all registrations stay in one place.
                    ConfigureServices(context, services);
                })
                .ConfigureLogging((context, logger) =>
                {
                    // configure Logging with NLog
                    NLog.LogManager.Configuration = new NLogLoggingConfiguration(context.Configuration.GetSection("NLog"));
                    // Loads the NLog rules from the "NLog" section of the same configuration the
                    // app reads.
                    NLog.LogManager.Setup().LoadConfiguration(NLog.LogManager.Configuration).GetCurrentClassLogger();
                    logger.AddNLog(context.Configuration);
                    logger.ClearProviders();
                })
                    .UseNLog()
                    .Build();

        }
        /// <summary>
        /// UserClient and LoggingService are singletons, so every resolve shares one pipe client
        /// and one logger; LicenseHandler and RestClient are transient and created fresh per
        /// resolve. ImpersonationOptions is bound from the section of the same name.
        /// </summary>
        private void ConfigureServices(HostBuilderContext context, IServiceCollection services)
        {
            services.AddOptions<ImpersonationOptions>().Bind(context.Configuration.GetSection("ImpersonationOptions"));
            services.AddSingleton<IUserClient, UserClient>();
            services.AddTransient<ILicenseHandler, LicenseHandler>();
            services.AddTransient<IRestClient, RestClient>();
            services.AddSingleton<ILoggingService, LoggingService>();
        }

        /// <summary>
        /// True when the install is flagged corrupted or the user's own account already holds admin
        /// rights.
        /// </summary>
        public bool HasInvalidState()
        {
            return AppViewModel.IsCorrupted || AppViewModel.HasAdminRights; 
        }
        /// <summary>
        /// Changes only the view model flag; unlike SetStatus it does not refresh the icon or
        /// status text.
        /// </summary>
        public void SetHasAdminRights(bool hasAdminRights)
        {
            AppViewModel.HasAdminRights = hasAdminRights;
        }
        /// <summary>
        /// Like SetHasAdminRights, this sets the flag without recomputing icon or tooltip.
        /// </summary>
        public void SetIsCorrupted(bool isCorrupted)
        {
            AppViewModel.IsCorrupted = isCorrupted;
        }
        /// <summary>
        /// The order matters: the host must be running before services are resolved, the view model
        /// must exist before the pipe client can report to it, and the tray icon must exist before
        /// its command and DataContext are set.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // AppHost is non-null here because the constructor always assigns it.
            await AppHost!.StartAsync();

            // Resolves the singleton registered in ConfigureServices.
            _logger = AppHost.Services.GetService<ILoggingService>();
            
            AppViewModel = new AppViewModel();

            // Starts as not elevated; later values come only from status messages in UpdateStatus.
            AppViewModel.IsAdmin = false;
            _pipeClient = AppHost!.Services.GetService<IUserClient>()!;
            // Registers this App as the client's IReceiver.
            _pipeClient.Initialize(this);

            // Item1 of the returned tuple is the user name; the same lookup is repeated in every
            // receiver method to filter messages.
            AppViewModel.UserName = _pipeClient.GetCurrentUserAndSid().Item1;

            // The tray icon is declared as an application resource and is created explicitly
            // because it does not live in a window.
            notifyIcon = (TaskbarIcon)FindResource("NotifyIcon");
            notifyIcon.ForceCreate(true);

            // XAML bindings on the icon (icon, tooltip, status) read from this view model.
            notifyIcon.DataContext = AppViewModel;

            _logger.LogDebug(LogEvents.Startup(), $"Tray client running as user: {AppViewModel.UserName}");

            // Debounce: the action runs only when more than five seconds have passed since the
            // last accepted click. Ignored clicks do not reset the timer, so clicks at t=0, t=3
            // and t=6 seconds give runs at 0 and 6.
            trayCommand = new DelegateCommand
            {
                CommandAction = () =>
                {
                    if (DateTime.UtcNow.AddSeconds(-5) > _lastClicked)
                    {
                        _lastClicked = DateTime.UtcNow;
                        _logger?.Log(LogLevel.Debug, LogEvents.UserInteraction(), "Tray icon clicked");
                        HandleTrayClick();
                    }
                },
                CanExecuteFunc = () => true
            };
            notifyIcon.LeftClickCommand = trayCommand;

            try
            {
                // ToString(3) gives major.minor.build, e.g. 1.4.2 from 1.4.2.0. A missing version
                // throws, which is caught and logged, and Version keeps its previous value.
                AppViewModel.Version = Assembly.GetExecutingAssembly().GetName().Version!.ToString(3);
            }
            catch
            {
                _logger?.Log(LogLevel.Error, LogEvents.Error(), "Unable to find product version.");
            }

            // Besides the brushes, this also sets the first icon and status text.
            SetTheme();

            _logger?.Log(LogLevel.Information, LogEvents.Startup(), "QuadaNia.Instant.Privilege.Access.TrayClient started");
        }
        /// <summary>
        /// Builds a new StyleViewModel and fills it with one of two hard-coded brush sets, chosen
        /// by the dark-theme flag from the pipe client.
        /// </summary>
        private void SetTheme()
        {

            _darkTheme = _pipeClient.IsDarkTheme();

            AppViewModel.StyleModel = new StyleViewModel();
            string adjustColor = _darkTheme ? "SystemAccentDark1" : "SystemAccentLight1";


            var selectedSet = WinTheme.AccentColorSet.ActiveSet[adjustColor];


            if (_darkTheme) {
                // BitmapImage properties can only be set between BeginInit and EndInit; the
                // relative URI is resolved against the application's resources.
                var closeBitmap = new BitmapImage();
                closeBitmap.BeginInit();
                closeBitmap.UriSource = new Uri("/Images/close_light.png", UriKind.Relative);
                closeBitmap.EndInit();
                
                AppViewModel.StyleModel.CloseIcon = closeBitmap;
                AppViewModel.StyleModel.BorderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#272727"));
                AppViewModel.StyleModel.HeaderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#373737"));
                AppViewModel.StyleModel.BackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2c2c2c"));
                AppViewModel.StyleModel.ForeColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                AppViewModel.StyleModel.FooterColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#202020"));
                AppViewModel.StyleModel.AccentColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a94dc1"));
                AppViewModel.StyleModel.ButtonColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4cc0fc"));
                AppViewModel.StyleModel.ButtonOkColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4CAF50"));
                AppViewModel.StyleModel.ButtonOkHoverColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#73c976"));
                AppViewModel.StyleModel.ButtonCancelColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4cc0fc"));
                AppViewModel.StyleModel.ButtonForeColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                AppViewModel.StyleModel.ButtonBorderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#313131"));
            
                // Hover colour is the button colour lightened with WinForms ControlPaint.Light,
                // then copied channel by channel from System.Drawing.Color into a WPF Color.
                var hoverColor = System.Windows.Forms.ControlPaint.Light(System.Drawing.ColorTranslator.FromHtml("#4cc0fc"));
                AppViewModel.StyleModel.ButtonHoverColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(hoverColor.A, hoverColor.R, hoverColor.G, hoverColor.B));
            
            
                AppViewModel.StyleModel.ButtonSecondaryColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2d2d2d"));
                // The secondary button hover is derived the same way, lightening #2d2d2d for the
                // dark theme.
                var hoverButtonSecondaryColor = System.Windows.Forms.ControlPaint.Light(System.Drawing.ColorTranslator.FromHtml("#2d2d2d"));
                AppViewModel.StyleModel.ButtonSecondaryHoverColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(hoverButtonSecondaryColor.A, hoverButtonSecondaryColor.R, hoverButtonSecondaryColor.G, hoverButtonSecondaryColor.B));
            
                AppViewModel.StyleModel.DialogBorderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#505050"));
            }
            else { 
                var closeBitmap = new BitmapImage();
                closeBitmap.BeginInit();
                closeBitmap.UriSource = new Uri("/Images/close.png", UriKind.Relative);
                closeBitmap.EndInit();

                AppViewModel.StyleModel.CloseIcon = closeBitmap;
                AppViewModel.StyleModel.BorderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c4c4c4"));
                AppViewModel.StyleModel.HeaderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e7e7e7"));
                AppViewModel.StyleModel.BackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                AppViewModel.StyleModel.ForeColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                AppViewModel.StyleModel.FooterColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f3f3f3"));
                AppViewModel.StyleModel.AccentColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a94dc1"));
                AppViewModel.StyleModel.ButtonColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0067c0"));
                AppViewModel.StyleModel.ButtonOkColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4CAF50"));
                AppViewModel.StyleModel.ButtonOkHoverColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#73c976"));
                AppViewModel.StyleModel.ButtonCancelColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4cc0fc"));
                AppViewModel.StyleModel.ButtonForeColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                AppViewModel.StyleModel.ButtonBorderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0067c0"));

                // In the light theme the hover colours are darkened instead of lightened so they
                // stand out against the white background.
                var darkAccentColor = System.Windows.Forms.ControlPaint.Dark(System.Drawing.ColorTranslator.FromHtml("#0067c0"));
                AppViewModel.StyleModel.ButtonHoverColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(darkAccentColor.A, darkAccentColor.R, darkAccentColor.G, darkAccentColor.B));

                AppViewModel.StyleModel.ButtonSecondaryColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fbfbfb"));
                var hoverButtonSecondaryColor = System.Windows.Forms.ControlPaint.Dark(System.Drawing.ColorTranslator.FromHtml("#fbfbfb"));
                AppViewModel.StyleModel.ButtonSecondaryHoverColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(hoverButtonSecondaryColor.A, hoverButtonSecondaryColor.R, hoverButtonSecondaryColor.G, hoverButtonSecondaryColor.B));

                AppViewModel.StyleModel.DialogBorderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#c4c4c4"));
            }

            // Recomputed here so the icon and text reflect the default, not yet connected state
            // before any message arrives.
            SetIconSource();
            SetTooltipText();
        }

        /// <summary>
        /// Returns a copy of source from pos to its end, e.g. a 100-byte array with pos 24 gives 76
        /// bytes. pos equal to Length gives an empty array; a pos past the end makes the array size
        /// negative and throws OverflowException.
        /// </summary>
        private static byte[] Slice(byte[] source, int pos)
        {
            byte[] slice = new byte[source.Length - pos];
            Array.Copy(source, pos, slice, 0, slice.Length);
            return slice;
        }
        /// <summary>
        /// Attached only to the primary overlay, so closing it closes every secondary overlay too.
        /// </summary>
        private void Overlay_Closing(object? sender, CancelEventArgs e )
        {
            _overlayWindows.ForEach(window =>
            {
                window.Close();
            });
        }

        /// <summary>
        /// Handles every tray click. The checks run in priority order: a
        /// corrupted install, then no connection, then built-in admin rights (warning only), then
        /// an active elevation (revoke), and otherwise a request for elevation. Moving the checks
        /// around changes which state wins.
        /// </summary>
        void HandleTrayClick()
        {
            
            if (AppViewModel.IsCorrupted)
            {
                notifyIcon.ShowNotification(
                    "Faulty installed service",
                    "Service not available",
                    NotificationIcon.Warning,
                    null,
                    false,
                    true,
                    false,
                    false,
                    TimeSpan.FromSeconds(3));
            }
            else if (!AppViewModel.IsConnected)
            {
                notifyIcon.ShowNotification(
                "Service unavailable",
                "Service not running",
                NotificationIcon.Warning,
                null,
                false,
                true,
                false,
                false,
                TimeSpan.FromSeconds(3));
            } else if (AppViewModel.HasAdminRights)
            {
                _logger.LogInformation(LogEvents.UserInteraction(), $"User {AppViewModel.UserName} requested elevation change although already admin");
                // NotifyIsAdmin comes from the last status message; when it is false the click is
                // only logged.
                if (AppViewModel.NotifyIsAdmin)
                {
                    notifyIcon.ShowNotification(
                    "You're an admin",
                    "Consider running as user, and elevating when needed",
                    NotificationIcon.Warning,
                    null,
                    false,
                    true,
                    false,
                    false,
                    TimeSpan.FromSeconds(3));
                }
            } else if (AppViewModel.IsAdmin)
            {
                _logger?.Log(LogLevel.Information, LogEvents.UserInteraction(), $"User {AppViewModel.UserName} requested revokation");
                // Sends the revoke request; the view model is not changed here.
                _pipeClient.RevokeAdminRights();
            }
            else
            {
                // PromptElevationReason also comes from the last status message.
                if (AppViewModel.PromptElevationReason)
                {
                    PromptForReason dlg = new PromptForReason();
                    // The dialog binds to the style model so it uses the current theme's brushes.
                    dlg.DataContext = AppViewModel.StyleModel;
                    // Only an accepted dialog sends the request; cancelling or closing it sends
                    // nothing.
                    if (dlg.ShowDialog() == true)
                    {
                        _pipeClient.RequestAdminRights(dlg.Reason);
                    }
                } else
                {
                    _logger?.Log(LogLevel.Information, LogEvents.UserInteraction(), $"User {AppViewModel.UserName} requested elevation");
                    // Without a prompt the request carries no reason.
                    _pipeClient.RequestAdminRights(null);
                }
            }
        }
        /// <summary>
        /// Disposes the pipe client before the tray icon, then lets WPF finish shutdown.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            _pipeClient.Dispose();
            if (notifyIcon != null)
            {
                notifyIcon?.Dispose(); //the icon would clean up automatically, but this is cleaner
            }
            base.OnExit(e);
        }

        /// <summary>
        /// Any of disconnected, corrupted or invalid license shows the red icon. Otherwise a
        /// temporary elevation without own admin rights is green, own admin rights are red, and a
        /// plain user gets the centred icon, so red covers both faults and standing admin; the
        /// status text tells them apart.
        /// </summary>
        void SetIconSource()
        {
            if (AppViewModel.IsConnected && !AppViewModel.IsCorrupted && !AppViewModel.LicenseInvalid)
            {
               
                if (AppViewModel.IsAdmin && !AppViewModel.HasAdminRights)
                {
                    AppViewModel.IconUri = "/Images/green-corner.ico";
                } 
                else if (AppViewModel.HasAdminRights)
                {
                    AppViewModel.IconUri = "/Images/red-corner.ico";
                }
                else
                {
                    AppViewModel.IconUri = "/Images/centrerad.ico";
                }                
            }
            else
            {
                AppViewModel.IconUri = "/Images/red-corner.ico";
            }
        }
        /// <summary>
        /// Not connected overrides everything. When connected, the checks run corrupted, invalid
        /// license, own admin rights, elevated, and finally the request prompt, so the first true
        /// flag decides the text.
        /// </summary>
        void SetTooltipText()
        {
            if (AppViewModel.IsConnected)
            {
                if (AppViewModel.IsCorrupted) 
                {
                    AppViewModel.Status = "Application installed incorrectly, please contact support";
                } else if (AppViewModel.LicenseInvalid)
                {
                    AppViewModel.Status = "The application licence is invalid";                   
                }
                else if (AppViewModel.HasAdminRights)
                {
                    AppViewModel.Status = "You're logged in as admin. consider running as user instead";
                }
                else if (AppViewModel.IsAdmin)
                {
                    AppViewModel.Status = "Privilege access enabled";
                }
                else
                {
                    AppViewModel.Status = "Request privilege access";
                }

            }
            else
            {
                AppViewModel.Status = "Service unavailable";
            }
        }

        /// <summary>
        /// Each of these setters updates flags and then recomputes icon and text so the tray never
        /// shows stale state.
        /// </summary>
        public void SetConnectionStatus(bool connected)
        {
            AppViewModel.IsConnected = connected;
            SetIconSource();
            SetTooltipText();
        }

        public void SetCorruptedStatus(bool corrupted = false)
        {
            AppViewModel.IsCorrupted = corrupted;
            SetIconSource();
            SetTooltipText();
        }
        /// <summary>
        /// Called with no arguments it resets to connected, not corrupted and without own admin
        /// rights.
        /// </summary>
        public void SetStatus(bool corrupted = false, bool connected = true, bool hasAdminRights = false)
        {
            AppViewModel.IsCorrupted = corrupted;
            AppViewModel.IsConnected = connected;
            AppViewModel.HasAdminRights = hasAdminRights;
            SetIconSource();
            SetTooltipText();
        }
        // Implement IReceiver
        public void UpdateStatus(PipeMessage message)
        {
           
            // Invoke runs the update synchronously on the UI thread, since the view model and tray
            // icon are UI objects; the caller waits until it finishes.
            this.Dispatcher.Invoke(new Action(() => {
                // A message whose UserName differs from the current user is ignored entirely.
                var user = _pipeClient.GetCurrentUserAndSid().Item1;
                bool updateNotified = false;
                if (notifyIcon != null && message.UserName == user)
                {
                    // Any status message for this user clears the invalid-license state, which
                    // also lets ShowInvalidLicenseMessage notify again later.
                    AppViewModel.LicenseInvalid = false;
                    AppViewModel.NotifyIsAdmin = message.NotifyIsAdmin;
                    AppViewModel.PromptElevationReason = message.PromptElevationReason;
                    // Null fields fall back to fixed defaults instead of clearing the bindings.
                    AppViewModel.SettingsSource = message.SettingsSource ?? "Unknown";
                    AppViewModel.TooltipText = message.Text ?? "quadaNia Instant Privilege Access";

                    _logger?.Log(LogLevel.Debug, LogEvents.Information(), $"Status update, server sent:{message.ServerResponseTime?.ToString("HH:mm:ss:ff") ?? "no timestamp"} requested:{message.ClientRequestTime?.ToString("HH:mm:ss:ff") ?? "no timestamp"} hasadmin in message/viewmodel: {message.HasAdminRights}/{AppViewModel.HasAdminRights}, isAdmin in viewModel {AppViewModel.IsAdmin}, isElevated: {message.IsAdmin} ");

                    // Computed before the overwrite on the next line, so it compares old and new
                    // values.
                    bool changed = message.HasAdminRights != AppViewModel.HasAdminRights;
                    AppViewModel.HasAdminRights = message.HasAdminRights;                    
                    // While the user holds own admin rights, IsAdmin is left untouched and no
                    // elevation balloon is shown; the admin warning appears only on the transition
                    // into admin rights and only when NotifyIsAdmin is set.
                    if (AppViewModel.HasAdminRights)
                    {
                        if (changed)
                        {
                            if (AppViewModel.NotifyIsAdmin)
                            {
                                notifyIcon.ShowNotification(
                                    "You're an admin",
                                    "Consider running as user, and elevating when needed",
                                    NotificationIcon.Warning,
                                    null,
                                    false,
                                    true,
                                    false,
                                    false,
                                    TimeSpan.FromSeconds(3));
                            }
                            _logger?.Log(LogLevel.Debug, LogEvents.Information(), $"User admin level changed when requesting status update");
                        }
                    }
                    else
                    {
                        // Detects an elevation change: IsAdmin false and a message with IsAdmin
                        // true gives the "Elevated" balloon, and the reverse gives "Restored".
                        // Repeated messages with the same value notify nothing.
                        updateNotified = AppViewModel.IsAdmin != message.IsAdmin;
                        AppViewModel.IsAdmin = message.IsAdmin;
                        
                    }
                    if (updateNotified)
                    {
                        if(AppViewModel.IsAdmin)
                        {
                            notifyIcon.ShowNotification(
                                                 "Elevated",
                                                 "You have been temporary elevated to administrator",
                                                 NotificationIcon.Info,
                                                 null,
                                                 false,
                                                 true,
                                                 false,
                                                 false,
                                                 TimeSpan.FromSeconds(3));
                        } else
                        {
                            notifyIcon.ShowNotification(
                                                 "Restored",
                                                 "Your elevation has been removed",
                                                 NotificationIcon.Info,
                                                 null,
                                                 false,
                                                 true,
                                                 false,
                                                 false,
                                                 TimeSpan.FromSeconds(3));
                        }
                        _logger?.Log(LogLevel.Debug, LogEvents.Information(), $"User elevation level changed when requesting status update");
                    }
                    // Recomputed on every matching message, even when nothing changed.
                    SetIconSource();
                    SetTooltipText();
                }
            }));
            
        }
        /// <summary>
        /// Shows the license balloon once per invalid period: later license messages are ignored
        /// until a status message clears LicenseInvalid.
        /// </summary>
        public void ShowInvalidLicenseMessage(PipeMessage message)
        {
            this.Dispatcher.Invoke(new Action(() =>{ 
                var user = _pipeClient.GetCurrentUserAndSid().Item1;
                if (notifyIcon != null && message.UserName == user && !AppViewModel.LicenseInvalid )
                {
                    try
                    {
                        // The flag is set before the notification, so it stays set even if showing
                        // the balloon throws; the exception text then appears in a message box.
                        AppViewModel.LicenseInvalid = true; 
                        AppViewModel.BalloonText = message.Text;
                        AppViewModel.TooltipText = message.Text;
                        notifyIcon.ShowNotification(
                            "License not valid",
                            message.Text,
                            NotificationIcon.Error,
                            null,
                            false,
                            true,
                            false,
                            false,
                            TimeSpan.FromSeconds(3));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }));
        }

        /// <summary>
        /// Decodes image bytes, such as the process icon sent in a denied message, by handing a
        /// MemoryStream over them to a BitmapImage between BeginInit and EndInit.
        /// </summary>
        public static ImageSource ByteToImage(byte[] imageData)
        {
            BitmapImage biImg = new BitmapImage();
            MemoryStream ms = new MemoryStream(imageData);
            biImg.BeginInit();
            biImg.StreamSource = ms;
            biImg.EndInit();

            return biImg;
        }
        /// <summary>
        /// Covers every screen with an overlay showing the user's wallpaper plus the denied process
        /// name and icon, using the current theme's brushes.
        /// </summary>
        public void ShowDeniedOverlay(PipeMessage message)
        {
            // Same UI-thread marshalling and user filter as UpdateStatus.
            this.Dispatcher.Invoke(new Action(() => {
                var user = _pipeClient.GetCurrentUserAndSid().Item1;
                if (notifyIcon != null  && message.UserName == user)
                {
                    try
                    {
                        // Ratio between physical pixels (WinForms) and WPF device-independent
                        // units. At 125% scaling on 1920x1080 with a bottom taskbar, the working
                        // area is 1920x1040 and WPF reports 1536x864, giving 1.25 and about 1.204;
                        // Max keeps 1.25.
                        double ZoomScale = Math.Max((double)System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / System.Windows.SystemParameters.PrimaryScreenWidth,
                            (double)System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / System.Windows.SystemParameters.PrimaryScreenHeight);

                        // Starts a fresh list for the secondary overlays of this message.
                        _overlayWindows = new();

                      
                        // Reads the desktop wallpaper path from the current user's
                        // TranscodedImageCache registry value so the overlay can show the user's
                        // own background. The path text starts at byte 24 and is UTF-16 with
                        // trailing nulls, which are trimmed before the string is turned into a
                        // Uri. If the key or value is missing, the null reaches Slice and the
                        // catch below shows the message instead of the overlay.
                        using var desktopKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop");
                        byte[] blobValue = (byte[])desktopKey.GetValue("TranscodedImageCache");
                        var fileName = Encoding.Unicode.GetString(Slice(blobValue, 24)).TrimEnd("\0".ToCharArray());

                        // The trimmed path must be absolute; otherwise Uri throws and the catch
                        // below shows the message.
                        var uri = new Uri(fileName);

                        // Loaded once and shared by every screen's overlay.
                        BitmapImage bg = new BitmapImage(uri);

                        foreach (var screen in System.Windows.Forms.Screen.AllScreens)
                        {
                            MainWindow overlay = new MainWindow();
                            // Per-screen values are written to the object returned by Clone,
                            // leaving AppViewModel.StyleModel's own properties unchanged.
                            var copiedModel = (StyleViewModel)AppViewModel.StyleModel.Clone();
                            copiedModel.BgImage = bg;
                            copiedModel.PrimaryScreen = screen.Primary;
                            if (message.Icon != null)
                            {
                                copiedModel.AppIcon = ByteToImage(message.Icon);
                            }
                            copiedModel.AppName = message.ProcessName;

                            // The primary screen's overlay becomes the application's MainWindow
                            // and owns the close handler; the others are collected so that handler
                            // can close them.
                            if (screen.Primary)
                            {
                                System.Windows.Application.Current.MainWindow = overlay;
                                overlay.Closing += Overlay_Closing ;
                            } else
                            {
                                _overlayWindows.Add(overlay);
                            }
                            overlay.DataContext = copiedModel;
                            // Physical pixel bounds are divided by the scale to get WPF units,
                            // e.g. a secondary screen at Left 1920 px with scale 1.25 is placed at
                            // 1536.
                            overlay.Left = screen.WorkingArea.Left / ZoomScale;
                            overlay.Top = screen.WorkingArea.Top / ZoomScale;
                            overlay.Width = screen.WorkingArea.Width / ZoomScale;
                            overlay.Height = screen.WorkingArea.Height / ZoomScale;
                            // Shown non-modally, so the loop continues to the next screen at once.
                            overlay.Show();
                        }
                       
                        
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading the registry, building the URI or creating
                        // windows ends the loop and shows only the exception text.
                        MessageBox.Show(ex.Message);
                    }
                }
            }));
        }
    }
}
