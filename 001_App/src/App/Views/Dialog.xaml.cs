/*
 * Modal prompt that can show a message, can open maximized and binds its properties panel to the
 * given view model. The OK and Cancel handlers set Confirmed before closing, and IsAccepted
 * reports that value to AUDD callers.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views {
    public sealed partial class PromptWindow : Window, Dialogs.AUDD
    {
        internal bool Confirmed;

        internal PromptWindow(AnnotationToolCommand command, CalcerBase viewModel, string message = "", bool maximized = false)
        {
            InitializeComponent();
            // With the default empty message, the text set in the XAML stays as it is.
            if (message != string.Empty)
            {
                this.MessageText.Text = message;
            }
            if (maximized)
            {
                base.WindowState = WindowState.Maximized;
            }
            this.PropertiesPanel.DataContext = viewModel;
        }
        bool Dialogs.AUDD.IsAccepted()
        {
            return this.Confirmed;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Confirmed = true;
            base.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Confirmed = false;
            base.Close();
        }
    }
}
