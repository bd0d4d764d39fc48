using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
// using ConversionKey = CalcerKey; (CalcerNames.cs gives it globally)

internal sealed partial class RegionBuilder2 : ChangeNotifyingCalcerWrapper
{
    /// <summary>
    /// Builds one section object per connection rule of the source that has no entry in
    /// FrameDataByEntity yet. Each rule's node key is resolved through ApplyConversions and mapped
    /// to a point index. ColumnDesign and BeamDesign rules then become ColumnSection entries in
    /// FrameDataByEntity, and BeamDesignResultJob rules become RebarBeamSection entries in uid.
    /// </summary>
    internal void BuildEntityData() {
        double zero = 0;
        foreach (NamedItem3 seg in GetSource().ConnectionRules)
        {
            // Rules that already have an entry here are not rebuilt, so repeated calls only add
            // sections for new rules.
            if (FrameDataByEntity.ContainsKey(seg)) continue;
            OperatorKind nodeKey = ApplyConversions(seg, new ConversionKey[] { NamedItem3.CalcValueKey });
            var nodeIndex = PointIndexByNode[nodeKey];
            if (seg is ColumnDesign wall) {
                double angle1 = ApplyConversions(seg, new ConversionKey[] { AngleKeys.FirstValue });
                double angle2 = ApplyConversions(seg, new ConversionKey[] { AngleKeys.SecondValue });
                Rebar rebar1 = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.Roughness });
                // Each Rebar value keys a pair in PointCoordinates: Item1 goes into the coordinate
                // arguments and Item2 into the trailing data arguments.
                var coord1 = PointCoordinates[rebar1].Item1;
                Rebar rebar2 = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.Width });
                var coord2 = PointCoordinates[rebar2].Item1;
                Rebar rebar3 = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.Height });
                var coord3 = PointCoordinates[rebar3].Item1;
                double countA = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.Slope });
                var data1 = PointCoordinates[rebar1].Item2;
                var data3 = PointCoordinates[rebar3].Item2;
                double countB = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.Pressure });
                double value = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.Diameter });
                bool flag = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.IsEnabled4 });
                double size = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.Flow });
                double countC = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.Friction });
                double countD = ApplyConversions(seg, new ConversionKey[] { ColumnDesign.Depth });
                // The counts are truncated by the int casts, for example a Friction of 3.7 passes
                // 3. Angle2 goes in before angle1, and the IsEnabled4 flag is passed inverted.
                var wallPiers = new ColumnSection("", "", size, (int)countC, (int)countD, 1, 1,
                    PrilaFens.WinMain.winMainThis.EtabsData, angle2, angle1,
                    seg.GetMaterial().ReadName(), coord1,
                    coord2, coord3, 0, (int)countB, (int)countA, value, false, !flag, seg, nodeIndex, data1,
                    data3);
                FrameDataByEntity[seg] = wallPiers;
            }
            else if (seg is BeamDesign beam) {
                // The beam branch reads its angle-like argument from Length, and this value sits
                // where the column branch passes Diameter.
                double angle1 = ApplyConversions(seg, new ConversionKey[] { BeamDesign.Length });
                Rebar rebar1 = ApplyConversions(seg, new ConversionKey[] { BeamDesign.Diameter });
                double width = ApplyConversions(seg, new ConversionKey[] { ColumnDesignLegacyJob.WidthKey });
                // Depth copies width, so the beam section gets the same value for both dimensions.
                double depth = width;
                Rebar rebar2 = ApplyConversions(seg, new ConversionKey[] { BeamDesign.InnerDiameter });
                double coord2 = PointCoordinates[rebar2].Item1;
                bool doubled = ApplyConversions(seg, new ConversionKey[] { BeamDesign.IsHollow });
                double count = ApplyConversions(seg, new ConversionKey[] { BeamDesign.Height });
                var data1 = PointCoordinates[rebar1].Item2;
                var data2 = PointCoordinates[rebar2].Item2;
                double coord1 = PointCoordinates[rebar1].Item1;
                // The same first coordinate fills both leading coordinate arguments; the
                // InnerDiameter coordinate fills the third.
                double coord1Copy = coord1;
                bool flag = ApplyConversions(seg, new ConversionKey[] { BeamDesign.IsFixed });
                double size = ApplyConversions(seg, new ConversionKey[] { BeamDesign.Spacing });
                // Both counts are zero here, and the layer argument is 2 when IsHollow is set and
                // 1 otherwise. Compared with the column call, the boolean before the inverted flag
                // flips from false to true.
                var wallCoupling = new ColumnSection("", "", size, (int)zero, (int)zero,
                    doubled ? 2 : 1, 2, PrilaFens.WinMain.winMainThis.EtabsData, depth,
                    width, seg.GetMaterial().ReadName(), coord1,
                    coord1Copy, coord2, (int)count, 0, 0, angle1, true, !flag, seg, nodeIndex, data1,
                    data2);
                FrameDataByEntity[seg] = wallCoupling;
            } else if (seg is BeamDesignResultJob column) {
                double angle1 = ApplyConversions(seg, new ConversionKey[] { AngleKeys.FirstValue });
                double angle2 = ApplyConversions(seg, new ConversionKey[] { AngleKeys.SecondValue });
                OperatorKind kind1 = ApplyConversions(seg, new ConversionKey[] { BeamDesignResultJob.LowBandSeries });
                OperatorKind kind2 = ApplyConversions(seg, new ConversionKey[] { BeamDesignResultJob.HighBandSeries });
                double length1 = ApplyConversions(seg, new ConversionKey[] { BeamDesignResultJob.LowCalcer });
                double length2 = ApplyConversions(seg, new ConversionKey[] { BeamDesignResultJob.HighCalcer });
                // The cast through object skips compile-time conversion checks, so it succeeds
                // only if nodeKey's runtime object is a CalculatedColumn.
                uid[seg] = new RebarBeamSection(PrilaFens.WinMain.winMainThis.EtabsData, angle2, angle1,
                    (CalculatedColumn)(object)nodeKey, kind1, kind2, length1, length2, seg);
            }
        }
    }
    /// <summary>
    /// Calculates the intersection point with a segment based on a point Object, a direction Vector and a segment.
    /// </summary>
    private Point3D ComputeIntersection(Point3D basePoint, Vector3D direction, Segment3D segment) {
        // The second endpoint is basePoint plus direction, so the ray's length equals the
        // direction vector's length.
        var ray = new Segment3D(basePoint,
            new Point3D(basePoint.X + direction.X, basePoint.Y + direction.Y, basePoint.Z + direction.Z));
        // Only the first output point is returned; the second is discarded.
        Segment3D.Intersection(segment, ray, true, out var intSeg1, out var intSeg2);
        return intSeg1;
    }
    /// <summary>
    /// Reflects across the Y axis, for example (3, 2) becomes (-3, 2).
    /// </summary>
    private Point2D MirrorPoint(Point2D point) => new Point2D(-point.X, point.Y);
    private  void Swap<T>(ref T first, ref T second) {
        var temp = first;
        first = second;
        second = temp;
    }
    private void UpdateRegionAngles(HatchFill fill) {
        // Works on a copy of the regions and assigns the copy back to the fill at the end.
        var rectangles = new List<RegionEntry>(fill.Regions.ToArray());
        // Every fill point is passed through PlanOffset with the origin as the reference point.
        var verticesIn = fill.GetPoints().Select(e => RegionEntry.PlanOffset(e,
            new Point3D(0, 0, 0))).ToArray();
        // Each pair of consecutive points forms one edge, so n points give n - 1 edges, and fewer
        // than two points give none.
        for (int i = 0; i < verticesIn.Length - 1; i++) {
            var seg = new Segment2D(verticesIn[i].X, verticesIn[i].Y, verticesIn[i + 1].X, verticesIn[i + 1].Y);
            var midp = seg.MidPoint;
            Point3D ptMidP = new Point3D(midp.X, midp.Y, 0);
            foreach (var rect in rectangles) {
                // The edge midpoint is tested against every region, so one edge can update several
                // regions.
                if (rect.GetRegion().IsPointInside(ptMidP)) {
                    rect.SetIndex(rect.GetIndex() + 1);
                    // Converts the tangent angle from radians to degrees, for example π/4 becomes
                    // 45. A later edge whose midpoint falls in the same region overwrites this
                    // offset, while the index counts every matching edge.
                    rect.SetOffset(seg.Tan().Angle * 180 / Math.PI);
                }
            }
        }
        var res = new List<RegionEntry>(rectangles);
        fill.Regions = res;
    }
    private IEnumerable<RegionEntry> GetRegionBoundaries(HatchFill fill,
        Region region, Point3D[] points) {
        return null;
    }
}
