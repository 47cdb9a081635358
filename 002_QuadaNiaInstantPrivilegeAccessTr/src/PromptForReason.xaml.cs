/*
 * A dialog that asks for a reason and moves to the bottom-right corner of the work area whenever
 * its size changes. It accepts the trimmed text only if it is non-blank and made of allowed
 * characters. On success it sets DialogResult to true and closes.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;

namespace QuadaNia.Instant.Privilege.Access.TrayClient
{
    public partial class PromptForReason : Window
    {
        /// <summary>
        /// Anchored match of one or more characters: letters a-z and A-Z, a few accented letters,
        /// digits, space, and . , - ! ?
        /// </summary>
        private static readonly Regex AllowedCharacters = new Regex(
            @"^[a-zA-ZåäöÅÄÖ0-9 \.,\-!?]+$",
            RegexOptions.Compiled
        );

        public PromptForReason()
        {
            InitializeComponent();
            this.SizeChanged += OnWindowSizeChanged;
        }

        protected void OnWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Move bottom right corner of the window
            // User must be able to move the window if obscuring their interaction with something
            this.Left = SystemParameters.WorkArea.Width - this.ActualWidth - 20;
            // The 20-pixel subtraction keeps a margin between the window and the right and bottom
            // edges of the work area.
            this.Top = SystemParameters.WorkArea.Height - this.ActualHeight - 20;
        }

        public String? Reason { get; set; }

        public void BtnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            Reason = txtReason.Text.Trim();
            if (string.IsNullOrWhiteSpace(Reason))
            {
                // Blank or whitespace-only input leaves the dialog open without any message.
                return;
            }
            if (!AllowedCharacters.IsMatch(Reason))
            {
                MessageBox.Show("Reason contains invalid characters.", "Invalid input", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            DialogResult = true;
            Close();
        }
    }
}
