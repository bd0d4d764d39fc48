/*
 * A modal yes/no dialog whose Confirm and Cancel buttons set the confirmed flag and close the
 * window; callers read the flag afterwards through IsConfirmed or IF.AUDD.IsAccepted.
 */
using System.Windows;
using System.Windows.Controls;
using PrilaFens;
namespace Views
{
	public sealed partial class ConfirmWindow : Window, IF.AUDD
	{
		internal bool confirmed;

		internal ConfirmWindow()
		{
			this.InitializeComponent();
			this.ShowInTaskbar = false;

		}

		public bool IsConfirmed()
		{
			return confirmed;
		}

		bool IF.AUDD.IsAccepted() => IsConfirmed();

		private void ConfirmClick(object sender, RoutedEventArgs e)
		{
			confirmed = true;
			this.Close();
		}

		private void CancelClick(object sender, RoutedEventArgs e)
		{
			confirmed = false;
			this.Close();
		}
	}
}
