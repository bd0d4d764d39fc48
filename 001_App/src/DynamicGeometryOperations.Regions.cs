internal sealed partial class DynamicGeometryOperations
{
    /// <summary>
    /// Appends one rectangular region per size pair, placing them edge to edge along X from offset;
    /// sizes from the group's elements come first, then those in extraSizes, and null for either
    /// simply contributes nothing.
    /// </summary>
    private void BuildRegions(CalcerInterop.ICalcerHost host, System.Collections.Generic.List<devDept.Eyeshot.Entities.Region> regions, ElementGroup group, System.ValueTuple<double, double>[] extraSizes, double offset, double angle)
    {
        var position = 0.0;
        var sizes = new System.Collections.Generic.List<(double, double)>();
        if (group != null)
        {
            foreach (var element in group.Elements)
            {
                var values = new ValuePair(host, element);
                values.GetValue(ElementDescriptor.DepthKey, out object depthValue);
                // The value read under DepthKey becomes this element's depth and the one under
                // Depth its width; the dynamic conversion throws at runtime if a value can't
                // become a double.
                double depth = (dynamic)depthValue;
                values.GetValue(ElementDescriptor.Depth, out object widthValue);
                double width = (dynamic)widthValue;
                sizes.Add((depth, width));
            }
        }

        if (extraSizes != null)
        {
            foreach (var size in extraSizes)
            {
                sizes.Add((size.Item1, size.Item2));
            }
        }

        foreach (var (first, second) in sizes)
        {
            var depth = first;
            var width = second;
            // Builds a closed rectangle centred on the origin, with width along X and depth along
            // Y.
            var outline = new devDept.Eyeshot.Entities.CompositeCurve(new System.Collections.Generic.List<devDept.Eyeshot.Entities.ICurve>
            {
                new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(-width / 2, -depth / 2), new devDept.Geometry.Point2D(width / 2, -depth / 2)),
                new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(width / 2, -depth / 2), new devDept.Geometry.Point2D(width / 2, depth / 2)),
                new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(width / 2, depth / 2), new devDept.Geometry.Point2D(-width / 2, depth / 2)),
                new devDept.Eyeshot.Entities.Line(devDept.Geometry.Plane.XY, new devDept.Geometry.Point2D(-width / 2, depth / 2), new devDept.Geometry.Point2D(-width / 2, -depth / 2))
            });
            // Shifting before rotating turns the whole row about the origin; with offset 10 and
            // widths 4 then 6, the centres land at 12 and 17.
            outline.Translate(offset + position + width / 2, 0, 0);
            outline.Rotate(angle, devDept.Geometry.Vector3D.AxisZ);
            regions.Add(new devDept.Eyeshot.Entities.Region(outline, devDept.Geometry.Plane.XY));
            position += width;
        }
    }
}
