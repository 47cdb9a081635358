/*
 * Bindable state for the tray application. Each property keeps a backing field and raises
 * PropertyChanged through BaseViewModel.SetProperty only when the value actually changes. Every
 * command getter builds a fresh DelegateCommand. The window commands create, show or close
 * Application.Current.MainWindow, while the run-as and request-or-revoke commands only raise
 * events for subscribers to act on. Fields start with a default icon path, tooltip and button
 * text, and "unknown" placeholders for settings source, version and status.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace QuadaNia.Instant.Privilege.Access.TrayClient.ViewModels
{
    public class AppViewModel : BaseViewModel
    {
        private string _iconUri = "/Images/admin_user.ico";
        private string _tooltipText = "quadaNia Instant Privilege Access";
        private String? _balloonText;
        private Boolean _isCorrupted;
        private bool _isConnected;
        private bool _isAdmin;
        private bool _hasAdminRights;
        private string _userName = "";
        private string _requestOrRevokeText = "Request admin rights";
        private bool _notifyIsAdmin;
        private bool _licenseInvalid;
        private bool _promptElevationReason;
        private StyleViewModel? _styleViewModel;
        private string _settingsSource = "Unknown";
        private string _version = "unknown";
        private string _status = "unknown";

        /// <summary>
        /// Raised with EventArgs.Empty by RequestOrRevokeCommand; if nothing is subscribed,
        /// executing that command does nothing.
        /// </summary>
        public event EventHandler? RequestRevokeHandler;
        public event EventHandler? RunAsHandler;

        /// <summary>
        /// CanExecute is true when there is no main window or it is not visible. Otherwise the
        /// command is disabled, which keeps a second window from opening.
        /// </summary>
        public ICommand ShowWindowCommand
        {
            get
            {
                return new DelegateCommand {
                    CanExecuteFunc = () => Application.Current.MainWindow is not { IsVisible: true }, 
                    CommandAction = () =>
                    {
                        // Assigns a new MainWindow instance on every run rather than re-showing an
                        // earlier one.
                        Application.Current.MainWindow = new MainWindow();
                        Application.Current.MainWindow.Show();
                    }
                };
            }
        }

        /// <summary>
        /// Enabled only while a main window exists and is visible; executing it closes that window.
        /// </summary>
        public ICommand HideWindowCommand
        {
            get
            {
                return new DelegateCommand {
                    CommandAction = () => Application.Current.MainWindow.Close(),
                    CanExecuteFunc = () => Application.Current.MainWindow is { IsVisible: true }
                };
            }
        }

        /// <summary>
        /// With no CanExecuteFunc, DelegateCommand.CanExecute always returns true, so exit is
        /// always available.
        /// </summary>
        public ICommand ExitApplicationCommand
        {
            get
            {
                return new DelegateCommand {
                    CommandAction = () => Application.Current.Shutdown()
                };
            }
        }

        public string IconUri
        {
            get => _iconUri;
            set => SetProperty(ref _iconUri, value);
        }

        public string TooltipText
        {
            get => _tooltipText;
            set => SetProperty(ref _tooltipText, value);
        }

        public String? BalloonText
        {
            get => _balloonText;
            set => SetProperty(ref _balloonText, value);
        }

        public Boolean IsCorrupted
        {
            get => _isCorrupted;
            set => SetProperty(ref _isCorrupted, value);
        }

        public bool IsConnected
        {
            get => _isConnected;
            set => SetProperty(ref _isConnected, value);
        }

        public bool IsAdmin
        {
            get => _isAdmin;
            set => SetProperty(ref _isAdmin, value);
        }

        public bool HasAdminRights
        {
            get => _hasAdminRights;
            set => SetProperty(ref _hasAdminRights, value);
        }

        public bool NotifyIsAdmin
        {
            get => _notifyIsAdmin;
            set => SetProperty(ref _notifyIsAdmin, value);
        }

        public bool LicenseInvalid
        {
            get => _licenseInvalid;
            set => SetProperty(ref _licenseInvalid, value);
        }

        public bool PromptElevationReason
        {
            get => _promptElevationReason;
            set => SetProperty(ref _promptElevationReason, value);
        }

        public string? UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public string RequestOrRevokeText
        {
            get => _requestOrRevokeText;
            set => SetProperty(ref _requestOrRevokeText, value);
        }
        /// <summary>
        /// Like RequestOrRevokeCommand, this only raises an event, so the actual work belongs to
        /// whoever subscribes to RunAsHandler.
        /// </summary>
        public ICommand RunAsCommand
        {
            get
            {
                return new DelegateCommand {
                    CommandAction = () => RunAsHandler?.Invoke(this, EventArgs.Empty)
                };
            }
        }

        public ICommand RequestOrRevokeCommand
        {
            get
            {
                return new DelegateCommand {
                    CommandAction = () => RequestRevokeHandler?.Invoke(this, EventArgs.Empty)
                };
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when EqualityComparer&lt;StyleViewModel?&gt;.Default finds
        /// the new value unequal to the stored one.
        /// </summary>
        public StyleViewModel? StyleModel
        {
            get => _styleViewModel;
            set => SetProperty(ref _styleViewModel, value);
        }

        public string SettingsSource
        {
            get => _settingsSource;
            set => SetProperty(ref _settingsSource, value);
        }

        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }
    }
}
