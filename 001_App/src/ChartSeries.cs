/*
 * Holds a fixed set of series parameters and returns them through explicit ISeriesParameters
 * getters: a source, rebar, circle section, three numbers, start and end spans, and a list of
 * element objects. Transform is the only member that builds new data. It walks the elements in
 * order, clones and transforms each Point2D, and passes every other element to a member bound at
 * run time. It then wraps the resulting list in a new ChartSeries that reuses all other values.
 * The fields are readonly, so a transformed copy and the series it came from exist side by side.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using devDept.Geometry;
using Microsoft.CSharp.RuntimeBinder;

/// <summary>
/// Because the class is marked serializable, every field value, including each element object, must
/// be serializable for an instance to serialize; the static call-site cache is not part of any
/// instance.
/// </summary>
[System.Serializable()]
internal sealed class ChartSeries : CalcerInterop.BDSRRIS {
    
    private readonly SeriesSource source;
    
    private readonly Rebar rebar;
    
    private readonly CircleSection section;
    
    private readonly object[] elementValues;
    
    private readonly double firstValue;
    
    private readonly EdgeSpan startSpan;
    
    private readonly EdgeSpan endSpan;
    
    private readonly double secondValue;
    
    private readonly double thirdValue;
    
    /// <summary>
    /// Stores each argument as given; because elements is a params array, an array passed
    /// explicitly by the caller is kept by reference and shared, while loose arguments get a new
    /// array.
    /// </summary>
    internal ChartSeries(SeriesSource source, Rebar rebar, CircleSection section, double firstValue, double secondValue, double thirdValue, EdgeSpan startSpan, EdgeSpan endSpan, params object[] elements) {
        this.source = source;
        this.rebar = rebar;
        this.section = section;
        this.elementValues = elements;
        this.firstValue = firstValue;
        this.secondValue = secondValue;
        this.thirdValue = thirdValue;
        this.startSpan = startSpan;
        this.endSpan = endSpan;
    }
    
    SeriesSource CalcerInterop.ISeriesParameters.GetSource() {
        return this.source;
    }
    
    Rebar CalcerInterop.ISeriesParameters.GetRebar() {
        return this.rebar;
    }
    
    CircleSection CalcerInterop.ISeriesParameters.GetSection() {
        return this.section;
    }
    
    object[] CalcerInterop.ISeriesParameters.Elements {
        get {
            return this.ElementArray;
        }
    }
    
    /// <summary>
    /// Returns the stored array itself, not a copy, so writing into it changes the elements of this
    /// instance and of any instance built from the same array.
    /// </summary>
    internal object[] ElementArray {
        get {
            return this.elementValues;
        }
    }
    
    double CalcerInterop.ISeriesParameters.GetFirstValue() {
        return this.firstValue;
    }
    
    double CalcerInterop.ISeriesParameters.GetSecondValue() {
        return this.secondValue;
    }
    
    double CalcerInterop.ISeriesParameters.GetThirdValue() {
        return this.thirdValue;
    }
    
    EdgeSpan CalcerInterop.ISeriesParameters.GetStartSpan() {
        return this.startSpan;
    }
    
    EdgeSpan CalcerInterop.ISeriesParameters.GetEndSpan() {
        return this.endSpan;
    }
    
    /// <summary>
    /// Produces a new series rather than changing this one, and keeps the element order: for
    /// example, two points followed by one other object yield a three-entry list in that same
    /// order.
    /// </summary>
    CalcerInterop.ISeriesParameters CalcerInterop.ISeriesParameters.Transform(devDept.Geometry.Transformation transformation) {
        System.Collections.Generic.List<object> result = new System.Collections.Generic.List<object>();
        foreach (object item in this.elementValues) {
            if ((item is Point2D)) {
                // Cloning first leaves the Point2D held by this instance unchanged, since
                // TransformBy alters the clone in place.
                Point2D point = (((Point2D)item).Clone() as Point2D);
                point.TransformBy(transformation);
                result.Add(point);
            }
            else {
                // The call site is created on first use and kept in the static holder, so later
                // non-point elements reuse it and its cached bindings.
                if ((CallSiteHolder.InvokeSite == null)) {
                    // The list argument binds by its compile-time type, while the item uses its
                    // run-time type, so the member chosen can differ from one element to the next.
                    CallSiteHolder.InvokeSite = CallSite<Action<CallSite, System.Collections.Generic.List<object>, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994774351), null, typeof(ChartSeries), new CSharpArgumentInfo[] {
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)}));
                }
                CallSiteHolder.InvokeSite.Target(CallSiteHolder.InvokeSite, result, item);
            }
        }
        // Only the elements are transformed; the spans and the three numbers are carried over
        // exactly as they are.
        return new ChartSeries(this.source, this.rebar, this.section, this.firstValue, this.secondValue, this.thirdValue, this.startSpan, this.endSpan, result.ToArray());
    }
    
    /// <summary>
    /// Holds the lazily created call site, shared by every ChartSeries instance.
    /// </summary>
    private static class CallSiteHolder {
        
        public static CallSite<Action<CallSite, System.Collections.Generic.List<object>, object>> InvokeSite;
    }
}
