/*
 * Lays rectangular cells inside a region and turns the source's material and column rules into
 * ETABS materials. TryAddBoundedCell checks a margin-inset rectangle against the region and
 * against lines already laid, and on success appends the edges of a rectangle inset by half the
 * spacing. The overlap test runs through ContainsLine and the two capture classes at the bottom.
 * AssignMaterials fills PointIndexByNode with one material per rule, then reads that map to pair
 * each column rule's diameter with a material in PointCoordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSiAPIv1;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    private bool TryAddBoundedCell(double originX, double originY, double width, double height, Region region, double spacing, double margin, List<Line> existingLines, List<Line> addedLines)
    {
        LineFilterContext context = new LineFilterContext();
        context.Owner2 = this;
        context.ExistingLines = existingLines;

        // Corners are tested bottom-left, bottom-right, top-right, top-left, and the method
        // returns at the first one outside the region, so nothing is appended on failure. Example:
        // origin (0,0), width 10, height 6, margin 0.5 and spacing 2 test the rectangle
        // (0.5,0.5)–(9.5,5.5), and on success add the rectangle (1,1)–(9,5).
        Point3D outerBottomLeft = new Point3D(originX + margin, originY + margin, 0d);
        Point3D innerBottomLeft = new Point3D(originX + spacing / 2d, originY + spacing / 2d, 0d);
        if (!region.IsPointInside(outerBottomLeft))
        {
            return false;
        }

        Point3D outerBottomRight = new Point3D(originX + width - margin, originY + margin, 0d);
        Point3D innerBottomRight = new Point3D(originX + width - spacing / 2d, originY + spacing / 2d, 0d);
        if (!region.IsPointInside(outerBottomRight))
        {
            return false;
        }

        Point3D outerTopRight = new Point3D(originX + width - margin, originY + height - margin, 0d);
        Point3D innerTopRight = new Point3D(originX + width - spacing / 2d, originY + height - spacing / 2d, 0d);
        if (!region.IsPointInside(outerTopRight))
        {
            return false;
        }

        Point3D outerTopLeft = new Point3D(originX + margin, originY + height - margin, 0d);
        Point3D innerTopLeft = new Point3D(originX + spacing / 2d, originY + height - spacing / 2d, 0d);
        if (!region.IsPointInside(outerTopLeft))
        {
            return false;
        }

        Line[] outerLines = new Line[]
        {
            new Line(outerBottomLeft, outerBottomRight),
            new Line(outerBottomRight, outerTopRight),
            new Line(outerTopRight, outerTopLeft),
            new Line(outerTopLeft, outerBottomLeft)
        };
        Line[] innerLines = new Line[]
        {
            new Line(innerBottomLeft, innerBottomRight),
            new Line(innerBottomRight, innerTopRight),
            new Line(innerTopRight, innerTopLeft),
            new Line(innerTopLeft, innerBottomLeft)
        };

        // With a null existing list the overlap test is skipped. The test uses the margin
        // rectangle, while the edges appended are those of the spacing rectangle.
        if (context.ExistingLines != null && outerLines.Any(context.IsOverlapping))
        {
            return false;
        }

        addedLines.AddRange(innerLines);
        return true;
    }

    private bool ContainsLine(List<Line> lines, Line line)
    {
        LineMatchContext context = new LineMatchContext();
        context.TargetLine = line;
        // True when any listed line lies along the given one and shares more than the tolerance of
        // length with it; an empty list gives false.
        return lines.Any(context.MatchesTargetLine);
    }

    private bool IsLineInsideOutline(PlanarRegion outline, Line line)
    {
        return outline.OverlapsWith(line);
    }

    private void AssignMaterials()
    {
        foreach (ConvertedValue rule in GetSource().Materials)
        {
            // Every material starts as aluminum and is retyped below only for a ConcreteMaterial
            // or a Dimension rule; any other rule keeps that type, with only density and yield
            // strength set.
            EtabsMaterial material = new EtabsMaterial(PrilaFens.WinMain.winMainThis.EtabsData, rule.GetName(), eMatType.Aluminum);
            // The rebar loop below looks materials up in this map, so this loop must run first; a
            // later rule with the same key replaces the earlier entry.
            PointIndexByNode[(OperatorKind)rule] = material;
            material.Density = (double)ApplyConversions(rule, new ConversionKey[] { Dimension.Density });
            material.YieldStrength = (double)ApplyConversions(rule, new ConversionKey[] { OperatorKind.PrimaryProperty });

            if (rule is ConcreteMaterial)
            {
                material.SetMaterialType(eMatType.Concrete);
                material.Toughness = (double)ApplyConversions(rule, new ConversionKey[] { ConcreteMaterial.CalculatedColumnInfo });
            }

            if (rule is Dimension)
            {
                material.SetMaterialType(eMatType.Steel);
                material.DampingRatio = (double)ApplyConversions(rule, new ConversionKey[] { Dimension.YieldStress });
                material.WeightPerVolume = (double)ApplyConversions(rule, new ConversionKey[] { Dimension.UltimateStress });
            }
        }

        foreach (Rebar rebar in GetSource().ColumnRules)
        {
            // The lookup on the next line relies on the first loop having stored a material under
            // this converted dimension.
            Dimension dimension = (Dimension)ApplyConversions(rebar, new ConversionKey[] { Rebar.DimensionKey });
            PointCoordinates[rebar] = (rebar.GetDiameter(), PointIndexByNode[dimension]);
        }
    }

    // The captures of TryAddBoundedCell's overlap test: the builder (its ContainsLine, the only
    // line test of the builder it can call) and the lines already laid.
    private sealed class LineFilterContext
    {
        public RegionBuilder2 Owner2;

        public List<Line> ExistingLines;

        internal bool IsOverlapping(Line b)
        {
            return this.Owner2.ContainsLine(this.ExistingLines, b);
        }
    }

    // The capture of ContainsLine: the line looked for. A line matches when it lies on the same
    // straight line and shares a stretch of positive length with it (so a cell edge laid over an
    // existing one, in either direction, counts).
    private sealed class LineMatchContext
    {
        public Line TargetLine;

        internal bool MatchesTargetLine(Line b)
        {
            const double tolerance = 1E-06;
            Segment3D target = new Segment3D(this.TargetLine.StartPoint, this.TargetLine.EndPoint);
            double length = target.Length;
            // A line no longer than the tolerance never matches, which also keeps the axis below
            // from being normalized from a zero-length vector.
            if (length <= tolerance || b.StartPoint.DistanceTo(b.EndPoint) <= tolerance)
            {
                return false;
            }
            Vector3D axis = new Vector3D(this.TargetLine.StartPoint, this.TargetLine.EndPoint);
            axis.Normalize();
            // StartOf gives a point's distance along the target from its start point, and OffAxis
            // gives the point's distance from the target's infinite line.
            double StartOf(Point3D point) => Vector3D.Dot(new Vector3D(this.TargetLine.StartPoint, point), axis);
            double OffAxis(Point3D point) => point.DistanceTo(this.TargetLine.StartPoint + axis * StartOf(point));
            if (OffAxis(b.StartPoint) > tolerance || OffAxis(b.EndPoint) > tolerance)
            {
                return false;
            }
            double low = Math.Min(StartOf(b.StartPoint), StartOf(b.EndPoint));
            double high = Math.Max(StartOf(b.StartPoint), StartOf(b.EndPoint));
            // Both ends of b lie on the target's line, so the lines match when [low, high]
            // overlaps [0, length] by more than the tolerance. Target (0,0)–(10,0) and b
            // (12,0)–(8,0) give 10 − 8 = 2, a match; b (10,0)–(15,0) only touches the end, giving
            // 10 − 10 = 0, no match.
            return Math.Min(high, length) - Math.Max(low, 0d) > tolerance;
        }
    }
}
