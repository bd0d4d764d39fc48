/*
 * Builds a slab outline as an array of segment dimensions from the host's kind, length, height,
 * depth and count values. Each value that cannot be read becomes zero and marks the evaluation
 * unsuccessful, but the segments are still built and returned.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed class SlabSegmentsCalcer : EvaluatorNode
{
    protected readonly SlabCommand Variant;

    internal SlabSegmentsCalcer(
        CalcerOwner owner,
        ValueKey key,
        SlabCommand variant) : base(owner, key, false, StringDecoder.GetString(994725065))
    { Variant = variant; }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        double height, run, offset;
        var succeeded = true;
        var segments = new List<IBeamSpec>();
        if (host is ValuePair pair)
        {
            pair.First();
            pair.Second();
        }
        dynamic kindValue, lengthValue, heightValue, depthValue, countValue;
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out kindValue))
            succeeded = false;
        OperatorKind kind = kindValue;
        if (!host.TryGetValue2(SlabCommand.Length, out lengthValue))
            succeeded = false;
        // A null value falls back to zero through the null-coalescing default.
        double length = lengthValue ?? default(double);
        if (!host.TryGetValue2(SlabCommand.Height, out heightValue))
            succeeded = false;
        height = heightValue ?? default(double);
        if (!host.TryGetValue2(SlabCommand.Depth, out depthValue))
            succeeded = false;
        double depth = depthValue ?? default(double);
        if (!host.TryGetValue2(SlabCommand.Count2, out countValue))
            succeeded = false;
        double count = countValue ?? default(double);
        // Each arm runs from the centre line, so the arm length is the depth less the height, and
        // less another half height when count is positive. For example, length 10, height 1, depth
        // 5 and count 2 give run 3.5, offset 4 and innerOffset 3.
        run = depth - height;
        if (count > 0)
            run -= height / 2;
        offset = length / 2 - height;
        double innerOffset = length / 2 - count;
        // A vertical spine runs from +offset to -offset, and two horizontal arms leave its ends in
        // opposite directions.
        segments.Add(new SegmentDimension(new Point3D(0, offset),
            new Point3D(0, -offset), height, kind, null, false));
        segments.Add(new SegmentDimension(new Point3D(0, -offset),
            new Point3D(run, -offset), height, kind, null, false));
        segments.Add(new SegmentDimension(new Point3D(0, offset),
            new Point3D(-run, offset), height, kind, null, false));
        // With a positive count, a short return segment is added at each arm's far end, reaching
        // inward to innerOffset.
        if (count > 0)
        {
            segments.Add(new SegmentDimension(new Point3D(-run, innerOffset),
                new Point3D(-run, offset), height, kind, null, false));
            segments.Add(new SegmentDimension(new Point3D(run, -innerOffset),
                new Point3D(run, -offset), height, kind, null, false));
        }
        result = segments.ToArray();
        return succeeded;
    }
}
