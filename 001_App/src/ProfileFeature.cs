/*
 * Builds the 2D outline of a section made of two steel channels set apart by a gap, plus plate
 * pieces stacked above, below and to both sides. TryEvaluate reads the operator kind, height,
 * spacing, gap and closed flag from the host. It looks up channel dimensions for that height and
 * adds six SegmentDimension pieces for the channels. It then calls AppendSegments once per
 * direction, which lays rectangles side by side from a start distance and rotates them into place.
 */
using System;
using System.Collections.Generic;
using devDept.Geometry;
using IBeamSpec = Dialogs.IBeamSpec;
using ICalcerHost = Dialogs.ICalcerHost;

///Two channel sections facing each other, with end plates
[Serializable]
internal sealed class ProfileFeature : FeatureBase {
    /// <summary>
    /// Supplies the primary and secondary element groups and size ranges used for the plates; set
    /// once in the constructor.
    /// </summary>
    protected readonly ProfileParameters Parameters;

    internal ProfileFeature(FeatureContext context, FeatureKey key, ProfileParameters parameters) : base(context, key, false, StringDecoder.GetString(994725065)) {
        Parameters = parameters;
    }

    /// <summary>
    /// Returns false if any host value is missing. A missing size or flag ends the evaluation with
    /// an empty outline.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result) {
        bool success = true;
        ICalcerHost source = null;
        // When the host is a ValuePair, its first member is the host AppendSegments uses to read
        // element sizes; otherwise that stays null.
        ValuePair pair = host as ValuePair;
        if (pair != null) {
            source = pair.First();
            pair.Second();
        }
        List<IBeamSpec> segments = new List<IBeamSpec>();

        dynamic kindValue;
        // A missing operator kind only clears the success flag and evaluation continues, whereas
        // the four lookups below return the still-empty list at once.
        if (!host.TryGetValue2(NamedItem3.Operator, out kindValue)) {
            success = false;
        }
        OperatorKind kind = kindValue;

        dynamic heightValue;
        if (!host.TryGetValue2(ProfileParameters.InputLiteral, out heightValue)) {
            success = false;
            result = segments.ToArray();
            return success;
        }
        double height = heightValue;

        dynamic spacingValue;
        if (!host.TryGetValue2(ProfileParameters.TotalLiteral, out spacingValue)) {
            success = false;
            result = segments.ToArray();
            return success;
        }
        double spacing = spacingValue;

        dynamic gap;
        if (!host.TryGetValue2(ProfileParameters.BaseLiteral, out gap)) {
            success = false;
            result = segments.ToArray();
            return success;
        }
        double gapWidth = gap;

        dynamic closedValue;
        if (!host.TryGetValue2(ProfileParameters.EnabledLiteral, out closedValue)) {
            success = false;
            result = segments.ToArray();
            return success;
        }
        bool closed = closedValue;

        SteelSectionTables.GetValue(SectionKind.Channel, Axis.Mass, height);
        // Channel dimensions come from the table keyed by the section height.
        double flangeWidth = SteelSectionTables.GetValue(SectionKind.Channel, Axis.FlangeWidth, height);
        double webThickness = SteelSectionTables.GetValue(SectionKind.Channel, Axis.WebThickness, height);
        double flangeThickness = SteelSectionTables.GetValue(SectionKind.Channel, Axis.FlangeThickness, height);

        // left channel: web, top flange, bottom flange
        Point3D leftWebStart = new Point3D(-gap / 2d - flangeWidth + webThickness / 2d, -height / 2d);
        // Segments are given by their centreline and thickness. The left web sits half a web
        // thickness inside the outer edge; with gap 100, flange width 75 and web thickness 8 its
        // line is at x = -50 - 75 + 4 = -121.
        segments.Add(new SegmentDimension((Point2D)leftWebStart, (Point2D)new Point3D(-gap / 2d - flangeWidth + webThickness / 2d, height / 2d), webThickness, kind, null, false));
        Point3D leftTopStart = new Point3D(-gap / 2d - flangeWidth, height / 2d - flangeThickness / 2d);
        // Flanges run from the outer edge -gap/2 - flangeWidth in to the gap edge -gap/2, centred
        // half a flange thickness inside the top or bottom face, so the channels open toward each
        // other.
        segments.Add(new SegmentDimension((Point2D)leftTopStart, (Point2D)new Point3D(-gap / 2d - flangeWidth + flangeWidth, height / 2d - flangeThickness / 2d), flangeThickness, kind, null, false));
        Point3D leftBottomStart = new Point3D(-gap / 2d - flangeWidth, -height / 2d + flangeThickness / 2d);
        segments.Add(new SegmentDimension((Point2D)leftBottomStart, (Point2D)new Point3D(-gap / 2d - flangeWidth + flangeWidth, -height / 2d + flangeThickness / 2d), flangeThickness, kind, null, false));

