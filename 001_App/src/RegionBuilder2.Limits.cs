/*
 * CheckLimits measures the model's plan size twice and tests it, with storey and argument counts
 * and the presence of foundation objects, against numbers held in the shared _points array on the
 * main window. It only ever sets IsSafe and IsStable to false, so they keep whatever value they
 * held before the call unless a check fails. AddElement files a member load into Markers or
 * Segments. FindCriticalSection sums each group's contributions over Sections and keeps the group
 * whose opposite-signed sums give the smallest ratio. DelegateCache and Probe supply the
 * predicates and projections for these LINQ queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    private void AddElement(FramePlanItem item, LoadCaseElement loadCase, string name, double startValue,
        double endValue, double relativeStart, double relativeEnd, string label, NamedItem owner)
    {
        // Exact comparisons: only a load spanning the whole member (0 to 1) with equal end values
        // becomes a marker, e.g. 0..1 at 5 and 5; a span of 0..0.5, or an end of 0.9999999, goes
        // to Segments.
        if (relativeStart == 0.0 && relativeEnd == 1.0 && startValue == endValue)
        {
            Markers.Add(ValueTuple.Create(item, loadCase, StringDecoder.GetString(995011961), name,
                StringDecoder.GetString(995011853), startValue, (NamedItem) new PointElement(label, loadCase, name, startValue, owner)));
        }
        else
        {
            Segments.Add((item, loadCase, StringDecoder.GetString(995012150), name,
                StringDecoder.GetString(995012298), startValue, StringDecoder.GetString(995012313),
                endValue, relativeStart, relativeEnd, new SectionLoadElement(label, loadCase, name, startValue, endValue, relativeStart, relativeEnd, owner)));
        }
    }

    /// <summary>
    /// True for the three rigid kinds only; every other kind, Frame and Shell included, gives
    /// false.
    /// </summary>
    private bool IsRigidKind(MemberKind kind)
    {
        switch (kind)
        {
            case MemberKind.RigidLink:
            case MemberKind.RigidBody:
            case MemberKind.RigidEnd:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Accepts Frame and Shell plus the same three rigid kinds as IsRigidKind; any other kind gives
    /// false.
    /// </summary>
    private bool IsKnownKind(MemberKind kind)
    {
        switch (kind)
        {
            case MemberKind.Frame:
            case MemberKind.Shell:
            case MemberKind.RigidLink:
            case MemberKind.RigidBody:
            case MemberKind.RigidEnd:
                return true;
            default:
                return false;
        }
    }

    internal void CheckLimits()
    {
        // The extremes start at opposite sentinels so the first point replaces them; with no
        // points they stay there and are reset by the checks below.
        double minX = double.MaxValue;
        double minY;
        double maxX = double.MinValue;
        minY = double.MaxValue;
        double maxY = double.MinValue;
        foreach ((devDept.Geometry.Point3D, PointTag) point in Layers
            .SelectMany((FrameAnalysis b) => b.GetElements())
            .Where(DelegateCache.Instance.HasSpecialType)
            .SelectMany(DelegateCache.Instance.GetTaggedPoints))
        {
            minX = Math.Min(minX, point.Item1.X);
            minY = Math.Min(minY, point.Item1.Y);
            maxX = Math.Max(maxX, point.Item1.X);
            maxY = Math.Max(maxY, point.Item1.Y);
        }

        foreach (ArgumentInfo argument in GetSource()
            .Arguments)
        {
            // The row's offset for the argument's selected story is added to the X and Y of each
            // input's Bounds, so only that one corner of each bound enters the extent.
            double offsetX = argument.GetContentRow().GetX(FindEntity(argument.GetSelectedStory()), true);
            double offsetY = argument.GetContentRow().GetY(FindEntity(argument.GetSelectedStory()), true);
            foreach (ValuationInputs input in argument.Sources
                .Where((ValuationInputs i) => i.Bounds != null))
            {
                minX = Math.Min(minX, offsetX + input.Bounds.X);
                minY = Math.Min(minY, offsetY + input.Bounds.Y);
                maxX = Math.Max(maxX, offsetX + input.Bounds.X);
                maxY = Math.Max(maxY, offsetY + input.Bounds.Y);
            }
        }

        // Resets an untouched sentinel to 0; a real minimum above 1,000,000 is reset the same way.
        if (minX > 1000000.0)
        {
            minX = 0.0;
        }

        if (minY > 1000000.0)
        {
            minY = 0.0;
        }

        if (maxX < -1000000.0)
        {
            maxX = 0.0;
        }

        if (maxY < -1000000.0)
        {
            maxY = 0.0;
        }

        // Keeps min no greater than max so both spans below are never negative.
        minX = Math.Min(minX, maxX);
        minY = Math.Min(minY, maxY);
        // The extent is the larger of width and height, e.g. x over 0..3000 and y over 0..1500
        // give 3000.
        double extent = Math.Max(maxX - minX, maxY - minY);
        double limit = 0.0;
        // The limit is _points[12] times 100, floored at 2000 and multiplied by ten above 9000: 10
        // gives 2000, 50 gives 5000, 100 gives 100000, and exactly 9000 stays 9000.
        limit = PrilaFens.WinMain.winMainThis._points[12] * 100;
        limit = Math.Max(2000.0, limit);
        if (limit > 9000.0)
        {
            limit *= 10.0;
        }

        // Strictly greater: an extent equal to the limit passes.
        if (extent > limit)
        {
            IsSafe = false;
        }

        // These checks are skipped when _points[3] is 1 or 2.
        if (PrilaFens.WinMain.winMainThis._points[3] != 1 && PrilaFens.WinMain.winMainThis._points[3] != 2)
        {
            if (Layers.Any((FrameAnalysis b) => b.Spec.GetOwnerNode().GetObjects().Any(DelegateCache.Instance.IsHn8Item)))
            {
                IsSafe = false;
            }

            // More than one argument also records a diagnostic error and sets the error flag.
            if (GetSource().Arguments.Count() > 1)
            {
                Diagnostics.GetErrors().Add(StringDecoder.GetString(995004280));
                Diagnostics.SetHasErrors(true);
                IsSafe = false;
            }
        }

        double layerMinX = double.MaxValue;
        double layerMaxX = double.MinValue;
        double layerMinY = double.MaxValue;
        double layerMaxY = double.MinValue;
        // Layers without elements are skipped; their points would add nothing anyway.
        foreach (FrameAnalysis layer in Layers.Where(DelegateCache.Instance.HasItems))
        {
            foreach ((devDept.Geometry.Point3D, PointTag) layerPoint in layer.GetElements()
                .SelectMany(DelegateCache.Instance.GetTaggedPointsCopy))
            {
                layerMinX = Math.Min(layerMinX, layerPoint.Item1.X);
                layerMinY = Math.Min(layerMinY, layerPoint.Item1.Y);
                layerMaxX = Math.Max(layerMaxX, layerPoint.Item1.X);
                layerMaxY = Math.Max(layerMaxY, layerPoint.Item1.Y);
            }
        }

        if (layerMinX > 1000000.0)
        {
            layerMinX = 0.0;
        }

        if (layerMinY > 1000000.0)
        {
            layerMinY = 0.0;
        }

        if (layerMaxX < -1000000.0)
        {
            layerMaxX = 0.0;
        }

        if (layerMaxY < -1000000.0)
        {
            layerMaxY = 0.0;
        }

        layerMinX = Math.Min(layerMinX, layerMaxX);
        layerMinY = Math.Min(layerMinY, layerMaxY);
        double layerExtent = Math.Max(layerMaxX - layerMinX, layerMaxY - layerMinY);
        // Built the same way as the first limit, but from _points[2].
        double layerLimit = PrilaFens.WinMain.winMainThis._points[2] * 100;
        layerLimit = Math.Max(2000.0, layerLimit);
        if (layerLimit > 9000.0)
        {
            layerLimit *= 10.0;
        }

        // Allows 50 units over the limit: with a limit of 2000, an extent of 2050 passes and
        // 2050.1 fails.
        if (layerLimit + 50.0 < layerExtent)
        {
            IsSafe = false;
        }

        // Fewer than two layers, none included, is an error.
        if (Layers.Count() < 2)
        {
            Diagnostics.GetErrors().Add(StringDecoder.GetString(995004031));
            Diagnostics.SetHasErrors(true);
            IsSafe = false;
        }

        // When more layers hold objects than _points[0] allows, IsSafe is cleared, and IsStable
        // too unless _points[5] is 1.
        if (Layers.Where(DelegateCache.Instance.HasAnyChild).Count() > PrilaFens.WinMain.winMainThis._points[0])
        {
            IsSafe = false;
            if (!(PrilaFens.WinMain.winMainThis._points[5] == 1))
            {
                IsStable = false;
            }
        }
    }

    private void FindCriticalSection(bool fromStart, ref double bestMatched, ref double bestOther, ref double bestRatio,
        List<List<ValueTuple<double, ValueTuple<LoadPatternRef, string>, Annotation2, string>>> groups,
        double position, double offset)
    {
        // Each group is scored on its own; only the results for the best group are written back
        // through the ref parameters.
        foreach (List<ValueTuple<double, ValueTuple<LoadPatternRef, string>, Annotation2, string>> group in groups)
        {
            double matchedSum = 0.0;
            double otherSum = 0.0;
            using (List<ValueTuple<double, double, ValueTuple<LoadCaseElement, string>, double, double, double, double,
                ValueTuple<double, double>>>.Enumerator enumerator = Sections.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // A new Probe per section gives the Where predicate that section's keys.
                    Probe probe = new Probe();
                    probe.keyTuple = enumerator.Current;
                    ValueTuple<double, double, ValueTuple<LoadCaseElement, string>, double, double, double, double,
                        ValueTuple<double, double>> section = probe.keyTuple;
                    ValueTuple<double, ValueTuple<LoadPatternRef, string>, Annotation2, string> match =
                        group.Where(probe.KeysMatch).FirstOrDefault();
                    if (!(match.Item1 == 0.0))
                    {
                        // Entries with this particular name add to matchedSum and all others to
                        // otherSum; the formula is the same for both.
                        if (match.Item2.Item2 == StringDecoder.GetString(994820992))
                        {
                            if (fromStart)
                            {
                                // From the start: factor times (Rest.Item1 + Item6 × (position −
                                // Item1) + Item4 × offset); e.g. factor 2, 10, 3 × 4 and 1 × 5
                                // give 2 × 27 = 54.
                                matchedSum += match.Item1 * section.Rest.Item1 + match.Item1 * section.Item6 *
                                    (position - section.Item1) + match.Item1 * section.Item4 * offset;
                            }
                            else
                            {
                                // From the end, Item7 is the base and the slope and offset terms
                                // are subtracted, with the distance measured from Item2 and Item5
                                // used for the offset.
                                matchedSum += match.Item1 * section.Item7 - match.Item1 * section.Item6 *
                                    (position - section.Item2) - match.Item1 * section.Item5 * offset;
                            }
                        }
                        else if (fromStart)
                        {
                            otherSum += match.Item1 * section.Rest.Item1 + match.Item1 * section.Item6 *
                                (position - section.Item1) + match.Item1 * section.Item4 * offset;
                        }
                        else
                        {
                            otherSum += match.Item1 * section.Item7 - match.Item1 * section.Item6 *
                                (position - section.Item2) - match.Item1 * section.Item5 * offset;
                        }
                    }
                }
            }

            // Only sums of opposite sign count; a zero sum fails the test, so the ratio never
            // divides by zero.
            if (matchedSum * otherSum < 0.0)
            {
                // The ratio is positive here, e.g. matched 30 and other −60 give 0.5.
                double ratio = -matchedSum / otherSum;
                // A group wins only below the bestRatio passed in, so the caller's starting value
                // caps what can be accepted.
                if (ratio < bestRatio)
                {
                    bestMatched = matchedSum;
                    bestOther = otherSum;
                    bestRatio = ratio;
                }
            }
        }
    }

    private sealed partial class DelegateCache
    {
        // The extents above walk each element's weighted points (its corners with their nodes).
        internal IEnumerable<(devDept.Geometry.Point3D, PointTag)> GetTaggedPoints(StructuralMember member)
        {
            return member.WeightedPoints;
        }

        internal IEnumerable<(devDept.Geometry.Point3D, PointTag)> GetTaggedPointsCopy(StructuralMember member)
        {
            return member.WeightedPoints;
        }

        internal bool HasItems(FrameAnalysis layer)
        {
            // True when the layer has at least one element.
            return layer.GetElements().Any();
        }

        // The plan extent checked against the first limit (_points[12]) is that of the frame
        // members; the second extent (_points[2]) takes every element.
        internal bool HasSpecialType(StructuralMember member)
        {
            return member is FramePlanItem;
        }

        // The objects a lower licence level may not hold (unless _points[3] is 1 or 2): the
        // foundation objects (the foundation module of the model).
        internal bool IsHn8Item(SceneObject item)
        {
            return item is FoundationElement || item is FoundMat || item is PileElement;
        }

        // A storey counts towards the storey limit (_points[0]) when its element holds objects.
        internal bool HasAnyChild(FrameAnalysis layer)
        {
            return layer.Spec.GetOwnerNode().GetObjects().Any();
        }
    }

    /// <summary>
    /// The capture of one section of FindCriticalSection: a group entry matches the section when
    /// it names the same load case and table name.
    /// </summary>
    private sealed class Probe
    {
        /// <summary>
        /// Holds the section currently being matched; Item3 carries its load case and name.
        /// </summary>
        public ValueTuple<double, double, ValueTuple<LoadCaseElement, string>, double, double, double, double, ValueTuple<double, double>> keyTuple;

        internal bool KeysMatch(ValueTuple<double, ValueTuple<LoadPatternRef, string>, Annotation2, string> b)
        {
            // The load case must be the very same object, not just an equal one, while names are
            // compared as strings.
            return ReferenceEquals(b.Item2.Item1, this.keyTuple.Item3.Item1) && b.Item2.Item2 == this.keyTuple.Item3.Item2;
        }
    }
}
