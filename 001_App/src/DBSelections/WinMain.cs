/*
 * Holds one BuildingModel for a window's button handlers: one creates it, one writes it to a file
 * chosen in a save dialog, and one opens a property dialog on it. DialogShow runs a modal dialog
 * inside the model's history. It records the applied step count and a snapshot first, restores the
 * snapshot on cancel, and groups any new steps under one titled stop point.
 */
using App.Scenarios;
using Microsoft.Win32;
using System.Windows;

namespace DBSelections
{
	public class WinMain
	{
		BuildingModel masterObject;

		ItemDetails propertyData;

		string fileSuffix = StringTable.chi(-1281231247);

		public WinMain()
		{
		}

		#region File
		private void btn_New_Click_Build(object sender, RoutedEventArgs e)
		{
			// Keeps an existing model, so repeated clicks do not discard what it holds.
			if (masterObject == null)
			{
				masterObject = new BuildingModel();
			}
		} // btn_New_Click_Build

		private void btn_New_Click_Save(object sender, RoutedEventArgs e)
		{
			SaveFileDialog aDialog = new SaveFileDialog
			{
				Filter = fileSuffix.ToUpper() + StringTable.chi(-1281016562) + fileSuffix.ToLower(),
				AddExtension = true,
				CheckPathExists = true
			};

			bool? result = aDialog.ShowDialog();

			if (result.Value)
			{
				Serializer.SerializeToFile(aDialog.FileName, masterObject, 1, 1, 1, 1);
			}
		} // btn_New_Click_Save

		private void btn_New_Click_Show(object sender, RoutedEventArgs e)
		{
			if (masterObject == null)
			{
				return;
			}

			PropertyDialog dialog = new PropertyDialog(null, masterObject.GetContext(), propertyData, true, null, string.Empty, null, true);
			DialogShow(dialog, PrilaFens.WinMain.winMainThis, StringTable.chi(-1281231353) + propertyData.Title);
		} // btn_New_Click_Show

		/// <summary>
		/// To show a dialog
		/// </summary>
		/// <param name="TheDialog"></param>
		/// <param name="owner"></param>
		/// <param name="undoTitle"></param>
		internal void DialogShow(IF.AUDD TheDialog, Window owner, string undoTitle)
		{
			// A dialog that is not a Window is skipped entirely, with no history calls.
			if (TheDialog is Window window)
			{
				int UCount = masterObject.GetHistory().GetAppliedStepCount(); //Undo actions count
				StateSnapshot temp = masterObject.GetHistory().TakeSnapshot(); //Selection

				window.Owner = owner;
				window.ShowDialog();

				if (!TheDialog.IsAccepted())
				{
					//Cancel Changes
					masterObject.GetHistory().RestoreSnapshot(temp); // reselect
				}

				// Measured against the count taken before the dialog opened, so only the steps the
				// dialog added are passed to Collapse and titled with undoTitle.
				if (masterObject.GetHistory().GetAppliedStepCount() > UCount) //if a change has happened
				{
					masterObject.GetHistory().Collapse(UCount); //undo it
					masterObject.GetHistory().AddStopPoint(undoTitle);
				}

				// Commit receives the starting count whether or not anything changed.
				masterObject.GetHistory().Commit(UCount);
			}
		} // DialogShow
		#endregion
	}
}
