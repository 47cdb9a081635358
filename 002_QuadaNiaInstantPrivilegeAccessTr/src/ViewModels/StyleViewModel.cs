using System;
using System.Windows.Media;

namespace QuadaNia.Instant.Privilege.Access.TrayClient.ViewModels
{
    /// <summary>
    /// Colours and images of the tray's windows, set by App.SetTheme from the user's theme. Each
    /// overlay screen gets its own copy through Clone.
    /// </summary>
    public class StyleViewModel : BaseViewModel, ICloneable
    {
        public ImageSource? CloseIcon { get; set; }

        public ImageSource? BgImage { get; set; }

        public ImageSource? AppIcon { get; set; }

        public Brush? BorderColor { get; set; }

        public Brush? HeaderColor { get; set; }

        public Brush? BackgroundColor { get; set; }

        public Brush? ForeColor { get; set; }

        public Brush? FooterColor { get; set; }

        public Brush? AccentColor { get; set; }

        public Brush? ButtonColor { get; set; }

        public Brush? ButtonOkColor { get; set; }

        public Brush? ButtonOkHoverColor { get; set; }

        public Brush? ButtonCancelColor { get; set; }

        public Brush? ButtonForeColor { get; set; }

        public Brush? ButtonBorderColor { get; set; }

        public Brush? ButtonHoverColor { get; set; }

        public Brush? ButtonSecondaryColor { get; set; }

        public Brush? ButtonSecondaryHoverColor { get; set; }

        public Brush? DialogBorderColor { get; set; }

        /// <summary>
        /// True on the copy shown on the primary screen.
        /// </summary>
        public bool PrimaryScreen { get; set; }

        /// <summary>
        /// Name of the process the service denied.
        /// </summary>
        public string? AppName { get; set; }

        /// <summary>
        /// A shallow copy: brushes and images are shared, the per-screen values are the copy's own.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
