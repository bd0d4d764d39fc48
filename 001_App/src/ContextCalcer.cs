using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// LineLoadCommand's shape under NamedItem3.Inherited: the single channel that ProfileCurveBuilder draws
/// as a region for the same command, given as beam specs (web and two flanges) in the form ProfileFeature
/// gives its two channels: the web back at minus the tabulated centroid offset, the flange centrelines half
/// a flange thickness inside the depth.
/// </summary>
[Serializable]
internal sealed class ContextCalcer : ValueSourceBase
{
    private readonly LineLoadCommand command;

    internal ContextCalcer(CalcerNode owner, CalcerKey key, LineLoadCommand command)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        this.command = command;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        List<IBeamSpec> segments = new List<IBeamSpec>();
        if (!host.TryGetValue2(NamedItem3.Operator, out dynamic kindValue))
        {
            success = false;
        }
        OperatorKind kind = kindValue;
        if (!host.TryGetValue2(LineLoadCommand.pointDescriptor, out dynamic stateValue))
        {
            success = false;
        }
        SectionState state = stateValue;
        if (!host.TryGetValue2(LineLoadCommand.sizeDescriptor, out dynamic depthValue))
        {
            success = false;
        }
        double depth = depthValue;

        // The same two tables as ProfileCurveBuilder; any other kind gives no pieces.
        if (state != null && (state.Kind == SectionKind.TaperedChannel || state.Kind == SectionKind.SlopedChannel))
        {
            double left = -SteelSectionTables.GetValue(state.Kind, Axis.CentroidOffset, depth);
            double flangeWidth = SteelSectionTables.GetValue(state.Kind, Axis.FlangeWidth, depth);
            double webThickness = SteelSectionTables.GetValue(state.Kind, Axis.WebThickness, depth);
            double flangeThickness = SteelSectionTables.GetValue(state.Kind, Axis.FlangeThickness, depth);
            segments.Add(new SegmentDimension(new Point3D(left + webThickness / 2d, -depth / 2d), new Point3D(left + webThickness / 2d, depth / 2d), webThickness, kind, null, false));
            segments.Add(new SegmentDimension(new Point3D(left, depth / 2d - flangeThickness / 2d), new Point3D(left + flangeWidth, depth / 2d - flangeThickness / 2d), flangeThickness, kind, null, false));
            segments.Add(new SegmentDimension(new Point3D(left, -depth / 2d + flangeThickness / 2d), new Point3D(left + flangeWidth, -depth / 2d + flangeThickness / 2d), flangeThickness, kind, null, false));
        }
        result = segments.ToArray();
        return success;
    }
}
