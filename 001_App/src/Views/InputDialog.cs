/*
 * Input window that records whether the user pressed Apply or Cancel before it closed, and reports
 * that through IsConfirmed.
 */
using Xceed.Wpf.AvalonDock.Themes;

namespace Views
{
    public partial class InputDialog : System.Windows.Window
    {
        /// <summary>
        /// Starts false, so closing the window without pressing Apply reports not confirmed.
        /// </summary>
        internal bool Confirmed = false;

        internal InputDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read after the window has closed to learn which button ended it.
        /// </summary>
        internal bool IsConfirmed()
        {
            return Confirmed;
        }

        private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Confirmed = false;
            Close();
        }

        private void Apply_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Confirmed = true;
            Close();
        }
    }
}
