/*
 * Restores saved quick-access toolbar entries, unpacks a chosen archive beside the current
 * language files, binds three load-case checklists to the building's combo data, and asks the
 * plan, 3D, story 3D and elevation views to redraw. The story 3D and elevation views are refreshed
 * only once their `isInited` flag is set; the plan and 3D views are refreshed unconditionally. The
 * toolbar restore matches entries by the string form of each element's `GetId()`, and it turns off
 * `LanguageResolver` registration once the pending elements have been added and notified. A nested
 * horizontal line shape lets the drawing code snap points onto a fixed Y level.
 */
using App.Views;
using Aspose.Cells;
using Fluent;
using Dialogs;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Symbolics;
using Microsoft.Win32;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Overlay;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using XPF;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using BindingMode = System.Windows.Data.BindingMode;
using UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger;
using Button = Fluent.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using Encoding = System.Text.Encoding;
using TextBox = System.Windows.Controls.TextBox;
using Window = System.Windows.Window;
using CSiAPIv1;
using System.Windows.Input;


namespace PrilaFens;

public partial class WinMain : RibbonWindow
{
	private void LoadQuickAccessToolbar()
	{
		da();
		SetFilesData();
		// Collects the ids of elements already on the toolbar so a saved id is never added a
		// second time.
		List<string> guids = new List<string>();
		foreach (var item in ribbon1.xqi())
		{
			if (item.Key is ElementRef elementRef)
			{
				guids.Add(elementRef.GetCurrentEntry().GetId().ToString());
			}
		}
		foreach (string guid in quickAccessGuids.Where(a => !guids.Contains(a)))
		{
			// Takes the first pending element whose id matches the saved guid; it is added only if
			// it is also a `UIElement`, so other matches are skipped.
			if (LanguageResolver.PendingCallbacks.Where((ElementRef b) => b != null && b.GetCurrentEntry().GetId().ToString() == guid).FirstOrDefault() is global::System.Windows.UIElement element)
			{
				ribbon1.AddToQuickAccessToolBar(element);
			}
		}
		// Pending elements are notified only after the toolbar has been rebuilt, and registration
		// stays disabled from then on.
		LanguageResolver.NotifyPending();
		LanguageResolver.IsRegistrationEnabled = false;
	}

