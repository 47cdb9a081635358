/*
 * A full-screen, topmost window that the OK button closes. Once loaded, it sizes itself to the
 * primary screen, removes its border and maximises. The closing and state-changed handlers are
 * attached but empty. AppViewModel's ShowWindowCommand creates a new instance of it each time it
 * runs.
 */
using System;
using System.Windows;
using System.ComponentModel;
using H.NotifyIcon.Core;

namespace QuadaNia.Instant.Privilege.Access.TrayClient
{
    public partial class MainWindow : Window
    {
        public delegate void WindowClosing(bool result);

        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
            Closing += OnClosing;
            StateChanged += OnStateChanged;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
            Topmost = true;
        }

        private void OnClosing(object? sender, CancelEventArgs e)
        {
        }

        private void OnStateChanged(object? sender, EventArgs e)
        {
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
