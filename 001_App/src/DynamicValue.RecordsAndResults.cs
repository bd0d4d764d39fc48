/*
 * Builds labelled point records along the edges of a four-cornered member and spreads its computed
 * load onto sample points. GetEdgeRecords emits rounded positions, either at the corners, shifted
 * in Z, or moved along the lower or upper edge, each tagged with its source corner. ApplyResults
 * gets area and centroid from region properties or from a trapezoid over the base segment. It then
 * sums factored label loads and any extra weight, and adds an equal share of the total to each
 * sample point in pWX.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class DynamicValue : StructuralMember
{
    /// <summary>
    /// Each tuple is (X, Y, Z, label, source X, source Y): the first three give the emitted
    /// position and the last two the rounded corner it came from, using GetPointList indices 0 to
    /// 3.
    /// </summary>
    internal IEnumerable<(double, double, double, string, double, double)> GetEdgeRecords(string label, double offset, bool vertical, bool includeStart, bool includeEnd)
    {
        (double, double, double, string, double, double) CornerRecord(int index, double zShift)
        {
            Point3D corner = GetPointList()[index];
            return (Math.Round(corner.X), Math.Round(corner.Y), Math.Round(corner.Z) + zShift, label, Math.Round(corner.X), Math.Round(corner.Y));
        }

        (double, double, double, string, double, double) ShiftedRecord(int index, Point2D shifted)
        {
            Point3D corner = GetPointList()[index];
            return (Math.Round(shifted.X), Math.Round(shifted.Y), Math.Round(corner.Z), label, Math.Round(corner.X), Math.Round(corner.Y));
        }

        var records = new List<(double, double, double, string, double, double)>();

        // With no offset the corners come out unchanged, start as corners 0 and 1 and end as
        // corners 2 and 3.
        if (offset == 0d)
        {
            if (includeStart)
            {
                records.Add(CornerRecord(0, 0d));
                records.Add(CornerRecord(1, 0d));
            }
            if (includeEnd)
            {
                records.Add(CornerRecord(2, 0d));
                records.Add(CornerRecord(3, 0d));
            }
            return records;
        }

        // The Z shift is added after rounding; with offset 5, a start pair with Z 0 and 300 gives
        // -5 for corner 0 and 305 for corner 3.
        if (vertical)
        {
            if (includeStart)
            {
                records.Add(CornerRecord(0, -offset));
                records.Add(CornerRecord(3, offset));
            }
            if (includeEnd)
            {
                records.Add(CornerRecord(1, -offset));
                records.Add(CornerRecord(2, offset));
            }
        }
        else
        {
            // In this branch includeEnd selects the lower edge (corners 0, 1) and includeStart the
            // upper edge (2, 3), the reverse of the zero-offset case; Z and the source columns
            // still come from the unmoved corners.
            if (includeEnd)
            {
                var lowerEdge = new Segment2D(
                    new Point2D(GetPointList()[0].X, GetPointList()[0].Y),
                    new Point2D(GetPointList()[1].X, GetPointList()[1].Y));
                lowerEdge.ExtendBy(-offset, -offset);
                records.Add(ShiftedRecord(0, lowerEdge.P0));
                records.Add(ShiftedRecord(1, lowerEdge.P1));
            }
            if (includeStart)
            {
                var upperEdge = new Segment2D(
                    new Point2D(GetPointList()[2].X, GetPointList()[2].Y),
                    new Point2D(GetPointList()[3].X, GetPointList()[3].Y));
                upperEdge.ExtendBy(-offset, -offset);
                records.Add(ShiftedRecord(2, upperEdge.P0));
                records.Add(ShiftedRecord(3, upperEdge.P1));
            }
        }
        return records;
    }

    internal override void ApplyResults(Dictionary<string, double> fak, double yFloor, IDictionary<PointKey, double> pWX)
    {
        double centroidX = 0d;
        double centroidY = 0d;
        double area = 0d;
        double total = 0d;
        double momentX = 0d;
        double momentY = 0d;

        // When the support kind comes back as None, the method returns before touching pWX, so
        // this member adds no load anywhere.
        if (PrimaryKey is ITagged && !(Attachment is PersistentBase))
        {
            ProfileSourceType sourceType = EvaluateQuery(PrimaryKey, new[] { ITagged.EntryProperty });
            if (sourceType.SupportKind == SupportKind.None) return;
        }

        if (IsSingleLevel() || IsMixed())
        {
            // Bounds start at plus or minus 1e6 so the by-ref call can narrow them; only area and
            // centroid are read from its result.
            var MaxZ = 1e+06;
            double minX = MaxZ;
            double maxX = -MaxZ;
            double minY = MaxZ;
            double maxY = -MaxZ;
            double maxArea = 0d;
            double thickness = 0d;
            double wallHeight = 0d;
            double extraHeight = 0d;

            var regionProps = AnnotationToolCommand.ComputeRegionProperties(new Region[] { OuterRegion },
                ref minY, ref minX, ref maxY, ref maxX, 0d, ref wallHeight, ref maxArea, ref extraHeight, ref thickness);
            area = regionProps.Item1;
            centroidX = regionProps.Item2;
            centroidY = regionProps.Item3;
        }
        else
        {
            // Trapezoid area is base length times the mean of the two end heights, e.g. length 4
            // with heights 3 and 5 gives 4 * 8 / 2 = 16; the base segment is built from corners 0
            // and 1 only on first use and then reused.
            double firstHeight = Math.Abs(GetPointList()[3].Z - GetPointList()[0].Z);
            double secondHeight = Math.Abs(GetPointList()[2].Z - GetPointList()[1].Z);
            if (BaseSegment == null)
            {
                Point3D start = GetPointList()[0];
                Point3D end = GetPointList()[1];
                BaseSegment = new Segment3D(start, end);
                BaseSegmentLength = BaseSegment.Length;
            }
            centroidX = (PlanarPoints[0].X + PlanarPoints[1].X) / 2d;
            centroidY = (PlanarPoints[0].Y + PlanarPoints[1].Y) / 2d;
            area = BaseSegment.Length * (firstHeight + secondHeight) / 2d;
        }

        if (!IsClosed)
        {
            // Only labels attached to this member with the matching third item count, and a label
            // whose name has no entry in fak is skipped.
            foreach (var load in GetOwnerModel().Model.regionLabels.Where(b =>
                b.Item1 == this && b.Item3 == StringDecoder.GetString(994827259)))
            {
                if (fak.TryGetValue(load.Item2.GetName(), out double factor))
                {
                    double weighted = load.Item6 * factor * area;
                    total += weighted;
                    momentX += weighted * centroidX;
                    momentY += weighted * centroidY;
                }
            }
        }

        if (!IsClosed && ExtraWeight > 0d)
        {
            // Extra weight scales with both the area and yFloor.
            double extra = ExtraWeight * area * yFloor;
            total += extra;
            momentX += extra * centroidX;
            momentY += extra * centroidY;
        }

        // The total is split evenly, e.g. 120 over 4 points adds 30 to each, and an existing value
        // at the same key is kept and added to, so members sharing a point accumulate there.
        double count = GetSamplePoints().Count();
        foreach (Point3D point in GetSamplePoints())
        {
            var key = new PointKey(point);
            if (pWX.TryGetValue(key, out double existing))
            {
                pWX[key] = total / count + existing;
            }
            else
            {
                pWX[key] = total / count;
            }
        }
    }
}
