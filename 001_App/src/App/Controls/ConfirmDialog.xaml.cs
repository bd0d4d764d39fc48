/*
 * Records in IsConfirmed which of the two buttons closed the window, and IF.AUDD.IsAccepted
 * reports that choice to callers.
 */
namespace App.Controls
{
    /// <summary>
    /// Interaction logic for ConfirmDialog.xaml
    /// </summary>
    public sealed partial class ConfirmDialog : System.Windows.Window, IF.AUDD
    {
        bool IF.AUDD.IsAccepted() => IsConfirmed;
        /// <summary>
        /// Stays false when the window closes without a button click, for example from the title
        /// bar.
        /// </summary>
        internal bool IsConfirmed;
        internal ConfirmDialog () => InitializeComponent ();

        void ConfirmButton_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            IsConfirmed = true ;
            Close ();
        }

        void CancelButton_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            IsConfirmed = false ;
            Close ();
        }
    }
}
