using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PrilaFens
{
	/// <summary>
	/// What the main window does to its controls from code: empty a list's selection (the saved-selection lists act
	/// as one-shot triggers) and press a button (the selection context menu presses the ribbon's buttons).
	/// </summary>
	internal static class ControlExtensions
	{
		internal static void ClearSelectedItems(this ListBox listBox)
		{
			listBox.UnselectAll();
		}

		/// <summary>
		/// What a click does: the button's Click event, then its command.
		/// </summary>
		internal static void Click_(this ButtonBase button)
		{
			button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, button));
			if (button.Command is RoutedCommand routedCommand)
			{
				routedCommand.Execute(button.CommandParameter, button.CommandTarget ?? button);
			}
			else if (button.Command != null && button.Command.CanExecute(button.CommandParameter))
			{
				button.Command.Execute(button.CommandParameter);
			}
		}
	}
}
