/*
 * Builds a beam's 2D cross-section as planar regions. The outline has a top flange, a web and a
 * bottom flange; it is repeated count times at a fixed pitch, centred on the origin, and
 * rectangular plates are stacked above, below and on both sides of it. TryEvaluate reads each
 * dimension from the host, builds the outlines, then passes one shared region list to the
 * plate-placing calls in turn, so each call appends to it. Three dynamic call sites are created on
 * first use and cached in static fields that every instance shares. The result is one
 * RegionCollection tagged with the profile kind.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// Value source whose evaluation turns beam dimensions and plate groups into a RegionCollection.
/// </summary>
[Serializable]
internal sealed class BeamSectionCalcer : ValueSourceBase
{
    /// <summary>
    /// Key whose value is converted to the OperatorKind that tags the output collection.
    /// </summary>
    protected readonly ParameterKey profileKey;
    /// <summary>
    /// Supplies the plate groups and the fixed plate-size arrays for each side of the section.
    /// </summary>
    protected readonly BraceCommand Parameters;

    /// <summary>
    /// The name passed to the base comes from StringDecoder; the false flag is passed through
    /// unchanged.
    /// </summary>
    internal BeamSectionCalcer(CalcerOwner owner, ParameterKey outputKey, ParameterKey profileKey, BraceCommand parameters) : base(owner, outputKey, false, StringDecoder.GetString(994725065))
    {
        this.profileKey = profileKey;
        Parameters = parameters;
    }

    /// <summary>
    /// Returns complete, which turns false when any input key is missing; result is always
    /// assigned.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ICalcerHost innerHost = null;
        // When the host is a ValuePair, its first member becomes the host for plate lookups;
        // otherwise innerHost stays null and is passed on as null.
        ValuePair pair = (object)host as ValuePair;
        if (pair != null)
        {
            innerHost = pair.First();
            pair.Second();
        }
        bool complete = true;
        List<ICurve> curves = new List<ICurve>();

        object kindValue;
        if (!host.TryGetValue2(profileKey, out kindValue))
        {
            complete = false;
        }
        // Conversion runs even when the lookup failed, on whatever kindValue holds.
        OperatorKind kind = (dynamic)kindValue;

        LengthUnit unit = default(LengthUnit);
        object arcValue;
        // Any arc-segment unit other than the default short-circuits: the result is an empty
        // BodySet array and the method reports success.
        if (host.TryGetValue2(ContextKey.ArcSegment, out arcValue))
        {
            unit = ((ArcSegmentValue)(dynamic)arcValue).Unit;
        }
        if (unit != default(LengthUnit))
        {
            result = new BodySet[0];
            return true;
        }

        object heightValue;
        if (!host.TryGetValue2(BraceCommand.HeightKey, out heightValue))
        {
            complete = false;
        }
        dynamic height = heightValue;
        double heightNumber = height;

        object widthValue;
        if (!host.TryGetValue2(BraceCommand.WidthKey, out widthValue))
        {
            complete = false;
        }
        double width = (dynamic)widthValue;

        object spacingValue;
        if (!host.TryGetValue2(BraceCommand.Spacing, out spacingValue))
        {
            complete = false;
        }
        double spacing = (dynamic)spacingValue;

        object gapValue;
        if (!host.TryGetValue2(BraceCommand.Gap, out gapValue))
        {
            complete = false;
        }
        double gap = (dynamic)gapValue;

        object marginValue;
        if (!host.TryGetValue2(BraceCommand.Margin, out marginValue))
        {
            complete = false;
        }
        double margin = (dynamic)marginValue;

        object depthValue;
        if (!host.TryGetValue2(BraceCommand.Depth, out depthValue))
        {
            complete = false;
        }
        double depth = (dynamic)depthValue;

        object pitchValue;
        if (!host.TryGetValue2(BraceCommand.Pitch, out pitchValue))
        {
            complete = false;
        }
        double pitch = (dynamic)pitchValue;

        object insetValue;
        if (!host.TryGetValue2(BraceCommand.Inset, out insetValue))
        {
            complete = false;
        }
        double inset = (dynamic)insetValue;

        object countValue;
        if (!host.TryGetValue2(BraceCommand.Count2, out countValue))
        {
            complete = false;
        }
        double count = (dynamic)countValue;

        // Example: height 200, gap 10, margin 10 gives topInner 90 and bottomInner 90, so each
        // flange is 10 thick; halfDepth is half the web thickness.
        double halfDepth = depth / 2d;
        double topInner = height / 2d - gap;
        double bottomInner = height / 2d - margin;

        // Twelve lines trace one closed outline. Example: width 100, depth 20, spacing 60 runs
        // (50,90)→(50,100)→(-50,100)→(-50,90)→(-10,90)→(-10,-90)→(-30,-90)→(-30,-100)→(30,-100)→(30,-90)→(10,-90)→(10,90)
        // and back to the start.
        curves.Add(new Line(Plane.XY, new Point2D(width / 2d, topInner), new Point2D(width / 2d, height / 2d)));
        curves.Add(new Line(Plane.XY, new Point2D(width / 2d, height / 2d), new Point2D(-width / 2d, height / 2d)));
        curves.Add(new Line(Plane.XY, new Point2D(-width / 2d, height / 2d), new Point2D(-width / 2d, topInner)));
        curves.Add(new Line(Plane.XY, new Point2D(-width / 2d, topInner), new Point2D(-halfDepth, topInner)));
        curves.Add(new Line(Plane.XY, new Point2D(-halfDepth, topInner), new Point2D(-halfDepth, -bottomInner)));
        curves.Add(new Line(Plane.XY, new Point2D(-halfDepth, -bottomInner), new Point2D(-spacing / 2d, -bottomInner)));
        curves.Add(new Line(Plane.XY, new Point2D(-spacing / 2d, -bottomInner), new Point2D(-spacing / 2d, -height / 2d)));
        curves.Add(new Line(Plane.XY, new Point2D(-spacing / 2d, -height / 2d), new Point2D(spacing / 2d, -height / 2d)));
        curves.Add(new Line(Plane.XY, new Point2D(spacing / 2d, -height / 2d), new Point2D(spacing / 2d, -bottomInner)));
        curves.Add(new Line(Plane.XY, new Point2D(spacing / 2d, -bottomInner), new Point2D(halfDepth, -bottomInner)));
        curves.Add(new Line(Plane.XY, new Point2D(halfDepth, -bottomInner), new Point2D(halfDepth, topInner)));
        curves.Add(new Line(Plane.XY, new Point2D(halfDepth, topInner), new Point2D(width / 2d, topInner)));

        List<Region> regions = new List<Region>();
        CompositeCurve outline = new CompositeCurve((IEnumerable<ICurve>)curves);
        // count is a double, so a fractional count rounds up in the number of copies; zero or less
        // gives no outline regions.
        for (int index = 0; index < count; index++)
        {
            CompositeCurve copy = ((Entity)outline).Clone() as CompositeCurve;
            if (CallSiteCache.AddCurveSite == null)
            {
                CallSiteCache.AddCurveSite = CallSite<Action<CallSite, CompositeCurve, object, int>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(995041644), null, typeof(BeamSectionCalcer), new CSharpArgumentInfo[]
                {
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
                }));
            }
            // Centres the copies on the origin. Example: count 3, pitch 200 gives shifts -200, 0
            // and 200.
            object shift = -(count - 1d) * pitch / 2d + index * (dynamic)pitchValue;
            // Invokes, on the copy, a member whose name comes from StringDecoder, with the shift
            // and 0 as arguments.
            CallSiteCache.AddCurveSite.Target(CallSiteCache.AddCurveSite, copy, shift, 0);
            regions.Add(new Region((ICurve)copy, Plane.XY));
        }

        // Outer x of the outermost web. Example: depth 20, count 3, pitch 200 gives 10 + 200 =
        // 210.
        double webOffset = depth / 2d + (count - 1d) * pitch / 2d;
        // Outer x of the wider flange on the outermost copy. Example: width 100, spacing 60 with
        // the same count and pitch gives 50 + 200 = 250.
        double flangeOffset = Math.Max(width, spacing) / 2d + (count - 1d) * pitch / 2d;

        if (CallSiteCache.InvokeLayoutSite == null)
        {
            CallSiteCache.InvokeLayoutSite = CreateLayoutSite(995041660);
        }
        object halfHeight = height / 2d;
        // Calls a method on this instance, bound at run time by a decoded name, with the shape of
        // AddPlates: upper plates at half height, turned by +π/2 so they stack upward.
        CallSiteCache.InvokeLayoutSite.Target(CallSiteCache.InvokeLayoutSite, this, innerHost, regions, Parameters.upperGroup, Parameters.samplePointsA, halfHeight, Math.PI / 2d);

        if (CallSiteCache.InvokeLayoutSiteB == null)
        {
            CallSiteCache.InvokeLayoutSiteB = CreateLayoutSite(995041649);
        }
        object halfHeightB = height / 2d;
        // Same call shape for the lower group, turned by -π/2 so those plates stack downward.
        CallSiteCache.InvokeLayoutSiteB.Target(CallSiteCache.InvokeLayoutSiteB, this, innerHost, regions, Parameters.lowerGroup, Parameters.samplePointsB, halfHeightB, -Math.PI / 2d);

        // Web-side plates go on the +x side at angle 0 and are mirrored to the -x side by π;
        // flange-edge plates follow the same pattern.
        AddPlates(innerHost, regions, Parameters.middleGroup, Parameters.samplePointsC, webOffset, 0d);
        AddPlates(innerHost, regions, Parameters.middleGroup, Parameters.samplePointsC, webOffset, Math.PI);
        AddPlates(innerHost, regions, Parameters.edgeGroup, Parameters.samplePointsD, flangeOffset, 0d);
        AddPlates(innerHost, regions, Parameters.edgeGroup, Parameters.samplePointsD, flangeOffset, Math.PI);

        // Every region, outlines and plates alike, ends up in this single collection.
        RegionCollection collection = new RegionCollection(kind, regions.ToArray());
        result = new BodySet[] { collection };
        return complete;
    }

    /// <summary>
    /// Builds a call site that invokes a simple-named member with seven arguments; only the sixth,
    /// the offset, is typed at run time.
    /// </summary>
    private static CallSite<Action<CallSite, BeamSectionCalcer, ICalcerHost, List<Region>, ElementGroup, ValueTuple<double, double>[], object, double>> CreateLayoutSite(int nameId)
    {
        return CallSite<Action<CallSite, BeamSectionCalcer, ICalcerHost, List<Region>, ElementGroup, ValueTuple<double, double>[], object, double>>.Create(Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName | CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(nameId), null, typeof(BeamSectionCalcer), new CSharpArgumentInfo[]
        {
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
        }));
    }

    /// <summary>
    /// Appends one rectangle per plate, stacked outward from offset along +x and then rotated about
    /// the origin by angle.
    /// </summary>
    private void AddPlates(ICalcerHost host, List<Region> regions, ElementGroup group, ValueTuple<double, double>[] sizes, double offset, double angle)
    {
        // Running distance from offset to the inner edge of the next plate.
        double position = 0d;
        List<ValueTuple<double, double>> plates = new List<ValueTuple<double, double>>();
        // Group elements come first, then the fixed sizes; TryGet results are not checked before
        // the conversions.
        if (group != null)
        {
            foreach (ElementDescriptor element in group.Elements)
            {
                ValuePair pair = new ValuePair(host, element);
                object thicknessValue;
                pair.TryGet(ElementDescriptor.DepthKey, out thicknessValue);
                double thickness = (dynamic)thicknessValue;
                object plateWidthValue;
                pair.TryGet(ElementDescriptor.Depth, out plateWidthValue);
                double plateWidth = (dynamic)plateWidthValue;
                plates.Add(new ValueTuple<double, double>(thickness, plateWidth));
            }
        }
        // Each tuple is (thickness, width), the same order as the group-derived entries.
        if (sizes != null)
        {
            foreach (ValueTuple<double, double> size in sizes)
            {
                plates.Add(new ValueTuple<double, double>(size.Item1, size.Item2));
            }
        }
        foreach (ValueTuple<double, double> plate in plates)
        {
            double thickness = plate.Item1;
            double plateWidth = plate.Item2;
            // Rectangle centred at the origin, width along x and thickness along y. The
            // translation puts its inner edge at offset + position. Example: offset 210 with
            // widths 12 then 8 spans 210..222, then 222..230; a π rotation maps these to
            // -222..-210 and -230..-222.
            CompositeCurve outline = new CompositeCurve((IEnumerable<ICurve>)new List<ICurve>
            {
                new Line(Plane.XY, new Point2D(-plateWidth / 2d, -thickness / 2d), new Point2D(plateWidth / 2d, -thickness / 2d)),
                new Line(Plane.XY, new Point2D(plateWidth / 2d, -thickness / 2d), new Point2D(plateWidth / 2d, thickness / 2d)),
                new Line(Plane.XY, new Point2D(plateWidth / 2d, thickness / 2d), new Point2D(-plateWidth / 2d, thickness / 2d)),
                new Line(Plane.XY, new Point2D(-plateWidth / 2d, thickness / 2d), new Point2D(-plateWidth / 2d, -thickness / 2d))
            });
            ((Entity)outline).Translate(offset + position + plateWidth / 2d, 0d, 0d);
            ((Entity)outline).Rotate(angle, Vector3D.AxisZ);
            regions.Add(new Region((ICurve)outline, Plane.XY));
            // Advances past this plate so the next one starts at its outer edge.
            position += plateWidth;
        }
    }

    /// <summary>
    /// Lazily filled call sites, created on the first evaluation and then reused by every instance.
    /// </summary>
    private static class CallSiteCache
    {
        public static CallSite<Action<CallSite, CompositeCurve, object, int>> AddCurveSite;
        public static CallSite<Action<CallSite, BeamSectionCalcer, ICalcerHost, List<Region>, ElementGroup, ValueTuple<double, double>[], object, double>> InvokeLayoutSite;
        public static CallSite<Action<CallSite, BeamSectionCalcer, ICalcerHost, List<Region>, ElementGroup, ValueTuple<double, double>[], object, double>> InvokeLayoutSiteB;
    }
}
