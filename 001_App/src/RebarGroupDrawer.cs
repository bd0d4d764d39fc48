/*
 * Builds the bar and plate geometry for a braced group as a flat array of IBeamSpec segments.
 * TryEvaluate reads the dimensions from the host, lays out a row of bars, and then calls AddPlates
 * six times. AddPlates stacks plates outward from an offset and rotates each stack into place. A
 * missing value clears the success flag but does not stop the geometry from being built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dialogs;

[Serializable]
internal sealed class RebarGroupDrawer : BarDrawerBase
{
    /// <summary>
    /// Supplies the plate groups and sample point arrays used by AddPlates; the numeric dimensions
    /// come from the host instead.
    /// </summary>
    protected readonly BraceCommand settings;

    internal RebarGroupDrawer(DrawerContext context, ParameterKey key, BraceCommand command)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
        settings = command;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object bars)
    {
        // A missing value only clears this flag, so reading and building continue and bars is
        // still filled.
        bool success = true;

        // Stays null unless the host is a ValuePair; it becomes the host that AddPlates uses to
        // evaluate group elements.
        ICalcerHost partner = null;
        if (host is ValuePair pair)
        {
            partner = pair.First();
            pair.Second();
        }

        List<IBeamSpec> specs = new List<IBeamSpec>();
        if (!host.TryGetValue2(NamedItem3.Material, out dynamic materialValue))
            success = false;

        OperatorKind material = materialValue;
        if (!host.TryGetValue2(BraceCommand.HeightKey, out dynamic heightValue))
            success = false;

        double height = heightValue;
        if (!host.TryGetValue2(BraceCommand.WidthKey, out dynamic widthValue))
            success = false;

        double width = widthValue;
        if (!host.TryGetValue2(BraceCommand.Spacing, out dynamic spacingValue))
            success = false;

        double spacing = spacingValue;
        if (!host.TryGetValue2(BraceCommand.Gap, out dynamic gapValue))
            success = false;

        double gap = gapValue;
        if (!host.TryGetValue2(BraceCommand.Margin, out dynamic marginValue))
            success = false;

        double margin = marginValue;
        if (!host.TryGetValue2(BraceCommand.Depth, out dynamic depthValue))
            success = false;

        double depth = depthValue;
        if (!host.TryGetValue2(BraceCommand.Count2, out dynamic countValue))
            success = false;

        double count = countValue;
        if (!host.TryGetValue2(BraceCommand.Pitch, out dynamic pitchValue))
            success = false;

        double pitch = pitchValue;
        if (!host.TryGetValue2(BraceCommand.Inset, out dynamic insetValue))
            success = false;

        double inset = insetValue;

        for (int index = 0; index < count; index++)
        {
            // Centres the row of bars on zero. For example, count 3 and pitch 100 give positions
            // -100, 0 and 100.
            double position = -(count - 1) * pitch / 2 + index * pitchValue;
            // Each bar has three segments: a vertical segment over the full height, a top
            // horizontal of the given width, and a bottom horizontal of length spacing. Their
            // thicknesses come from depth, gap and margin.
            specs.Add(new SegmentDimension(new devDept.Geometry.Point3D(position, -height / 2), new devDept.Geometry.Point3D(position, height / 2), depth, material, null, false));
            specs.Add(new SegmentDimension(new devDept.Geometry.Point3D(position - width / 2, height / 2), new devDept.Geometry.Point3D(position + width / 2, height / 2), gap, material, null, false));
            specs.Add(new SegmentDimension(new devDept.Geometry.Point3D(position - spacing / 2, -height / 2), new devDept.Geometry.Point3D(position + spacing / 2, -height / 2), margin, material, null, false));
        }

        // For example, count 3, pitch 100, depth 20, width 60 and spacing 80 give sideOffset 110
        // (the outer face of the outermost vertical) and endOffset 140 (the widest flange tip).
        double sideOffset = depth / 2 + ((count - 1) * pitch / 2), endOffset = (Math.Max(width, spacing) / 2) + ((count - 1) * pitch / 2);

        // The rotation angle sets the stacking direction: π/2 stacks along +Y, -π/2 along -Y, 0
        // along +X and π along -X. The middle and edge groups are each placed twice, so they are
        // mirrored on both X sides.
        AddPlates(partner, specs, settings.upperGroup, settings.samplePointsA, heightValue / 2, Math.PI / 2, materialValue);
        AddPlates(partner, specs, settings.lowerGroup, settings.samplePointsB, heightValue / 2, -Math.PI / 2, materialValue);
        AddPlates(partner, specs, settings.middleGroup, settings.samplePointsC, sideOffset, 0, materialValue);
        AddPlates(partner, specs, settings.middleGroup, settings.samplePointsC, sideOffset, Math.PI, materialValue);
        AddPlates(partner, specs, settings.edgeGroup, settings.samplePointsD, endOffset, 0, materialValue);
        AddPlates(partner, specs, settings.edgeGroup, settings.samplePointsD, endOffset, Math.PI, materialValue);

        bars = specs.ToArray();

        return success;
    }

    private void AddPlates(ICalcerHost host, List<IBeamSpec> specs, ElementListCalcer group, (double, double)[] extraPlates, double offset, double angle, OperatorKind material)
    {
        // Holds the running sum of thicknesses already placed, so each plate begins at the outer
        // face of the previous one.
        double position = 0;

        // Group elements are added before the extra pairs, so they sit closest to the offset.
        List<(double, double)> plates = new List<(double, double)>();
        if (group != null)
        {
            foreach (ElementDescriptor element in group.Elements)
            {
                // Each element's length and thickness are read through a pair made of the partner
                // host and the element.
                var elementPair = new ValuePair(host, element);
                elementPair.TryGetValue(ElementDescriptor.DepthKey, out dynamic lengthValue);
                double length = lengthValue;
                elementPair.TryGetValue(ElementDescriptor.Depth, out dynamic thicknessValue);
                double thickness = thicknessValue;
                plates.Add((length, thickness));
            }
        }

        if (extraPlates != null)
        {
            foreach ((double, double) extra in extraPlates)
            {
                plates.Add((extra.Item1, extra.Item2));
            }
        }

        foreach ((double, double) plate in plates)
        {
            double length = plate.Item1, thickness = plate.Item2;

            // Builds the plate at the origin, spanning length along Y and thickness along X.
            var segment = new SegmentDimension(new devDept.Geometry.Point3D(0, -length / 2), new devDept.Geometry.Point3D(0, length / 2), new devDept.Geometry.Point3D(thickness, -length / 2), material, null, false);
            // The plate is translated before it is rotated. For example, offset 50 and thicknesses
            // 10 then 20 place the centres at 55 and 70 along the stacking direction.
            specs.Add(segment.CreateTransformed(new devDept.Geometry.Translation(offset + position + (thickness / 2), 0, 0)).ApplyTransformation(new devDept.Geometry.Rotation(angle, devDept.Geometry.Vector3D.AxisZ)));

            position += thickness;
        }
    }
}
