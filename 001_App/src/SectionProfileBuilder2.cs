/*
 * Builds the geometry of a beam-style section profile as a list of segment dimensions, from
 * numeric parameters read out of a calculation host. TryEvaluate reads an operator kind and eight
 * doubles, adds six fixed segments centred on the origin, then calls AddStrips four times to
 * extend the profile outward along +Y, -Y, +X and -X. AddStrips gathers (depth, length) pairs from
 * an element list and an optional bounds array and lays them end to end, each starting where the
 * previous one ended. Each conversion from the host's object values to a number goes through a
 * runtime-binder call site kept in one of two nested static caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;
using devDept.Eyeshot;

/// <summary>
/// Produces an array of IBeamSpec describing one section, using the layers and bounds held in
/// Parameters for the strip parts.
/// </summary>
[System.SerializableAttribute()]
internal sealed class SectionProfileBuilder2 : ProfileBuilderBase {
    
    /// <summary>
    /// Supplies the upper and lower layer groups and bound arrays that TryEvaluate passes to
    /// AddStrips; the scalar dimensions come from the host instead.
    /// </summary>
    protected readonly SectionParameterSet Parameters;
    
    /// <summary>
    /// Stores the parameter set for later evaluation; the false flag and the decoded string are
    /// passed to the base class unchanged.
    /// </summary>
    internal SectionProfileBuilder2(BuilderOwner owner, ValueKey key, SectionParameterSet parameters) : 
            base(owner, key, false, StringDecoder.GetString(994725065)) {
        this.Parameters = parameters;
    }
    
    /// <summary>
    /// Fills result with the spec array and returns false if any of the nine host lookups failed. A
    /// failed lookup does not stop evaluation: the remaining values are still read and the array is
    /// still built and returned.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result) {
        System.Collections.Generic.List<IBeamSpec> specs;
        bool success = true;
        OperatorKind kind;
        double span;
        double depth;
        double load;
        double factor;
        ICalcerHost parentHost = null;
        double flangeWidth;
        double ratio;
        // When the host is a ValuePair, its First() becomes the host handed to AddStrips;
        // otherwise AddStrips receives null, and each ValuePair it builds gets a null host.
        ValuePair pair = host as ValuePair;
        if ((pair != null)) {
            parentHost = pair.First();
            pair.Second();
        }
        specs = new System.Collections.Generic.List<IBeamSpec>();
        double webLength;
        double offset;
        object kindValue;
        // Each parameter follows the same pattern: look up the key, clear success on a miss, then
        // convert the out value through a cached call site.
        if ((host.TryGetValue2(NamedItem3.CalcValueKey, out kindValue) == false)) {
            success = false;
        }
        // Call sites are created on first use and stored in static fields, so later evaluations of
        // any instance reuse the same conversion binder.
        if ((SectionProfileBuilder2.ParameterCallSites.KindSite == null)) {
            SectionProfileBuilder2.ParameterCallSites.KindSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, OperatorKind>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(OperatorKind), typeof(SectionProfileBuilder2)));
        }
        kind = SectionProfileBuilder2.ParameterCallSites.KindSite.Target(SectionProfileBuilder2.ParameterCallSites.KindSite, kindValue);
        object spanValue;
        if ((host.TryGetValue2(SectionParameterSet.SpanKey, out spanValue) == false)) {
            success = false;
        }
        if ((SectionProfileBuilder2.ParameterCallSites.SpanSite == null)) {
            SectionProfileBuilder2.ParameterCallSites.SpanSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
        }
        span = SectionProfileBuilder2.ParameterCallSites.SpanSite.Target(SectionProfileBuilder2.ParameterCallSites.SpanSite, spanValue);
        object depthValue;
        if ((host.TryGetValue2(SectionParameterSet.DepthKey, out depthValue) == false)) {
            success = false;
        }
        if ((SectionProfileBuilder2.ParameterCallSites.DepthSite == null)) {
            SectionProfileBuilder2.ParameterCallSites.DepthSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
        }
        depth = SectionProfileBuilder2.ParameterCallSites.DepthSite.Target(SectionProfileBuilder2.ParameterCallSites.DepthSite, depthValue);
        object webLengthValue;
        // The value read under ThicknessKey is the one stored in webLength, which sets the
        // thickness of the centre vertical segment.
        if ((host.TryGetValue2(SectionParameterSet.ThicknessKey, out webLengthValue) == false)) {
            success = false;
        }
        if ((SectionProfileBuilder2.ParameterCallSites.WebLengthSite == null)) {
            SectionProfileBuilder2.ParameterCallSites.WebLengthSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
        }
        webLength = SectionProfileBuilder2.ParameterCallSites.WebLengthSite.Target(SectionProfileBuilder2.ParameterCallSites.WebLengthSite, webLengthValue);
        object offsetValue;
        if ((host.TryGetValue2(SectionParameterSet.OffsetKey, out offsetValue) == false)) {
            success = false;
        }
        if ((SectionProfileBuilder2.ParameterCallSites.OffsetSite == null)) {
            SectionProfileBuilder2.ParameterCallSites.OffsetSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
        }
        offset = SectionProfileBuilder2.ParameterCallSites.OffsetSite.Target(SectionProfileBuilder2.ParameterCallSites.OffsetSite, offsetValue);
        object flangeWidthValue;
        // The value read under StressKey becomes flangeWidth, the horizontal extent of the two
        // segments placed at plus and minus (span/2 - load/2).
        if ((host.TryGetValue2(SectionParameterSet.StressKey, out flangeWidthValue) == false)) {
            success = false;
        }
        if ((SectionProfileBuilder2.ParameterCallSites.FlangeWidthSite == null)) {
            SectionProfileBuilder2.ParameterCallSites.FlangeWidthSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
        }
        flangeWidth = SectionProfileBuilder2.ParameterCallSites.FlangeWidthSite.Target(SectionProfileBuilder2.ParameterCallSites.FlangeWidthSite, flangeWidthValue);
        object loadValue;
        if ((host.TryGetValue2(SectionParameterSet.LoadKey, out loadValue) == false)) {
            success = false;
        }
        if ((SectionProfileBuilder2.ParameterCallSites.LoadSite == null)) {
            SectionProfileBuilder2.ParameterCallSites.LoadSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
        }
        load = SectionProfileBuilder2.ParameterCallSites.LoadSite.Target(SectionProfileBuilder2.ParameterCallSites.LoadSite, loadValue);
        object ratioValue;
        if ((host.TryGetValue2(SectionParameterSet.RatioKey, out ratioValue) == false)) {
            success = false;
        }
        // HeightSite converts the value read under RatioKey, and that value sets the height of the
        // two side segments.
        if ((SectionProfileBuilder2.ParameterCallSites.HeightSite == null)) {
            SectionProfileBuilder2.ParameterCallSites.HeightSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
        }
        ratio = SectionProfileBuilder2.ParameterCallSites.HeightSite.Target(SectionProfileBuilder2.ParameterCallSites.HeightSite, ratioValue);
        object factorValue;
        if ((host.TryGetValue2(SectionParameterSet.FactorKey, out factorValue) == false)) {
            success = false;
        }
        if ((SectionProfileBuilder2.ParameterCallSites.FactorSite == null)) {
            SectionProfileBuilder2.ParameterCallSites.FactorSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
        }
        factor = SectionProfileBuilder2.ParameterCallSites.FactorSite.Target(SectionProfileBuilder2.ParameterCallSites.FactorSite, factorValue);
        // Horizontal segment on y = 0 from -depth/2 to depth/2, with offset as its thickness
        // argument.
        specs.Add(new SegmentDimension(new devDept.Geometry.Point3D(-depth / 2, 0), new devDept.Geometry.Point3D(depth / 2, 0), offset, kind, null, false));
        // The upper and lower horizontal segments are drawn inward by half their thickness,
        // load/2, so their outer edges sit on plus and minus span/2; for example span 200 and load
        // 10 puts their centre lines at y = 95 and y = -95.
        specs.Add(new SegmentDimension(new devDept.Geometry.Point3D(-flangeWidth / 2, span / 2 - load / 2), new devDept.Geometry.Point3D(flangeWidth / 2, span / 2 - load / 2), load, kind, null, false));
        specs.Add(new SegmentDimension(new devDept.Geometry.Point3D(-flangeWidth / 2, -span / 2 + load / 2), new devDept.Geometry.Point3D(flangeWidth / 2, -span / 2 + load / 2), load, kind, null, false));
        // Vertical segment on x = 0 spanning the full height from -span/2 to span/2.
        specs.Add(new SegmentDimension(new devDept.Geometry.Point3D(0, -span / 2), new devDept.Geometry.Point3D(0, span / 2), webLength, kind, null, false));
        // The two side segments are drawn inward by factor/2, so their outer edges meet plus and
        // minus depth/2; for example depth 100 and factor 8 puts them at x = -46 and x = 46, each
        // running from -ratio/2 to ratio/2.
        specs.Add(new SegmentDimension(new devDept.Geometry.Point3D(-depth / 2 + factor / 2, -ratio / 2), new devDept.Geometry.Point3D(-depth / 2 + factor / 2, ratio / 2), factor, kind, null, false));
        specs.Add(new SegmentDimension(new devDept.Geometry.Point3D(depth / 2 - factor / 2, -ratio / 2), new devDept.Geometry.Point3D(depth / 2 - factor / 2, ratio / 2), factor, kind, null, false));
        // The upper strips start at span/2 and are rotated by plus and minus pi/2, so they extend
        // along +Y and then -Y. The lower strips start at depth/2 and are rotated by 0 and pi, so
        // they extend along +X and -X.
        this.AddStrips(parentHost, specs, this.Parameters.UpperLayer, this.Parameters.UpperBounds, span / 2, 1.5707963267948966, kind);
        this.AddStrips(parentHost, specs, this.Parameters.UpperLayer, this.Parameters.UpperBounds, span / 2, -1.5707963267948966, kind);
        this.AddStrips(parentHost, specs, this.Parameters.LowerLayer, this.Parameters.LowerBounds, depth / 2, 0, kind);
        this.AddStrips(parentHost, specs, this.Parameters.LowerLayer, this.Parameters.LowerBounds, depth / 2, 3.141592653589793, kind);
        // The array is returned even when success is false.
        result = specs.ToArray();
        return success;
    }
    
    /// <summary>
    /// Appends one rotated segment per strip to specs. Strips from group come first, in item order,
    /// followed by extraStrips. Either source may be null, in which case it adds nothing.
    /// </summary>
    private void AddStrips(ICalcerHost host, System.Collections.Generic.List<IBeamSpec> specs, ElementListCalcer group, (double Item1, double Item2)[] extraStrips, double startOffset, double angle, OperatorKind kind) {
        double position = 0;
        System.Collections.Generic.List<System.ValueTuple<double, double>> strips = new System.Collections.Generic.List<System.ValueTuple<double, double>>();
        double stripDepth;
        double stripLength;
        SegmentDimension segment;
        // For each element, depth and end value are read through a ValuePair of the host and the
        // descriptor; the read result is not checked, so the conversion runs on whatever was
        // returned.
        if ((group != null)) {
            foreach (ElementDescriptor descriptor in group.items) {
                ValuePair pair = new ValuePair(host, descriptor);
                double depthValue;
                double endValue;
                object rawDepth;
                pair.ReadValue(ElementDescriptor.DepthKey, out rawDepth);
                if ((SectionProfileBuilder2.PointCallSites.DepthSite == null)) {
                    SectionProfileBuilder2.PointCallSites.DepthSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
                }
                depthValue = SectionProfileBuilder2.PointCallSites.DepthSite.Target(SectionProfileBuilder2.PointCallSites.DepthSite, rawDepth);
                object rawEnd;
                pair.ReadValue(ElementDescriptor.EndValue, out rawEnd);
                if ((SectionProfileBuilder2.PointCallSites.EndValueSite == null)) {
                    SectionProfileBuilder2.PointCallSites.EndValueSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(SectionProfileBuilder2)));
                }
                endValue = SectionProfileBuilder2.PointCallSites.EndValueSite.Target(SectionProfileBuilder2.PointCallSites.EndValueSite, rawEnd);
                strips.Add(new System.ValueTuple<double, double>(depthValue, endValue));
            }
        }
        // Each bound tuple is used as (depth, length), in the same form as the pairs read from
        // group.
        if ((extraStrips != null)) {
            for (System.Int32 index = 0; (index < extraStrips.Length); index = (index + 1)) {
                (double Item1, double Item2) extra = extraStrips[index];
                    strips.Add(new System.ValueTuple<double, double>(extra.Item1, extra.Item2));
            }
        }
        // Strips are laid end to end: position accumulates the lengths already placed, so each
        // strip begins where the previous one ended.
        for (System.Int32 index = 0; (index < strips.Count); index = (index + 1)) {
            (double Item1, double Item2) strip = strips[index];
                stripDepth = strip.Item1;
                stripLength = strip.Item2;
                // The segment is built along the local X axis centred on y = 0, with stripDepth as
                // its vertical extent and stripLength as its reach.
                segment = new SegmentDimension(new devDept.Geometry.Point3D(0, -stripDepth / 2), new devDept.Geometry.Point3D(0, stripDepth / 2), new devDept.Geometry.Point3D(stripLength, -stripDepth / 2), kind, null, false);
                // The segment is translated to its centre at startOffset + position +
                // stripLength/2 and then rotated about the origin's Z axis. For example,
                // startOffset 100 with lengths 20 and 30 gives centres at 110 and 135 before
                // rotation.
                specs.Add(segment.CreateTransformed(new devDept.Geometry.Translation(startOffset + position + stripLength / 2, 0, 0)).Rotate2(new devDept.Geometry.Rotation(angle, devDept.Geometry.Vector3D.AxisZ)));
                // position grows only after the translation is computed, so the first strip starts
                // exactly at startOffset.
                position = (position + stripLength);
        }
    }
    
    /// <summary>
    /// Conversion sites for the per-element depth and end values read in AddStrips.
    /// </summary>
    private static class PointCallSites {
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> DepthSite;
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> EndValueSite;
    }
    
    /// <summary>
    /// Conversion sites for TryEvaluate: one to OperatorKind and eight to double, one per parameter
    /// key.
    /// </summary>
    private static class ParameterCallSites {
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, OperatorKind>> KindSite;
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> SpanSite;
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> DepthSite;
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> WebLengthSite;
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> OffsetSite;
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> FlangeWidthSite;
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> LoadSite;
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> HeightSite;
        
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> FactorSite;
    }
}
