/*
 * Filters an incoming selection of model objects down to what the current selection switches
 * allow, pushes the result to the plan, 3D, story 3D and elevation views, and fills six property
 * tabs grouped by object kind. The static SelectedObjects setter is the only path: it ignores sets
 * while a drawing mode is active, filters the items into an ordered concrete list, then publishes
 * it to the views and to a non-static dependency property. When the first kept item is an
 * IMdEntity, the list is split into node, frame, area, stair, design strip and other groups. Each
 * non-empty group lights its tab and binds it to its single item or to a multi-item property
 * collection, and the visible tab moves off any group that became empty. Shared static state
 * includes winMainThis, the previous-selection history, activeTabs and multiSelectionProperties.
 */
using Dialogs;
using Microsoft.Web.WebView2.Wpf;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace PrilaFens
{
    public partial class WinMain : Fluent.RibbonWindow
    {
        /// <summary>
        /// Static selection shared by the whole window; the setter does all the work of filtering,
        /// publishing and filling the property panels, and every assignment runs it in full.
        /// </summary>
        public static IEnumerable<object> SelectedObjects
        {
            // After a completed set this is the concrete list built below, or null; a set rejected
            // by the drawing-mode guard leaves it unchanged.
            get => selectedObjects;
            set
            {
                // While any drawing mode is active the set is ignored entirely, so the previous
                // selection, views and panels stay as they were.
                if (IsInDrawingMode != DrawMode.DoNotDraw)
                    return;
                // QuickEdit is called with null before any other step, including the null path
                // below, and is called again with the frame group once the groups are known.
                QuickEdit(null);
                // The error list loses its selection for both a null and an empty incoming value.
                if (value is null || !value.Any())
                    winMainThis.listBox_Errors.SelectedItem = null;

                // A null value resets the six property panels and the dependency property and
                // returns early; the drawing views are not given a new selection on this path.
                if (value == null)
                {
                    selectedObjects = null;
                    winMainThis.properties_Node.DataContext = null;
                    winMainThis.properties_Frame.DataContext = null;
                    winMainThis.properties_Area.DataContext = null;
                    winMainThis.properties_Stair.DataContext = null;
                    winMainThis.properties_DesignStrip.DataContext = null;
                    winMainThis.properties_Other.DataContext = null;
                    winMainThis.SetValue(SelectedObjectsNoStaticProperty, null);
                    return;
                }
                // The kinds are this model's: a node not yet removed (CalcerNode.IsVerified), blocks
                // (BlockSource), levels (BuildingLevel), the drawing items a block offers for
                // selection under CanSelectDwg (PlacementCalcer), nodes (Annotation, as the node
                // select handlers take them) and frames (NodeMerger lines and ArcFrame arcs).
                // Keeps only ITdEntity items for which IsVerified is false, with duplicates
                // removed. This query is deferred, so it runs again each time it is enumerated
                // until the list is built below.
                selectedObjects = value.Where(b => b is CalcerNode e && !e.IsVerified()).Distinct();

                // In reshape mode with a non-empty set of selectable objects, only items in both
                // sets survive, and Intersect also drops any repeats.
                if (IsInReshapeMode && canSelectObjects != null && canSelectObjects.Any())//We are in reshaping mode
                {
                    selectedObjects = selectedObjects.Intersect(canSelectObjects);
                }

                // Items are appended group by group, so their order here is the order of the
                // groups below; the First() check further down depends on that order.
                List<object> newList = new List<object>();

                // Each kind is added only when its selection switch is on, except BlockSource
                // items, which are always kept.
                if (CanSelectStory)
                    newList.AddRange(selectedObjects.Where(b => b is StoryInfo));
                newList.AddRange(selectedObjects.Where(b => b is BlockSource));

                if (CanSelectLevel)
                    newList.AddRange(selectedObjects.Where(b => b is BuildingLevel));

                if (CanSelectGrideSystem)
                    newList.AddRange(selectedObjects.Where(b => b is GridSystem));

                // When grids cannot be selected, a grid row is not added to the selection;
                // instead, if exactly one was picked, the matching entry is selected in the
                // elevations list by comparing GetContour() against it.
                if (CanSelectGride)
                {
                    newList.AddRange(selectedObjects.Where(b => b is GridRow));
                }
                else
                {
                    var allGreds = selectedObjects.Where(b => b is GridRow).ToArray();
                    if (allGreds.Count() == 1)
                        winMainThis.listBox_Elevations.SelectedItem = winMainThis.allGrides.Where(b => b.GetContour() == allGreds[0])
                                .FirstOrDefault();
                }

                if (CanSelectDwg)
                    newList.AddRange(selectedObjects.Where(b => b is PlacementCalcer));

                // With dimensions selectable, both LinkedBaseRule items and Dimension items owned
                // by a LinkedBaseRule are kept.
                if (CanSelectDimension)
                {
                    newList.AddRange(selectedObjects.Where(
                        b => b is LinkedBaseRule
                        ||
                        ((b is Dimension ddd) && (ddd.GetOwner() is LinkedBaseRule))));
                }
                // Any remaining kinds pass through IsOkToSelectType; ToArray evaluates the
                // deferred query at this point.
                newList.AddRange(selectedObjects.Where(b => IsOkToSelectType(b)).ToArray());

                // Replacing the deferred query with the concrete list means the Count, First and
                // Where calls below do not re-run the filters.
                selectedObjects = newList;

                // The plan and 3D views always receive the new selection, while the story 3D and
                // elevation views receive it only after they have been initialised.
                winMainThis.daModel_PlanD2.SelectedObjectsAndInvalidate = selectedObjects;
                winMainThis.daModel_ThreeD.SelectedObjectsAndInvalidate = selectedObjects;
                if (winMainThis.daModel_StoryThreeD.isInited)
                    winMainThis.daModel_StoryThreeD.SelectedObjectsAndInvalidate = selectedObjects;
                if (winMainThis.daModel_Elevation.isInited)
                    winMainThis.daModel_Elevation.SelectedObjectsAndInvalidate = selectedObjects;

                // Mirrors the static selection into an instance dependency property so it can be
                // used through the window instance.
                winMainThis.SetValue(SelectedObjectsNoStaticProperty, selectedObjects);

                Brush active = Brushes.Red;
                Brush deactive = Brushes.Black;
                // Text placed in front of each group count in the tab headers, for example the
                // prefix followed by "2" for two nodes.
                string starterText = StringDecoder.GetString(994802663);

                // An empty result locks the most recent entry of the previous-selection history,
                // if there is one.
                if (selectedObjects == null || selectedObjects.Count() == 0)
                {
                    var found = prevSelectedLists.LastOrDefault();
                    if (found != null)
                        found.Lock();
                }

                // The panels are filled only when the first item of the ordered list is an
                // IMdEntity; otherwise the else branch clears them all.
                if (selectedObjects != null && selectedObjects.Count() > 0 && selectedObjects.First() is IMdEntity)
                {
                    // A selection that came from choosing a previous selection in the combo box is
                    // not recorded again in the history.
                    if (!isChangingPrevsFromComboBox)
                        AddPrevSelection(string.Empty, [.. selectedObjects]);

                    // The existing multi-item collection is refreshed before the groups below may
                    // replace it.
                    if (multiSelectionProperties != null)
                        multiSelectionProperties.RefreshItems();

                    var nodes = selectedObjects.Where(b => b is Annotation).ToArray();
                    var frames = selectedObjects.Where(b => (b is NodeMerger || b is ArcFrame)).ToArray();
                    // ColumnEntity items are left out of areas and shown under the Stair tab
                    // instead, through variableAreas.
                    var areas = selectedObjects.Where(b => (b is EntityRelation) && !(b is ColumnEntity)).ToArray();
                    var variableAreas = selectedObjects.Where(b => b is ColumnEntity).ToArray();
                    var DesignStrips = selectedObjects.Where(b => b is IKindedElement).ToArray();
                    // Others holds every item not taken by the five groups above; Except also
                    // removes repeats. Because this covers everything left over, at least one
                    // group is non-empty whenever this branch runs, so activeTabs is never empty
                    // below.
                    var Others = selectedObjects.Except(nodes.Concat(frames).Concat(areas).Concat(variableAreas).Concat(DesignStrips)).ToArray();

                    winMainThis.tbx_Node.Text = starterText + nodes.Count();
                    winMainThis.tbx_Frame.Text = starterText + frames.Count();
                    winMainThis.tbx_Area.Text = starterText + areas.Count();
                    winMainThis.tbx_Stair.Text = starterText + variableAreas.Count();
                    winMainThis.tbx_DesignStrip.Text = starterText + DesignStrips.Count();
                    winMainThis.tbx_Other.Text = starterText + Others.Count();

                    // A fresh list of tabs with content is built on every set, in the order Node,
                    // Frame, Area, Stair, DesignStrip, Other.
                    activeTabs = new List<TabItem>();

                    // One item binds the panel straight to that object; several items bind it to a
                    // PropertyItemCollection, and Cast requires every item in the group to be an
                    // IMdEntity. For example, two Annotation nodes and one ArcFrame give the Node
                    // panel a collection of both nodes and the Frame panel the frame itself.
                    if (nodes.Count() == 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Node);
                        winMainThis.TabItem_Node.Foreground = active;
                        winMainThis.properties_Node.DataContext = nodes.First();
                    }
                    else if (nodes.Count() > 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Node);
                        winMainThis.TabItem_Node.Foreground = active;
                        // multiSelectionProperties is reassigned by each group with more than one
                        // item, so after all six groups it refers to the collection of the last
                        // such group in tab order.
                        multiSelectionProperties = new PropertyItemCollection(nodes.Cast<IMdEntity>().ToArray());
                        winMainThis.properties_Node.DataContext = multiSelectionProperties;
                    }
                    else
                    {
                        winMainThis.TabItem_Node.Foreground = deactive;
                        winMainThis.properties_Node.DataContext = null;
                    }
                    if (frames.Count() == 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Frame);
                        winMainThis.TabItem_Frame.Foreground = active;
                        winMainThis.properties_Frame.DataContext = frames.First();
                    }
                    else if (frames.Count() > 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Frame);
                        winMainThis.TabItem_Frame.Foreground = active;
                        multiSelectionProperties = new PropertyItemCollection(frames.Cast<IMdEntity>().ToArray());
                        winMainThis.properties_Frame.DataContext = multiSelectionProperties;
                    }
                    else
                    {
                        // An empty frame group turns the tab black, unbinds the panel and blanks
                        // its count text.
                        winMainThis.TabItem_Frame.Foreground = deactive;
                        winMainThis.properties_Frame.DataContext = null;
                        winMainThis.tbx_Frame.Text = string.Empty;
                    }
                    if (areas.Count() == 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Area);
                        winMainThis.TabItem_Area.Foreground = active;
                        winMainThis.properties_Area.DataContext = areas.First();
                    }
                    else if (areas.Count() > 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Area);
                        winMainThis.TabItem_Area.Foreground = active;
                        multiSelectionProperties = new PropertyItemCollection(areas.Cast<IMdEntity>().ToArray());
                        winMainThis.properties_Area.DataContext = multiSelectionProperties;
                    }
                    else
                    {
                        winMainThis.TabItem_Area.Foreground = deactive;
                        winMainThis.properties_Area.DataContext = null;
                        winMainThis.tbx_Area.Text = string.Empty;
                    }
                    if (variableAreas.Count() == 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Stair);
                        winMainThis.TabItem_Stair.Foreground = active;
                        winMainThis.properties_Stair.DataContext = variableAreas.First();
                    }
                    else if (variableAreas.Count() > 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Stair);
                        winMainThis.TabItem_Stair.Foreground = active;
                        multiSelectionProperties = new PropertyItemCollection(variableAreas.Cast<IMdEntity>().ToArray());
                        winMainThis.properties_Stair.DataContext = multiSelectionProperties;
                    }
                    else
                    {
                        winMainThis.TabItem_Stair.Foreground = deactive;
                        winMainThis.properties_Stair.DataContext = null;
                        winMainThis.tbx_Stair.Text = string.Empty;
                    }
                    if (DesignStrips.Count() == 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_DesignStrip);
                        winMainThis.TabItem_DesignStrip.Foreground = active;
                        winMainThis.properties_DesignStrip.DataContext = DesignStrips.First();
                    }
                    else if (DesignStrips.Count() > 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_DesignStrip);
                        winMainThis.TabItem_DesignStrip.Foreground = active;
                        multiSelectionProperties = new PropertyItemCollection(DesignStrips.Cast<IMdEntity>().ToArray());
                        winMainThis.properties_DesignStrip.DataContext = multiSelectionProperties;
                    }
                    else
                    {
                        winMainThis.TabItem_DesignStrip.Foreground = deactive;
                        winMainThis.properties_DesignStrip.DataContext = null;
                        winMainThis.tbx_DesignStrip.Text = string.Empty;
                    }
                    if (Others.Count() == 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Other);
                        winMainThis.TabItem_Other.Foreground = active;
                        winMainThis.properties_Other.DataContext = Others.First();
                    }
                    else if (Others.Count() > 1)
                    {
                        activeTabs.Add(winMainThis.tabbb_Other);
                        winMainThis.TabItem_Other.Foreground = active;
                        multiSelectionProperties = new PropertyItemCollection(Others.Cast<IMdEntity>().ToArray());
                        winMainThis.properties_Other.DataContext = multiSelectionProperties;
                    }
                    else
                    {
                        winMainThis.TabItem_Other.Foreground = deactive;
                        winMainThis.properties_Other.DataContext = null;
                        winMainThis.tbx_Other.Text = string.Empty;
                    }

                    // The frames found here are handed to QuickEdit once all the panels are bound.
                    QuickEdit(frames);

                    // If the tab currently shown belongs to a group that is now empty, the first
                    // tab with content is selected and focused. For example, with the Node tab
                    // showing and a selection of only frames, activeTabs holds just the Frame tab,
                    // so it becomes the visible one.
                    if (winMainThis.tab_Prop.SelectedItem == winMainThis.tabbb_Node && !activeTabs.Contains(winMainThis.tabbb_Node))
                    {
                        selectedTab = activeTabs.First();
                        selectedTab.IsSelected = true;
                        selectedTab.Focus();
                    }
                    else if (winMainThis.tab_Prop.SelectedItem == winMainThis.tabbb_Frame && !activeTabs.Contains(winMainThis.tabbb_Frame))
                    {
                        selectedTab = activeTabs.First();
                        selectedTab.IsSelected = true;
                        selectedTab.Focus();
                    }
                    else if (winMainThis.tab_Prop.SelectedItem == winMainThis.tabbb_Area && !activeTabs.Contains(winMainThis.tabbb_Area))
                    {
                        selectedTab = activeTabs.First();
                        selectedTab.IsSelected = true;
                        selectedTab.Focus();
                    }
                    else if (winMainThis.tab_Prop.SelectedItem == winMainThis.tabbb_Stair && !activeTabs.Contains(winMainThis.tabbb_Stair))
                    {
                        selectedTab = activeTabs.First();
                        selectedTab.IsSelected = true;
                        selectedTab.Focus();
                    }
                    else if (winMainThis.tab_Prop.SelectedItem == winMainThis.tabbb_DesignStrip && !activeTabs.Contains(winMainThis.tabbb_DesignStrip))
                    {
                        selectedTab = activeTabs.First();
                        selectedTab.IsSelected = true;
                        selectedTab.Focus();
                    }
                    else if (winMainThis.tab_Prop.SelectedItem == winMainThis.tabbb_Other && !activeTabs.Contains(winMainThis.tabbb_Other))
                    {
                        selectedTab = activeTabs.First();
                        selectedTab.IsSelected = true;
                        selectedTab.Focus();
                    }
                }
                else
                {
                    // Reached for an empty list or one whose first item is not an IMdEntity: every
                    // panel is unbound, every tab turned black and every count cleared.
                    winMainThis.properties_Node.DataContext = null;
                    winMainThis.properties_Frame.DataContext = null;
                    winMainThis.properties_Area.DataContext = null;
                    winMainThis.properties_Stair.DataContext = null;
                    winMainThis.properties_DesignStrip.DataContext = null;
                    winMainThis.properties_Other.DataContext = null;
                    winMainThis.TabItem_Node.Foreground = deactive;
                    winMainThis.TabItem_Frame.Foreground = deactive;
                    winMainThis.TabItem_Area.Foreground = deactive;
                    winMainThis.TabItem_Stair.Foreground = deactive;
                    winMainThis.TabItem_DesignStrip.Foreground = deactive;
                    winMainThis.TabItem_Other.Foreground = deactive;
                    winMainThis.tbx_Node.Text = string.Empty;
                    winMainThis.tbx_Frame.Text = string.Empty;
                    winMainThis.tbx_Area.Text = string.Empty;
                    winMainThis.tbx_Stair.Text = string.Empty;
                    winMainThis.tbx_DesignStrip.Text = string.Empty;
                    winMainThis.tbx_Other.Text = string.Empty;

                }
            }
        }
    }
}
