/*
 * Modal properties window over a DialogContext that records whether the user confirmed. OK and
 * Cancel set accepted before closing, and the explicitly implemented interface method reports it
 * afterwards; a window closed any other way leaves it at its default of false.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Scenarios
{
    /// <summary>
    /// Interaction logic for DefineBridgeBox.xaml
    /// </summary>
    public sealed partial class PropertiesDialog : Window, IF.AUDD
    {
        internal bool accepted;
        private DialogContext context;

        internal PropertiesDialog(DialogContext e)
        {
            InitializeComponent();
            context = e;
            DataContext = e;

            ucProps.DaTitleWidth = 100;
        }


        bool IF.AUDD.__n7263281f8624da4e77d3f287()
        {
            return accepted;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            accepted = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            accepted = false;
            Close();
        }
    }
}
