/*
 * Shows a property entry list in a modal dialog. It records whether OK or Cancel closed the
 * dialog, and callers read that through Dialogs.AUDD.IsAccepted.
 */
using System.Windows;

namespace App.Scenarios
{
	public sealed partial class PropertiesDialog : Window, Dialogs.AUDD
	{
		internal bool isAccepted;

		internal PropertiesDialog(DialogContext context, Dialogs.IPropertyEntryList properties, string header = "")
		{
			InitializeComponent();
			// An empty header keeps the text that the layout already sets.
			if (header != string.Empty)
			{
				headerText.Text = header;
			}
			propertiesPanel.DataContext = properties;
			propertiesPanel.DaTitleWidth = 100;
		}

		bool Dialogs.AUDD.IsAccepted()
		{
			return isAccepted;
		}

		private void OkButton_Click(object sender, RoutedEventArgs args)
		{
			isAccepted = true;
			Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs args)
		{
			isAccepted = false;
			Close();
		}
	}
}
