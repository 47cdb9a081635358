/*
 * Bindable state for the tray icon and its balloon: icon path, tooltip, balloon text, close-icon
 * image, colour strings, admin flag and request-or-revoke text. It implements
 * INotifyPropertyChanged itself instead of deriving from BaseViewModel. Its SetProperty compares
 * values with object.Equals, so value types are boxed for each comparison. Both commands are
 * recreated on every get and only raise RunAsHandler or RequestRevokeHandler.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace QuadaNia.Instant.Privilege.Access.TrayClient.ViewModels
{
    public class NotifyIconViewModel : INotifyPropertyChanged
    {
        private string _iconUri = "/Images/admin_user.ico";
        private string _tooltipText = "click to request admin rights";
        private string? _balloonText;
        /// <summary>
        /// These four fields match the Balloon control's CloseIcon, ForeColor, BackgroundColor and
        /// BorderColor properties in both name and type.
        /// </summary>
        private ImageSource? _closeIcon;
        private string? _foreColor;
        private string? _backgroundColor;
        private string? _borderColor;
        private bool _isAdmin;
        private string _requestOrRevokeText = "Request admin rights";

        public event EventHandler? RequestRevokeHandler;
        public event EventHandler? RunAsHandler;

        public string  IconUri
        {
            get => _iconUri;
            set => SetProperty(ref _iconUri, value);
        }

        public string  TooltipText
        {
            get => _tooltipText;
            set => SetProperty(ref _tooltipText, value);
        }

        public string? BalloonText
        {
            get => _balloonText;
            set => SetProperty(ref _balloonText, value);
        }

        public ImageSource? CloseIcon
        {
            get => _closeIcon;
            set => SetProperty(ref _closeIcon, value);
        }

        public string? ForeColor
        {
            get => _foreColor;
            set => SetProperty(ref _foreColor, value);
        }

        public string? BackgroundColor
        {
            get => _backgroundColor;
            set => SetProperty(ref _backgroundColor, value);
        }

        public string? BorderColor
        {
            get => _borderColor;
            set => SetProperty(ref _borderColor, value);
        }

        public bool IsAdmin
        {
            get => _isAdmin;
            set => SetProperty(ref _isAdmin, value);
        }

        public string? RequestOrRevokeText
        {
            get => _requestOrRevokeText;
            set => SetProperty(ref _requestOrRevokeText, value);
        }

        /// <summary>
        /// With no CanExecuteFunc the command is always executable; with no subscriber, executing
        /// it does nothing.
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

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters need not pass it.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null)
        {
            // Static object.Equals treats two nulls as equal and handles null on either side, so
            // setting null over null raises no notification.
            if (Equals(storage, value))
            {
                return false;
            }
            // The field is updated before notifying, so listeners that read the property see the
            // new value.
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
