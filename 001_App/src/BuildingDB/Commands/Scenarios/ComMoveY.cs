/*
 * Declares two static WPF routed UI commands owned by ComMoveY, each with an empty gesture
 * collection and with its text and name taken from the same StringTable entry.
 */
using System.Windows.Input;

namespace BuildingDB.Commands.Scenarios
{
	public static class ComMoveY
	{
		public static RoutedUICommand MoveY = new RoutedUICommand(
			StringTable.chi(-1280979927),
			StringTable.chi(-1280979927),
			typeof(ComMoveY),
			new InputGestureCollection());

		public static RoutedUICommand SelectedElements = new RoutedUICommand(
			StringTable.chi(-1280981484),
			StringTable.chi(-1280981484),
			typeof(ComMoveY),
			new InputGestureCollection());
	}
}
