/*
 * Turns values held by a calculation host into a one-element array holding a single ChartSeries.
 * TryEvaluate reads seven values from the host by PointSeriesNode descriptors and converts each
 * one through a dynamic-binder call site. It then takes a Dimension from the converted Rebar and
 * pairs it with a source taken from the host to evaluate two more doubles. Those values, two
 * EdgeSpan bounds and the stored node's points feed the ChartSeries constructor. Each call site
 * lives in the nested static CallSiteCache, is created on first use and is reused by every later
 * evaluation, across all instances.
 */
using System;

[Serializable]
sealed class ChartSeriesCalcer : ValueSourceBase
{
	/// <summary>
	/// Set once by the constructor; its points are fetched on each TryEvaluate call, not at
	/// construction.
	/// </summary>
	private PointSeriesNode pointSeries;
    internal ChartSeriesCalcer(CalcerContext context, ValueKey key, PointSeriesNode series) : 
        base(context, key, false, StringDecoder.GetString(994725065))
    {
		pointSeries = series;
	}
    /// <summary>
    /// Returns true only when all seven host lookups succeed, but result is assigned on every path
    /// that reaches the end, even after a failed lookup.
    /// </summary>
    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        bool success = true;
        Dialogs.ICalcerHost source;
        // When the host is a ValuePair, its First() becomes the source for the scaled pair built
        // below.
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            source = pair.First();
        }
        else
        {
            // For any other host, an EmptyDataSource built over an empty host array is used as the
            // source instead.
            source = new EmptyDataSource(new Dialogs.ICalcerHost[0]);
        }
        Rebar rebar;
        ValuePair scaledPair;
        double factor;
        BoxedValue minBound;
        double minLow, minValue;
        BoxedValue maxBound;
        double maxLow, maxValue;
        Dimension dimension;
        double length, amount;
        ChartSeries series;
        object[] points;
        object rawRebar;
        // Lookups read from the host itself, not from the source; a miss only clears success, and
        // conversion and construction still proceed with whatever the out value holds.
        if (!host.TryGetValue2(PointSeriesNode.RebarDescriptor, out rawRebar))
        {
            success = false;
        }
        // The call site is created lazily; CSharpBinderFlags.None applies the runtime binder's
        // implicit conversion rules, with ChartSeriesCalcer as the accessibility context.
        if (CallSiteCache.ConvertToReading == null)
        {
            CallSiteCache.ConvertToReading = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, Rebar>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(Rebar), typeof(ChartSeriesCalcer)));
        }
        // Target.Invoke performs the conversion; the runtime binder throws a
        // RuntimeBinderException when no conversion to Rebar exists for the value.
        rebar = CallSiteCache.ConvertToReading.Target.Invoke(CallSiteCache.ConvertToReading, rawRebar);
        object rawFactor;
        if (!host.TryGetValue2(PointSeriesNode.FirstValueDescriptor, out rawFactor))
        {
            success = false;
        }
        if (CallSiteCache.ConvertToDoubleA == null)
        {
            // Each conversion has its own call site even when the target type repeats, as with the
            // double sites A through G, so each caches its own bindings.
            CallSiteCache.ConvertToDoubleA = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ChartSeriesCalcer)));
        }
        factor = CallSiteCache.ConvertToDoubleA.Target.Invoke(CallSiteCache.ConvertToDoubleA, rawFactor);
        object rawMinBound;
        if (!host.TryGetValue2(PointSeriesNode.FirstRangeDescriptor, out rawMinBound))
        {
            success = false;
        }
        if (CallSiteCache.ConvertToVector == null)
        {
            CallSiteCache.ConvertToVector = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, BoxedValue>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(BoxedValue), typeof(ChartSeriesCalcer)));
        }
        minBound = CallSiteCache.ConvertToVector.Target.Invoke(CallSiteCache.ConvertToVector, rawMinBound);
        object rawMinLow;
        if (!host.TryGetValue2(PointSeriesNode.SecondValueDescriptor, out rawMinLow))
        {
            success = false;
        }
        if (CallSiteCache.ConvertToDoubleB == null)
        {
            CallSiteCache.ConvertToDoubleB = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ChartSeriesCalcer)));
        }
        minLow = CallSiteCache.ConvertToDoubleB.Target.Invoke(CallSiteCache.ConvertToDoubleB, rawMinLow);
        object rawMinValue;
        if (!host.TryGetValue2(PointSeriesNode.PairedValueDescriptor, out rawMinValue))
        {
            success = false;
        }
        if (CallSiteCache.ConvertToDoubleC == null)
        {
            CallSiteCache.ConvertToDoubleC = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ChartSeriesCalcer)));
        }
        minValue = CallSiteCache.ConvertToDoubleC.Target.Invoke(CallSiteCache.ConvertToDoubleC, rawMinValue);
        object rawMaxBound;
        if (!host.TryGetValue2(PointSeriesNode.SecondRangeDescriptor, out rawMaxBound))
        {
            success = false;
        }
        if (CallSiteCache.ConvertToVector2 == null)
        {
            CallSiteCache.ConvertToVector2 = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, BoxedValue>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(BoxedValue), typeof(ChartSeriesCalcer)));
        }
        maxBound = CallSiteCache.ConvertToVector2.Target.Invoke(CallSiteCache.ConvertToVector2, rawMaxBound);
        object rawMaxLow;
        if (!host.TryGetValue2(PointSeriesNode.ThirdValueDescriptor, out rawMaxLow))
        {
            success = false;
        }
        if (CallSiteCache.ConvertToDoubleD == null)
        {
            CallSiteCache.ConvertToDoubleD = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ChartSeriesCalcer)));
        }
        maxLow = CallSiteCache.ConvertToDoubleD.Target.Invoke(CallSiteCache.ConvertToDoubleD, rawMaxLow);
        object rawMaxValue;
        if (!host.TryGetValue2(PointSeriesNode.MaxValueDescriptor, out rawMaxValue))
        {
            success = false;
        }
        if (CallSiteCache.ConvertToDoubleE == null)
        {
            CallSiteCache.ConvertToDoubleE = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ChartSeriesCalcer)));
        }
        maxValue = CallSiteCache.ConvertToDoubleE.Target.Invoke(CallSiteCache.ConvertToDoubleE, rawMaxValue);
        if (CallSiteCache.ConvertToPoint == null)
        {
            CallSiteCache.ConvertToPoint = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, Dimension>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(Dimension), typeof(ChartSeriesCalcer)));
        }
        // The Dimension is read from the converted rebar's Label2 value, so the rebar conversion
        // above must complete before this line.
        dimension = CallSiteCache.ConvertToPoint.Target.Invoke(CallSiteCache.ConvertToPoint, rebar.GetCalcerValue(Rebar.Label2));
        // Pairing the source with the dimension lets the two evaluations below resolve their keys
        // against both.
        scaledPair = new ValuePair(source, dimension);
        if (CallSiteCache.ConvertToDoubleF == null)
        {
            CallSiteCache.ConvertToDoubleF = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ChartSeriesCalcer)));
        }
        // The length comes from the YieldStress evaluation and the amount from the ElasticModulus
        // evaluation, both routed through the same pair.
        length = CallSiteCache.ConvertToDoubleF.Target.Invoke(CallSiteCache.ConvertToDoubleF, scaledPair.Evaluate(Dimension.YieldStress));
        if (CallSiteCache.ConvertToDoubleG == null)
        {
            CallSiteCache.ConvertToDoubleG = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ChartSeriesCalcer)));
        }
        amount = CallSiteCache.ConvertToDoubleG.Target.Invoke(CallSiteCache.ConvertToDoubleG, scaledPair.Evaluate(ConvertedValue.ElasticModulus));
        EntityDescriptor descriptor = new EntityDescriptor(EntityKind.Series);
        Rebar seriesRebar = rebar;
        double seriesFactor = factor;
        double seriesLength = length;
        double seriesAmount = amount;
        // The minimum span takes the first range with the second and paired values; the maximum
        // span takes the second range with the third and max values.
        EdgeSpan minSpan = new EdgeSpan(minBound, minLow, minValue);
        EdgeSpan maxSpan = new EdgeSpan(maxBound, maxLow, maxValue);
        points = pointSeries.GetPoints2();
        // The third constructor argument is passed as null; the argument order must match the
        // ChartSeries constructor.
        series = new ChartSeries(descriptor, seriesRebar, null, seriesFactor, seriesLength, seriesAmount, minSpan, maxSpan, points);
        // The series is wrapped in a one-element array of Dialogs.BDSRRIS, so ChartSeries must be
        // assignable to that type.
        result = new Dialogs.BDSRRIS[] { series };
        return success;
    }
    /// <summary>
    /// Holds one static field per conversion; every field starts null and is filled the first time
    /// its conversion runs.
    /// </summary>
    private static class CallSiteCache
    {
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, Rebar>> ConvertToReading;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ConvertToDoubleA;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, BoxedValue>> ConvertToVector;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ConvertToDoubleB;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ConvertToDoubleC;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, BoxedValue>> ConvertToVector2;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ConvertToDoubleD;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ConvertToDoubleE;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, Dimension>> ConvertToPoint;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ConvertToDoubleF;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ConvertToDoubleG;
	}
}
