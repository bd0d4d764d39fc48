/*
 * Two buttons driven by an ActionSet in the DataContext. Each button is enabled only when its
 * matching delegate is non-null, and clicking it invokes that delegate.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Views
{
	public sealed partial class ActionButtonsControl : UserControl, System.Windows.Markup.IComponentConnector
	{
		public ActionButtonsControl()
		{
			this.InitializeComponent();
			base.DataContextChanged += new DependencyPropertyChangedEventHandler(this.OnDataContextChanged);
		}

		private void OnDataContextChanged(object s, DependencyPropertyChangedEventArgs e)
		{
			// Enablement is re-evaluated only when DataContext changes, so a delegate assigned
			// later to the same ActionSet does not enable its button.
			ActionSet actions = this.DataContext as ActionSet;
			if (actions != null && actions.Action_Select != null)
			{
				this.SelectButton.IsEnabled = true;
			}
			else
			{
				this.SelectButton.IsEnabled = false;
			}
			ActionSet actions2 = this.DataContext as ActionSet;
			if (actions2 != null && actions2.Action_Repair != null)
			{
				this.RepairButton.IsEnabled = true;
				return;
			}
			this.RepairButton.IsEnabled = false;
		}

		private void OnSelectClick(object s, RoutedEventArgs args)
		{
			// The delegate is checked again at click time because it may have been cleared after
			// the button was enabled.
			ActionSet actions = this.DataContext as ActionSet;
			if (actions != null && actions.Action_Select != null)
			{
				actions.Action_Select();
			}
		}

		private void OnRepairClick(object s, RoutedEventArgs args)
		{
			ActionSet actions = this.DataContext as ActionSet;
			if (actions != null && actions.Action_Repair != null)
			{
				actions.Action_Repair();
			}
		}
	}
}
