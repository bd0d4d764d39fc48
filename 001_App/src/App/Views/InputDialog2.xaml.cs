/*
 * WPF dialog whose OK and Cancel buttons set IsConfirmed and close it; callers read the outcome
 * through GetConfirmation once it has closed.
 */
using System.Windows;

namespace App.Views
{
    public sealed partial class InputDialog2 : Window
    {
        /// <summary>
        /// Starts false, so closing the window by any other means counts as not confirmed.
        /// </summary>
        internal bool IsConfirmed;

        internal InputDialog2()
        {
            this.InitializeComponent();
        }

        internal bool GetConfirmation()
        {
            return this.IsConfirmed;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.IsConfirmed = true;
            base.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.IsConfirmed = false;
            base.Close();
        }
    }
}
