/*
 * Shows a three-choice dialog and records whether OK was pressed and which radio buttons were
 * checked at that moment. Every close is cancelled and turned into hiding, so the caller reads
 * results through the getters afterwards and the same instance keeps its state.
 */
using System.Windows;

namespace App.Views
{
   public sealed partial class OptionsDialog : Window
    {
        /// <summary>
        /// Set only by the two button handlers; closing the window another way hides it without
        /// changing this flag.
        /// </summary>
        internal bool Accepted;
        private bool firstOptionSelected;
        private bool secondOptionSelected;
        private bool thirdOptionSelected;
        internal OptionsDialog()
        {
            InitializeComponent();
        }

        internal bool IsAccepted()
        {
            return Accepted;
        }
        internal bool IsFirstOptionSelected()
        {
            return firstOptionSelected;
        }
        /// <summary>
        /// Only changes the stored flag; the radio button is not updated, and pressing OK
        /// overwrites the flag from the radio state.
        /// </summary>
        internal void SetFirstOptionSelected(bool value)
        {
            firstOptionSelected = value;
        }
        internal bool IsSecondOptionSelected()
        {
            return secondOptionSelected;
        }
        internal void SetSecondOptionSelected(bool value)
        {
            secondOptionSelected = value;
        }
        internal bool IsThirdOptionSelected()
        {
            return thirdOptionSelected;
        }
        internal void SetThirdOptionSelected(bool value)
        {
            thirdOptionSelected = value;
        }
        private void BtnCancel(object sender, RoutedEventArgs e)
        {
            Accepted = false;
            Close();
        }
        private void BtnOK(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true counts a null state as not
            // selected.
            if (FirstOptionRadio.IsChecked == true)
            {
                firstOptionSelected = true;
            }
            else
            {
                firstOptionSelected = false;
            }

            if (SecondOptionRadio.IsChecked == true)
            {
                secondOptionSelected = true;
            }
            else
            {
                secondOptionSelected = false;
            }

            if (ThirdOptionRadio.IsChecked == true)
            {
                thirdOptionSelected = true;
            }
            else
            {
                thirdOptionSelected = false;
            }

            Accepted = true;       
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Also applies to the Close calls in the handlers, so the window is hidden rather than
            // destroyed.
            e.Cancel = true;
            Visibility = Visibility.Hidden;
            base.OnClosing(e);
        }
    }
}
