/*
 * Handlers for paired Select and DeSelect buttons that grow or shrink the window's SelectedObjects
 * by one element kind at a time. Each handler first runs a OneStep scenario command when the
 * building reports a solid model. It then builds a LINQ query that filters building.Containers,
 * flattens their children, and keeps only the children that pass a test for that kind. Select
 * handlers append the result with Concat, or adopt it outright when nothing is selected yet.
 * DeSelect handlers subtract it with Except and leave SelectedObjects untouched when it is null.
 * The queries are deferred, so no container or child is examined inside these handlers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using OxyPlot;
using OxyPlot.Series;
using System.Collections.Concurrent;
using System.Collections;

namespace PrilaFens
{
    public partial class WinMain
    {
        //Columns
        private void btn_Select_Columns_Click(object sender, RoutedEventArgs e)
        {
            // The command runs only when GetSolidModel returns non-null, and always before the
            // query is built; its argument is whatever StringDecoder returns for that key, passed
            // on unchanged.
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            // A fresh matcher is created per container with that container as its target, and the
            // container is kept if any entry of ElementRules matches it; an empty ElementRules
            // keeps no containers and so selects nothing.
            IEnumerable<object> objs = building.Containers.Where(b =>
                {
                    var matcher = new EntityReferenceMatcher();
                    matcher.Target = b;
                    return building.ElementRules.Any(matcher.MatchesTarget);
                })
                .SelectMany(b => b.GetChildren())
                .Where(DelegateCache.Instance.HasMatchingEndpoints);
            // Concat keeps duplicates, so pressing Select twice puts the same children into the
            // sequence twice.
            if (SelectedObjects == null)
                SelectedObjects = objs;
            else
                SelectedObjects =
                    SelectedObjects
                        .Concat(objs);
        }
        /// <summary>
        /// Scans containers and children through different DelegateCache delegates than the column
        /// Select handler, so it removes only what HasSameExtent accepts among GetChildCells
        /// results.
        /// </summary>
        private void btn_DeSelect_Columns_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            IEnumerable<object> objs = building.Containers
                .Where(DelegateCache.Instance.HasBoxInBuilding)
                .SelectMany(DelegateCache.Instance.GetChildCells)
                .Where(DelegateCache.Instance.HasSameExtent);
            // With nothing selected there is nothing to remove, so the query is dropped without
            // being evaluated. Except compares with default equality and yields each surviving
            // element once, so duplicates left by repeated Select presses collapse here.
            if (SelectedObjects == null)
                return;
            else
                SelectedObjects =
                    SelectedObjects
                        .Except(objs);
        }

        private void btn_Select_Beams_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            // Container choice, child expansion and the final test all come from shared
            // DelegateCache.Instance delegates, so the beam criteria for selection live there
            // rather than in this handler.
            IEnumerable<object> objs = building.Containers.Where(DelegateCache.Instance.IsInBuildingByValue)
                .SelectMany(DelegateCache.Instance.GetChildFaces)
                .Where(DelegateCache.Instance.HasDifferentEndpoints);
            if (SelectedObjects == null)
                SelectedObjects = objs;
            else
                SelectedObjects =
                    SelectedObjects
                        .Concat(objs);
        }
        private void btn_DeSelect_Beams_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            // Same any-rule container test as the column Select handler, here through
            // EntityKeyFilter.Matches with the container set as Target.
            IEnumerable<object> objs = building.Containers
                .Where(b =>
                {
                    var filter = new EntityKeyFilter();
                    filter.Target = b;
                    return building.ElementRules.Any(filter.Matches);
                })
                .SelectMany(b => b.GetChildren())
                .Where(c =>
                {
                    // Children that are not NodeMerger are rejected, as is any NodeMerger whose
                    // endpoints share both X and Y; a segment from (0,0,0) to (0,0,3) fails here.
                    var line = c as NodeMerger;
                    // A segment that passes the plan test matches only when both endpoints hold
                    // the very same story object (reference identity, not value equality) and
                    // equal Z: (0,0,3) to (5,0,3) on one story matches, (0,0,0) to (5,0,3) does
                    // not.
                    if (line != null &&
                        (line.GetStartEndpoint().GetX() != line.GetEndEndpoint().GetX() ||
                         line.GetStartEndpoint().GetY() != line.GetEndEndpoint().GetY()))
                        return ReferenceEquals(line.GetStartEndpoint().GetStory(), line.GetEndEndpoint().GetStory()) &&
                               line.GetStartEndpoint().GetZ() == line.GetEndEndpoint().GetZ();
                    return false;
                });
            if (SelectedObjects == null)
                return;
            else
                SelectedObjects =
                    SelectedObjects
                        .Except(objs);
        }

        private void btn_Select_Braces_Click(object sender, RoutedEventArgs e)
        {
            // Identical guard to the other handlers; it runs even if the resulting query later
            // turns out empty.
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            IEnumerable<object> objs = building.Containers.Where(DelegateCache.Instance.HasSegmentInBuilding)
                .SelectMany(DelegateCache.Instance.GetChildZones)
                .Where(c =>
                {
                    // The plan test matches the beam filter, but the level test is inverted: a
                    // segment with differing X or Y matches when its endpoints sit on different
                    // story objects or at different Z, e.g. (0,0,0) to (5,0,3).
                    var line = c as NodeMerger;
                    if (line != null &&
                        (line.GetStartEndpoint().GetX() != line.GetEndEndpoint().GetX() ||
                         line.GetStartEndpoint().GetY() != line.GetEndEndpoint().GetY()))
                        return !ReferenceEquals(line.GetStartEndpoint().GetStory(), line.GetEndEndpoint().GetStory()) ||
                               line.GetStartEndpoint().GetZ() != line.GetEndEndpoint().GetZ();
                    return false;
                });
            if (SelectedObjects == null)
                SelectedObjects = objs;
            else
                SelectedObjects =
                    SelectedObjects
                        .Concat(objs);
        }
        private void btn_DeSelect_Braces_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            IEnumerable<object> objs = building.Containers
                .Where(DelegateCache.Instance.HasUnitInBuilding)
                .SelectMany(DelegateCache.Instance.GetChildPanels)
                .Where(c =>
                {
                    // Uses the same segment predicate as the brace Select handler, so the two
                    // differ only in which containers and children they scan.
                    var line = c as NodeMerger;
                    if (line != null &&
                        (line.GetStartEndpoint().GetX() != line.GetEndEndpoint().GetX() ||
                         line.GetStartEndpoint().GetY() != line.GetEndEndpoint().GetY()))
                        return !ReferenceEquals(line.GetStartEndpoint().GetStory(), line.GetEndEndpoint().GetStory()) ||
                               line.GetStartEndpoint().GetZ() != line.GetEndEndpoint().GetZ();
                    return false;
                });
            if (SelectedObjects == null)
                return;
            else
                SelectedObjects =
                    SelectedObjects
                        .Except(objs);
        }

        private void btn_Select_Floors_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            // Floors are selected by the IsOpen test, while the matching DeSelect handler uses
            // IsPending, so it removes only children that test accepts.
            IEnumerable<object> objs = building.Containers.Where(DelegateCache.Instance.IsInBuildingByHandle)
                .SelectMany(DelegateCache.Instance.GetChildSlots)
                .Where(DelegateCache.Instance.IsOpen);
            if (SelectedObjects == null)
                SelectedObjects = objs;
            else
                SelectedObjects =
                    SelectedObjects
                        .Concat(objs);
        }
        private void btn_DeSelect_Floors_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            IEnumerable<object> objs = building.Containers
                .Where(DelegateCache.Instance.HasBayInBuilding)
                .SelectMany(DelegateCache.Instance.GetChildSpans)
                .Where(DelegateCache.Instance.IsPending);
            if (SelectedObjects == null)
                return;
            else
                SelectedObjects =
                    SelectedObjects
                        .Except(objs);
        }

        private void btn_Select_Ramps_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            // Same any-rule container test again, with EntityMatcher taking the container through
            // TargetEntity and checking each rule with IsTargetEntity.
            IEnumerable<object> objs = building.Containers.Where(b =>
                {
                    var matcher = new EntityMatcher();
                    matcher.TargetEntity = b;
                    return building.ElementRules.Any(matcher.IsTargetEntity);
                })
                .SelectMany(DelegateCache.Instance.GetChildTiles)
                .Where(DelegateCache.Instance.IsDone);
            if (SelectedObjects == null)
                SelectedObjects = objs;
            else
                SelectedObjects =
                    SelectedObjects
                        .Concat(objs);
        }
        private void btn_DeSelect_Ramps_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            IEnumerable<object> objs = building.Containers
                .Where(b =>
                {
                    // Containers are kept when any rule satisfies EntityIdMatcher.MatchesTarget
                    // for that container; all children of kept containers are then tested.
                    var matcher = new EntityIdMatcher();
                    matcher.Target = b;
                    return building.ElementRules.Any(matcher.MatchesTarget);
                })
                .SelectMany(b => b.GetChildren())
                .Where(b =>
                {
                    var flagged = b as IFlaggedElement;
                    // && binds tighter than ||, so a child matches when it is an IFlaggedElement
                    // reporting IsUniform, or when it is an IPlaceholder of any state.
                    return flagged != null && flagged.IsUniform() || b is IPlaceholder;
                });
            if (SelectedObjects == null)
                return;
            else
                SelectedObjects =
                    SelectedObjects
                        .Except(objs);
        }

        private void btn_Select_Stairs_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            // Stair selection keeps only children that IsLabelled accepts among the GetChildCaps
            // results of containers passing HasTrackInBuilding.
            IEnumerable<object> objs = building.Containers.Where(DelegateCache.Instance.HasTrackInBuilding)
                .SelectMany(DelegateCache.Instance.GetChildCaps)
                .Where(DelegateCache.Instance.IsLabelled);
            if (SelectedObjects == null)
                SelectedObjects = objs;
            else
                SelectedObjects =
                    SelectedObjects
                        .Concat(objs);
        }
        private void btn_DeSelect_Stairs_Click(object sender, RoutedEventArgs e)
        {
            if (building.CommandSet.GetSolidModel() != null)
                BuildingDB.Commands.Scenarios.ComOneStep.OneStep.Execute(StringDecoder.GetString(994793272), this);
            // The final test keeps any child implementing ITagged regardless of its other state,
            // so every tagged head of a matching container is removed.
            IEnumerable<object> objs = building.Containers
                .Where(DelegateCache.Instance.IsInBuildingByKey)
                .SelectMany(DelegateCache.Instance.GetChildHeads)
                .Where(b => b is ITagged);
            if (SelectedObjects == null)
                return;
            else
                SelectedObjects =
                    SelectedObjects
                        .Except(objs);
        }
    }
}
