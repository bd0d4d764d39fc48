/*
 * Handles the main window's selection commands: ribbon buttons and keyboard handlers that rebuild
 * SelectedObjects by adding, removing, inverting, restoring or clearing objects taken from the
 * building model. Most handlers first check building.CommandSet.CurrentScn() and, when it returns
 * a scenario, execute the OneStep command with a fixed decoded argument before changing the
 * selection. New selections are built with LINQ Union, Except and Concat against the current
 * SelectedObjects, and a null selection counts as empty. The story and group commands open a modal
 * BC_Select dialog and merge or subtract the objects that the accepted items map to. The key
 * handlers route registered shortcuts to ribbon buttons, cycle or apply the hovered viewport item,
 * and move focus to the coordinate boxes.
 */
using PrilaFens.TD;
using App.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrilaFens
{
    public partial class WinMain : Fluent.RibbonWindow
    {
        #region select commands
        #region select masterObject
        /// <summary>
        /// Removes from the selection whatever MasterSelectObject.IntersectPanelResults returns for
        /// a fresh ViewDisplayState, stackSelections, MBuilding and the selectable pool. Does
        /// nothing at all when MasterSelectObject is null.
        /// </summary>
        private void Button_Click_SelectRemove(object sender, RoutedEventArgs e)
        {
            if (MasterSelectObject is not null)
            {
                if (building.CommandSet.CurrentScn() is not null)
                {
                    BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
                }
                // The pool comes from AllSelectables with the same argument that the select-all
                // and invert commands use.
                var allItems = AllSelectables(new int[] { 1 });
                var it = MasterSelectObject.IntersectPanelResults(new ViewDisplayState(), stackSelections, MBuilding, allItems);
                // The flag is raised only around the assignment below, so any code reading
                // isAddRemoveMode during this update of SelectedObjects sees true.
                isAddRemoveMode = true;
                if (SelectedObjects is not null)
                {
                    // Except gives the distinct set difference: a selection of {a, b, c} with a
                    // result of {b} becomes {a, c}.
                    SelectedObjects = SelectedObjects.Except(it);
                }
                isAddRemoveMode = false;
            }
        }
        #endregion
        #region select all
        /// <summary>
        /// Union keeps selected objects that lie outside the pool and collapses duplicates: a
        /// selection of {x, a} with a pool of {a, b} becomes {x, a, b}.
        /// </summary>
        private void Button_Click_SelectAll()
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var it = AllSelectables(new int[] { 1 });
            if (SelectedObjects is not null)
            {
                SelectedObjects = SelectedObjects.Union(it);
                // Returning here keeps the pool from overwriting the union on the next line.
                return;
            }
            SelectedObjects = it;
        }
        #endregion
        #region select none
        /// <summary>
        /// Also called from the Escape key handler. It assigns an empty array rather than null, so
        /// the selection becomes non-null and empty.
        /// </summary>
        internal void Button_Click_SelectClear()
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            SelectedObjects = new object[0];
        }

        #endregion
        #region PreviewKeyDown
        private void WinMain_PreviewKeyDown(object sender,KeyEventArgs e)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so Alt
            // shortcuts still match.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            ModifierKeys modifiers = Keyboard.Modifiers;
            // The modifiers must match exactly. With no match, FirstOrDefault returns the default
            // pair, whose Key is Guid.Empty, and that is what the next check tests for.
            var shortkey = shortKeys.Where(b => b.Value.Item1 == key && b.Value.Item2 == modifiers).FirstOrDefault();
            if (shortkey.Key != Guid.Empty) 
            {
                // The shortcut's Guid is matched against the ids of
                // LanguageResolver.PendingCallbacks entries. Only an ItemButton match is invoked,
                // and handling then continues with the Escape, Space and B checks.
                var co = LanguageResolver.PendingCallbacks.Where(b => b.GetCurrentEntry().GetId() == shortkey.Key).FirstOrDefault();
                if(co is ItemButton button) button.PerformInvoke();
            }
            // Escape clears the selection only when no scenario is running, then leaves reshape
            // mode if it is on. The event is not marked handled.
            if (e.Key == Key.Escape)
            {
                if(building.CommandSet.CurrentScn() is null)
                {
                    Button_Click_SelectClear();
                }
                if (IsInReshapeMode)
                {
                    IsInReshapeMode = false;
                    return;
                }
            }
            else if(e.Key == Key.Space)
            {
                // Picks the viewport under the mouse, testing plan, 3D, story 3D and elevation in
                // that order; the first hovered one wins.
                AnalysisContext model = null;
                if (daModel_PlanD2.model1.IsMouseOver)
                {
                    model = daModel_PlanD2.model1;
                }
                else if (daModel_ThreeD.model1.IsMouseOver)
                {
                    model = daModel_ThreeD.model1;
                }
                else if (daModel_StoryThreeD.model1.IsMouseOver)
                {
                    model = daModel_StoryThreeD.model1;
                }
                else if (daModel_Elevation.model1.IsMouseOver)
                {
                    model = daModel_Elevation.model1;
                }
                // With no hovered view, no items or no current item, the key is not marked handled
                // and continues routing.
                if (model is null || model.itemsDictionary is null || model.selectedItem is null) return;
                // Pairs each key of itemsDictionary with its position in enumeration order, so the
                // next item can be found by index.
                var arrayItem = model.itemsDictionary.Keys.
                    Select((b,c)=>(item:b,index:c)).ToArray();
                var selected = arrayItem.
                    Where(b => b.item == model.selectedItem).
                    FirstOrDefault();
                // If selectedItem is not among the keys, the default tuple has a null item and
                // nothing changes, but Space is still marked handled below.
                if (selected.item is not null)
                {
                    // Wraps around: with three keys, index 2 moves to 0 and index 0 moves to 1.
                    var index = selected.index == arrayItem.Length - 1 ? 0 : selected.index + 1;
                    model.selectedItem = arrayItem[index].item;
                    model.Refresh();
                    model.ShowSelectedObjNames();
                    // Calls the matching view's mouse-move handler with null sender and args, so
                    // whatever that handler computes is redone for the newly chosen item.
                    if (daModel_PlanD2.model1 == model)
                    {
                        daModel_PlanD2.UC_DaModel_Plan_D2_MouseMove(null, null);
                    }
                    else if (daModel_ThreeD.model1 == model)
                    {
                        daModel_ThreeD.UC_DaModel_TD_MouseMove(null, null);
                    }
                    else if (daModel_StoryThreeD.model1 == model)
                    {
                        daModel_StoryThreeD.UC_DaModel_TD_MouseMove(null, null);
                    }
                    else if (daModel_Elevation.model1 == model)
                    {
                        daModel_Elevation.UC_DaModel_TD_MouseMove(null, null);
                    }
                }

                // Marking Space handled stops it from routing on to other elements.
                e.Handled = true;
                return;
            }
            else if(e.Key == Key.B)
            {
                // B applies the hovered view's current item as a selection, using the same view
                // lookup and early return as Space.
                AnalysisContext model = null;
                if (daModel_PlanD2.model1.IsMouseOver)
                {
                    model = daModel_PlanD2.model1;
                }
                else if (daModel_ThreeD.model1.IsMouseOver)
                {
                    model = daModel_ThreeD.model1;
                }
                else if(daModel_StoryThreeD.model1.IsMouseOver)
                {
                   model = daModel_StoryThreeD.model1;
                }
                else if (daModel_Elevation.model1.IsMouseOver)
                {
                    model = daModel_Elevation.model1;
                }
                if (model is null || model.itemsDictionary is null || model.selectedItem is null) return;
                
                if (model.selectedItem is null)
                {
                    return;
                }
                {
                    // Modifiers are compared exactly: Alt, Ctrl, Alt+Ctrl, Shift and Alt+Shift
                    // each pick their own SelectionSender. Any other combination, for example
                    // Ctrl+Shift, falls back to Normal.
                    SelectionSender he = SelectionSender.Normal;
                    if (Keyboard.Modifiers == ModifierKeys.Alt)
                    {
                        he = SelectionSender.PartialBrightened;
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        he = SelectionSender.PartialDisabled;
                    }
                    else if (Keyboard.Modifiers == (ModifierKeys.Alt | ModifierKeys.Control))
                    {
                        he = SelectionSender.PartialDisabled_NoHover;
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        he = SelectionSender.BrightenedTemp;
                    }
                    else if (Keyboard.Modifiers == (ModifierKeys.Alt | ModifierKeys.Shift))
                    {
                        he = SelectionSender.BrightenedTemp_NoHover;
                    }
                    else
                    {
                        he = SelectionSender.Normal;
                    }
                    // The change is always routed through daModel_PlanD2's handler, even when
                    // another viewport is hovered.
                    daModel_PlanD2.Model1_DaSelectionChanged(he, new object[] { model.selectedItem});
                    model.Refresh();
                    model.ShowSelectedObjNames();
                }
                e.Handled = true;
            }
        }
        #endregion
        #region KeyDown
        /// <summary>
        /// Runs on the bubbling KeyDown. Delete passes SelectedObjectsNoStatic to the delete
        /// command without marking the key handled. X or Y with no modifiers jumps to the matching
        /// coordinate box.
        /// </summary>
        private void WinMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                BuildingDB.Commands.Scenarios.ComDelete.Delete.Execute(SelectedObjectsNoStatic, this);
            }
            else if (e.Key == Key.X && Keyboard.Modifiers == ModifierKeys.None)
            {
                // Selecting all the text after focusing means the next typed value replaces the
                // old coordinate rather than being inserted into it.
                tbx_CoordinateX.Focus();
                tbx_CoordinateX.SelectAll();
                e.Handled = true;
            }
            else if (e.Key == Key.Y && Keyboard.Modifiers == ModifierKeys.None)
            {
                tbx_CoordinateY.Focus();
                tbx_CoordinateY.SelectAll();
                e.Handled = true;
            }
        }
        #endregion
        #region PrevSelections
        private void comboBoxPrevSelections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes raised while isAddingPrevs is set are ignored, so no selection is restored
            // then.
            if (isAddingPrevs) return;
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            // isChangingPrevsFromComboBox brackets the assignment, so code reading it during the
            // update can tell the change came from this combo box.
            isChangingPrevsFromComboBox = true;
            // Only SortableItem entries restore a selection; their GetContents becomes the new
            // selection as it is.
            if (comboBoxPrevSelections.SelectedItem is SortableItem mm)
            {
                SelectedObjects = mm.GetContents();
            }
            isChangingPrevsFromComboBox = false;
        }
        private void btn_Select_Previous_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            // Restores the last entry of prevSelectedLists. An empty list yields null and leaves
            // the selection unchanged.
            if (prevSelectedLists.LastOrDefault() is SortableItem mm)
            {
                SelectedObjects = mm.GetContents();
            }
        }

        #endregion
        #region Invert - Reshape
        private void btn_Select_Inverse_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            // Inverts against the pool: a pool of {a, b, c} with {b} selected becomes {a, c}.
            // Selected objects outside the pool are dropped, and a null field counts as empty.
            SelectedObjects = AllSelectables(new int[] { 1 }).Except(selectedObjects ?? new object[0]);
        }
        /// <summary>
        /// Leaves an existing selection as it is and only replaces a null field with an empty
        /// array.
        /// </summary>
        internal void btn_Select_Reshape_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            if (selectedObjects is not null)
            {
                return;
            }
            SelectedObjects = new object[0];
        }
        #endregion
        #region Floors - Beams - Walls

        #region select by story
        /// <summary>
        /// Lists ElementRules sorted by GetAmount in descending order. ShowDialog blocks until the
        /// owned dialog closes, and only an accepted, non-empty choice changes the selection.
        /// </summary>
        private void btn_Select_By_Story_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            BC_Select cc = new BC_Select(building, building.ElementRules.OrderByDescending(b => b.GetAmount())
                                                                , StringDecoder.GetString(994784810));
            cc.Owner = this;
            cc.ShowDialog();
            
            if (cc.GetDialogAccepted())
            {
                var hel = cc.GetSelectedItems();
                if (hel is not null && hel.Count() > 0)  
                {
                    // Each chosen item is treated as a StoryInfo. Owner nodes are deduplicated, so
                    // a node reached through two chosen stories adds its children only once.
                    var kgt = hel.Select(b => ((StoryInfo)b).GetOwnerNode()).Distinct();
                    var it = kgt.SelectMany((b) => b.GetChildren());
                    if (SelectedObjects is null)
                    {
                        SelectedObjects = it;
                        return;
                    }
                    // Concat does not deduplicate, so objects that are already selected and also
                    // belong to a chosen story appear twice in the sequence.
                    SelectedObjects = SelectedObjects.Concat(it);
                }
            }
        }
        /// <summary>
        /// Mirrors select-by-story, but sorts the list by GetOrder and subtracts the children.
        /// Nothing happens when there is no selection.
        /// </summary>
        private void btn_DeSelect_By_Story_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            BC_Select b = new BC_Select(building,
                building.ElementRules.OrderByDescending(b => b.GetOrder()), 
                StringDecoder.GetString(994784816));
            b.Owner = this;
            b.ShowDialog();
            if (b.GetDialogAccepted())
            {
                var hel = b.GetSelectedItems();
                if (hel is not null && hel.Count() > 0)
                {
                    var kgt = hel.Select(b => ((StoryInfo)b).GetOwnerNode()).Distinct();
                    var it = kgt.SelectMany((b) => b.GetChildren());
                    if (SelectedObjects is not null)
                    {
                        SelectedObjects = SelectedObjects.Except(it);
                    }
                }
            }
        }
        #endregion
        #region select by group
        /// <summary>
        /// Lists the building's groups. It then scans every child of the containers that belong to
        /// any ElementRule and keeps each child whose ChildrenProperty value shares at least one
        /// element with the chosen items; a child holding {g1, g3} matches a choice of {g3}.
        /// </summary>
        private void btn_Select_By_Group_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            BC_Select d = new BC_Select(building, building.UIList_Groups(), StringDecoder.GetString(994784984));
            d.Owner = this;
            d.ShowDialog();
            if (d.GetDialogAccepted())
            {
                var hel = d.GetSelectedItems();
                if (hel is not null && hel.Count() > 0)
                {
                    // Casting the lambda to Func picks the SelectMany overload that yields
                    // SceneObject children of each BuildingElement.
                    var gt = building.Containers.Where(
                                b => building.ElementRules.Any(m => b.BelongsTo(m))
                                ).SelectMany((Func<BuildingElement, IEnumerable<SceneObject>>)
                                         (b => b.GetChildren()));
                    // The HashSet keeps each matching child once, even when it shares several
                    // elements with the chosen items.
                    HashSet<SceneObject> cv = new HashSet<SceneObject>();
                    foreach (var a1 in gt)
                    {
                        object[] fv = a1.GetPropertyValue(SceneObject.ChildrenProperty);
                        var obj = fv.Intersect(hel);
                        if (obj.Any())
                            cv.Add(a1);
                    }
                    if (SelectedObjects == null)
                    {
                        SelectedObjects = cv;
                        return;
                    }
                    // The matches are appended with Concat, so children that are already selected
                    // are not merged with their new copies.
                    SelectedObjects = SelectedObjects.Concat(cv);
                }
            }
        }
        /// <summary>
        /// Uses the same matching as select-by-group and removes the matches with Except. It
        /// returns early when nothing is selected.
        /// </summary>
        private void btn_DeSelect_By_Group_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            BC_Select d = new BC_Select(building, building.UIList_Groups(), StringDecoder.GetString(994784984));
            d.Owner = this;
            d.ShowDialog();
            if (d.GetDialogAccepted())
            {
                var hel = d.GetSelectedItems();
                if (hel is not null && hel.Count() > 0)
                {
                    var gt = building.Containers.Where(
                                b => building.ElementRules.Any(m => b.BelongsTo(m))
                                ).SelectMany((Func<BuildingElement, IEnumerable<SceneObject>>)
                                         (b => b.GetChildren()));
                    HashSet<SceneObject> cv = new HashSet<SceneObject>();
                    foreach (var a1 in gt)
                    {
                        object[] fv = a1.GetPropertyValue(SceneObject.ChildrenProperty);
                        var obj =fv.Intersect(hel);
                        if (obj.Any())  
                            cv.Add(a1);
                    }
                    if (SelectedObjects == null)
                    {
                        return;
                    }
                    SelectedObjects = SelectedObjects.Except(cv);
                }
            }
        }
        #endregion
        #endregion
        #region Nodes - LinesPoints - Walls
        /// <summary>
        /// Appends every Annotation child of the containers that belong to any ElementRule to the
        /// selection, or uses these children as the whole selection when none exists.
        /// </summary>
        private void btn_Select_Nodes_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var n1 = building.Containers.Where(
                                b => building.ElementRules.Any(m => b.BelongsTo(m))
                                ).SelectMany((Func<BuildingElement, IEnumerable<SceneObject>>)
                                         (b => b.GetChildren()));
            var nn = n1.Where(b => b is Annotation);
            if (SelectedObjects is  null)
            {
                SelectedObjects = nn;
                return;
            }
            SelectedObjects = SelectedObjects.Concat(nn);
        }
        /// <summary>
        /// Builds the same Annotation set and subtracts it, returning early when nothing is
        /// selected.
        /// </summary>
        private void btn_DeSelect_Nodes_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.CurrentScn() is not null)
            {
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            }
            var n1 = building.Containers.Where(
                                b => building.ElementRules.Any(m => b.BelongsTo(m))
                                ).SelectMany((Func<BuildingElement, IEnumerable<SceneObject>>)
                                         (b => b.GetChildren()));
            var nn = n1.Where(b => b is Annotation);
            if (SelectedObjects is null)
            {
                return;
            }
            SelectedObjects = SelectedObjects.Except(nn);
        }
        #endregion
        #endregion
    }
}
