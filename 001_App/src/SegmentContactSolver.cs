/*
 * Computes a height for a plan point from a frame line's alignment. It reads the frame, X/Y,
 * offset, length and azimuth from the host. It then measures how far the point lies from a line
 * leaving the alignment start along the azimuth, and returns (x, y, z in feet), where z follows a
 * circular profile whose radius is the length.
 */
using Dialogs;
using devDept.Geometry;
using System;

[Serializable]
internal sealed class SegmentContactSolver : ExpressionProcessor
{
    private LevelDefinition _symbols;

    internal SegmentContactSolver(CodeContainer c, CodeEvaluator e, LevelDefinition s) : base(c, e, false, StringDecoder.GetString(994725065))
    {
        _symbols = s;
    }

    /// <summary>
    /// Output is null and the result false when any host lookup fails, though the values are still
    /// read and converted first.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost p, out object o)
    {
        bool flag = true;

        if (!p.TryGetValue2(AnnotationToolCommand.PointKey, out object point1)) flag = false;
        FrameAnalysis aLine = null;
        if (!p.TryGetValue2(BuildingLevel.FrameKey, out object line1)) flag = false;
        else aLine = (dynamic)line1;
        if (!p.TryGetValue2(BuildingLevel.XKey, out object value1)) flag = false;
        double x = value1 == null ? 0 : (double)(dynamic)value1;
        if (!p.TryGetValue2(BuildingLevel.YKey, out object value2)) flag = false;
        double y = value2 == null ? 0 : (double)(dynamic)value2;
        if (!p.TryGetValue2(BuildingLevel.ZKey, out object value3)) flag = false;

        // A missing or null frame stops here, before the alignment calls that need it.
        if (aLine == null)
        {
            o = null;
            return false;
        }

        bool absolute = true;
        double startX = _symbols.GetAlignment().GetStartX(aLine, absolute);
        double startY = _symbols.GetAlignment().GetStartY(aLine, absolute);
        double avgHeight = _symbols.GetAlignment().GetElevation(aLine, absolute);

        if (!p.TryGetValue2(LevelDefinition.OffsetKey, out object offsetValue)) flag = false;
        double rightProfile = offsetValue == null ? 0 : (double)(dynamic)offsetValue;
        if (!p.TryGetValue2(LevelDefinition.LengthKey, out object lengthValue)) flag = false;
        double length = lengthValue == null ? 0 : (double)(dynamic)lengthValue;
        if (!p.TryGetValue2(LevelDefinition.AzimuthKey, out object azimuthValue)) flag = false;
        double azimuth = azimuthValue == null ? 0 : (double)(dynamic)azimuthValue;
        // Azimuth arrives in degrees, while cosine and sine below need radians.
        double rad = azimuth * (Math.PI / 180);

        if (flag)
        {
            // Direction segment of 100 units from the alignment start along the azimuth.
            Segment2D aRadialLine = new Segment2D(startX, startY, startX + 100 * Math.Cos(rad), startY + 100 * Math.Sin(rad));
            double distance = new Point2D(x, y).DistanceTo(aRadialLine);
            if (distance < length)
            {
                // length·sin(acos(d/length)) equals √(length²−d²), so z peaks at elevation plus
                // offset when d is 0. For example, length 10 and d 6 give 8, so z = elevation − 2
                // + offset.
                double angleRad = Math.Acos(distance / length);
                double sinAngle = length * Math.Sin(angleRad);
                double zx = avgHeight - length + sinAngle + rightProfile;
                o = new ValueTuple<double, double, double>(x, y, AnnotationToolCommand.ConvertToFeet(zx));
            }
            else
            {
                // At or beyond the radius the profile stays flat at elevation − length + offset.
                double zx = avgHeight - length + rightProfile;
                o = new ValueTuple<double, double, double>(x, y, AnnotationToolCommand.ConvertToFeet(zx));

            }
        }
        else o = null;
        return flag;

    }
}
