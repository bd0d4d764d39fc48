/*
 * Shows an error message and a header in a modal window owned by the main window, with buttons to
 * close it or to copy the message to the clipboard.
 */
using System.Windows;
using System.Windows.Threading;

namespace Activation {
	public sealed partial class ErrorDialog : Window {
		private string errorText;

		public ErrorDialog(string message, string header) {
			InitializeComponent();
			errorText = message;
			messageText.Text = message;
			headerText.Text = header;
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e) {
			Close();
		}

		private void CopyButton_Click(object sender, RoutedEventArgs e) {
			Clipboard.SetText(errorText);
		}

		internal static void ShowError(string message, string header) {
			PrilaFens.WinMain.isInAPICalc = false;
			// Repeats are filtered on the value from the MBuilding chain, not on the message text,
			// so a new message with the same value as the last one shows no dialog.
			if (PrilaFens.WinMain.prevError == PrilaFens.WinMain.MBuilding.jsb().aqmy().ariy()) {
				return;
			}
			PrilaFens.WinMain.prevError = PrilaFens.WinMain.MBuilding.jsb().aqmy().ariy();
			Application.Current.Dispatcher.Invoke(() => {
				new ErrorDialog(message, header) { Owner = PrilaFens.WinMain.winMainThis }.ShowDialog();
			}, DispatcherPriority.ApplicationIdle);
		}
	}
}
