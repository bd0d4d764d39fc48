/*
 * Works out a rounded ratio of a net area to a gross area from values that a host yields by key.
 * NetAreaRatioCalc.TryEvaluate reads a shape, a primary property, spacing, final stiffness, a
 * limit and a height, converting each through lazily built dynamic call sites held in
 * CallSiteCache. It then clamps the stiffness to the limit and applies a closed-form area
 * expression. VariableBinding is a separate immutable record that ties a unit, label and weight to
 * a MathNet symbolic variable.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Numerics;
[System.Serializable] internal sealed class NetAreaRatioCalc : ValueSourceBase {
    private ShapeElement element;
    /// <summary>
    /// The base constructor receives the context, the key, a false flag and a decoded string. The
    /// shape element is kept in a field for this instance.
    /// </summary>
    internal NetAreaRatioCalc(CalcerNode context, CalcerKey key, ShapeElement shapeElement) : base(context, key, false, StringDecoder.GetString(994725065)) {
        element = shapeElement;
    }
    /// <summary>
    /// Returns true on every path. When an input is missing, the value is 0d if the shape or the
    /// primary property is absent, or an empty list if any later input is absent, and evaluation
    /// stops there.
    /// </summary>
    internal override bool TryEvaluate(CalcerInterop.ICalcerHost host, out object value) {
        double limit, height, baseValue;
        CalcerInterop.ICalcerHost source;
        // A ValuePair host supplies its First() as the lookup source for the primary property. Any
        // other host gets an EmptyDataSource built over an empty array.
        ValuePair pair = host as ValuePair;
        if (pair != null) {
            source = pair.First();
        } else {
            source = new EmptyDataSource(System.Array.Empty<CalcerInterop.ICalcerHost>());
        }
        double excess, grossArea;
        bool result = true;
        ConvertedValue shape;
        double spacing, netArea;
        object shapeValue;
        if (!host.TryGetValue2(CalcElementBase.Shape, out shapeValue)) {
            value = 0d;
            return true;
        }
        // Each call site is created on first use and stored in a static field, so all instances
        // share it. It converts the dynamic value with the C# runtime binder.
        if (CallSiteCache.ToExpressionSite == null) {
            CallSiteCache.ToExpressionSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConvertedValue>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(ConvertedValue), typeof(NetAreaRatioCalc)));
        }
        shape = CallSiteCache.ToExpressionSite.Target.Invoke((System.Runtime.CompilerServices.CallSite)CallSiteCache.ToExpressionSite, shapeValue);
        object lookupValue;
        // The primary property is looked up on a new pair of the source and the converted shape,
        // not on the host itself.
        if (!new ValuePair(source, shape).TryGetValue2(OperatorKind.PrimaryProperty, out lookupValue)) {
            value = 0d;
            return true;
        }
        if (CallSiteCache.ToDoubleFirst == null) {
            CallSiteCache.ToDoubleFirst = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(NetAreaRatioCalc)));
        }
        CallSiteCache.ToDoubleFirst.Target.Invoke((System.Runtime.CompilerServices.CallSite)CallSiteCache.ToDoubleFirst, lookupValue);
        object spacingValue;
        // Spacing, final stiffness, limit and height are read in this order. The first one missing
        // ends evaluation with an empty list.
        if (!host.TryGetValue2(EntityRecord.Spacing, out spacingValue)) {
            value = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
            return true;
        }
        if (CallSiteCache.ToDoubleSecond == null) {
            CallSiteCache.ToDoubleSecond = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(NetAreaRatioCalc)));
        }
        spacing = CallSiteCache.ToDoubleSecond.Target.Invoke((System.Runtime.CompilerServices.CallSite)CallSiteCache.ToDoubleSecond, spacingValue);
        object baseObject;
        if (!host.TryGetValue2(ShapeElement.FinalStiffness, out baseObject)) {
            value = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
            return true;
        }
        if (CallSiteCache.ToDoubleThird == null) {
            CallSiteCache.ToDoubleThird = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(NetAreaRatioCalc)));
        }
        baseValue = CallSiteCache.ToDoubleThird.Target.Invoke((System.Runtime.CompilerServices.CallSite)CallSiteCache.ToDoubleThird, baseObject);
        object limitObject;
        if (!host.TryGetValue2(ShapeElement.LimitValue, out limitObject)) {
            value = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
            return true;
        }
        if (CallSiteCache.ToDoubleFourth == null) {
            CallSiteCache.ToDoubleFourth = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(NetAreaRatioCalc)));
        }
        limit = CallSiteCache.ToDoubleFourth.Target.Invoke((System.Runtime.CompilerServices.CallSite)CallSiteCache.ToDoubleFourth, limitObject);
        object heightObject;
        if (!host.TryGetValue2(ShapeElement.Height, out heightObject)) {
            value = new System.Collections.Generic.List<System.Collections.Generic.IEnumerable<System.ValueTuple<string, object[]>>>();
            return true;
        }
        if (CallSiteCache.ToDoubleFifth == null) {
            CallSiteCache.ToDoubleFifth = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(NetAreaRatioCalc)));
        }
        height = CallSiteCache.ToDoubleFifth.Target.Invoke((System.Runtime.CompilerServices.CallSite)CallSiteCache.ToDoubleFifth, heightObject);
        // The stiffness value is raised to the limit when it is below it, so excess below is never
        // negative. For example, a base of 0.5 with a limit of 1 becomes 1, which gives an excess
        // of 0.
        if (baseValue < limit) {
            baseValue = limit;
        }
        excess = baseValue - limit;
        // Gross area is spacing times height squared. When spacing or height is zero, the division
        // below is a double division by zero and gives NaN or infinity rather than throwing.
        grossArea = spacing * height * height;
        // Worked example with spacing 2, height 10, limit 1 and base 3: excess is 2 and gross is
        // 200. Net is 200 − 15.70796 + 0.66667 − 40 + 2, which gives 146.95870.
        netArea = grossArea - Math.PI * limit * limit * 0.5 * height + 2d * limit * limit * limit / 3d - 2d * excess * limit * height + excess * limit * limit;
        // In the example above, 146.95870 / 200 = 0.734794, which rounds to 0.7348. Math.Round
        // with a digit count uses round-half-to-even at midpoints.
        value = Math.Round(netArea / grossArea, 4);
        return result;
    }
    /// <summary>
    /// The static fields are assigned without locking, so concurrent first calls may each build a
    /// site before one is kept.
    /// </summary>
    private static class CallSiteCache {
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, ConvertedValue>> ToExpressionSite;
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ToDoubleFirst;
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ToDoubleSecond;
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ToDoubleThird;
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ToDoubleFourth;
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ToDoubleFifth;
    }
}
/// <summary>
/// An immutable pairing of a unit, label, name and weight with a symbolic variable.
/// </summary>
[System.Serializable] internal class VariableBinding {
    internal readonly BaseUnit Unit;
    internal readonly string VariableName;
    internal readonly string Label;
    internal readonly double Weight;
    internal readonly MathNet.Symbolics.SymbolicExpression Variable;
    /// <summary>
    /// The label parameter comes before the name parameter, so callers passing them positionally
    /// must keep that order.
    /// </summary>
    internal VariableBinding(BaseUnit unit, string label, string name, double weight) {
        Unit = unit;
        VariableName = name;
        Label = label;
        Weight = weight;
        // The symbolic variable is built from the name once, at construction, and does not change
        // with the label.
        Variable = MathNet.Symbolics.SymbolicExpression.Variable(name);
    }
}
