/*
 * Builds and edits the shared selection for a building model from ribbon buttons and
 * selection-panel events. Each type-specific handler first runs OneStep.Execute when a command
 * pane is open, then filters WinMain.building.Containers, flattens their children and filters them
 * again. Select handlers add the result to the static WinMain.SelectedObjects, and DeSelect
 * handlers remove it. The remaining methods gather selectable objects from the 3D model, apply or
 * widen the master item registry, and redraw the four views when display options change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Fluent;
using static BuildingDB.Commands.Scenarios.ComOneStep;
using PrilaFens.TD;

namespace PrilaFens
{
	public partial class WinMain : RibbonWindow
	{
		/// <summary>
		/// Removes from the selection those braces that are NodeMerger objects whose endpoints
		/// differ in plan and also differ in level or elevation. The LINQ query is deferred, so
		/// containers are read when SelectedObjects is enumerated, not when the button is clicked.
		/// </summary>
		private void btn_DeSelect_Braces_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where(DelegateCache.Instance.IsBraceContainer)
				.SelectMany(DelegateCache.Instance.GetBraces)
				.Where((SceneObject b) =>
				{
					NodeMerger merger = b as NodeMerger;
					if (merger != null)
					{
						// Endpoints at the same X and Y fall through to false, so such a merger is
						// never removed.
						if (merger.GetStartEndpoint().GetX() != merger.GetEndEndpoint().GetX() || merger.GetStartEndpoint().GetY() != merger.GetEndEndpoint().GetY())
						{
							// Levels are compared as object references, not by value. Example:
							// start (0,0), end (5,0), same level object, elevations 3 and 3 gives
							// false; elevations 3 and 4 gives true.
							return (object)merger.GetStartEndpoint().GetLevel() != (object)merger.GetEndEndpoint().GetLevel() || !(merger.GetStartEndpoint().GetElevation() == merger.GetEndEndpoint().GetElevation());
						}
					}
					return false;
				});
			// With no current selection there is nothing to remove, so the query is dropped unrun.
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				return;
			}
			else
			{
				// Except returns only distinct elements of the old selection that are not in the
				// query.
				WinMain.SelectedObjects = WinMain.SelectedObjects.Except(enumerable);
			}
		}

		/// <summary>
		/// A container is kept when at least one entry in building.ElementRules matches a filter
		/// built for it; only its children that are IFlaggedElement and not uniform are added.
		/// </summary>
		private void btn_Select_Floors_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where((BuildingElement b) =>
				{
					// A new filter per container carries that container as Target, since Matches
					// is passed to Any as a method group and takes only the rule.
					EntityHandleFilter filter = new EntityHandleFilter();
					filter.Target = b;
					return WinMain.building.ElementRules.Any(filter.Matches);
				})
				.SelectMany(DelegateCache.Instance.GetChildElements)
				.Where((SceneObject b) =>
				{
					IFlaggedElement flagged = b as IFlaggedElement;
					return flagged != null && !flagged.IsUniform();
				});
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				// The first selection becomes the deferred query itself rather than a copy.
				WinMain.SelectedObjects = enumerable;
			}
			else
			{
				// Concat keeps every element of both sequences without removing repeats.
				WinMain.SelectedObjects = WinMain.SelectedObjects.Concat(enumerable);
			}
		}

		private void btn_DeSelect_Floors_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			// Removes the unresolved child items of containers that exist in the building.
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where(DelegateCache.Instance.ExistsInBuilding)
				.SelectMany((BuildingElement b) => b.GetChildren())
				.Where(DelegateCache.Instance.IsUnresolvedItem);
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				return;
			}
			else
			{
				WinMain.SelectedObjects = WinMain.SelectedObjects.Except(enumerable);
			}
		}

		/// <summary>
		/// Adds the child nodes of referenced containers that are resolved or placeholders.
		/// </summary>
		private void btn_Select_Ramps_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where(DelegateCache.Instance.IsReferencedInBuilding)
				.SelectMany(DelegateCache.Instance.GetChildNodes)
				.Where(DelegateCache.Instance.IsResolvedOrPlaceholder);
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				WinMain.SelectedObjects = enumerable;
			}
			else
			{
				WinMain.SelectedObjects = WinMain.SelectedObjects.Concat(enumerable);
			}
		}

		/// <summary>
		/// Removes the resolved or marked child segments of containers with linked content.
		/// </summary>
		private void btn_DeSelect_Ramps_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where(DelegateCache.Instance.HasLinkedInBuilding)
				.SelectMany(DelegateCache.Instance.GetChildSegments)
				.Where(DelegateCache.Instance.IsResolvedOrMarked);
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				return;
			}
			else
			{
				WinMain.SelectedObjects = WinMain.SelectedObjects.Except(enumerable);
			}
		}

		/// <summary>
		/// Adds every ITagged child group of containers that have a span in the building.
		/// </summary>
		private void btn_Select_Stairs_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where(DelegateCache.Instance.HasSpanInBuilding)
				.SelectMany(DelegateCache.Instance.GetChildGroups)
				.Where((SceneObject b) => b is ITagged);
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				WinMain.SelectedObjects = enumerable;
			}
			else
			{
				WinMain.SelectedObjects = WinMain.SelectedObjects.Concat(enumerable);
			}
		}

		/// <summary>
		/// Same pattern as the floor filter, but rules are tested with
		/// EntityTypeFilter.IsTargetEntity against the container.
		/// </summary>
		private void btn_DeSelect_Stairs_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where((BuildingElement b) =>
				{
					EntityTypeFilter filter = new EntityTypeFilter();
					filter.TargetEntity = b;
					return WinMain.building.ElementRules.Any(filter.IsTargetEntity);
				})
				.SelectMany(DelegateCache.Instance.GetChildItems)
				.Where(DelegateCache.Instance.IsTagged);
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				return;
			}
			else
			{
				WinMain.SelectedObjects = WinMain.SelectedObjects.Except(enumerable);
			}
		}

		/// <summary>
		/// Adds the child parts with kind zero of containers matched by an AssignmentMatcher rule.
		/// </summary>
		private void btn_Select_DesignStripsA_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where((BuildingElement b) =>
				{
					AssignmentMatcher matcher = new AssignmentMatcher();
					matcher.Target = b;
					return WinMain.building.ElementRules.Any(matcher.MatchesTarget);
				})
				.SelectMany(DelegateCache.Instance.GetChildParts)
				.Where(DelegateCache.Instance.HasKindZero);
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				WinMain.SelectedObjects = enumerable;
			}
			else
			{
				WinMain.SelectedObjects = WinMain.SelectedObjects.Concat(enumerable);
			}
		}

		/// <summary>
		/// Removes child layers whose converted label kind is DesignStripA; objects that are not
		/// IKindedElement are kept.
		/// </summary>
		private void btn_DeSelect_DesignStripsA_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where(DelegateCache.Instance.HasTaggedInBuilding)
				.SelectMany(DelegateCache.Instance.GetChildLayers)
				.Where((SceneObject b) =>
				{
					IKindedElement kinded = b as IKindedElement;
					return kinded != null && kinded.ConvertLabel().Kind == ElementKind.DesignStripA;
				});
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				return;
			}
			else
			{
				WinMain.SelectedObjects = WinMain.SelectedObjects.Except(enumerable);
			}
		}

		/// <summary>
		/// Adds child branches whose converted label kind is DesignStripB, from containers matched
		/// by an ElementKeyFilter rule.
		/// </summary>
		private void btn_Select_DesignStripsB_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where((BuildingElement b) =>
				{
					ElementKeyFilter filter = new ElementKeyFilter();
					filter.Target = b;
					return WinMain.building.ElementRules.Any(filter.Matches);
				})
				.SelectMany(DelegateCache.Instance.GetChildBranches)
				.Where((SceneObject b) =>
				{
					IKindedElement kinded = b as IKindedElement;
					return kinded != null && kinded.ConvertLabel().Kind == ElementKind.DesignStripB;
				});
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				WinMain.SelectedObjects = enumerable;
			}
			else
			{
				WinMain.SelectedObjects = WinMain.SelectedObjects.Concat(enumerable);
			}
		}

		/// <summary>
		/// Removes DesignStripB child leaves from containers found in the building by identity.
		/// </summary>
		private void btn_DeSelect_DesignStripsB_Click2(object sender, RoutedEventArgs e)
		{
			if (WinMain.building.CommandSet.GetOpenPane() != null)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> enumerable = WinMain.building.Containers
				.Where(DelegateCache.Instance.IsInBuildingByIdentity)
				.SelectMany(DelegateCache.Instance.GetChildLeaves)
				.Where((SceneObject b) =>
				{
					IKindedElement kinded = b as IKindedElement;
					return kinded != null && kinded.ConvertLabel().Kind == ElementKind.DesignStripB;
				});
			bool flag = WinMain.SelectedObjects == null;
			if (flag)
			{
				return;
			}
			else
			{
				WinMain.SelectedObjects = WinMain.SelectedObjects.Except(enumerable);
			}
		}

		/// <summary>
		/// Reapplies the master registry to the group-1 selectables, but only when no sub-dialog is
		/// active and no drawing mode is on; otherwise it does nothing. The optional group is
		/// passed through to ApplyToItems.
		/// </summary>
		internal void ResetSelections(ItemGroup sd = null)
		{
			bool isInSubDialogsAlllll = WinMain.IsInSubDialogsAlllll;
			if (!isInSubDialogsAlllll) {
				var isInDrawingMode = WinMain.IsInDrawingMode;
				if (isInDrawingMode == DrawMode.None) {

					IEnumerable<object> allselectables = AllSelectables(new int[] {
						1
					});
					ItemRegistry masterSelectObject = WinMain.MasterSelectObject;
					if (masterSelectObject != null) {
						WinMain.MasterSelectObject.ApplyToItems(new ViewDisplayState(), allselectables, stackSelections, WinMain.MBuilding, sd);
					}
				}
			}
		}

		/// <summary>
		/// Refreshes every view after a display option changes. isBusy blocks a nested call made
		/// while the refresh runs.
		/// </summary>
		internal void OnChangeShowOptions()
		{
			bool flag = isBusy;
			if (!flag)
			{
				isBusy = true;
				daModel_PlanD2.OnModelChanged(null, null);
				daModel_ThreeD.OnModelChanged(null, null);
				// The story 3D and elevation models get OnModelChanged only once initialised,
				// while plan and 3D always get it.
				bool isInited = winMainThis.daModel_StoryThreeD.isInited;
				if (isInited)
				{
					daModel_StoryThreeD.OnModelChanged(null, null);
				}
				bool isInited2 = winMainThis.daModel_Elevation.isInited;
				if (isInited2)
				{
					daModel_Elevation.OnModelChanged(null, null);
				}
				// The full redraw runs on all four models, including ones skipped above.
				daModel_PlanD2.model1.AllItems_FullRedraw();
				daModel_ThreeD.model1.AllItems_FullRedraw();
				daModel_StoryThreeD.model1.AllItems_FullRedraw();
				daModel_Elevation.model1.AllItems_FullRedraw();
				isBusy = false;
			}
		}

		/// <summary>
		/// Collects selectables from the 3D model for each requested layer group. Distinct keeps
		/// one copy of an object returned by several groups; for groups {1, 2} both returning
		/// object A, A appears once. An empty array yields an empty sequence.
		/// </summary>
		internal IEnumerable<object> AllSelectables(params int[] groups)
		{
			List<object> list = new List<object>();
			foreach (int group in groups)
			{
				list.AddRange(daModel_ThreeD.model1.Map_FindSelectablesInLayer(group));
			}
			return list.Distinct<object>();
		}

		/// <summary>
		/// Adds or removes the objects that a selection node matches among the group-1 selectables.
		/// </summary>
		internal void OnSelectionAddRemove(NodeBase selection, bool isAdd, ChangeArgs selectionItem)
		{
			bool flag = WinMain.building.CommandSet.GetOpenPane() != null;
			if (flag)
			{
				OneStep.Execute(StringDecoder.GetString(994793272), this);
			}
			IEnumerable<object> selectables_toProcess = AllSelectables(new int[]{ 1 });
			// The matches are gathered into a HashSet at once, so later model changes do not alter
			// what is added or removed.
			HashSet<object> hashSet = selection.CollectMatches(new ViewDisplayState(), selectables_toProcess, WinMain.MBuilding, selectionItem, null);
			// isAddRemoveMode is true only while SelectedObjects is reassigned below.
			WinMain.isAddRemoveMode = true;
			bool flag2 = isAdd;
			if (flag2)
			{
				bool flag3 = WinMain.SelectedObjects != null;
				if (flag3)
				{
					// Union drops repeats, so objects already selected are not added twice.
					WinMain.SelectedObjects = WinMain.SelectedObjects.Union(hashSet);
				}
				else
				{
					WinMain.SelectedObjects = hashSet;
				}
			}
			else
			{
				bool flag4 = WinMain.SelectedObjects != null;
				if (flag4)
				{
					// Removing from an empty selection leaves it null.
					WinMain.SelectedObjects = WinMain.SelectedObjects.Except(hashSet);
				}
			}
			WinMain.isAddRemoveMode = false;
		}

		private void btn_ClearAll_Click(object sender, RoutedEventArgs e)
		{
			ItemRegistry masterSelectObject = WinMain.MasterSelectObject;
			if (masterSelectObject != null)
			{
				// Only the registry is cleared; SelectedObjects is not touched here.
				WinMain.MasterSelectObject.ReleaseAllItems();
			}
		}

		private void btn_ShowAll_Click(object sender, RoutedEventArgs e)
		{
			ItemRegistry masterSelectObject = WinMain.MasterSelectObject;
			if (masterSelectObject != null)
			{
				// AllowedItems is cleared before ResetAllItems, so the reset is not limited by an
				// earlier restriction.
				WinMain.MasterSelectObject.AllowedItems = null;
				WinMain.MasterSelectObject.ResetAllItems();
			}
		}

		/// <summary>
		/// Adds to the selection the group-1 selectables that pass every selection panel in
		/// stackSelections, as the registry intersects them. Nothing happens when no master
		/// registry exists.
		/// </summary>
		private void Button_Click_SelectAdd(object sender, RoutedEventArgs e)
		{
			ItemRegistry masterSelectObject = WinMain.MasterSelectObject;
			if (masterSelectObject != null)
			{
				bool flag = WinMain.building.CommandSet.GetOpenPane() != null;
				if (flag)
				{
					OneStep.Execute(StringDecoder.GetString(994793272), this);
				}
				IEnumerable<object> selectables_toProcess = AllSelectables(new int[]{ 1 });
				HashSet<object> hashSet = WinMain.MasterSelectObject.IntersectPanelResults(new ViewDisplayState(), this.stackSelections, WinMain.MBuilding, selectables_toProcess);
				WinMain.isAddRemoveMode = true;
				bool flag2 = WinMain.SelectedObjects != null;
				if (flag2)
				{
					WinMain.SelectedObjects = WinMain.SelectedObjects.Union(hashSet);
				}
				else
				{
					WinMain.SelectedObjects = hashSet;
				}
				WinMain.isAddRemoveMode = false;
			}
		}
	}
}