        // right channel: web, top flange, bottom flange
        Point3D rightWebStart = new Point3D(gap / 2d + flangeWidth - webThickness / 2d, -height / 2d);
        // Mirror of the left channel about x = 0, with flanges running inward from gap/2 +
        // flangeWidth to gap/2.
        segments.Add(new SegmentDimension((Point2D)rightWebStart, (Point2D)new Point3D(gap / 2d + flangeWidth - webThickness / 2d, height / 2d), webThickness, kind, null, false));
        Point3D rightTopStart = new Point3D(gap / 2d + flangeWidth, height / 2d - flangeThickness / 2d);
        segments.Add(new SegmentDimension((Point2D)rightTopStart, (Point2D)new Point3D(gap / 2d + flangeWidth - flangeWidth, height / 2d - flangeThickness / 2d), flangeThickness, kind, null, false));
        Point3D rightBottomStart = new Point3D(gap / 2d + flangeWidth, -height / 2d + flangeThickness / 2d);
        segments.Add(new SegmentDimension((Point2D)rightBottomStart, (Point2D)new Point3D(gap / 2d + flangeWidth - flangeWidth, -height / 2d + flangeThickness / 2d), flangeThickness, kind, null, false));

        // Side plates start half a flange width plus half the spacing from the centre, while top
        // and bottom plates start at half the height.
        double plateOffset = SteelSectionTables.GetValue(SectionKind.Channel, Axis.FlangeWidth, height) / 2d + spacing / 2d;
        // Angles π/2 and -π/2 turn the primary stacks to above and below; 0 and π put the
        // secondary stacks right and left.
        AppendSegments(source, segments, Parameters.PrimaryChild, Parameters.PrimaryRange, heightValue / 2d, Math.PI / 2d, kindValue);
        AppendSegments(source, segments, Parameters.PrimaryChild, Parameters.PrimaryRange, heightValue / 2d, -Math.PI / 2d, kindValue);
        AppendSegments(source, segments, Parameters.SecondaryChild, Parameters.SecondaryRange, plateOffset, 0d, kindValue);
        AppendSegments(source, segments, Parameters.SecondaryChild, Parameters.SecondaryRange, plateOffset, Math.PI, kindValue);

        result = segments.ToArray();
        return success;
    }

    /// <summary>
    /// Sizes come first from anchor's elements, then from offsets, each as a (depth, width) pair;
    /// if both are null nothing is added.
    /// </summary>
    private void AppendSegments(ICalcerHost host, List<IBeamSpec> segments, ElementGroup anchor, (double, double)[] offsets, double start, double angle, OperatorKind kind) {
        double position = 0d;
        List<(double, double)> sizes = new List<(double, double)>();
        if (anchor != null) {
            foreach (ElementDescriptor element in anchor.Elements) {
                // Each element is read through a ValuePair of the host and that element; the
                // values under DepthKey and Depth become depth and width.
                ValuePair elementPair = new ValuePair(host, element);
                dynamic depthValue;
                elementPair.TryGetValue(ElementDescriptor.DepthKey, out depthValue);
                double depth = depthValue;
                dynamic widthValue;
                elementPair.TryGetValue(ElementDescriptor.Depth, out widthValue);
                double width = widthValue;
                sizes.Add((depth, width));
            }
        }
        if (offsets != null) {
            foreach ((double, double) offset in offsets) {
                sizes.Add((offset.Item1, offset.Item2));
            }
        }
        foreach ((double, double) size in sizes) {
            double depth = size.Item1;
            double width = size.Item2;
            // The piece spans the depth along y at x = 0, with the third point setting its width
            // along x.
            SegmentDimension segment = new SegmentDimension((Point2D)new Point3D(0d, -depth / 2d), (Point2D)new Point3D(0d, depth / 2d), (Point2D)new Point3D(width, -depth / 2d), kind, null, false);
            // Each piece is centred at start + position + width/2 before rotating about Z, so
            // pieces abut: start 100 with widths 10 then 20 gives spans 100 to 110 and 110 to 130.
            segments.Add(segment.CreateTransformed(new Translation(start + position + width / 2d, 0d, 0d)).Rotate2(new Rotation(angle, Vector3D.AxisZ)));
            position += width;
        }
    }
}
