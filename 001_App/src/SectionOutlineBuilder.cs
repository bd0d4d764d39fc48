/*
 * Builds the centerline outline of a steel section as three dimensioned segments. The constructor
 * keeps a LineLoadCommand. TryEvaluate reads the style, depth and section state from the host,
 * looks the section's dimensions up in SteelSectionTables by depth, and returns the segments as an
 * array.
 */
using Dialogs;
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class SectionOutlineBuilder : SectionCalcerBase
{
    protected readonly LineLoadCommand Parameters;

    internal SectionOutlineBuilder(CalcerOwner d, ValueDescriptor h, LineLoadCommand i) : base(d, h, false, StringDecoder.GetString(994725065))
    {
        Parameters = i;
    }

    /// <summary>
    /// Returns true only when all three host values were found; D receives the segment array.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost A, out object D)
    {
        bool found = true;
        List<SegmentDimension> list = new List<SegmentDimension>();

        object styleValue;
        if (!A.TryGetValue2(NamedItem3.CalcValueKey, out styleValue))
        {
            found = false;
        }
        OperatorKind j = (dynamic)styleValue;

        object depthValue;
        if (!A.TryGetValue2(LineLoadCommand.sizeDescriptor, out depthValue))
        {
            found = false;
        }
        double num2 = (dynamic)depthValue;

        object stateValue;
        if (!A.TryGetValue2(LineLoadCommand.pointDescriptor, out stateValue))
        {
            found = false;
        }
        SectionState state = (dynamic)stateValue;

        if (state.Kind == SectionKind.I)
        {
            // Table values are keyed by the depth num2. num3 is the negated DIM15 value, so the
            // reference x lies that far left of the origin.
            double num3 = 0.0 - SteelSectionTables.GetValue(SectionKind.I, Axis.DIM15, num2);
            double num4 = SteelSectionTables.GetValue(SectionKind.I, Axis.DIM1, num2);
            double num5 = SteelSectionTables.GetValue(SectionKind.I, Axis.DIM2, num2);
            double num7 = SteelSectionTables.GetValue(SectionKind.I, Axis.DIM3, num2);
            // The vertical segment sits at x = num3 + num5/2 and has thickness num5. It stops half
            // of num7 short of each end, so depth 200 and num7 10 give y from -95 to 95.
            list.Add(new SegmentDimension(new devDept.Geometry.Point3D(num3 + num5 / 2.0, 0.0 - num2 / 2.0 + num7 / 2.0), new devDept.Geometry.Point3D(num3 + num5 / 2.0, num2 / 2.0 - num7 / 2.0), num5, j, null, false));
            // The top segment runs horizontally from the vertical segment's upper end to x = num3
            // + num4, with thickness num7.
            list.Add(new SegmentDimension(new devDept.Geometry.Point3D(num3 + num5 / 2.0, num2 / 2.0 - num7 / 2.0), new devDept.Geometry.Point3D(num3 + num4, num2 / 2.0 - num7 / 2.0), num7, j, null, false));
            // The bottom segment mirrors the top one at the lower end.
            list.Add(new SegmentDimension(new devDept.Geometry.Point3D(num3 + num5 / 2.0, 0.0 - num2 / 2.0 + num7 / 2.0), new devDept.Geometry.Point3D(num3 + num4, 0.0 - num2 / 2.0 + num7 / 2.0), num7, j, null, false));
        }
        else
        {
            double num3 = 0.0 - SteelSectionTables.GetValue(SectionKind.CHANNEL, Axis.DIM15, num2);
            double num4 = SteelSectionTables.GetValue(SectionKind.CHANNEL, Axis.DIM1, num2);
            double num5 = SteelSectionTables.GetValue(SectionKind.CHANNEL, Axis.DIM2, num2);
            double num7 = SteelSectionTables.GetValue(SectionKind.CHANNEL, Axis.DIM3, num2);
            list.Add(new SegmentDimension(new devDept.Geometry.Point3D(num3 + num5 / 2.0, 0.0 - num2 / 2.0 + num7 / 2.0), new devDept.Geometry.Point3D(num3 + num5 / 2.0, num2 / 2.0 - num7 / 2.0), num5, j, null, false));
            list.Add(new SegmentDimension(new devDept.Geometry.Point3D(num3 + num5 / 2.0, num2 / 2.0 - num7 / 2.0), new devDept.Geometry.Point3D(num3 + num4, num2 / 2.0 - num7 / 2.0), num7, j, null, false));
            list.Add(new SegmentDimension(new devDept.Geometry.Point3D(num3 + num5 / 2.0, 0.0 - num2 / 2.0 + num7 / 2.0), new devDept.Geometry.Point3D(num3 + num4, 0.0 - num2 / 2.0 + num7 / 2.0), num7, j, null, false));
        }
        // Segments come out in the order vertical, top, bottom.
        D = list.ToArray();
        return found;
    }
}