	public static async void LoadLanguageFiles(bool refresh = false)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Filter = StringDecoder.GetString(994796246).ToUpper() + StringDecoder.GetString(994796239) + StringDecoder.GetString(994796264).ToLower();
		openFileDialog.Multiselect = false;
		openFileDialog.AddExtension = true;
		openFileDialog.CheckFileExists = true;
		openFileDialog.CheckPathExists = true;
		OpenFileDialog openFileDialog2 = openFileDialog;
		if (openFileDialog2.ShowDialog().Value)
		{
			// Extraction targets the parent of the folder holding the current language file, not
			// that folder itself.
			string text = new FileInfo(curr_Language.path).Directory.Parent.FullName;
			// A trailing separator is ensured so the prefix test below cannot accept a sibling
			// folder, e.g. base `C:\Lang\` rejects `C:\Lang2\x`.
			string baseDir = text.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? text : text + Path.DirectorySeparatorChar;
			using System.IO.Compression.ZipArchive z = System.IO.Compression.ZipFile.OpenRead(openFileDialog2.FileName);
			using IEnumerator<System.IO.Compression.ZipArchiveEntry> enumerator = z.Entries.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var item = enumerator.Current;
				// Entries with an empty `Name` are directory entries, so they are skipped; their
				// folders are created when a file inside them is written.
				if (!(item.Name == string.Empty))
				{
					string filePath = Path.GetFullPath(Path.Combine(text, item.FullName));
					// Entries whose resolved path leaves the base folder are skipped; for example,
					// an entry named `../../x.txt` resolves above the base folder and fails this
					// test.
					if (filePath.StartsWith(baseDir, StringComparison.Ordinal))
					{
						FileInfo fileInfo = new FileInfo(filePath);
						DirectoryInfo directory = fileInfo.Directory;
						if (!directory.Exists)
						{
							directory.Create();
						}
						// An existing file at the target path is overwritten.
						System.IO.Compression.ZipFileExtensions.ExtractToFile(item, filePath, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Binds each checklist's items and selection, then disables the list when the selection value
	/// is read-only. Any exception is caught and ignored, so lists bound before a failing step keep
	/// their new bindings and later ones keep their old ones.
	/// </summary>
	private async void UpdateLoadCaseBindings()
	{
		try
		{
			// `GetSupportedCombos` is called twice: one result supplies the choices and the other
			// supplies the selection source and path.
			IPropertyItemValue driftSelection = building.GetSupportedCombos();
			var driftItems = building.GetSupportedCombos();
			Binding driftItemsBinding = new Binding(string.Empty) { Source = driftItems.GetChoices() };
			driftItemsBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			Binding driftSelectionBinding = new Binding(driftSelection.GetFormat()) { Mode = BindingMode.TwoWay, Source = driftSelection.GetDefaultValue(), UpdateSourceTrigger = UpdateSourceTrigger.LostFocus };
			// This later assignment wins, so the selection binding updates its source on every
			// property change rather than on lost focus.
			driftSelectionBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			uc_LC_Drift.SetBinding(CheckListWithColor.ItemsSourceProperty, driftItemsBinding);
			uc_LC_Drift.SetBinding(CheckListWithColor.SelectedItemsProperty, driftSelectionBinding);
			uc_LC_Drift.IsEnabled = !driftSelection.IsReadOnly;

			IPropertyItemValue irregularitySelection = building.GetUnsupportedCombos();
			var irregularityItems = building.GetUnsupportedCombos();
			Binding irregularityItemsBinding = new Binding(string.Empty) { Source = irregularityItems.GetChoices() };
			irregularityItemsBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			Binding irregularitySelectionBinding = new Binding(irregularitySelection.GetFormat()) { Mode = BindingMode.TwoWay, Source = irregularitySelection.GetDefaultValue(), UpdateSourceTrigger = UpdateSourceTrigger.LostFocus };
			irregularitySelectionBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			uc_LC_Irregularity.SetBinding(CheckListWithColor.ItemsSourceProperty, irregularityItemsBinding);
			uc_LC_Irregularity.SetBinding(CheckListWithColor.SelectedItemsProperty, irregularitySelectionBinding);
			uc_LC_Irregularity.IsEnabled = !irregularitySelection.IsReadOnly;

			IPropertyItemValue deformationSelection = building.BuildCaseSequence();
			var deformationItems = building.BuildCaseSequence();
			Binding deformationItemsBinding = new Binding(string.Empty) { Source = deformationItems.GetChoices() };
			deformationItemsBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			Binding deformationSelectionBinding = new Binding(deformationSelection.GetFormat()) { Mode = BindingMode.TwoWay, Source = deformationSelection.GetDefaultValue(), UpdateSourceTrigger = UpdateSourceTrigger.LostFocus };
			deformationSelectionBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			uc_LC_Deformation.SetBinding(CheckListWithColor.ItemsSourceProperty, deformationItemsBinding);
			uc_LC_Deformation.SetBinding(CheckListWithColor.SelectedItemsProperty, deformationSelectionBinding);
			uc_LC_Deformation.IsEnabled = !deformationSelection.IsReadOnly;
		}
		catch
		{
		}
	}

	private void RefreshPlanModel()
	{
		daModel_PlanD2.OnModelChanged(null, null);
	}

	private void RefreshThreeDModel()
	{
		daModel_ThreeD.OnModelChanged(null, null);
	}

	private void RefreshStoryThreeDModel()
	{
		// The readiness check reads the view through `winMainThis`, while the refresh goes through
		// this instance's field.
		if (winMainThis.daModel_StoryThreeD.isInited)
		{
			daModel_StoryThreeD.OnModelChanged(null, null);
		}
	}

	private void RefreshElevationModel()
	{
		if (winMainThis.daModel_Elevation.isInited)
		{
			daModel_Elevation.OnModelChanged(null, null);
		}
	}

	private void RefreshPlanCommands()
	{
		daModel_PlanD2.OnCommandsChanged(null, null);
	}

	private void RefreshThreeDCommands()
	{
		daModel_ThreeD.OnCommandsChanged(null, null);
	}

	private void RefreshStoryThreeDCommands()
	{
		if (winMainThis.daModel_StoryThreeD.isInited)
		{
			daModel_StoryThreeD.OnCommandsChanged(null, null);
		}
	}

	private void RefreshElevationCommands()
	{
		if (winMainThis.daModel_Elevation.isInited)
		{
			daModel_Elevation.OnCommandsChanged(null, null);
		}
	}

	private void ResetLiveAnalyzeButton()
	{
		// Clears `isNewOpen` before touching the button, so the flag is reset even if the uncheck
		// below throws.
		isNewOpen = false;
		try
		{
			// A null `IsChecked` counts as unchecked, so the button is left alone in that case.
			if (btn_LiveAnalyze != null && btn_LiveAnalyze.IsChecked.GetValueOrDefault())
			{
				btn_LiveAnalyze.IsChecked = false;
			}
		}
		catch
		{
		}
	}

	private void RefreshPlanModelOnLoad()
	{
		daModel_PlanD2.OnModelChanged(null, null);
	}

	private void RefreshThreeDModelOnLoad()
	{
		daModel_ThreeD.OnModelChanged(null, null);
	}

	private void RefreshStoryModelOnLoad()
	{
		if (winMainThis.daModel_StoryThreeD.isInited)
		{
			daModel_StoryThreeD.OnModelChanged(null, null);
		}
	}

	private void RefreshElevationModelOnLoad()
	{
		if (winMainThis.daModel_Elevation.isInited)
		{
			daModel_Elevation.OnModelChanged(null, null);
		}
	}

	/// <summary>
	/// Snap line fixed at one Y value. The nearness test and the projection look only at Y, so any
	/// X counts as on the line, even outside the drawn span of -1000 to 1000. It reports itself as
	/// incompatible with every other geometry and as open, and `Reset` leaves it unchanged.
	/// </summary>
	internal sealed class HorizontalLineSegment : LineShape
	{
		private double Y;

		public HorizontalLineSegment(double y)
		{
			Y = y;
			Segment = new devDept.Geometry.Segment2D(-1000d, y, 1000d, y);
		}

		internal override bool IsNear(double x, double y)
		{
			// With Y = 5, a point at (900, 5 + SnapDistance / 2) is near, while any point at Y = 5
			// + SnapDistance is not.
			return Math.Abs(y - Y) < GeometryBase.SnapDistance;
		}

		internal override bool IsCompatible(GeometryBase other)
		{
			return false;
		}

		internal override ValueTuple<double, double> ProjectPoint(double x, double y)
		{
			// Projection drops the point straight onto the line; for example, (3, 7) becomes (3,
			// 5) when Y = 5.
			return new ValueTuple<double, double>(x, Y);
		}

		internal override bool IsClosed()
		{
			return false;
		}

		internal override void Reset()
		{
		}
	}
}
