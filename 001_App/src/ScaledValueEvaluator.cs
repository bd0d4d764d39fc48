/*
 * Computes a value for a deck solid section by multiplying a spacing by a value looked up from the
 * section's shape. The shape is read from the host, converted through a cached dynamic conversion,
 * and paired with the host's first inner source. The primary property is then looked up on that
 * pair, spacing is read from the host, and the two are multiplied. The three conversion call sites
 * are static, so all instances share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dialogs;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

[Serializable]
internal sealed class ScaledValueEvaluator : ValueSourceBase
{
    private DeckSolidSection deckSection;

    internal ScaledValueEvaluator(CalcerNode parent, CalcerKey context, DeckSolidSection section)
        : base(parent, context, false, StringDecoder.GetString(994725065))
    {
        deckSection = section;
    }

    /// <summary>
    /// Returns the product of the spacing and the value looked up for the section's shape. Every
    /// path returns true; a missing input gives 0.0.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        ICalcerHost inner;
        // When the host is not a ValuePair, an empty data source built from no hosts takes the
        // place of the inner source.
        ValuePair pair = host as ValuePair;
        if (pair != null)
        {
            inner = pair.First();
        }
        else
        {
            inner = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }
        bool success = true;
        ConvertedValue converted;
        double left;
        double right;
        object shapeValue;
        if (!host.TryGetValue2(CalcElementBase.Shape, out shapeValue))
        {
            result = 0.0;
            return true;
        }
        // Each call site is created on first use and then reused by every later evaluation.
        if (CallSiteCache.ConvertToValueSite == null)
        {
            CallSiteCache.ConvertToValueSite = CallSite<Func<CallSite, object, ConvertedValue>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(ConvertedValue), typeof(ScaledValueEvaluator)));
        }
        converted = CallSiteCache.ConvertToValueSite.Target(CallSiteCache.ConvertToValueSite, shapeValue);
        object lookupValue;
        // The lookup runs on a fresh pair of the inner source and the converted shape, not on the
        // host itself.
        if (!new ValuePair(inner, converted).TryGetValue2(OperatorKind.PrimaryProperty, out lookupValue))
        {
            result = 0.0;
            return true;
        }
        if (CallSiteCache.LeftOperandSite == null)
        {
            CallSiteCache.LeftOperandSite = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledValueEvaluator)));
        }
        left = CallSiteCache.LeftOperandSite.Target(CallSiteCache.LeftOperandSite, lookupValue);
        object spacingValue;
        if (!host.TryGetValue2(EntityRecord.Spacing, out spacingValue))
        {
            result = 0.0;
            return true;
        }
        if (CallSiteCache.RightOperandSite == null)
        {
            CallSiteCache.RightOperandSite = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ScaledValueEvaluator)));
        }
        right = CallSiteCache.RightOperandSite.Target(CallSiteCache.RightOperandSite, spacingValue);
        // For example, spacing 0.5 and a looked-up value of 12.0 give 6.0, boxed as a double.
        result = (object)(right * left);
        return success;
    }

    /// <summary>
    /// Each static site caches the binder for one conversion.
    /// </summary>
    private static class CallSiteCache
    {
        public static CallSite<Func<CallSite, object, ConvertedValue>> ConvertToValueSite;
        public static CallSite<Func<CallSite, object, double>> LeftOperandSite;
        public static CallSite<Func<CallSite, object, double>> RightOperandSite;
    }
}
