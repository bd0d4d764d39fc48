/*
 * Builds the 2D section outline of a rectangular box as a set of strip segments. TryEvaluate reads
 * the style, height, width and wall thicknesses from the host. It adds four wall strips, then
 * calls AddSegments four times to lay out the projecting strips on each side. Each projection
 * comes from child element sizes followed by fixed vertex pairs. The result is an array of
 * IBeamSpec, even when some inputs were missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using devDept.Geometry;
using Rotation = devDept.Geometry.Rotation;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using Dialogs;

[Serializable]
internal sealed class SectionGeometryBuilder : GeometryCalcer
{
    /// <summary>
    /// Supplies the children and vertex arrays used for the projections: PrimaryChild and
    /// FirstVertices go on the top and bottom, SecondaryChild and SecondVertices on the left and
    /// right.
    /// </summary>
    protected readonly BeamSpanCommand Parameters;

    internal SectionGeometryBuilder(CalcerContext owner, CalcerKey key, BeamSpanCommand parameters) : base(owner, key, false, StringDecoder.GetString(994725065))
    {
        Parameters = parameters;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        bool success = true;
        ICalcerHost inner = null;
        // When the host is a ValuePair, its first part is the host passed to AddSegments for
        // evaluating child elements; the dimension values below are still read from the full host.
        if (host is ValuePair pair)
        {
            inner = pair.First();
            pair.Second();
        }

        List<IBeamSpec> segments = new List<IBeamSpec>();

        // A missing value clears success and falls back to a default, but evaluation continues, so
        // result is always assigned.
        if (!host.TryGetValue2(NamedItem3.CalcValueKey, out dynamic styleValue))
        {
            success = false;
            styleValue = default(OperatorKind);
        }

        OperatorKind style = styleValue;

        if (!host.TryGetValue2(BeamSpanCommand.YCoordinate, out dynamic heightValue))
        {
            success = false;
            heightValue = 0.0;
        }

        double height = heightValue;

        if (!host.TryGetValue2(BeamSpanCommand.XCoordinate, out dynamic widthValue))
        {
            success = false;
            widthValue = 0.0;
        }

        double width = widthValue;

        if (!host.TryGetValue2(BeamSpanCommand.PRatio, out dynamic webValue))
        {
            success = false;
            webValue = 0.0;
        }

        double webThickness = webValue;

        if (!host.TryGetValue2(BeamSpanCommand.MRatio, out dynamic flangeValue))
        {
            success = false;
            flangeValue = 0.0;
        }

        double flangeThickness = flangeValue;

        // Wall strips are placed on their centerlines. For width 200, height 300, web 10 and
        // flange 12, the webs run at x = ±95 and the flanges at y = ±144.
        segments.Add(new SegmentDimension(new Point3D(-width/2 + webThickness/2, -height/2), new Point3D(-width/2+webThickness/2, height/2), webThickness, style, null, false));
        segments.Add(new SegmentDimension(new Point3D(width / 2 - webThickness / 2, -height / 2), new Point3D(width / 2 - webThickness / 2, height / 2), webThickness, style, null, false));
        segments.Add(new SegmentDimension(new Point3D(-width / 2, -height / 2 + flangeThickness / 2), new Point3D(width / 2, -height / 2 + flangeThickness / 2), flangeThickness, style, null, false));
        segments.Add(new SegmentDimension(new Point3D(-width / 2, height / 2-flangeThickness/2), new Point3D(width / 2, height / 2-flangeThickness/2), flangeThickness, style, null, false));

        // The same sequence is added twice, mirrored, with offset height/2 rotated to +Y and -Y.
        AddSegments(inner, segments, Parameters.PrimaryChild, Parameters.FirstVertices, height/2, Math.PI/2, styleValue);
        AddSegments(inner, segments, Parameters.PrimaryChild, Parameters.FirstVertices, height/2, -Math.PI/2, styleValue);

        AddSegments(inner, segments, Parameters.SecondaryChild, Parameters.SecondVertices, width/2, 0, styleValue);
        AddSegments(inner, segments, Parameters.SecondaryChild, Parameters.SecondVertices, width/2, Math.PI, styleValue);
        result = segments.ToArray();
        return success;
    }

    /// <summary>
    /// Stacks strips outward along +X starting at offset, then rotates each one about Z by angle.
    /// </summary>
    private void AddSegments(ICalcerHost host, List<IBeamSpec> segments, ElementListCalcer child, (double,double)[] vertices, double offset, double angle, OperatorKind style)
    {
        double position = 0;
        List<(double, double)> sizes = new List<(double, double)>();
        // Child element sizes come first and vertex pairs after them, so both sets are laid end to
        // end in one run.
        if (child != null)
        {
            foreach (ElementDescriptor element in child.items)
            {
                ValuePair pair = new ValuePair(host, element);
                pair.TryGetValue(ElementDescriptor.DepthKey, out dynamic widthValue);
                double width = widthValue;
                pair.TryGetValue(ElementDescriptor.EndValue, out dynamic lengthValue);
                double length = lengthValue;
                sizes.Add((width, length));
            }
        }

        if (vertices != null)
        {
            foreach ((double,double) vertex in vertices)
            {
                sizes.Add((vertex.Item1, vertex.Item2));
            }
        }

        foreach ((double,double) size in sizes)
        {
            double width = size.Item1;
            double length = size.Item2;
            // In its local frame the strip is width wide in Y and starts at x = 0.
            SegmentDimension segment = new SegmentDimension(new Point3D(0, -width / 2), new Point3D(0, width / 2), new Point3D(length, -width / 2), style, null, false);
            // With offset 150, a first length of 40 gives a shift of 150 + 0 + 20 = 170. A
            // following length of 30 gives 150 + 40 + 15 = 205.
            segments.Add(segment.CreateTransformed(new Translation(offset + position + length / 2, 0, 0)).ApplyTransform(new Rotation(angle, Vector3D.AxisZ)));
            // Running total of lengths, so each strip starts where the previous one ended.
            position += length;
        }

    }
}
