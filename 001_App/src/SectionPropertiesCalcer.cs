/*
 * Computes a table of cross-section properties from the profile the host holds: area, size,
 * centroid, second moments and product of inertia, elastic and plastic moduli, radii of gyration,
 * shear areas and torsion, plus shear centre, effective areas and warping when details are shown.
 * TryEvaluate reads four inputs from the host. It makes one pass over every region contour through
 * ComputeContourMoments to get area, centroid and bounds. A second pass through
 * ComputeContourProperties then measures about that centroid, using per-edge strip integrals. A
 * ContourGraph over the visible segments supplies shear centre, warping and effective areas. Two
 * shape kinds overwrite some values with closed-form results before each value becomes one
 * NamedItem2 row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using Dialogs;

[Serializable]
internal sealed class SectionPropertiesCalcer : SectionCalcerBase
{
    /// <summary>
    /// Checked only by type in TryEvaluate to pick the closed-form override; any other type keeps
    /// the contour-based results.
    /// </summary>
    protected readonly NamedItem3 Shape;

    /// <summary>
    /// Stores the shape; the base receives the owner, key, a false flag and a decoded string.
    /// </summary>
    internal SectionPropertiesCalcer(CalcerNode owner, ValueKey key, NamedItem3 shape)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Shape = shape;
    }

    /// <summary>
    /// A failed lookup of the shared inputs returns false at once. A failed lookup of a shape
    /// dimension clears ok, but evaluation carries on.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        if ((object)host is ValuePair pair)
        {
            pair.First();
            pair.Second();
        }
        var ok = true;

        object showDetailsValue;
        if (!host.TryGetValue2(NamedItem3.ShowDetails, out showDetailsValue))
        {
            result = new NamedItem2[0];
            return false;
        }
        // The dynamic conversion happens at run time, so a stored value that cannot convert to
        // bool throws instead of returning false.
        bool showDetails = (dynamic)showDetailsValue;

        object bodiesValue;
        if (!host.TryGetValue2(NamedItem3.RegionList, out bodiesValue))
        {
            result = new NamedItem2[0];
            return false;
        }
        IEnumerable<BodySet> bodies = (dynamic)bodiesValue;

        object segmentsValue;
        if (!host.TryGetValue2(NamedItem3.Inherited, out segmentsValue))
        {
            result = new NamedItem2[0];
            return false;
        }
        IEnumerable<IBeamSpec> segments = (dynamic)segmentsValue;

        object graphSegmentsValue;
        if (!host.TryGetValue2(NamedItem3.SegmentList, out graphSegmentsValue))
        {
            result = new NamedItem2[0];
            return false;
        }
        IEnumerable<IBeamSpec> graphSegments = (dynamic)graphSegmentsValue;
        // Where is lazy, so the hidden check runs when ContourGraph enumerates the sequence, not
        // here.
        graphSegments = graphSegments.Where(spec => !spec.IsHidden());

        // For each segment, the radii from its centre to its start and end points are multiplied,
        // then split by the start angle into sine and cosine parts. Example: start (1,0), end
        // (0,1), centre (0,0) give angle 0, so shearAreaX gains 1 and shearAreaY gains 0.
        double shearAreaY = 0;
        double shearAreaX = 0;
        foreach (IBeamSpec segment in segments)
        {
            double startRadius = segment.GetStartPoint().DistanceTo(segment.GetCenterPoint());
            double endRadius = segment.GetEndPoint().DistanceTo(segment.GetCenterPoint());
            double angle = Math.Atan2(segment.GetStartPoint().Y - segment.GetCenterPoint().Y, segment.GetStartPoint().X - segment.GetCenterPoint().X);
            shearAreaY += Math.Abs(startRadius * endRadius * Math.Sin(angle));
            shearAreaX += Math.Abs(startRadius * endRadius * Math.Cos(angle));
        }

        double area = 0;
        double momentX = 0;
        double momentY = 0;
        // The bounds start at ±1e20 so the first sampled point replaces them;
        // ComputeContourMoments updates them by ref.
        double minY = 1e20;
        double minX = 1e20;
        double maxY = -1e20;
        double maxX = -1e20;
        foreach (BodySet body in bodies)
        {
            foreach (Region region in body.GetRegions())
            {
                // The first contour of a region adds and every later contour subtracts, so inner
                // contours cut holes out of the outer one.
                double sign = 1;
                foreach (ICurve curve in region.ContourList)
                {
                    ComputeContourMoments(GeometryHelper.SampleOutlinePoints(curve, 30d, 30d), out double contourArea, out double contourMomentX, out double contourMomentY, ref minY, ref minX, ref maxY, ref maxX);
                    // The area's sign follows the winding direction. A negative area flips the
                    // area and its moments together, so every contour counts with the same sign
                    // whichever way it winds.
                    if (contourArea < 0)
                    {
                        contourArea = -contourArea;
                        contourMomentY = -contourMomentY;
                        contourMomentX = -contourMomentX;
                    }
                    area += sign * contourArea;
                    momentY += sign * contourMomentY;
                    momentX += sign * contourMomentX;
                    sign = -1;
                }
            }
        }

        // momentX is the sum of y·dA, so dividing by area gives the y centroid. Example: a 1×1
        // square at the origin has momentX 0.5 and area 1, so centroidY is 0.5. With no contours
        // the area stays 0 and these divisions give NaN.
        double centroidY = momentX / area;
        double centroidX = momentY / area;
        double inertiaX = 0;
        double inertiaY = 0;
        double productXY = 0;
        double plasticX = 0;
        double plasticY = 0;
        // This second pass needs the centroid from the first pass. It resamples each curve with
        // the same settings, so the area signs and hole signs match.
        foreach (BodySet body in bodies)
        {
            foreach (Region region in body.GetRegions())
            {
                double sign = 1;
                foreach (ICurve curve in region.ContourList)
                {
                    ComputeContourProperties(GeometryHelper.SampleOutlinePoints(curve, 30d, 30d), centroidY, centroidX, out double contourArea, out double contourInertiaX, out double contourInertiaY, out double contourProduct, out double contourPlasticX, out double contourPlasticY, minY, minX);
                    if (contourArea < 0)
                    {
                        contourArea = -contourArea;
                        contourInertiaX = -contourInertiaX;
                        contourInertiaY = -contourInertiaY;
                        contourProduct = -contourProduct;
                        contourPlasticX = -contourPlasticX;
                        contourPlasticY = -contourPlasticY;
                    }
                    inertiaX += sign * contourInertiaX;
                    inertiaY += sign * contourInertiaY;
                    productXY += sign * contourProduct;
                    plasticX += sign * contourPlasticX;
                    plasticY += sign * contourPlasticY;
                    sign = -1;
                }
            }
        }

        // Elastic moduli divide the second moment by the distance from the centroid to each
        // extreme fibre. Example: a 10 wide, 20 tall rectangle has inertiaX 6666.67 and distance
        // 10 to the top, so modulusTop is 666.67.
        double modulusTop = inertiaX / Math.Abs(maxY - centroidY);
        double modulusBottom = inertiaX / Math.Abs(minY - centroidY);
        double modulusRight = inertiaY / Math.Abs(maxX - centroidX);
        double modulusLeft = inertiaY / Math.Abs(minX - centroidX);
        // Radius of gyration is sqrt(I/A); for that rectangle sqrt(6666.67/200) ≈ 5.77.
        double radiusX = Math.Sqrt(inertiaX / area);
        double radiusY = Math.Sqrt(inertiaY / area);

        // Shear centre, warping, torsion and the effective shear areas come from this graph. The
        // tolerance 1e-05 and the three flags are passed through as they stand.
        var graph = new ContourGraph(graphSegments, null, true, true, false, 1e-05);
        graph.ComputeMetrics(centroidX, centroidY, area, inertiaX, inertiaY, out double shearCenterX, out double shearCenterY, out double warping, out double torsion, out bool warpingUnavailable, out double graphAreaX, out double graphAreaY);
        double effectiveAreaY = graphAreaY;
        double effectiveAreaX = graphAreaX;
        // If no contour had three distinct points, the bounds keep their ±1e20 start values, and
        // Math.Max turns the resulting negative span into 0.
        double width = Math.Max(0, maxX - minX);
        double height = Math.Max(0, maxY - minY);

        // Each value is formatted with the same decoded format string and parsed back. Both calls
        // use the current culture, so the round trip reads what it wrote.
        area = Convert.ToDouble(area.ToString(StringDecoder.GetString(994760097)));
        width = Convert.ToDouble(width.ToString(StringDecoder.GetString(994760097)));
        height = Convert.ToDouble(height.ToString(StringDecoder.GetString(994760097)));
        centroidX = Convert.ToDouble(centroidX.ToString(StringDecoder.GetString(994760097)));
        centroidY = Convert.ToDouble(centroidY.ToString(StringDecoder.GetString(994760097)));
        inertiaX = Convert.ToDouble(inertiaX.ToString(StringDecoder.GetString(994760097)));
        inertiaY = Convert.ToDouble(inertiaY.ToString(StringDecoder.GetString(994760097)));
        productXY = Convert.ToDouble(productXY.ToString(StringDecoder.GetString(994760097)));
        modulusTop = Convert.ToDouble(modulusTop.ToString(StringDecoder.GetString(994760097)));
        modulusBottom = Convert.ToDouble(modulusBottom.ToString(StringDecoder.GetString(994760097)));
        modulusRight = Convert.ToDouble(modulusRight.ToString(StringDecoder.GetString(994760097)));
        modulusLeft = Convert.ToDouble(modulusLeft.ToString(StringDecoder.GetString(994760097)));
        plasticX = Convert.ToDouble(plasticX.ToString(StringDecoder.GetString(994760097)));
        plasticY = Convert.ToDouble(plasticY.ToString(StringDecoder.GetString(994760097)));
        shearAreaY = Convert.ToDouble(shearAreaY.ToString(StringDecoder.GetString(994760097)));
        shearAreaX = Convert.ToDouble(shearAreaX.ToString(StringDecoder.GetString(994760097)));
        effectiveAreaY = Convert.ToDouble(effectiveAreaY.ToString(StringDecoder.GetString(994760097)));
        effectiveAreaX = Convert.ToDouble(effectiveAreaX.ToString(StringDecoder.GetString(994760097)));
        torsion = Convert.ToDouble(torsion.ToString(StringDecoder.GetString(994760097)));
        radiusX = Convert.ToDouble(radiusX.ToString(StringDecoder.GetString(994760097)));
        radiusY = Convert.ToDouble(radiusY.ToString(StringDecoder.GetString(994760097)));
        shearCenterX = Convert.ToDouble(shearCenterX.ToString(StringDecoder.GetString(994760097)));
        shearCenterY = Convert.ToDouble(shearCenterY.ToString(StringDecoder.GetString(994760097)));
        warping = Convert.ToDouble(warping.ToString(StringDecoder.GetString(994760097)));

        // The centroid and shear centre coordinates keep one decimal; every other value keeps two.
        area = Math.Round(area, 2);
        width = Math.Round(width, 2);
        height = Math.Round(height, 2);
        centroidX = Math.Round(centroidX, 1);
        centroidY = Math.Round(centroidY, 1);
        inertiaX = Math.Round(inertiaX, 2);
        inertiaY = Math.Round(inertiaY, 2);
        productXY = Math.Round(productXY, 2);
        modulusTop = Math.Round(modulusTop, 2);
        modulusBottom = Math.Round(modulusBottom, 2);
        modulusRight = Math.Round(modulusRight, 2);
        modulusLeft = Math.Round(modulusLeft, 2);
        plasticX = Math.Round(plasticX, 2);
        plasticY = Math.Round(plasticY, 2);
        shearAreaY = Math.Round(shearAreaY, 2);
        shearAreaX = Math.Round(shearAreaX, 2);
        effectiveAreaY = Math.Round(effectiveAreaY, 2);
        effectiveAreaX = Math.Round(effectiveAreaX, 2);
        radiusX = Math.Round(radiusX, 2);
        radiusY = Math.Round(radiusY, 2);
        torsion = Math.Round(torsion, 2);
        shearCenterX = Math.Round(shearCenterX, 1);
        shearCenterY = Math.Round(shearCenterY, 1);
        warping = Math.Round(warping, 2);

        // These overrides run after rounding, so the area, shear areas and torsion assigned below
        // are reported unrounded.
        if (Shape is AngleKeys)
        {
            object longSideValue;
            if (!host.TryGetValue2(AngleKeys.SecondValue, out longSideValue))
            {
                ok = false;
            }
            // A failed lookup leaves ok false but goes on with 0 in place of the missing
            // dimension.
            double longSide = (dynamic)(longSideValue ?? 0d);
            object shortSideValue;
            if (!host.TryGetValue2(AngleKeys.FirstValue, out shortSideValue))
            {
                ok = false;
            }
            double shortSide = (dynamic)(shortSideValue ?? 0d);
            // The swap makes longSide ≥ shortSide, which the torsion series assumes.
            if (longSide < shortSide)
            {
                double temp = longSide;
                longSide = shortSide;
                shortSide = temp;
            }

            area = shortSide * longSide;
            shearAreaY = area * 5d / 6d;
            shearAreaX = area * 5d / 6d;
            double pi = Math.PI;
            // This is the rectangle torsion series with thickness shortSide and length longSide.
            // Example: 1×1 gives (1/3)(1 − 0.6274·0.9172) ≈ 0.1415.
            torsion = shortSide * shortSide * shortSide * longSide / 3d * (1d - 192d * shortSide / (pi * pi * pi * pi * pi * longSide) * Math.Tanh(pi * longSide / (2d * shortSide)));
            if (shortSide == longSide)
            {
                // Equal sides use the fixed square coefficient 0.141·a⁴ in place of the series.
                torsion = 0.141 * Math.Pow(shortSide, 4d);
            }
        }
        else if (Shape is ColumnDesignLegacyJob)
        {
            object diameterValue;
            if (!host.TryGetValue2(ColumnDesignLegacyJob.WidthKey, out diameterValue))
            {
                ok = false;
            }
            double diameter = (dynamic)(diameterValue ?? 0d);
            // Solid circle: with d = 10, area is 78.54, shear areas are 0.9·A = 70.69, and torsion
            // πd⁴/32 is 981.75.
            area = Math.PI * diameter * diameter / 4d;
            shearAreaY = area * 9d / 10d;
            shearAreaX = area * 9d / 10d;
            torsion = Math.PI * diameter * diameter * diameter * diameter / 32d;
        }

        // Each row takes four decoded strings, the value and a decoded unit string. The sixteen
        // rows added here appear in every result.
        var rows = new List<NamedItem2>();
        rows.Add(new NamedItem2(StringDecoder.GetString(994784795), StringDecoder.GetString(994819526), StringDecoder.GetString(994819526), StringDecoder.GetString(994784795), area, StringDecoder.GetString(994822037)));
        rows.Add(new NamedItem2(StringDecoder.GetString(994750410), StringDecoder.GetString(995057965), StringDecoder.GetString(995057965), StringDecoder.GetString(995057959), width, StringDecoder.GetString(994821724)));
        rows.Add(new NamedItem2(StringDecoder.GetString(994750410), StringDecoder.GetString(995058124), StringDecoder.GetString(995058124), StringDecoder.GetString(995058118), height, StringDecoder.GetString(994821724)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995058159), StringDecoder.GetString(995058164), StringDecoder.GetString(995058164), StringDecoder.GetString(995058164), centroidX, StringDecoder.GetString(994821724)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995058159), StringDecoder.GetString(995058062), StringDecoder.GetString(995058062), StringDecoder.GetString(995058062), centroidY, StringDecoder.GetString(994821724)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995058048), StringDecoder.GetString(995073409), StringDecoder.GetString(995073409), StringDecoder.GetString(995073409), inertiaX, StringDecoder.GetString(995058087)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995058048), StringDecoder.GetString(995073423), StringDecoder.GetString(995073423), StringDecoder.GetString(995073423), inertiaY, StringDecoder.GetString(995058087)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995058048), StringDecoder.GetString(995073435), StringDecoder.GetString(995073435), StringDecoder.GetString(995073435), productXY, StringDecoder.GetString(995058087)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995058105), StringDecoder.GetString(995057728), StringDecoder.GetString(995057728), StringDecoder.GetString(995057728), modulusTop, StringDecoder.GetString(995057751)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995058105), StringDecoder.GetString(995057769), StringDecoder.GetString(995057769), StringDecoder.GetString(995057769), modulusBottom, StringDecoder.GetString(995057751)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995058105), StringDecoder.GetString(995057788), StringDecoder.GetString(995057788), StringDecoder.GetString(995057788), modulusRight, StringDecoder.GetString(995057751)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995058105), StringDecoder.GetString(995057779), StringDecoder.GetString(995057779), StringDecoder.GetString(995057779), modulusLeft, StringDecoder.GetString(995057751)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995057670), StringDecoder.GetString(995057721), StringDecoder.GetString(995057721), StringDecoder.GetString(995057721), plasticX, StringDecoder.GetString(995057751)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995057670), StringDecoder.GetString(995057715), StringDecoder.GetString(995057715), StringDecoder.GetString(995057715), plasticY, StringDecoder.GetString(995057751)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995057861), StringDecoder.GetString(995057892), StringDecoder.GetString(995057892), StringDecoder.GetString(995057892), radiusX, StringDecoder.GetString(994821724)));
        rows.Add(new NamedItem2(StringDecoder.GetString(995057861), StringDecoder.GetString(995057918), StringDecoder.GetString(995057918), StringDecoder.GetString(995057918), radiusY, StringDecoder.GetString(994821724)));
        // With details on, the shear centre, effective areas and (when available) warping rows are
        // added. Without details only the shear areas and torsion follow.
        if (showDetails)
        {
            rows.Add(new NamedItem2(StringDecoder.GetString(995057904), StringDecoder.GetString(995057817), StringDecoder.GetString(995057817), StringDecoder.GetString(995057817), shearCenterX, StringDecoder.GetString(994821724)));
            rows.Add(new NamedItem2(StringDecoder.GetString(995057904), StringDecoder.GetString(995057808), StringDecoder.GetString(995057808), StringDecoder.GetString(995057808), shearCenterY, StringDecoder.GetString(994821724)));
            rows.Add(new NamedItem2(StringDecoder.GetString(995057835), StringDecoder.GetString(995058508), StringDecoder.GetString(995058508), StringDecoder.GetString(995058508), shearAreaY, StringDecoder.GetString(994822037)));
            rows.Add(new NamedItem2(StringDecoder.GetString(995057835), StringDecoder.GetString(995058502), StringDecoder.GetString(995058502), StringDecoder.GetString(995058502), shearAreaX, StringDecoder.GetString(994822037)));
            rows.Add(new NamedItem2(StringDecoder.GetString(995058520), StringDecoder.GetString(995058547), StringDecoder.GetString(995058439), StringDecoder.GetString(995058439), effectiveAreaY, StringDecoder.GetString(994822037)));
            rows.Add(new NamedItem2(StringDecoder.GetString(995058520), StringDecoder.GetString(995058458), StringDecoder.GetString(995058478), StringDecoder.GetString(995058478), effectiveAreaX, StringDecoder.GetString(994822037)));
            rows.Add(new NamedItem2(StringDecoder.GetString(995058493), StringDecoder.GetString(994804461), StringDecoder.GetString(994804461), StringDecoder.GetString(994804461), torsion, StringDecoder.GetString(995058087)));
            if (!warpingUnavailable)
            {
                rows.Add(new NamedItem2(StringDecoder.GetString(995058493), StringDecoder.GetString(995058666), StringDecoder.GetString(995058666), StringDecoder.GetString(995058666), warping, StringDecoder.GetString(995058685)));
            }
        }
        else
        {
            rows.Add(new NamedItem2(StringDecoder.GetString(995057835), StringDecoder.GetString(995058508), StringDecoder.GetString(995058508), StringDecoder.GetString(995058508), shearAreaY, StringDecoder.GetString(994822037)));
            rows.Add(new NamedItem2(StringDecoder.GetString(995057835), StringDecoder.GetString(995058502), StringDecoder.GetString(995058502), StringDecoder.GetString(995058502), shearAreaX, StringDecoder.GetString(994822037)));
            rows.Add(new NamedItem2(StringDecoder.GetString(995058493), StringDecoder.GetString(994804461), StringDecoder.GetString(994804461), StringDecoder.GetString(994804461), torsion, StringDecoder.GetString(995058087)));
        }

        // A failed shared lookup already returned early, so ok can be false here only because a
        // shape dimension lookup failed.
        result = rows.ToArray();
        return ok;
    }

    /// <summary>
    /// Returns the signed area and first moments of one closed polygon, using strips between each
    /// edge and the axes, and widens the caller's bounds. Example: the counter-clockwise unit
    /// square (0,0),(1,0),(1,1),(0,1) gives area −1, momentX −0.5 and momentY −0.5.
    /// </summary>
    internal static void ComputeContourMoments(IList<Point3D> points, out double area, out double momentX, out double momentY, ref double minY, ref double minX, ref double maxY, ref double maxX)
    {
        // Fewer than three distinct points enclose no area, so all three outputs are 0 and the
        // bounds are not touched.
        if (points.Distinct().Count() < 3)
        {
            area = 0; momentX = 0; momentY = 0; return;
        }
        if (points[0].X != points[points.Count - 1].X ||
            points[0].Y != points[points.Count - 1].Y ||
            points[0].Z != points[points.Count - 1].Z)
        {
            // Closing the ring works on a copy from ToList, so the caller's list is not changed.
            points = points.ToList();
            points.Add(points[0]);
        }
        area = 0; momentX = 0; momentY = 0;
        // Each edge adds the trapezoid between it and the x axis; edges with negative dx subtract.
        // Because the ring is closed, index Count−1 repeats point 0, so the bounds see every
        // point.
        for (int i = 0; i < points.Count - 1; i++)
        {
            minY = Math.Min(minY, points[i].Y);
            minX = Math.Min(minX, points[i].X);
            maxY = Math.Max(maxY, points[i].Y);
            maxX = Math.Max(maxX, points[i].X);
            double dx = points[i + 1].X - points[i].X;
            double y0 = points[i].Y;
            double y1 = points[i + 1].Y;
            area = area + dx * (y0 + y1) / 2;
            // The strip's first moment about the x axis splits into a rectangle of height y0, with
            // centroid at y0/2, and a triangle of height y1−y0, with centroid at y0+(y1−y0)/3.
            momentX = momentX + (dx * y0 * y0 / 2 + dx * (y1 - y0) / 2 * (y0 + (y1 - y0) / 3));
        }
        for (int i = 0; i < points.Count - 1; i++)
        {
            // The same strip sum runs against the y axis. dy is negated so momentY has the same
            // winding sign as the area and both flip together in the caller.
            double dy = -1 * (points[i + 1].Y - points[i].Y);
            double x0 = points[i].X;
            double x1 = points[i + 1].X;
            momentY = momentY + (dy * x0 * x0 / 2 + dy * (x1 - x0) / 2 * (x0 + (x1 - x0) / 3));
        }
    }

    /// <summary>
    /// Returns the signed area plus second moments, product and plastic moduli about the given
    /// centroid. The area is computed as in ComputeContourMoments, so the caller's sign flip covers
    /// every output. There is no distinct-point check here: a point or pair adds 0.
    /// </summary>
    private void ComputeContourProperties(IList<Point3D> points, double centroidY, double centroidX, out double area, out double inertiaX, out double inertiaY, out double productXY, out double plasticX, out double plasticY, double minY, double minX)
    {
        area = 0; inertiaX = 0; inertiaY = 0; productXY = 0; plasticX = 0; plasticY = 0;
        if (points.Count > 0 &&
            (points[0].X != points[points.Count - 1].X ||
             points[0].Y != points[points.Count - 1].Y ||
             points[0].Z != points[points.Count - 1].Z))
        {
            points = points.ToList();
            points.Add(points[0]);
        }
        for (int i = 0; i < points.Count - 1; i++)
        {
            double dx = points[i + 1].X - points[i].X;
            double y0 = points[i].Y;
            double y1 = points[i + 1].Y;
            area = area + dx * (y0 + y1) / 2;
            // Edge y values are shifted to the centroid. The y-axis terms use dy and x offsets
            // with a minus sign, the same mirroring as momentY.
            double segmentInertiaX = SegmentInertia(dx, y0 - centroidY, y1 - centroidY);
            inertiaX = inertiaX + segmentInertiaX;
            double segmentInertiaY = -SegmentInertia(points[i + 1].Y - points[i].Y, points[i].X - centroidX, points[i + 1].X - centroidX);
            inertiaY = inertiaY + segmentInertiaY;
            double segmentPlasticX = SegmentPlasticModulus(dx, y0 - centroidY, y1 - centroidY);
            plasticX = plasticX + segmentPlasticX;
            double segmentPlasticY = -SegmentPlasticModulus(points[i + 1].Y - points[i].Y, points[i].X - centroidX, points[i + 1].X - centroidX);
            plasticY = plasticY + segmentPlasticY;
            // The product of inertia is integrated numerically along x, using y offsets from the
            // centroid.
            productXY = productXY + SegmentProduct(points[i].X - centroidX, points[i + 1].X - centroidX, points[i].Y - centroidY, points[i + 1].Y - centroidY);
        }
    }

    /// <summary>
    /// Gives the second moment, about the axis, of the strip between one edge and the axis. width
    /// is the edge's run, and start and end are its offsets from the axis at each end. Same-sign
    /// ends add a rectangle (s³/12 plus the parallel-axis term, together w·s³/3) and a triangle
    /// with its own centroid term.
    /// </summary>
    private double SegmentInertia(double width, double start, double end)
    {
        var result = 0.0;
        double sign = 1;
        if (start * end >= 0)
        {
            result += sign * (width * start * start * start / 12 + width * start * (start / 2) * (start / 2));
            result += sign * (width * (end - start) * (end - start) * (end - start) / 36 + width * (end - start) / 2 * ((2 * start + end) / 3) * ((2 * start + end) / 3));
        }
        else
        {
            var oldStart = start;
            var oldEnd = end;
            var oldWidth = width;
            end = 0;
            width = -oldStart * width / (oldEnd - oldStart);
            result += sign * (width * start * start * start / 12);
            start = 0;
            end = oldEnd;
            width = oldWidth - width;
            result += sign * (width * end * end * end / 12);
        }
        return result;
    }

    /// <summary>
    /// Applies the midpoint rule to x·y²/2 over the edge, the product of inertia of the strip below
    /// it, with y interpolated linearly from startValue to endValue.
    /// </summary>
    private double SegmentProduct(double start, double end, double startValue, double endValue)
    {
        double step, position;
        double direction = 1;
        if (start > end)
        {
            direction = -1;
        }
        double result = 0.0;
        // The step count aims at a step of about 0.1. Example: 0 to 1 gives 10 steps sampled at
        // 0.05…0.95. A zero-length edge gives NaN, and an edge shorter than 0.05 gives a count of
        // 0 and an infinite step, so in both cases the loop is skipped and the result is 0.
        step = (end - start) / 0.1;
        int count = (int)Math.Abs(Math.Round(step, 0));
        step = (end - start) / count;
        position = start + step / 2;
        // direction lets the same comparison stop the loop whether x increases or decreases along
        // the edge.
        while (direction * position < direction * end)
        {
            double value = startValue + (position - start) / (end - start) * (endValue - startValue);
            result += position * step * (value * value) / 2;
            position += step;
        }
        return result;
    }

    /// <summary>
    /// Gives the first moment, as a magnitude, of the strip between an edge and the axis. The sign
    /// comes from the direction of width and the side of the axis. Example: a 2×2 square centred on
    /// the axis, counter-clockwise, gets −1 from its bottom edge and −1 from its top edge. The
    /// total −2 flips to b·h²/4 = 2 in the caller, so the halves add instead of cancelling.
    /// </summary>
    private double SegmentPlasticModulus(double width, double start, double end)
    {
        var result = 0.0;
        var larger = end;
        var smaller = start;
        // larger and smaller are ordered by magnitude, so the rectangle part uses the end nearer
        // the axis and the triangle covers the rest.
        if (Math.Abs(larger) < Math.Abs(smaller))
        {
            larger = start;
            smaller = end;
        }
        if (start * end >= 0)
        {
            result += Math.Sign(width) * Math.Sign(start) * Math.Abs(width * smaller * (smaller / 2));
            result += Math.Sign(width) * Math.Sign(start) * Math.Abs(width * Math.Abs(larger - smaller) / 2 * Math.Abs((2 * smaller + larger) / 3));
        }
        else
        {
            // An edge that crosses the axis splits like SegmentInertia. Each side's triangle
            // (run·h/2 with centroid h/3) takes the sign of its own side, so both sides count as
            // positive magnitudes.
            var oldStart = start;
            var oldEnd = end;
            var oldWidth = width;
            end = 0;
            width = -oldStart * width / (oldEnd - oldStart);
            result += Math.Sign(width) * Math.Sign(start) * Math.Abs(width * start / 2 * start / 3);
            start = 0;
            end = oldEnd;
            width = oldWidth - width;
            result += Math.Sign(width) * Math.Sign(end) * Math.Abs(width * end / 2 * end / 3);
        }
        return result;
    }
}
