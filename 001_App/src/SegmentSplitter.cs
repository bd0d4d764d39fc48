/*
 * Builds a running sum of piecewise-linear values over x and turns cross-section dimensions into
 * repeated triangular meshes. SegmentSplitter keeps a list of (x1, v1, x2, v2) pieces. Each
 * AddSegment call splits the new piece where its value crosses zero, adds it onto any pieces it
 * overlaps, and records the owner it came from. KeepPositiveParts then clips the sum to its
 * positive portions. CornerSection draws four copies of a right-triangle fill with a plate along
 * each leg, colours and places each mesh, and moves the shared elevation up for the next item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Region = devDept.Eyeshot.Entities.Region;

/// <summary>
/// Holds four related references together; the getters and setters read and replace them without
/// checks.
/// </summary>
internal class ProfileBinding
{
    private RankedItemSource profile;
    private NamedItem4 source;
    private FinalState target;
    private StructuralMember style;

    internal ProfileBinding(RankedItemSource profile, NamedItem4 source, FinalState target, StructuralMember style)
    {
        this.profile = profile;
        this.source = source;
        this.target = target;
        this.style = style;
    }

    internal NamedItem4 GetSource()
    {
        return source;
    }

    internal void SetSource(NamedItem4 value)
    {
        source = value;
    }

    internal FinalState GetTarget()
    {
        return target;
    }

    internal void SetTarget(FinalState value)
    {
        target = value;
    }

    internal RankedItemSource GetProfile()
    {
        return profile;
    }

    internal void SetProfile(RankedItemSource value)
    {
        profile = value;
    }

    internal StructuralMember GetStyle()
    {
        return style;
    }

    internal void SetStyle(StructuralMember value)
    {
        style = value;
    }
}

internal sealed class SegmentSplitter
{
    /// <summary>
    /// Absolute tolerance shared by IsClose and the overlap test, so x values closer than 1e-6
    /// count as the same point.
    /// </summary>
    private double tolerance = 1e-06;

    /// <summary>
    /// Pieces of the summed function, each linear from (X1, V1) to (X2, V2) with X1 &lt; X2; list
    /// order follows merge order and is not sorted by x.
    /// </summary>
    internal List<(double X1, double V1, double X2, double V2)> Segments = new List<(double X1, double V1, double X2, double V2)>();

    /// <summary>
    /// Collects every owner whose segment was kept; the set ignores duplicates.
    /// </summary>
    internal HashSet<NamedItem> Entities = new HashSet<NamedItem>();

    public SegmentSplitter()
    {
    }

    internal void AddSegment(double x1, double v1, double x2, double v2, NamedItem owner)
    {
        // Zero-width input adds nothing and keeps Interpolate from dividing by zero on this piece.
        if (IsClose(x1, x2))
        {
            return;
        }

        if (IsClose(v1, 0d) && IsClose(v2, 0d))
        {
            return;
        }

        // The owner is recorded before any splitting, so one call adds it at most once, even when
        // the recursion below adds it again.
        Entities.Add(owner);

        if (x1 > x2)
        {
            double swap = x1;
            x1 = x2;
            x2 = swap;
            swap = v1;
            v1 = v2;
            v2 = swap;
        }

        // When the end values have opposite signs, the zero crossing is x1 + v1·(x2−x1)/(v1−v2);
        // for (0, 2, 4, −2) this gives 2, and the halves (0,2,2,0) and (2,0,4,−2) are added
        // separately.
        if (v1 * v2 < 0d)
        {
            double zero = x1 + v1 * (x2 - x1) / (v1 - v2);
            AddSegment(x1, v1, zero, 0d, owner);
            AddSegment(zero, 0d, x2, v2, owner);
            return;
        }

        var merged = new List<(double X1, double V1, double X2, double V2)>();
        // Pending holds the parts of the new segment not yet summed with an existing piece; these
        // are narrowed as each existing piece takes its overlap.
        var pending = new List<(double X1, double V1, double X2, double V2)> { (x1, v1, x2, v2) };

        foreach (var seg in Segments)
        {
            var rest = new List<(double X1, double V1, double X2, double V2)>();
            bool overlapped = false;

            foreach (var part in pending)
            {
                // Pieces that only touch at an endpoint, within tolerance, are treated as
                // disjoint, so the part passes on unchanged.
                if (seg.X2 < part.X1 + tolerance || seg.X1 > part.X2 - tolerance)
                {
                    rest.Add(part);
                    continue;
                }

                overlapped = true;
                bool sameStart = IsClose(seg.X1, part.X1);
                bool sameEnd = IsClose(seg.X2, part.X2);

                // Each branch below sums values on the shared range, using Interpolate for values
                // at interior cut points. Ranges only the existing piece covers go straight to
                // merged. Ranges only the new part covers go to rest, to be checked against later
                // pieces.
                if (sameStart && sameEnd)
                {
                    merged.Add((seg.X1, seg.V1 + part.V1, seg.X2, seg.V2 + part.V2));
                }
                else if (sameStart && seg.X2 < part.X2)
                {
                    double mid = Interpolate(part, seg.X2);
                    merged.Add((seg.X1, seg.V1 + part.V1, seg.X2, seg.V2 + mid));
                    rest.Add((seg.X2, mid, part.X2, part.V2));
                }
                else if (sameStart)
                {
                    double mid = Interpolate(seg, part.X2);
                    merged.Add((seg.X1, seg.V1 + part.V1, part.X2, part.V2 + mid));
                    merged.Add((part.X2, mid, seg.X2, seg.V2));
                }
                else if (sameEnd && seg.X1 < part.X1)
                {
                    double mid = Interpolate(seg, part.X1);
                    merged.Add((seg.X1, seg.V1, part.X1, mid));
                    merged.Add((part.X1, mid + part.V1, part.X2, seg.V2 + part.V2));
                }
                else if (sameEnd)
                {
                    double mid = Interpolate(part, seg.X1);
                    rest.Add((part.X1, part.V1, seg.X1, mid));
                    merged.Add((seg.X1, mid + seg.V1, seg.X2, part.V2 + seg.V2));
                }
                else if (seg.X1 < part.X1 && seg.X2 > part.X2)
                {
                    double atStart = Interpolate(seg, part.X1);
                    double atEnd = Interpolate(seg, part.X2);
                    merged.Add((seg.X1, seg.V1, part.X1, atStart));
                    merged.Add((part.X1, atStart + part.V1, part.X2, atEnd + part.V2));
                    merged.Add((part.X2, atEnd, seg.X2, seg.V2));
                }
                else if (seg.X1 > part.X1 && seg.X2 < part.X2)
                {
                    double atStart = Interpolate(part, seg.X1);
                    double atEnd = Interpolate(part, seg.X2);
                    rest.Add((part.X1, part.V1, seg.X1, atStart));
                    merged.Add((seg.X1, atStart + seg.V1, seg.X2, atEnd + seg.V2));
                    rest.Add((seg.X2, atEnd, part.X2, part.V2));
                }
                else if (seg.X1 < part.X1)
                {
                    double segAt = Interpolate(seg, part.X1);
                    double partAt = Interpolate(part, seg.X2);
                    merged.Add((seg.X1, seg.V1, part.X1, segAt));
                    merged.Add((part.X1, segAt + part.V1, seg.X2, seg.V2 + partAt));
                    rest.Add((seg.X2, partAt, part.X2, part.V2));
                }
                else
                {
                    double partAt = Interpolate(part, seg.X1);
                    double segAt = Interpolate(seg, part.X2);
                    rest.Add((part.X1, part.V1, seg.X1, partAt));
                    merged.Add((seg.X1, partAt + seg.V1, part.X2, part.V2 + segAt));
                    merged.Add((part.X2, segAt, seg.X2, seg.V2));
                }
            }

            // An existing piece untouched by every pending part is carried over as is.
            if (!overlapped)
            {
                merged.Add(seg);
            }

            // Only the uncovered remainders move on to the next existing piece.
            pending = rest;
        }

        Segments = merged;
        // Whatever of the new segment overlapped nothing is appended after all merged pieces.
        Segments.AddRange(pending);
    }

    private bool IsClose(double a, double b)
    {
        return Math.Abs(a - b) < tolerance;
    }

    private static double Interpolate((double X1, double V1, double X2, double V2) segment, double x)
    {
        // Linear value at x along the piece; assumes X2 differs from X1.
        return segment.V1 + (x - segment.X1) * (segment.V2 - segment.V1) / (segment.X2 - segment.X1);
    }

    /// <summary>
    /// Clips the summed function to values above zero. Pieces that cross zero are cut at the
    /// crossing and only the positive half is kept. Pieces with no positive end value are dropped.
    /// </summary>
    internal void KeepPositiveParts()
    {
        var kept = new List<(double X1, double V1, double X2, double V2)>();
        foreach (var seg in Segments)
        {
            if (seg.V1 * seg.V2 < 0d)
            {
                // Same zero-crossing formula as in AddSegment; for (0,−1,3,2) the zero is at 1,
                // and only (1,0,3,2) is kept.
                double zero = seg.X1 + seg.V1 * (seg.X2 - seg.X1) / (seg.V1 - seg.V2);
                if (seg.V1 > 0d)
                {
                    kept.Add((seg.X1, seg.V1, zero, 0d));
                }
                if (seg.V2 > 0d)
                {
                    kept.Add((zero, 0d, seg.X2, seg.V2));
                }
            }
            else if (seg.V1 > 0d || seg.V2 > 0d)
            {
                kept.Add(seg);
            }
        }
        Segments = kept;
    }
}

internal sealed class CornerSection : ProfileItem
{
    private double sideA;
    private double gap;
    private double sideB;
    private double inset;
    private double thickness;
    private TileStyle sideAStyle;
    private TileStyle sideBStyle;
    private TileStyle fillStyle;
    private TileStyle extraStyle;
    private double extraValue;
    private double span;

    public CornerSection(double position, string name, double start, double end, double depth, Color color,
        double sideA, double gap, double sideB, double inset, double thickness,
        TileStyle sideAStyle, TileStyle sideBStyle, TileStyle fillStyle, TileStyle extraStyle, double extraValue)
        : base(position, name, start, end, depth, color)
    {
        this.sideA = sideA;
        this.gap = gap;
        this.sideB = sideB;
        this.inset = inset;
        this.thickness = thickness;
        this.sideAStyle = sideAStyle;
        this.sideBStyle = sideBStyle;
        this.fillStyle = fillStyle;
        this.extraStyle = extraStyle;
        this.extraValue = extraValue;
        // Span is the hypotenuse, the triangle's base length along x, for legs sideA and sideB.
        span = Math.Sqrt(sideA * sideA + sideB * sideB);
    }

    protected override (double, double) GetExtents()
    {
        // Four triangles are drawn side by side, so the width is four spans.
        return (span * 4d, 0d);
    }

    protected override Entity[] BuildSegmentBoxes(double position, double end, double start, ref double elevation, bool highlight = false, bool preview = false)
    {
        var entities = new List<Entity>();
        double sideAngle = Math.Atan2(sideB, sideA);
        // With the base on the x axis, the corner at the left end has tan = sideA/sideB. The
        // right-angle vertex therefore sits sideB along that direction, which gives the
        // apexX/apexZ below.
        double apexAngle = Math.Atan2(sideA, sideB);
        double apexX = sideB * Math.Cos(apexAngle);
        double apexZ = sideB * Math.Sin(apexAngle);
        double length = end - start;
        double offset = 0d;

        for (int n = 0; n < 4; n++)
        {
            Region fill = Outline(new List<Point3D>
            {
                new Point3D(offset, 0d, 0d),
                new Point3D(offset + apexX, 0d, apexZ),
                new Point3D(offset + span, 0d, 0d)
            });
            entities.Add(Finish(fill.ExtrudeAsMesh(length, 0.1, Mesh.natureType.Smooth), fillStyle, start, elevation));

            Region plateB = Outline(new List<Point3D>
            {
                new Point3D(offset + inset, 0d, 0d),
                new Point3D(offset + inset, 0d, thickness),
                new Point3D(offset + sideB, 0d, thickness),
                new Point3D(offset + sideB, 0d, 0d)
            });
            // Rotating about the left base corner by the apex angle lays plate B along the sideB
            // leg.
            plateB.Rotate(-apexAngle, Vector3D.AxisY, new Point3D(offset, 0d, 0d));
            entities.Add(Finish(plateB.ExtrudeAsMesh(length, 0.1, Mesh.natureType.Smooth), sideBStyle, start, elevation));

            // Plate A extends back from the right corner by sideA + gap + thickness before being
            // turned onto the sideA leg.
            double plateAStart = offset + span - (sideA + gap + thickness);
            Region plateA = Outline(new List<Point3D>
            {
                new Point3D(offset + span, 0d, inset),
                new Point3D(offset + span, 0d, 0d),
                new Point3D(plateAStart, 0d, 0d),
                new Point3D(plateAStart, 0d, inset)
            });
            plateA.Rotate(sideAngle, Vector3D.AxisY, new Point3D(offset + span, 0d, 0d));
            entities.Add(Finish(plateA.ExtrudeAsMesh(length, 0.1, Mesh.natureType.Smooth), sideAStyle, start, elevation));

            // Moves the next triangle one span to the right.
            offset += span;
        }

        // Elevation is passed by reference, so the next item built with it starts above this one.
        elevation += GetSpacing();
        return entities.ToArray();
    }

    private static Region Outline(List<Point3D> points)
    {
        // Closes the outline by repeating its first point; this mutates the list passed in.
        points.Add(points[0]);
        return new Region(new LinearPath(points));
    }

    private Mesh Finish(Mesh mesh, TileStyle style, double start, double elevation)
    {
        mesh.EdgeStyle = Mesh.edgeStyleType.Sharp;
        mesh.ColorMethod = colorMethodType.byEntity;
        mesh.Color = GetColor();
        // A non-null style colour replaces the item's own colour.
        if (style != null)
        {
            mesh.Color = style.GetColor();
        }
        // Extruded meshes start at the origin and are moved to the segment start and the current
        // elevation.
        mesh.Translate(0d, start, elevation);
        return mesh;
    }
}
