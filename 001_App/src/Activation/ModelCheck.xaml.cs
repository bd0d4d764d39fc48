using System.Windows;

namespace Activation
{
    public sealed partial class FeatureSelectionWindow : Window
    {
        internal bool Confirmed;
        bool renewalEnabled;
        bool extendedEnabled;
        bool readOnlyEnabled;

        internal FeatureSelectionWindow()
        {
            InitializeComponent();
        }

        internal bool IsConfirmed() { return Confirmed; }

        internal bool GetRenewalEnabled() { return renewalEnabled; }

        internal void SetRenewalEnabled(bool value) { renewalEnabled = value; }

        internal bool GetExtendedEnabled() { return extendedEnabled; }

        internal void SetExtendedEnabled(bool value) { extendedEnabled = value; }

        internal bool GetReadOnlyEnabled() { return readOnlyEnabled; }

        internal void SetReadOnlyEnabled(bool value) { readOnlyEnabled = value; }

        void OnConfirmClick(object sender, RoutedEventArgs e)
        {
            if (RenewalRadio.IsChecked.GetValueOrDefault()) { renewalEnabled = true; } else { renewalEnabled = false; }
            if (ExtendedRadio.IsChecked.GetValueOrDefault()) { extendedEnabled = true; } else { extendedEnabled = false; }
            if (ReadOnlyRadio.IsChecked.GetValueOrDefault()) { readOnlyEnabled = true; } else { readOnlyEnabled = false; }
            Confirmed = true;
            Close();
        }

        void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Confirmed = false;
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Visibility = System.Windows.Visibility.Hidden;
            base.OnClosing(e);
        }
    }
}
