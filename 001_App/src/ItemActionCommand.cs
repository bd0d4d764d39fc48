/*
 * Computes a modulus from one strength value read from the calcer host and passes the result
 * through a format-and-parse round trip before returning it.
 */
using System;

[Serializable]
sealed class ItemActionCommand : ValueSourceBase
{
    internal ItemActionCommand(CalcerContext context, ValueKey key) : 
        base(context, key, false, StringDecoder.GetString(994725065))
    {
    }
    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        bool success = true;
        object rawStrength;
        // A missing value only clears success; the conversion and formula still run on whatever
        // the out value holds.
        if (!host.TryGetValue2(CalculatedColumn.CalculatedColumnInfo, out rawStrength))
        {
            success = false;
        }
        if (ScaleCallSites.ConvertToDoubleExplicit == null)
        {
            // ConvertExplicit makes the binder apply explicit cast rules, as (double)value would,
            // unlike the implicit conversions used elsewhere.
            ScaleCallSites.ConvertToDoubleExplicit = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.ConvertExplicit, typeof(double), typeof(ItemActionCommand)));
        }
        double strength = ScaleCallSites.ConvertToDoubleExplicit.Target.Invoke(ScaleCallSites.ConvertToDoubleExplicit, rawStrength);
        // With k = StandardGravity * 0.0001 this is 4700 * sqrt(strength * k) / k; for example,
        // strength 100 and k 0.001 give 4700 * 0.3162 / 0.001, about 1,486,271.
        double modulus = 4700d * Math.Sqrt(strength * UnitRegistry.StandardGravity * 0.0001) * 1d / (UnitRegistry.StandardGravity * 0.0001);
        // The value is formatted with a decoded format string and parsed back, so the returned
        // double keeps only what that format writes out.
        modulus = System.Convert.ToDouble(modulus.ToString(StringDecoder.GetString(994760097)));
        result = modulus;
        return success;
    }
    private static class ScaleCallSites
    {
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ConvertToDoubleExplicit;
	}
}
