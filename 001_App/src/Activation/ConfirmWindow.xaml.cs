/*
 * Modal yes/no dialog bound to a TextCipher. OK sets Confirmed to true and Cancel sets it to
 * false, both close the window, and the AUDD DialogResult member reports Confirmed afterwards.
 */
using CSiAPIv1;
using System.Windows;

namespace Activation {
	public sealed partial class ConfirmWindow : Window, IF.AUDD {
		internal bool Confirmed = false;
		TextCipher Input;
		internal ConfirmWindow(TextCipher input) {
			InitializeComponent();
			Input = input;
			this.DataContext = input;
		}
		bool IF.AUDD.DialogResult() => Confirmed;

		private void Button_Click_Ok(object sender, RoutedEventArgs e) {
			Confirmed = true;
			Close();
		}

		private void Button_Click_Cancel(object sender, RoutedEventArgs e) {
			Confirmed = false;
			Close();
		}
	}
}
