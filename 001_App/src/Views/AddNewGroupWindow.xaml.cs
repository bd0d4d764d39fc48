/*
 * A modal dialog for entering a name. OK stays disabled until the box holds a name that is not
 * empty and not already in the supplied list. OK or Cancel sets a flag and then closes the window,
 * and callers read that flag afterwards through IsConfirmed or its aliases. Closing the window any
 * other way leaves the flag false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
	public sealed partial class NameInputWindow : Window, System.Windows.Markup.IComponentConnector
	{
		internal NameInputWindow(List<string> exGroups, string tit)
		{
			this.InitializeComponent();
			base.Title = tit;
			this.existingNames = exGroups;
			this.OkButton.IsEnabled = false;
		}

		internal bool IsConfirmed()
		{
			return this.confirmed;
		}

		internal string GetEnteredName()
		{
			return this.NameTextBox.Text;
		}

		internal bool GetDialogAccepted() => this.IsConfirmed();

		internal bool GetAccepted() => this.IsConfirmed();

		internal string GetName() => this.GetEnteredName();

		private void OnOkClick(object sender, RoutedEventArgs e)
		{
			this.confirmed = true;
			base.Close();
		}

		private void OnNameTextChanged(object sender, TextChangedEventArgs e)
		{
			// The check is an exact, case-sensitive match, so "Beam" is accepted when "beam"
			// exists, and text made only of spaces also enables OK.
			if (this.NameTextBox.Text == string.Empty || this.existingNames.Contains(this.NameTextBox.Text))
			{
				this.OkButton.IsEnabled = false;
				return;
			}
			this.OkButton.IsEnabled = true;
		}

		private void OnCancelClick(object sender, RoutedEventArgs e)
		{
			this.confirmed = false;
			base.Close();
		}

		private bool confirmed;

		private List<string> existingNames;
	}
}
