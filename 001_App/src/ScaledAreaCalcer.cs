/*
 * Computes one scaled numeric total for a calculation host. It sums per-row contributions from the
 * top and bottom cells of the stored axis, then adds area terms built from loads and up to four
 * node styles read from the host. TryEvaluate first picks a data source from the host and pairs it
 * with each row to read that row's current, style and nominal values. It then reads nine values
 * directly from the host. Each value read passes through a dynamic conversion whose call site is
 * created once and kept in the nested static cache, and any missing value ends evaluation early
 * with a result of zero.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;

/// <summary>
/// Value source bound to one axis. The constructor passes the owner, the key, false and a decoded
/// text to the base, and keeps the axis.
/// </summary>
[Serializable]
internal sealed class ScaledAreaCalcer : ValueSourceBase
{
    /// <summary>
    /// Axis whose TopCell and BottomCell item lists supply the rows summed in TryEvaluate; it is
    /// set only in the constructor.
    /// </summary>
    private AxisKind3 axis;

    internal ScaledAreaCalcer(CalcerOwner b, ValueKey e, AxisKind3 i) : base(b, e, false, StringDecoder.GetString(994725065)) { this.axis = i; }

    /// <summary>
    /// Returns true on every path. A missing input is reported as a result of 0.0 rather than
    /// false, so to a caller a missing input and a real zero total look the same.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost b, out object e)
    {
        double total;
        double areaTerm;
        ICalcerHost source;
        double tertiary;
        double shearX;
        double rotation;
        TileStyle secondNode;
        double primary;
        double secondary;
        double shearY;
        TileStyle firstNode;
        TileStyle thirdNode;
        TileStyle fourthNode;
        double diagonal;
        // Rows are read against the first element of a ValuePair host. Any other host gets an
        // empty data source built from an empty host array, so row lookups are made against that
        // empty source instead.
        ValuePair pair = b as ValuePair;
        if (pair != null)
        {
            source = pair.First();
        }
        else
        {
            source = new EmptyDataSource(new ICalcerHost[0]);
        }
        total = 0.0;
        // Each row adds to the total. With a visible style it adds nominal times 1e-4, so nominal
        // 2500 gives 0.25. Otherwise it adds nominal times current times 1e-6, so nominal 2000 and
        // current 500 give 1.0. An empty item list adds nothing.
        foreach (ScaledValueRow row in axis.TopCell.Items)
        {
            // Pairs the chosen source with the row so the three lookups below resolve row values
            // in that context.
            ValuePair rowPair = new ValuePair(source, row);
            object currentObj;
            // A missing current value ends the whole evaluation with 0.0 and discards anything
            // summed so far, even though current is used only for non-visible styles.
            if (!rowPair.TryGetValue(ScaledValueRow.CurrentValue, out currentObj))
            {
                e = 0.0;
                return true;
            }
            // The conversion site is created on first use and then reused through the shared
            // static field. The dynamic conversion throws a runtime binder exception if the stored
            // object cannot be converted to double.
            if (CallSiteCache.SdConverter == null)
                CallSiteCache.SdConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
            double current = CallSiteCache.SdConverter.Target(CallSiteCache.SdConverter, currentObj);
            object styleObj;
            if (!rowPair.TryGetValue(ScaledValueRow.Style, out styleObj))
            {
                e = 0.0;
                return true;
            }
            if (CallSiteCache.XxConverter == null)
                CallSiteCache.XxConverter = CallSite<Func<CallSite, object, TileStyle>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(TileStyle), typeof(ScaledAreaCalcer)));
            TileStyle style = CallSiteCache.XxConverter.Target(CallSiteCache.XxConverter, styleObj);
            object nominalObj;
            if (!rowPair.TryGetValue(ScaledValueRow.NominalValue, out nominalObj))
            {
                e = 0.0;
                return true;
            }
            if (CallSiteCache.InConverter == null)
                CallSiteCache.InConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
            double nominal = CallSiteCache.InConverter.Target(CallSiteCache.InConverter, nominalObj);
            if (style.IsVisible())
            {
                total = total + nominal * 0.0001;
            }
            else
            {
                total = total + nominal * current * 0.000001;
            }
        }
        // Bottom cell rows follow the same rules as the top cell rows but use their own cached
        // conversion sites. Their contributions add to the same running total.
        foreach (ScaledValueRow row in axis.BottomCell.Items)
        {
            ValuePair rowPair = new ValuePair(source, row);
            object currentObj;
            if (!rowPair.TryGetValue(ScaledValueRow.CurrentValue, out currentObj))
            {
                e = 0.0;
                return true;
            }
            if (CallSiteCache.AndConverter == null)
                CallSiteCache.AndConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
            double current = CallSiteCache.AndConverter.Target(CallSiteCache.AndConverter, currentObj);
            object styleObj;
            if (!rowPair.TryGetValue(ScaledValueRow.Style, out styleObj))
            {
                e = 0.0;
                return true;
            }
            if (CallSiteCache.AnsConverter == null)
                CallSiteCache.AnsConverter = CallSite<Func<CallSite, object, TileStyle>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(TileStyle), typeof(ScaledAreaCalcer)));
            TileStyle style = CallSiteCache.AnsConverter.Target(CallSiteCache.AnsConverter, styleObj);
            object nominalObj;
            if (!rowPair.TryGetValue(ScaledValueRow.NominalValue, out nominalObj))
            {
                e = 0.0;
                return true;
            }
            if (CallSiteCache.IsConverter == null)
                CallSiteCache.IsConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
            double nominal = CallSiteCache.IsConverter.Target(CallSiteCache.IsConverter, nominalObj);
            if (style.IsVisible())
            {
                total = total + nominal * 0.0001;
            }
            else
            {
                total = total + nominal * current * 0.000001;
            }
        }
        // The nine host-level values are read straight from the host with TryGetValue2, not
        // through the row source. As with the rows, the first missing one returns 0.0 and drops
        // the row sums.
        object tertiaryObj;
        if (!b.TryGetValue2(AreaPlot.TertiaryAxialLoad, out tertiaryObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.XConverter == null)
            CallSiteCache.XConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
        tertiary = CallSiteCache.XConverter.Target(CallSiteCache.XConverter, tertiaryObj);
        object shearXObj;
        // The value read from ShearZLoad is stored as shearX and is used under that name in the
        // area terms below.
        if (!b.TryGetValue2(AreaPlot.ShearZLoad, out shearXObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.IdConverter == null)
            CallSiteCache.IdConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
        shearX = CallSiteCache.IdConverter.Target(CallSiteCache.IdConverter, shearXObj);
        object rotationObj;
        if (!b.TryGetValue2(AreaPlot.RotationLoad, out rotationObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.OnConverter == null)
            CallSiteCache.OnConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
        rotation = CallSiteCache.OnConverter.Target(CallSiteCache.OnConverter, rotationObj);
        object secondNodeObj;
        // Node references are converted to TileStyle. A null result is allowed here and only skips
        // that node's term further down.
        if (!b.TryGetValue2(AreaPlot.SecondNodeRef, out secondNodeObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.YConverter == null)
            CallSiteCache.YConverter = CallSite<Func<CallSite, object, TileStyle>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(TileStyle), typeof(ScaledAreaCalcer)));
        secondNode = CallSiteCache.YConverter.Target(CallSiteCache.YConverter, secondNodeObj);
        object primaryObj;
        if (!b.TryGetValue2(AreaPlot.PrimaryAxialLoad, out primaryObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.ZConverter == null)
            CallSiteCache.ZConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
        primary = CallSiteCache.ZConverter.Target(CallSiteCache.ZConverter, primaryObj);
        object secondaryObj;
        if (!b.TryGetValue2(AreaPlot.SecondaryAxialLoad, out secondaryObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.OrConverter == null)
            CallSiteCache.OrConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
        secondary = CallSiteCache.OrConverter.Target(CallSiteCache.OrConverter, secondaryObj);
        object shearYObj;
        if (!b.TryGetValue2(AreaPlot.ShearYLoad, out shearYObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.IfConverter == null)
            CallSiteCache.IfConverter = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledAreaCalcer)));
        shearY = CallSiteCache.IfConverter.Target(CallSiteCache.IfConverter, shearYObj);
        object firstNodeObj;
        if (!b.TryGetValue2(AreaPlot.FirstNodeRef, out firstNodeObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.AsConverter == null)
            CallSiteCache.AsConverter = CallSite<Func<CallSite, object, TileStyle>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(TileStyle), typeof(ScaledAreaCalcer)));
        firstNode = CallSiteCache.AsConverter.Target(CallSiteCache.AsConverter, firstNodeObj);
        object thirdNodeObj;
        if (!b.TryGetValue2(AreaPlot.ThirdNodeRef, out thirdNodeObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.ByConverter == null)
            CallSiteCache.ByConverter = CallSite<Func<CallSite, object, TileStyle>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(TileStyle), typeof(ScaledAreaCalcer)));
        thirdNode = CallSiteCache.ByConverter.Target(CallSiteCache.ByConverter, thirdNodeObj);
        object fourthNodeObj;
        if (!b.TryGetValue2(AreaPlot.FourthNodeRef, out fourthNodeObj))
        {
            e = 0.0;
            return true;
        }
        if (CallSiteCache.DaConverter == null)
            CallSiteCache.DaConverter = CallSite<Func<CallSite, object, TileStyle>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(TileStyle), typeof(ScaledAreaCalcer)));
        fourthNode = CallSiteCache.DaConverter.Target(CallSiteCache.DaConverter, fourthNodeObj);
        // Diagonal is the hypotenuse of tertiary and primary, so 3 and 4 give 5. The first three
        // area terms divide by it, so when both are zero those terms become infinite or NaN.
        diagonal = Math.Sqrt(Math.Pow(tertiary, 2.0) + Math.Pow(primary, 2.0));
        areaTerm = 0.0;
        // Each present node adds the mean of its minimum and maximum scale times a load
        // expression, scaled by 1e-6. For example, a node with scales 2 and 4 has a mean of 3.
        if (secondNode != null)
        {
            // Worked case: mean scale 3, shearX 10, tertiary 3, shearY 1 and diagonal 5 give 3 ×
            // 10 × 2 / 5 × 1e-6 = 12e-6.
            areaTerm = areaTerm + (secondNode.GetMinScale() + secondNode.GetMaxScale()) * 0.5 * shearX * (tertiary - shearY) / diagonal * 0.000001;
        }
        if (firstNode != null)
        {
            // The first node's load expression is shearY times the sum of primary, secondary and
            // shearX, divided by the diagonal.
            areaTerm = areaTerm + (firstNode.GetMinScale() + firstNode.GetMaxScale()) * 0.5 * shearY * (primary + secondary + shearX) / diagonal * 0.000001;
        }
        if (thirdNode != null)
        {
            // The third node's term halves tertiary times primary before dividing by the diagonal.
            // With 3 and 4 that is 6 / 5 = 1.2, which is then multiplied by the mean scale and
            // 1e-6.
            areaTerm = areaTerm + (thirdNode.GetMinScale() + thirdNode.GetMaxScale()) * 0.5 * tertiary * primary / 2.0 / diagonal * 0.000001;
        }
        if (fourthNode != null)
        {
            // The fourth node's term uses only rotation and is not divided by the diagonal.
            areaTerm = areaTerm + (fourthNode.GetMinScale() + fourthNode.GetMaxScale()) * 0.5 * rotation * 0.000001;
        }
        // The node terms are added once, only after every read has succeeded, so the result is the
        // row sum plus the area terms.
        total = total + areaTerm;
        e = total;
        return true;
    }

    /// <summary>
    /// Holds one dynamic conversion call site for each read in TryEvaluate, sixteen in all: ten
    /// convert to double and six to TileStyle. Each is filled on first use and shared by every
    /// instance of the class.
    /// </summary>
    private static class CallSiteCache
    {
        /// <summary>
        /// These three sites serve the top cell rows, converting current, style and nominal in that
        /// order.
        /// </summary>
        public static CallSite<Func<CallSite, object, double>> SdConverter;
        public static CallSite<Func<CallSite, object, TileStyle>> XxConverter;
        public static CallSite<Func<CallSite, object, double>> InConverter;
        /// <summary>
        /// These three sites serve the bottom cell rows, in the same order as the top cell sites.
        /// </summary>
        public static CallSite<Func<CallSite, object, double>> AndConverter;
        public static CallSite<Func<CallSite, object, TileStyle>> AnsConverter;
        public static CallSite<Func<CallSite, object, double>> IsConverter;
        /// <summary>
        /// The remaining sites serve the host-level reads, in the order TryEvaluate performs them.
        /// </summary>
        public static CallSite<Func<CallSite, object, double>> XConverter;
        public static CallSite<Func<CallSite, object, double>> IdConverter;
        public static CallSite<Func<CallSite, object, double>> OnConverter;
        public static CallSite<Func<CallSite, object, TileStyle>> YConverter;
        public static CallSite<Func<CallSite, object, double>> ZConverter;
        public static CallSite<Func<CallSite, object, double>> OrConverter;
        public static CallSite<Func<CallSite, object, double>> IfConverter;
        public static CallSite<Func<CallSite, object, TileStyle>> AsConverter;
        public static CallSite<Func<CallSite, object, TileStyle>> ByConverter;
        public static CallSite<Func<CallSite, object, TileStyle>> DaConverter;
    }
}
