/*
 * Reads the kind, length, height, depth and count from the host and turns them into three or five
 * SegmentDimension segments, each with the height as its width. A value that cannot be read clears
 * the success flag, but evaluation still goes on with whatever the lookup returned.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// Builds the outline segments of a parametric symbol from its length, height, depth and count.
/// </summary>
[Serializable]
internal sealed class ParametricSymbolElement : SegmentSourceBase
{
    protected readonly SlabCommand Parameter;

    internal ParametricSymbolElement(ModelNode owner, ParameterKey key, SlabCommand parameter)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Parameter = parameter;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            pair.First();
            pair.Second();
        }
        List<IBeamSpec> segments = new List<IBeamSpec>();

        dynamic group;
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out group))
        {
            success = false;
        }
        OperatorKind kind = group;

        dynamic lengthValue;
        if (!host.TryGetValue2(SlabCommand.Length, out lengthValue))
        {
            success = false;
        }
        double length = lengthValue;

        dynamic heightValue;
        if (!host.TryGetValue2(SlabCommand.Height, out heightValue))
        {
            success = false;
        }
        double height = heightValue;

        dynamic depthValue;
        if (!host.TryGetValue2(SlabCommand.Depth, out depthValue))
        {
            success = false;
        }
        double depth = depthValue;

        dynamic count;
        if (!host.TryGetValue2(SlabCommand.Count2, out count))
        {
            success = false;
        }
        double countValue = count;

        // Example: length 10, height 1, depth 4 and count 2 give depthSpan 4-1-0.5 = 2.5, halfSpan
        // 5-1 = 4 and countOffset 5-2 = 3.
        double depthSpan = depth - height;
        if (count > 0)
        {
            depthSpan -= height / 2d;
        }
        double halfSpan = length / 2d - height;
        double countOffset = length / 2d - count;

        // The first three segments are a vertical spine from (0,halfSpan) to (0,-halfSpan) and two
        // horizontal arms at its ends, pointing in opposite directions.
        segments.Add(new SegmentDimension(new Point3D(0d, halfSpan), new Point3D(0d, -halfSpan), height, kind, null, false));
        segments.Add(new SegmentDimension(new Point3D(0d, -halfSpan), new Point3D(depthSpan, -halfSpan), height, kind, null, false));
        segments.Add(new SegmentDimension(new Point3D(0d, halfSpan), new Point3D(-depthSpan, halfSpan), height, kind, null, false));
        // A positive count adds two short legs at the arm tips, running from ±countOffset back to
        // ±halfSpan. With count 0 only three segments are built and depthSpan is depth-height.
        if (count > 0)
        {
            segments.Add(new SegmentDimension(new Point3D(-depthSpan, countOffset), new Point3D(-depthSpan, halfSpan), height, kind, null, false));
            segments.Add(new SegmentDimension(new Point3D(depthSpan, -countOffset), new Point3D(depthSpan, -halfSpan), height, kind, null, false));
        }

        result = segments.ToArray();
        return success;
    }
}
