using System;
using System.Collections.Generic;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// The outline (NamedItem3.OutlineKey) of a built-up section: the segments of its two channels
/// facing each other, without the added plates. Written as the outline rule of the single steel
/// section (SectionOutlineBuilder on LineLoadCommand's OutlineKey gives the bare profile's web and
/// flange segments); the channel geometry is the one ProfileFeature draws for this section before
/// it stacks the plates.
/// </summary>
[Serializable]
internal sealed class OutlineBuilder : ValueSourceBase
{
    protected readonly BuiltUpSection Parameters;

    internal OutlineBuilder(CalcerNode owner, CalcerKey key, BuiltUpSection parameters)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Parameters = parameters;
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

        dynamic kindValue;
        if (!host.TryGetValue2(NamedItem3.Operator, out kindValue))
        {
            success = false;
        }
        OperatorKind kind = kindValue;

        dynamic heightValue;
        if (!host.TryGetValue2(BuiltUpSection.InputLiteral, out heightValue))
        {
            success = false;
        }
        double height = heightValue;

        dynamic gapValue;
        if (!host.TryGetValue2(BuiltUpSection.BaseLiteral, out gapValue))
        {
            success = false;
        }
        double gap = gapValue;

        double flangeWidth = SteelSectionTables.GetValue(SectionKind.Channel, Axis.FlangeWidth, height);
        double webThickness = SteelSectionTables.GetValue(SectionKind.Channel, Axis.WebThickness, height);
        double flangeThickness = SteelSectionTables.GetValue(SectionKind.Channel, Axis.FlangeThickness, height);

        // Each channel: its web, then its top and bottom flanges on their centrelines; the right
        // channel mirrors the left one about x = 0.
        foreach (double side in new[] { -1d, 1d })
        {
            double webX = side * (gap / 2d + flangeWidth - webThickness / 2d);
            double outerX = side * (gap / 2d + flangeWidth);
            double innerX = side * (gap / 2d);
            segments.Add(new SegmentDimension(new Point3D(webX, -height / 2d), new Point3D(webX, height / 2d), webThickness, kind, null, false));
            segments.Add(new SegmentDimension(new Point3D(outerX, height / 2d - flangeThickness / 2d), new Point3D(innerX, height / 2d - flangeThickness / 2d), flangeThickness, kind, null, false));
            segments.Add(new SegmentDimension(new Point3D(outerX, -height / 2d + flangeThickness / 2d), new Point3D(innerX, -height / 2d + flangeThickness / 2d), flangeThickness, kind, null, false));
        }

        result = segments.ToArray();
        return success;
    }
}
