/*
 * Ribbon button handlers for the main window. The first four add or remove design-strip objects of
 * kind A or B in the current selection, and each first runs a one-step scenario command when a
 * command is active. The rest each build one editing dialog over the shared building model and
 * pass it to DialogShow. DialogShow pauses the properties command, brackets the modal dialog with
 * an undo snapshot, and hands any entries the dialog added to the undo stack to be collapsed under
 * the given title. A callback passed with each dialog turns a window flag on while the dialog is
 * open and off after it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using App.Views;
using PrilaFens.UI;
using Dialogs;
using Fluent;
namespace PrilaFens
{
	public partial class WinMain : RibbonWindow, IComponentConnector
	{
		/// <summary>
		/// Adds DesignStripA elements on Main-role containers to the selection. It gathers the
		/// items of containers whose Role is Main and keeps those that implement IKindedElement and
		/// whose converted label has Kind DesignStripA. It then either starts the selection with
		/// them or appends them to it.
		/// </summary>
		private void btn_Select_DesignStripsA_Click(object sender, RoutedEventArgs e)
		{
			// When a command is active, the one-step scenario command is executed with this window
			// before the selection is touched.
			if (building.CommandSet.GetActiveCommand() != null)
			{
				BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			// This is a deferred LINQ query: nothing is scanned here, and the containers and items
			// are read only when the resulting sequence is enumerated.
			IEnumerable<object> source = building.Containers.Where((BuildingElement z) => z.Role == LevelRole.Main).SelectMany((BuildingElement level) => level.Items).Where(delegate(SceneObject b)
			{
				IKindedElement kindedElement = b as IKindedElement;
				return kindedElement != null && kindedElement.ConvertLabel().Kind == ElementKind.DesignStripA;
			});
			// With no prior selection the query becomes the selection. Otherwise Concat appends
			// it, and because Concat keeps duplicates, clicking twice lists each strip twice.
			if (SelectedObjects == null)
			{
				SelectedObjects = source;
			}
			else
			{
				SelectedObjects = SelectedObjects.Concat(source);
			}
		}

		/// <summary>
		/// Removes DesignStripA items on Main-role containers from the selection, using the same
		/// filter as the matching select handler.
		/// </summary>
		private void btn_DeSelect_DesignStripsA_Click(object sender, RoutedEventArgs e)
		{
			if (building.CommandSet.GetActiveCommand() != null)
			{
				BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> items = building.Containers.Where((BuildingElement z) => z.Role == LevelRole.Main).SelectMany((BuildingElement level) => level.Items).Where((SceneObject sceneObject) => sceneObject is IKindedElement kindedElement && kindedElement.ConvertLabel().Kind == ElementKind.DesignStripA);
			// With nothing selected there is nothing to remove, so the selection stays null.
			// Except is a set difference that also drops duplicates: a selection [a, a, s] minus
			// strips [s] yields [a].
			if (SelectedObjects == null)
			{
				return;
			}
			else
			{
				SelectedObjects = SelectedObjects.Except(items);
			}
		}

		/// <summary>
		/// Same as the A select handler, but containers are chosen by Role Secondary and items by
		/// kind DesignStripB.
		/// </summary>
		private void btn_Select_DesignStripsB_Click(object sender, RoutedEventArgs e)
		{
			if (building.CommandSet.GetActiveCommand() != null)
			{
				BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> source = building.Containers.Where((BuildingElement z) => z.Role == LevelRole.Secondary).SelectMany((BuildingElement level) => level.Items).Where((SceneObject sceneObject) => sceneObject is IKindedElement kindedElement && kindedElement.ConvertLabel().Kind == ElementKind.DesignStripB);
			if (SelectedObjects == null)
			{
				SelectedObjects = source;
			}
			else
			{
				SelectedObjects = SelectedObjects.Concat(source);
			}
		}

		/// <summary>
		/// Unlike the B select handler, this one does not pick containers by Role. It keeps a
		/// container when any entry in building.ElementRules returns that container from
		/// GetOwnerNode, then filters the items to kind DesignStripB.
		/// </summary>
		private void btn_DeSelect_DesignStripsB_Click(object sender, RoutedEventArgs e)
		{
			if (building.CommandSet.GetActiveCommand() != null)
			{
				BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> items = building.Containers.Where((BuildingElement element) => building.ElementRules.Any((StoryInfo story) => story.GetOwnerNode() == element)).SelectMany((BuildingElement level) => level.Items).Where((SceneObject sceneObject) => sceneObject is IKindedElement kindedElement && kindedElement.ConvertLabel().Kind == ElementKind.DesignStripB);
			// A null selection is left as it is. Otherwise the matching strips are subtracted with
			// Except, which also collapses duplicates in what remains.
			if (SelectedObjects == null)
			{
				return;
			}
			else
			{
				SelectedObjects = SelectedObjects.Except(items);
			}
		}

		/// <summary>
		/// Shows daDialog modally over owner and folds its edits into the undo history. It returns
		/// at once, with no reset or pause, when daDialog is not a WPF Window. SetInDialog may be
		/// null; when given, it is called with true just before ShowDialog and with false just
		/// after it returns.
		/// </summary>
		internal void DialogShow(IWindowWithChangeStatus daDialog, Window owner, string undoTitle, Action<bool> SetInDialog)
		{
			Window window = daDialog as Window;
			if (window == null)
			{
				return;
			}
			// The command set is reset and the properties command paused before the dialog runs.
			// Both steps are mirrored by the Reset and DoUnPause calls at the end.
			building.CommandSet.Reset();
			propertiesCommand.DoPause();
			// The undo-stack count and a snapshot are captured before the dialog can change
			// anything. num marks the boundary between earlier history and entries the dialog
			// adds.
			int num = building.GetUndoStack().GetCount();
			Snapshot snapshot = building.GetUndoStack().TakeSnapshot();
			IsInReshapeMode = false;
			if (SetInDialog != null)
			{
				SetInDialog(true);
			}
			window.Owner = owner;
			// ShowDialog blocks until the dialog closes, so every step below runs only after it is
			// dismissed.
			window.ShowDialog();
			if (SetInDialog != null)
			{
				SetInDialog(false);
			}
			// If the dialog was not accepted, its changes are rolled back by restoring the
			// snapshot taken before it opened.
			if (!daDialog.IsAccepted())
			{
				building.GetUndoStack().RestoreSnapshot(snapshot);
			}
			// When the dialog left new entries, CollapseFrom is called from index num and the
			// result is titled undoTitle. For example, a count of 5 before and 8 after covers the
			// three entries the dialog added.
			if (building.GetUndoStack().GetCount() > num)
			{
				building.GetUndoStack().CollapseFrom(num);
				building.GetUndoStack().SetTitle(undoTitle);
			}
			// Release is called with the saved count whether or not anything changed. The command
			// set is then reset again and the properties command resumed, mirroring the setup
			// steps.
			building.GetUndoStack().Release(num);
			building.CommandSet.Reset();
			propertiesCommand.DoUnPause();
		}

		/// <summary>
		/// The handlers from here on follow one pattern: construct a dialog on building, then call
		/// DialogShow with winMainThis as owner, a decoded undo title, and a callback that copies
		/// the dialog's open state into a window flag.
		/// </summary>
		private void btn_Parameters(object sender, RoutedEventArgs e)
		{
			DialogParameters dialogParameters = new DialogParameters(building);
			DialogShow(dialogParameters, winMainThis, StringDecoder.GetString(994784998), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_GridLines(object sender, RoutedEventArgs e)
		{
			GridLinesDialog dialogGridLines = new GridLinesDialog(building);
			DialogShow(dialogGridLines, winMainThis, StringDecoder.GetString(994784908), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		/// <summary>
		/// This handler differs from the others in two ways. Its callback sets IsInSubDialogOfDwg
		/// instead of IsInSubDialogs, and it also calls SetAddedElements, which therefore runs both
		/// as the dialog opens and after it closes.
		/// </summary>
		private void btn_GhostDwg(object sender, RoutedEventArgs e)
		{
			BlockManagerWindow dialogDwgFileHandling = new BlockManagerWindow(building);
			DialogShow(dialogDwgFileHandling, winMainThis, StringDecoder.GetString(994784922), delegate(bool dialogStatus)
			{
				IsInSubDialogOfDwg = dialogStatus;
				SetAddedElements();
			});
		}

		/// <summary>
		/// Opens the same BlockManagerWindow with the same undo title as btn_GhostDwg. Its callback
		/// only toggles IsInSubDialogs and does not call SetAddedElements.
		/// </summary>
		private void btn_ArchDwg(object sender, RoutedEventArgs e)
		{
			BlockManagerWindow dialogDwgFileHandling = new BlockManagerWindow(building);
			DialogShow(dialogDwgFileHandling, winMainThis, StringDecoder.GetString(994784922), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void IgnoreMessage(Action<string> report)
		{
		}

		/// <summary>
		/// The second ScenarioWindow argument is false here and true in btn_ShearWallSections;
		/// otherwise the two handlers differ only in their undo title.
		/// </summary>
		private void btn_FrameSections(object sender, RoutedEventArgs e)
		{
			ScenarioWindow dialogFrameSectionProperties = new ScenarioWindow(building, false);
			DialogShow(dialogFrameSectionProperties, winMainThis, StringDecoder.GetString(994784940), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_ShearWallSections(object sender, RoutedEventArgs e)
		{
			ScenarioWindow dialogFrameSectionProperties = new ScenarioWindow(building, true);
			DialogShow(dialogFrameSectionProperties, winMainThis, StringDecoder.GetString(994784950), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		/// <summary>
		/// Each CombinationsDialog handler passes building, a list built by a building method, a
		/// CalcerDescriptor whose second and third strings equal the undo title, and a run of fixed
		/// arguments. Only the list, the decoded strings and the last boolean vary, apart from
		/// btn_MassSources.
		/// </summary>
		private void btn_Rebars(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogRebarGrades = new CombinationsDialog(building, building.CreateLoopList(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994785623)), StringDecoder.GetString(994785544), StringDecoder.GetString(994785544), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogRebarGrades, winMainThis, StringDecoder.GetString(994785544), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_Stories(object sender, RoutedEventArgs e)
		{
			CMPropertyWindow dialogStoryDefinition = new CMPropertyWindow(building);
			DialogShow(dialogStoryDefinition, winMainThis, StringDecoder.GetString(994785562), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_BuildingCases(object sender, RoutedEventArgs e)
		{
			ScenarioEditorWindow dialogBuildingCases = new ScenarioEditorWindow(building);
			DialogShow(dialogBuildingCases, winMainThis, StringDecoder.GetString(994785575), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_Users(object sender, RoutedEventArgs e)
		{
			ItemListWindow dialogFileLogs = new ItemListWindow(building);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785737), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_ResponseSpectrumFunctions(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.BuildCommandSet(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994785752)), StringDecoder.GetString(994785677), StringDecoder.GetString(994785677), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785677), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		/// <summary>
		/// The final constructor argument is true for the load-combination handlers from here
		/// through btn_LoadCombinationsOverturningMomentY, and false for every other
		/// CombinationsDialog handler.
		/// </summary>
		private void btn_LoadCombinations(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.BuildColumnMenu(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994785706)), StringDecoder.GetString(994785375), StringDecoder.GetString(994785375), string.Empty), true, null, string.Empty, null, true, true);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785375), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_LoadCombinationsSafe(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.BuildBraceMenu(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994785401)), StringDecoder.GetString(994785298), StringDecoder.GetString(994785298), string.Empty), true, null, string.Empty, null, true, true);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785298), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_LoadCombinationsSoilStress(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.CreateMainCommand(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994785485)), StringDecoder.GetString(994785510), StringDecoder.GetString(994785510), string.Empty), true, null, string.Empty, null, true, true);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785510), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_LoadCombinationsOverturningMomentX(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.BuildCommandGroup(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994785438)), StringDecoder.GetString(994785459), StringDecoder.GetString(994785459), string.Empty), true, null, string.Empty, null, true, true);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785459), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_LoadCombinationsOverturningMomentY(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.GetOverturningCombinationsY(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994786146)), StringDecoder.GetString(994786071), StringDecoder.GetString(994786071), string.Empty), true, null, string.Empty, null, true, true);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994786071), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		/// <summary>
		/// Unlike the other CombinationsDialog calls, this one passes a one-element IDisplayable
		/// array holding building.UIValue__DefaultMassSource, plus a decoded string. These fill the
		/// two slots where the others pass null and string.Empty.
		/// </summary>
		private void btn_MassSources(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.GetMassSources(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994786246)), StringDecoder.GetString(994786299), StringDecoder.GetString(994786299), string.Empty), true, new IDisplayable[1] { building.UIValue__DefaultMassSource }, StringDecoder.GetString(994786179), null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994786299), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_LoadCases(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.BuildMenu(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994786223)), StringDecoder.GetString(994785856), StringDecoder.GetString(994785856), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785856), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_PDeltaCases(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.GetPDeltaCases(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994785902)), StringDecoder.GetString(994785795), StringDecoder.GetString(994785795), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785795), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_Diaphragms(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.GetDiaphragms(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994785839)), StringDecoder.GetString(994785984), StringDecoder.GetString(994785984), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785984), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_ShellSectionsFloor(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.BuildActionList(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994786003)), StringDecoder.GetString(994785924), StringDecoder.GetString(994785924), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994785924), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_ShellSectionsShearWall(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.CreateCaseCommandList(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994785939)), StringDecoder.GetString(994786628), StringDecoder.GetString(994786628), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994786628), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_ShellSectionsArchWall(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.CreateStartCaseList(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994786670)), StringDecoder.GetString(994786563), StringDecoder.GetString(994786563), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994786563), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_ZFunctions(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.CreateTimedList(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994786602)), StringDecoder.GetString(994786783), StringDecoder.GetString(994786783), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994786783), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		/// <summary>
		/// As in every handler here, the callback runs on both open and close whether the dialog is
		/// accepted or cancelled, so IsInSubDialogs ends false once DialogShow finishes.
		/// </summary>
		private void btn_ShellPropertyModifiers(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.GetShellModifiers(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994786792)), StringDecoder.GetString(994786717), StringDecoder.GetString(994786717), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994786717), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}

		private void btn_ShellAreaSprings(object sender, RoutedEventArgs e)
		{
			CombinationsDialog dialogFileLogs = new CombinationsDialog(building, building.GetAreaSprings(), new CalcerDescriptor(new ResourceKey(8, StringDecoder.GetString(994786722)), StringDecoder.GetString(994786391), StringDecoder.GetString(994786391), string.Empty), true, null, string.Empty, null, true, false);
			DialogShow(dialogFileLogs, winMainThis, StringDecoder.GetString(994786391), delegate(bool dialogStatus)
			{
				IsInSubDialogs = dialogStatus;
			});
		}
	}
}
