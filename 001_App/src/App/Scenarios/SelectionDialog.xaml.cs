/*
 * Shows a window bound to a DialogContext and records whether it was closed through OK or Cancel,
 * so callers can read that outcome through IsAccepted once it has closed.
 */
#pragma warning disable 1591

namespace App.Scenarios {
    using System.Windows;
    using PrilaFens.UI;
    
    
    /// <summary>
    /// SelectionDialog
    /// </summary>
    public sealed partial class SelectionDialog : System.Windows.Window, IF.AUDD {
        
        /// <summary>
        /// Starts false and stays false if the window is closed without either button, so only OK
        /// yields acceptance.
        /// </summary>
        internal bool confirmed;

        private DialogContext context;
        
        internal SelectionDialog(DialogContext e) {
            this.InitializeComponent();
            this.context = e;
            this.DataContext = e;
            // Must follow InitializeComponent, which creates the PropertiesPanel element.
            PropertiesPanel.DaTitleWidth = 100;
        }
        
        bool IF.AUDD.IsAccepted() {
            return this.confirmed;
        }
        
        private void OnOkClick(object sender, System.Windows.RoutedEventArgs args) {
            this.confirmed = true;
            this.Close();
        }

        private void OnCancelClick(object sender, System.Windows.RoutedEventArgs args) {
            this.confirmed = false;
            this.Close();
        }
    }
}

#pragma warning restore 1591
