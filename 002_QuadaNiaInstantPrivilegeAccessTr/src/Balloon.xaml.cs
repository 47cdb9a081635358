/*
 * A custom balloon control for an H.NotifyIcon taskbar icon. Its dependency properties carry the
 * text, the close-icon image and colour strings, and the grid's XAML binds to them because the
 * constructor makes the control its own DataContext. A registered closing handler marks each
 * icon-initiated close as handled and sets isClosing, after which hovering no longer keeps the
 * balloon alive. Until then, hovering restarts the icon's close timer. Clicking the close image
 * queues CloseBalloon on the parent icon's dispatcher, and a finished fade-out closes the hosting
 * Popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using H.NotifyIcon;

namespace QuadaNia.Instant.Privilege.Access.TrayClient
{
    public partial class Balloon : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the text reads null until a value is set.
        /// </summary>
        public static readonly DependencyProperty BalloonTextProperty = DependencyProperty.Register(
                "BalloonText",
                typeof(string),
                typeof(Balloon)
            );

        public static readonly DependencyProperty CloseIconProperty = DependencyProperty.Register(
                "CloseIcon",
                typeof(ImageSource),
                typeof(Balloon)
            );

        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register(
                "BackgroundColor",
                typeof(string),
                typeof(Balloon)
            );

        public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register(
                "BorderColor",
                typeof(string),
                typeof(Balloon)
            );

        public static readonly DependencyProperty ForeColorProperty = DependencyProperty.Register(
                "ForeColor",
                typeof(string),
                typeof(Balloon)
            );

        /// <summary>
        /// Set by OnBalloonClosing and never cleared, so after the first closing event
        /// Grid_MouseEnter stops resetting the close timer.
        /// </summary>
        private bool isClosing;

        public Balloon()
        {
            InitializeComponent();
            // Registered right after the XAML loads, so the handler is in place before the icon
            // can raise a closing event for this balloon.
            TaskbarIcon.AddBalloonClosingHandler(this, OnBalloonClosing);
            // Pointing the grid at the control itself lets its XAML bind straight to BalloonText,
            // CloseIcon and the colour properties.
            grid.DataContext = this;
        }
        
        public string BalloonText
        {
            get { return (string)GetValue(BalloonTextProperty); }
            set { SetValue(BalloonTextProperty, value); }
        }

        public ImageSource CloseIcon
        {
            get { return (ImageSource)GetValue(CloseIconProperty); }
            set { SetValue(CloseIconProperty, value); }
        }

        public string BackgroundColor
        {
            get { return (string)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public string BorderColor
        {
            get { return (string)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public string ForeColor
        {
            get { return (string)GetValue(ForeColorProperty); }
            set { SetValue(ForeColorProperty, value); }
        }

        /// <summary>
        /// By subscribing to the <see cref="TaskbarIcon.BalloonClosingEvent"/>
        /// and setting the "Handled" property to true, we suppress the popup
        /// from being closed.
        /// </summary>
        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            isClosing = true;
        }

        /// <summary>
        /// Resolves the parent taskbar icon and closes the balloon.
        /// </summary>
        private void ImgClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Finds the TaskbarIcon hosting this balloon. The close is then queued on that icon's
            // dispatcher instead of running inside the mouse handler.
            TaskbarIcon? tb = TaskbarIcon.GetParentTaskbarIcon(this);
            
            Action action = delegate
                                {
                                    tb?.CloseBalloon();
                                };
            tb.Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        private void Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (isClosing)
            {
                return;
            }
            // resolve the taskbar icon
            TaskbarIcon? taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            if (taskbarIcon != null)
            {
                // make sure the balloon remains visible as long as the user
                // hovers over the balloon.
                taskbarIcon.ResetBalloonCloseTimer();
            }
        }

        /// <summary>
        /// If the fade-out animation has completed, the Popup is set to Closed.
        /// </summary>
        private void OnFadeOutCompleted(object sender, EventArgs e)
        {
            ((Popup)Parent).IsOpen = false;
        }
    }
}
