/*
 * Text prompt window that shows a title, a prompt and preselected default text; OK stores the text
 * and sets IsConfirmed before closing, while Cancel only closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Views {
    /// <summary>
    /// Interaction logic for InputDialog.xaml
    /// </summary>
    public partial class InputDialog : Window {


        internal string ResultText;
        /// <summary>
        /// Stays false unless OK was clicked, and ResultText stays null on Cancel, so callers
        /// should check this flag first.
        /// </summary>
        internal bool IsConfirmed;

        public InputDialog(string title, string prompt, string defaultValue) {
            InitializeComponent();
            this.Title = title;
            InputBox.Text = defaultValue;
            PromptBlock.Text = prompt;
            InputBox.Focus();
            InputBox.SelectAll();
        }

        private void OnOkClick(object sender, RoutedEventArgs e) {
            IsConfirmed = true;
            ResultText = InputBox.Text;
            this.Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
