/*
 * A dialog that collects three yes/no options from radio buttons and reports whether the user
 * confirmed them. The caller may preset the flags through the setters, shows the window, then
 * reads GetConfirmed and the three getters. Closing only hides the window, so the instance and its
 * flags survive for reading after the dialog ends and for showing again.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PrilaFens.DB_SettingsData;
using Microsoft.Win32;

namespace App.Scenarios {
    public sealed partial class ChoiceWindow : Window {
        internal ChoiceWindow() {
            InitializeComponent();
        }

        internal bool acceptChanges;
        private bool isEditor;
        private bool isAdmin;
        private bool isOwner;

        internal bool GetConfirmed() => acceptChanges;
        internal bool GetFirstOptionChecked() => isEditor;
        internal bool GetSecondOptionChecked() => isAdmin;
        internal void SetFirstOptionChecked(bool value) => isEditor = value;
        internal bool GetThirdOptionChecked() => isOwner;
        internal void SetSecondOptionChecked(bool value) => isAdmin = value;
        internal void SetThirdOptionChecked(bool value) => isOwner = value;

        /// <summary>
        /// The OK handler overwrites all three flags from OptionRadio3, OptionRadio5 and
        /// OptionRadio8, so earlier preset values do not carry through. It marks the result as
        /// accepted before closing.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) {
            if(OptionRadio3.IsChecked == true) isEditor = true;
            else isEditor = false;
            if(OptionRadio5.IsChecked == true) isAdmin = true;
            else isAdmin = false;
            if(OptionRadio8.IsChecked == true) isOwner = true;
            else isOwner = false;
            acceptChanges = true;
            Close();
        }

        private void Button_Click_Cancel(object sender, RoutedEventArgs e) {
            acceptChanges = false;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e) {
            // Cancelling the close and hiding instead keeps the window object usable, so its flags
            // can still be read and it can be shown again.
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;

            base.OnClosing(e);
        }
    }
}
