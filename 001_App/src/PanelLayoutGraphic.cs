/*
 * Builds a flat array of beam specs for a panel layout from dimensions read out of the calculation
 * host. TryEvaluate reads the kind and nine numeric parameters. It emits three segments per
 * column, with the columns centred on x = 0 at the given pitch, and then calls AddSegments six
 * times to stack more segments outward on the top, bottom and both sides. The settings object
 * supplies the element groups and fixed point lists for those stacks. A failed lookup clears the
 * returned success flag.
 */
using devDept.Geometry;
using devDept.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

[Serializable]
internal sealed class PanelLayoutGraphic : GraphicBase
{
    protected readonly BraceCommand settings;
    internal PanelLayoutGraphic(GraphicOwner owner, ParameterKey key, BraceCommand settings) : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        this.settings = settings;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        List<IBeamSpec> specs = default(List<IBeamSpec>);
        ICalcerHost parentHost = null;
        // When the host is a ValuePair, its first member becomes the host for the element lookups
        // in AddSegments; otherwise that host stays null.
        if (host is ValuePair pair)
        {
            parentHost = pair.First();
            pair.Second();
        }

        specs = new List<IBeamSpec>();
        if (!host.TryGetValue2(NamedItem3.Kind, out dynamic kindValue))
        {
            success = false;
        }

        OperatorKind kind = kindValue;
        if (!host.TryGetValue2(BraceCommand.HeightKey, out dynamic heightValue))
        {
            success = false;
        }

        double height = heightValue;
        if (!host.TryGetValue2(BraceCommand.WidthKey, out dynamic widthValue))
        {
            success = false;
        }

        double width = widthValue;
        if (!host.TryGetValue2(BraceCommand.Spacing, out dynamic spacingValue))
        {
            success = false;
        }

        double spacing = spacingValue;
        if (!host.TryGetValue2(BraceCommand.Gap, out dynamic gapValue))
        {
            success = false;
        }

        double gap = gapValue;
        if (!host.TryGetValue2(BraceCommand.Margin, out dynamic marginValue))
        {
            success = false;
        }

        double margin = marginValue;
        if (!host.TryGetValue2(BraceCommand.Depth, out dynamic depthValue))
        {
            success = false;
        }

        double depth = depthValue;
        if (!host.TryGetValue2(BraceCommand.Count2, out dynamic countValue))
        {
            success = false;
        }

        double count = countValue;
        if (!host.TryGetValue2(BraceCommand.Pitch, out dynamic pitchValue))
        {
            success = false;
        }

        double pitch = pitchValue;
        if (!host.TryGetValue2(BraceCommand.Inset, out dynamic insetValue))
        {
            success = false;
        }

        _ = (double)insetValue;
        // Column centres are spread symmetrically: count 3 and pitch 10 give x = -10, 0 and 10.
        // Because count is a double, a fractional count such as 2.5 still runs three iterations.
        for (int index = 0; index < count; index++)
        {
            double x = -(count - 1) * pitch / 2 + index * pitchValue;
            // This is the vertical post, from half the margin above the bottom edge to half the
            // gap below the top edge, with depth as its thickness.
            specs.Add(new SegmentDimension(new Point3D(x, -height / 2 + margin / 2), new Point3D(x, height / 2 - gap / 2), depth, kind, null, false));
            // The top bar spans width at the post's top and uses gap as its thickness.
            specs.Add(new SegmentDimension(new Point3D(x - width / 2, height / 2 - gap / 2), new Point3D(x + width / 2, height / 2 - gap / 2), gap, kind, null, false));
            // The bottom bar spans spacing at the post's foot and uses margin as its thickness.
            specs.Add(new SegmentDimension(new Point3D(x - spacing / 2, -height / 2 + margin / 2), new Point3D(x + spacing / 2, -height / 2 + margin / 2), margin, kind, null, false));
        }

        // This is the outer face of the outermost post. For example, depth 2, count 3 and pitch 10
        // give 1 + 10 = 11.
        double sideOffset = depth / 2 + (count - 1) * pitch / 2;
        // This uses the half-width of the wider bar plus half the spread of the column centres.
        double capOffset = System.Math.Max(width, spacing) / 2 + (count - 1) * pitch / 2;
        // Rotations of +90° and -90° send these stacks up and down. The 0 and π pairs below mirror
        // the middle and edge stacks to both sides.
        AddSegments(parentHost, specs, settings.upperGroup, settings.samplePointsA, heightValue / 2, Math.PI / 2, kindValue);
        AddSegments(parentHost, specs, settings.lowerGroup, settings.samplePointsB, heightValue / 2, -Math.PI / 2, kindValue);
        AddSegments(parentHost, specs, settings.middleGroup, settings.samplePointsC, sideOffset, 0, kindValue);
        AddSegments(parentHost, specs, settings.middleGroup, settings.samplePointsC, sideOffset, Math.PI, kindValue);
        AddSegments(parentHost, specs, settings.edgeGroup, settings.samplePointsD, capOffset, 0, kindValue);
        AddSegments(parentHost, specs, settings.edgeGroup, settings.samplePointsD, capOffset, Math.PI, kindValue);
        result = specs.ToArray();
        return success;
    }

    /// <summary>
    /// Collects (length, depth) pairs, group elements first and then the fixed points. Each pair
    /// becomes a segment of that length centred on y = 0, shifted out along X, then rotated about
    /// the origin by angle. The running position makes items abut: with offset 11 and depths 2 then
    /// 3, the centres fall at 12 and 15.5.
    /// </summary>
    private void AddSegments(ICalcerHost host, List<IBeamSpec> specs, ElementGroup group, System.ValueTuple<double, double>[] points, double offset, double angle, OperatorKind kind)
    {
        double position = 0;
        System.Collections.Generic.List<System.ValueTuple<double, double>> items = new System.Collections.Generic.List<System.ValueTuple<double, double>>();
        if (group != null)
        {
            foreach (ElementDescriptor element in group.Elements)
            {
                // Each element's values are read through a pair of the host and that element.
                ValuePair elementPair = new ValuePair(host, element);
                elementPair.ReadValue(ElementDescriptor.DepthKey, out dynamic lengthValue);
                double length = lengthValue;
                elementPair.ReadValue(ElementDescriptor.Depth, out dynamic depthValue);
                double depth = depthValue;
                items.Add(new System.ValueTuple<double, double>(length, depth));
            }
        }

        if (points != null)
        {
            foreach (var point in points)
            {
                items.Add(new System.ValueTuple<double, double>(point.Item1, point.Item2));
            }
        }

        foreach (var item in items)
        {
            var length = item.Item1;
            var depth = item.Item2;
            var segment = new SegmentDimension(new Point3D(0, -length / 2), new Point3D(0, length / 2), new Point3D(depth, -length / 2), kind, null, false);
            specs.Add(segment.CreateTransformed(new devDept.Geometry.Translation(offset + position + depth / 2, 0, 0)).ApplyTransformation(new devDept.Geometry.Rotation(angle, devDept.Geometry.Vector3D.AxisZ)));
            position += depth;
        }
    }
}
