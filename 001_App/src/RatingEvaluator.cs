/*
 * Computes a dimensionless exponent from a set of named measures read for a host. TryEvaluate
 * wraps the host's first element and the injected SensitivityMeasureSet in a ValuePair and looks
 * up eight keys, returning false as soon as any key is missing. It estimates a period from a
 * height and a bucket item's group and type, adjusts it toward an analytically supplied period,
 * and maps that period piecewise onto an exponent between 1 and 2. All dynamic conversions go
 * through lazily created call sites that every instance shares.
 */
using Dialogs;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Runtime.CompilerServices;

[System.Serializable]
internal sealed class RatingEvaluator : ValueSourceBase {
    /// <summary>
    /// Measure set paired with the host's source on each evaluation to resolve the keyed values.
    /// </summary>
    private SensitivityMeasureSet measureSet;
    internal RatingEvaluator(CalcerContext context, CalcerDefinition definition, SensitivityMeasureSet measures) : base(context, definition, false, StringDecoder.GetString(994725065)) {
        measureSet = measures;
    }
    internal override bool TryEvaluate(ICalcerHost host, out object result) {
        double period;
        ValuePair values;
        double height;
        BucketItem item;
        double analyticalPeriod, exponent;
        ICalcerHost source;
        // A host that is not a ValuePair still gets evaluated, against an empty data source, so
        // the lookups below decide the outcome.
        ValuePair pair = (object)host as ValuePair;
        if (pair != null) {
            source = pair.First();
        } else {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }
        values = new ValuePair(source, measureSet);
        bool hasInfill;
        object rateValue;
        // Every lookup follows the same pattern: a missing key yields a null result and false, and
        // no later step runs.
        if (!values.TryGetValue(SensitivityMeasureSet.ShiftDescriptor, out rateValue)) {
            result = null;
            return false;
        }
        // Each call site is built on first use and stored in CallSiteCache, so later evaluations
        // reuse the bound conversion.
        if (CallSiteCache.WeightSite == null) {
            CallSiteCache.WeightSite = CallSite<Func<CallSite , object , double>>.Create(Binder.Convert(CSharpBinderFlags.None , typeof(double) , typeof(RatingEvaluator)));
        }
        // The converted value is discarded, but a value that cannot convert to double still makes
        // the binder throw instead of returning false.
        CallSiteCache.WeightSite.Target(CallSiteCache.WeightSite , rateValue);
        object heightValue;
        if (!values.TryGetValue(SensitivityMeasureSet.ScaleKey, out heightValue)) {
            result = null;
            return false;
        }
        if (CallSiteCache.ScaleSite == null) {
            CallSiteCache.ScaleSite = CallSite<Func<CallSite , object , double>>.Create(Binder.Convert(CSharpBinderFlags.None , typeof(double) , typeof(RatingEvaluator)));
        }
        height = CallSiteCache.ScaleSite.Target(CallSiteCache.ScaleSite , heightValue);
        // The stored height is scaled down by 100, so a stored 1600 becomes 16.
        height /= 100d;
        object infoValue;
        if (!values.TryGetValue(SensitivityMeasureSet.InfoKey, out infoValue)) {
            result = null;
            return false;
        }
        if (CallSiteCache.LevelSite == null) {
            CallSiteCache.LevelSite = CallSite<Func<CallSite , object , ChoiceValue>>.Create(Binder.Convert(CSharpBinderFlags.None , typeof(ChoiceValue) , typeof(RatingEvaluator)));
        }
        CallSiteCache.LevelSite.Target(CallSiteCache.LevelSite , infoValue);
        object slotValue;
        if (!values.TryGetValue(SensitivityMeasureSet.MaturityDescriptor, out slotValue)) {
            result = null;
            return false;
        }
        if (CallSiteCache.KindSite == null) {
            CallSiteCache.KindSite = CallSite<Func<CallSite , object , ItemSlot>>.Create(Binder.Convert(CSharpBinderFlags.None , typeof(ItemSlot) , typeof(RatingEvaluator)));
        }
        CallSiteCache.KindSite.Target(CallSiteCache.KindSite , slotValue);
        object detailsValue;
        if (!values.TryGetValue(SensitivityMeasureSet.BucketDescriptor, out detailsValue)) {
            result = null;
            return false;
        }
        if (CallSiteCache.ItemSite == null) {
            CallSiteCache.ItemSite = CallSite<Func<CallSite , object , BucketItem>>.Create(Binder.Convert(CSharpBinderFlags.None , typeof(BucketItem) , typeof(RatingEvaluator)));
        }
        item = CallSiteCache.ItemSite.Target(CallSiteCache.ItemSite , detailsValue);
        object flagValue;
        if (!values.TryGetValue(SensitivityMeasureSet.EnabledDescriptor, out flagValue)) {
            result = null;
            return false;
        }
        if (CallSiteCache.DiscountedSite == null) {
            CallSiteCache.DiscountedSite = CallSite<Func<CallSite , object , bool>>.Create(Binder.Convert(CSharpBinderFlags.None , typeof(bool) , typeof(RatingEvaluator)));
        }
        hasInfill = CallSiteCache.DiscountedSite.Target(CallSiteCache.DiscountedSite , flagValue);
        object periodValue;
        if (!values.TryGetValue(SensitivityMeasureSet.ValueKey, out periodValue)) {
            result = null;
            return false;
        }
        if (CallSiteCache.LimitSite == null) {
            CallSiteCache.LimitSite = CallSite<Func<CallSite , object , double>>.Create(Binder.Convert(CSharpBinderFlags.None , typeof(double) , typeof(RatingEvaluator)));
        }
        analyticalPeriod = CallSiteCache.LimitSite.Target(CallSiteCache.LimitSite , periodValue);
        object modifierValue;
        if (!values.TryGetValue(SensitivityMeasureSet.FrequencyDescriptor, out modifierValue)) {
            result = null;
            return false;
        }
        if (CallSiteCache.RequestSite == null) {
            CallSiteCache.RequestSite = CallSite<Func<CallSite , object , Coordinate2>>.Create(Binder.Convert(CSharpBinderFlags.None , typeof(Coordinate2) , typeof(RatingEvaluator)));
        }
        Coordinate2 modifier = CallSiteCache.RequestSite.Target(CallSiteCache.RequestSite , modifierValue);
        period = 0d;
        // Group 3 uses a steeper height exponent for types 16 to 18 and a larger coefficient
        // otherwise, and the infill flag reduces either result by 20 percent.
        if (item.GetGroup().GetGroupId() == 3) {
            if (item.GetTypeId() == 16 || item.GetTypeId() == 17 || item.GetTypeId() == 18) {
                period = 0.05 * Math.Pow(height , 0.9);
            } else {
                period = 0.08 * Math.Pow(height , 0.75);
            }
            if (hasInfill) {
                period *= 0.8;
            }
        } else if (item.GetTypeId() == 12) {
            period = 0.08 * Math.Pow(height , 0.75);
            if (hasInfill) {
                period *= 0.8;
            }
        } else {
            // With height 16, 16^0.75 is 8, so this branch gives a period of 0.4, and the type 12
            // branch gives 0.64, or 0.512 with infill.
            period = 0.05 * Math.Pow(height , 0.75);
        }
        // A Free anchor takes the larger of the estimated and analytical periods, while other
        // anchors let the analytical value raise the period by at most 25 percent. For an estimate
        // of 0.4 and an analytical 0.7, Free gives 0.7 and other anchors give min(0.5, 0.7) = 0.5.
        if (modifier.Anchor == AnchorPosition.Free) {
            if (analyticalPeriod > period) {
                period = analyticalPeriod;
            }
        } else if (analyticalPeriod > period) {
            period = Math.Min(period * 1.25 , analyticalPeriod);
        }
        exponent = 0d;
        // The mapping is continuous: 1 below 0.5, linear from 1 at 0.5 to 2 at 2.5, then 2. A
        // period of 1.0 gives 1.25.
        if (period < 0.5) {
            exponent = 1d;
        } else if (period <= 2.5) {
            exponent = 0.5 * period + 0.75;
        } else {
            exponent = 2d;
        }
        // The double is returned boxed because the override's out parameter is object.
        result = (object)exponent;
        return true;
    }
    /// <summary>
    /// Static conversion call sites, one for each looked-up measure, shared by every
    /// RatingEvaluator instance.
    /// </summary>
    private static class CallSiteCache {
        public static CallSite<Func<CallSite , object , double>> WeightSite;
        public static CallSite<Func<CallSite , object , double>> ScaleSite;
        public static CallSite<Func<CallSite , object , ChoiceValue>> LevelSite;
        public static CallSite<Func<CallSite , object , ItemSlot>> KindSite;
        public static CallSite<Func<CallSite , object , BucketItem>> ItemSite;
        public static CallSite<Func<CallSite , object , bool>> DiscountedSite;
        public static CallSite<Func<CallSite , object , double>> LimitSite;
        public static CallSite<Func<CallSite , object , Coordinate2>> RequestSite;
    }
}
