/*
 * Widens and records selections for the main window. AddPrevSelection keeps a history of past
 * selections, capped at 40, that a combo box shows. SimilarStorySelect can first grow a selection
 * along straight runs of members. It then adds matching objects from the other stories of each
 * group in TippedStories. SelectContinious does the run walk: it repeatedly attaches members whose
 * ends touch within 0.01 and whose directions differ by less than about 30 degrees, and it stops
 * when a pass adds nothing. All of this works through static window state: MBuilding,
 * prevSelectedLists, isAddRemoveMode and the combo box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

namespace PrilaFens {
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain : Fluent.RibbonWindow {
        internal static RegionBuilder2 MBuilding { get => mBuilding; set => mBuilding = value; }
        /// <summary>
        /// Yields null while mBuilding is null, because of the null-conditional call.
        /// </summary>
        internal static AnnotationToolCommand Building => mBuilding?.GetActive();
        /// <summary>The model revision the last unhandled error was reported at (-1: none yet).</summary>
        internal static int prevError = -1;
        internal static RegionBuilder2 MBuildingAddedElements { get => mBuildingAddedElements; }
        /// <summary>
        /// True when any of the three sub-dialog flags is set.
        /// </summary>
        internal static bool IsInSubDialogsAlllll { get => (isInSubDialogs || IsInSubDialogOfDwg || IsInSubDialogOfGrid); }
        static void AddPrevSelection(string name, IEnumerable<object> objs) {
            // A null or empty selection is never recorded.
            if (objs != null && Enumerable.Any(objs)) {
                var prev = Enumerable.LastOrDefault(prevSelectedLists);
                if (prev != null) {
                    // Skips the entry when it would repeat the latest history entry item for item
                    // and in order.
                    if (prev.GetContents().SequenceEqual(objs))
                        return;
                }

                // In add/remove mode with a non-empty current selection, the newest unlocked entry
                // is overwritten instead of a new entry being added, so the history does not fill
                // with one step per toggle.
                if (isAddRemoveMode && SelectedObjects != null && Enumerable.Count(SelectedObjects) != 0) {
                    var lastList = Enumerable.LastOrDefault(prevSelectedLists);
                    if (lastList != null && !lastList.IsLocked()) {
                        lastList.SetContentsIfUnlocked(objs); return;
                    }
                }
                // isAddingPrevs is true only while the new entry is appended and selected in the
                // combo box.
                isAddingPrevs = true;
                prevSelectedLists.Add(new SortableItem(name, objs));
                // When a 41st entry is added, the oldest one at index 0 is dropped, so at most 40
                // remain.
                if (prevSelectedLists.Count > 40)
                    prevSelectedLists.RemoveAt(0);
                winMainThis.comboBoxPrevSelections.SelectedItem = Enumerable.Last(prevSelectedLists);
                isAddingPrevs = false;
            }
        }
        internal static Fluent.Ribbon Ribbon1 => winMainThis.ribbon1;
        /// <summary>
        /// Returns the input objects plus similar objects found on other stories, with duplicates
        /// removed by default equality; the result from Distinct is lazy and is evaluated when it
        /// is enumerated.
        /// </summary>
        internal static IEnumerable<object> SimilarStorySelect(IEnumerable<object> elements, bool continiousFrames) {
            if (continiousFrames) {
                // Seeds are frame items whose primary key is in the selection. Candidates are
                // every frame item keyed by a NodeMerger; SelectContinious removes the seeds from
                // these itself.
                var beams = Enumerable.ToArray(Enumerable.Cast<FramePlanItem>(Enumerable.Where(MBuilding.GetAllItemsWithChildren(), b => b is FramePlanItem && Enumerable.Contains(elements, b.GetPrimaryKey()))));
                var columns = Enumerable.ToArray(Enumerable.Cast<FramePlanItem>(Enumerable.Where(MBuilding.GetAllItemsWithChildren(), b => b is FramePlanItem && b.GetPrimaryKey() is NodeMerger)));
                // The same split for DynamicValue items: the selected ones are seeds and all
                // DynamicValue items are candidates.
                var shells = Enumerable.ToArray(Enumerable.Cast<DynamicValue>(Enumerable.Where(MBuilding.GetAllItemsWithChildren(), b => b is DynamicValue && Enumerable.Contains(elements, b.GetPrimaryKey()))));
                var walls = Enumerable.ToArray(Enumerable.Cast<DynamicValue>(Enumerable.Where(MBuilding.GetAllItemsWithChildren(), b => b is DynamicValue)));
                // Each SelectContinious call also returns the seeds' own keys, so keys repeat here
                // until the final Distinct.
                elements = Enumerable.ToArray(Enumerable.Concat(elements, SelectContinious(beams, columns)));
                elements = Enumerable.ToArray(Enumerable.Concat(elements, SelectContinious(shells, walls)));
            }
            // These three filters are lazy views over elements and are read again for every story
            // group.
            var lbs = Enumerable.Cast<SceneObject>(Enumerable.Where(elements, b => b is SceneObject));
            var cls = Enumerable.Cast<AttachedElement>(Enumerable.Where(elements, b => b is AttachedElement));
            var sls = Enumerable.Cast<BeamRecord>(Enumerable.Where(elements, b => b is BeamRecord));
            var list = new List<object>(elements);
            // Each TippedStories entry is one group of story elements; objects are matched only
            // against the other members of the group that holds their own story.
            foreach (var stories in Enumerable.Select(TippedStories, b => Enumerable.Cast<BuildingElement>(b))) {
                // The casts to object force reference comparison, so any overloaded == on these
                // types is bypassed.
                foreach (var element in Enumerable.Where(lbs, b => Enumerable.Any(stories, s => (object)s == (object)b.GetSourceInfo())))
                    foreach (var seg in Enumerable.Where(stories, b => (object)b != (object)element.GetSourceInfo()))
                        foreach (var id in seg.GetChildren())
                            if (element.MatchesOther(id)) list.Add(id);
                // For a matching arc child, IsCurrentInstance chooses which linked end is added:
                // the start link when true, the end link otherwise.
                foreach (var item in Enumerable.Where(sls, b => Enumerable.Any(stories, s => (object)s == (object)b.GetRecord())))
                    foreach (var seg in Enumerable.Where(stories, b => (object)b != (object)item.GetRecord()))
                        foreach (ArcEntity item2 in Enumerable.Where(seg.GetChildren(), b => b is ArcEntity)) {
                            if (item.GetSingletonRecord().MatchesOther(item2)) {
                                if (item.IsCurrentInstance()) {
                                    list.Add(item2.GetStartLinked());
                                }
                                else {
                                    list.Add(item2.GetEndLinked());
                                }
                            }
                        }
                // The owner of each AttachedElement must be a SceneObject, or the cast throws
                // InvalidCastException.
                foreach (var item in Enumerable.Where(cls, b => Enumerable.Any(stories, s => (object)s == (object)((SceneObject)b.GetOwner()).GetSourceInfo()))) {
                    foreach (var seg in Enumerable.Where(stories, b => (object)b != (object)((SceneObject)item.GetOwner()).GetSourceInfo())) {
                        // The objects' placements (the points each object made), the same kind as item's, compared by geometry.
                        foreach (AttachedElement id in Enumerable.SelectMany(seg.GetChildren(), b => b.GetPlacements())) {
                            // The typed foreach casts every placement to AttachedElement, so a
                            // placement of any other type throws InvalidCastException.
                            if (item.IsSameGeometry(id))
                                list.Add(id);
                        }
                    }
                }
            }
            return list.Distinct();
        }

        /// <summary>
        /// Grows the frame seeds into straight chains. Each pass takes results not yet processed
        /// and attaches, at each end, the straightest touching candidate. Example: seed from
        /// (0,0,0) to (5,0,0); candidate from (5,0,0) to (10,1,0) meets end-to-start with cosine
        /// about 0.995 and is kept; candidate from (5,0,0) to (5,5,0) has cosine 0 and is rejected.
        /// </summary>
        static IEnumerable<object> SelectContinious(FramePlanItem[] frames, FramePlanItem[] allFrames) {
            allFrames = Enumerable.ToArray(Enumerable.Except(allFrames, frames));
            // Joint points already used to attach a member; a later member cannot chain at one of
            // these points again, so a joint where three members meet continues into only one of
            // them.
            List<Point3D> points = new List<Point3D>();

            var results = new List<FramePlanItem>(frames);
            var others = new List<FramePlanItem>();
            var continueSelect = false;
            do {
                continueSelect = false;
                // others holds processed items. When a pass adds nothing new, this array is empty,
                // continueSelect stays false and the loop ends.
                var resulsfe = Enumerable.ToArray(Enumerable.Except(results, others));
                for (int item = 0; item < resulsfe.Length; item++) {
                    var resule = resulsfe[item];
                    others.Add(resule);
                    var dist_i = new List<(FramePlanItem, double, Point3D)>();
                    var dist_j = new List<(FramePlanItem, double, Point3D)>();
                    // This snapshot is taken again for each processed item, so a member attached
                    // earlier in the same pass is no longer a candidate.
                    foreach (var frame in Enumerable.ToArray(Enumerable.Except(allFrames, results))) {
                        // This branch handles members drawn the same way: one member's end meets
                        // the other's start.
                        if (AnnotationToolCommand.AreEqual3D(resule.EndPoint, frame.GetStartPoint(), 0.01) || AnnotationToolCommand.AreEqual3D(frame.EndPoint, resule.GetStartPoint(), 0.01))  //st
                        {
                            var v1 = new Vector3D(resule.GetStartPoint(), resule.EndPoint);
                            var v2 = new Vector3D(frame.GetStartPoint(), frame.EndPoint);
                            v1.Normalize(); v2.Normalize();
                            var angle = Vector3D.AngleBetween(v1, v2);
                            // 0.866 is about cos 30°, so only directions within about 30 degrees
                            // pass.
                            if (Math.Cos(angle) > 0.866)  //less than 30 angle
                            {
                                if (AnnotationToolCommand.AreEqual3D(resule.EndPoint, frame.GetStartPoint(), 0.01)) {
                                    if (!points.Any(b => b == (resule.GetEndPoint())))
                                        dist_j.Add((frame, Math.Cos(angle), resule.GetEndPoint()));
                                }
                                else if (!points.Any(b => b == (resule.GetStartPoint())))
                                    dist_i.Add((frame, Math.Cos(angle), resule.GetStartPoint()));
                                // This is set even when the joint was already used; the empty next
                                // pass then ends the loop.
                                continueSelect = true;
                            }
                        }
                        else if (AnnotationToolCommand.AreEqual3D(resule.EndPoint, frame.EndPoint, 0.01) || AnnotationToolCommand.AreEqual3D(frame.GetStartPoint(), resule.GetStartPoint(), 0.01)) {
                            var v1 = new Vector3D(resule.EndPoint, resule.GetStartPoint());
                            var v2 = new Vector3D(frame.GetStartPoint(), frame.EndPoint);
                            v1.Normalize(); v2.Normalize();
                            var angle = Vector3D.AngleBetween(v1, v2);
                            if (Math.Cos(angle) > 0.866)  //less than 30 angle
                            {
                                if (AnnotationToolCommand.AreEqual3D(frame.GetStartPoint(), resule.GetStartPoint(), 0.01)) {
                                    if (!points.Any(b => b == (resule.GetStartPoint())))
                                        dist_j.Add((frame, Math.Cos(angle), resule.GetStartPoint()));
                                }
                                else if (!points.Any(b => b == (resule.GetEndPoint())))
                                    dist_i.Add((frame, Math.Cos(angle), resule.GetEndPoint()));
                                continueSelect = true;
                            }
                        }
                    }
                    if (dist_i.Count > 0) {
                        // Sorting by cosine in ascending order and taking the last entry picks the
                        // straightest continuation on this side.
                        var last = Enumerable.Last(Enumerable.OrderBy(dist_i, b => b.Item2));
                        results.Add(last.Item1);
                        points.Add(last.Item3);
                    }
                    if (dist_j.Count > 0) {
                        var first = Enumerable.Last(Enumerable.OrderBy(dist_j, b => b.Item2));
                        results.Add(first.Item1);
                        points.Add(first.Item3);
                    }
                }
            } while (continueSelect);
            // The returned keys include the seeds' own keys.
            return Enumerable.ToArray(Enumerable.Distinct(Enumerable.Select(results, b => b.GetPrimaryKey())));
        }
        /// <summary>
        /// Works like the frame overload, but on DynamicValue items, whose two ends are read from
        /// their point list.
        /// </summary>
        static IEnumerable<object> SelectContinious(DynamicValue[] frames, DynamicValue[] allShells) {
            allShells = Enumerable.ToArray(Enumerable.Except(allShells, frames));
            var done = new List<DynamicValue>();
            var results = new List<DynamicValue>(frames);
            List<Point3D> points = new List<Point3D>();
            bool continueSelect = false;
            do {
                continueSelect = false;
                foreach (var frame in Enumerable.ToArray(Enumerable.Except(results, done))) {
                    done.Add(frame);
                    var dist_i = new List<(DynamicValue, double, Point3D)>();
                    var dist_j = new List<(DynamicValue, double, Point3D)>();
                    // When GetFinish().IsLinear() is true the ends are points 3 and 2, otherwise
                    // points 0 and 1. A linear item therefore needs at least four points, and any
                    // other item at least two.
                    var frame_i = frame.GetFinish().IsLinear() ? frame.GetPointList()[3] : frame.GetPointList()[0];
                    var frame_j = frame.GetFinish().IsLinear() ? frame.GetPointList()[2] : frame.GetPointList()[1];
                    foreach (var item in Enumerable.ToArray(Enumerable.Except(allShells, results))) {
                        var point_i = item.GetFinish().IsLinear() ? item.GetPointList()[3] : item.GetPointList()[0];
                        var point_j = item.GetFinish().IsLinear() ? item.GetPointList()[2] : item.GetPointList()[1];
                        // Same-direction match: this item's j end meets the candidate's i end, or
                        // the reverse.
                        if ((AnnotationToolCommand.AreEqual3D(frame_j, point_i, 0.01) || AnnotationToolCommand.AreEqual3D(point_j, frame_i, 0.01))) {
                            var v1 = new Vector3D(frame_i, frame_j);
                            var v2 = new Vector3D(point_i, point_j);
                            v1.Normalize(); v2.Normalize();
                            var angle = Vector3D.AngleBetween(v1, v2);
                            if (Math.Cos(angle) > 0.866)  //less than 30 angle
                            {
                                if (AnnotationToolCommand.AreEqual3D(frame_j, point_i, 0.01)) {
                                    if (!points.Any(b => b == (frame_j)))
                                        dist_j.Add((item, Math.Cos(angle), frame_j));
                                }
                                else if (!points.Any(b => b == (frame_i)))
                                    dist_i.Add((item, Math.Cos(angle), frame_i));
                                continueSelect = true;
                            }
                        }
                        else if (AnnotationToolCommand.AreEqual3D(frame_j, point_j, 0.01) || AnnotationToolCommand.AreEqual3D(point_i, frame_i, 0.01)) {
                            var v1 = new Vector3D(frame_j, frame_i);
                            var v2 = new Vector3D(point_i, point_j);
                            v1.Normalize(); v2.Normalize();
                            var angle = Vector3D.AngleBetween(v1, v2);
                            if (Math.Cos(angle) > 0.866)  //less than 30 angle
                            {
                                if (AnnotationToolCommand.AreEqual3D(point_i, frame_i, 0.01)) {
                                    if (!points.Any(b => b == (frame_i)))
                                        dist_j.Add((item, Math.Cos(angle), frame_i));
                                }
                                else if (!points.Any(b => b == (frame_j)))
                                    dist_i.Add((item, Math.Cos(angle), frame_j));
                                continueSelect = true;
                            }
                        }
                    }
                    // At most one candidate is taken for each side per processed item, the one
                    // with the largest cosine.
                    if (dist_i.Count > 0) {
                        var last = Enumerable.Last(Enumerable.OrderBy(dist_i, b => b.Item2));
                        results.Add(last.Item1);
                        points.Add(last.Item3);
                    }
                    if (dist_j.Count > 0) {
                        var first = Enumerable.Last(Enumerable.OrderBy(dist_j, b => b.Item2));
                        results.Add(first.Item1);
                        points.Add(first.Item3);
                    }
                }
            }
            while (continueSelect);
            // Returns distinct primary keys of the seeds and every item attached to them.
            return Enumerable.ToArray(Enumerable.Distinct(Enumerable.Select(results, b => b.GetPrimaryKey())));
        }
    }
}
