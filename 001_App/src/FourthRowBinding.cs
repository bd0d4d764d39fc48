/*
 * Evaluates a value by pairing the host taken from an incoming ValuePair (or an empty data source
 * when none is given) with the report's risk factor. It then looks up the fourth-row descriptor in
 * that pair and converts the found object to double through a lazily created dynamic call site.
 */
using Dialogs;
using System;

[Serializable]
internal sealed class FourthRowBinding : ValueSourceBase
{
    private SensitivityReport sensitivityReport;

    internal FourthRowBinding(CalcerOwner b, CalcerKey e, SensitivityReport i) : base(b, e, false, StringDecoder.GetString(994725065))
    {
        sensitivityReport = i;
    }

    internal override bool TryEvaluate(ICalcerHost b, out object e)
    {
        ICalcerHost host;
        ValuePair pair = b as ValuePair;
        if (pair != null)
            host = pair.First();
        else
            host = new EmptyDataSource(Array.Empty<ICalcerHost>());

        new ValuePair(host, sensitivityReport);
        RiskFactor riskFactor = sensitivityReport.GetRiskFactor();
        ValuePair lookup = new ValuePair(host, riskFactor);

        double Result;
        object value;
        // When the descriptor is absent, the output is null and false is returned, so callers must
        // check the result.
        if (!lookup.TryGetValue(RiskFactor.FourthRowDescriptor, out value))
        {
            e = null;
            return false;
        }

        // The static call site is built on first use and reused by all instances.
        if (FourthRowBinding.CallSiteCache.ToDouble == null)
            FourthRowBinding.CallSiteCache.ToDouble = System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(
                Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(FourthRowBinding)));
        // The binder applies an implicit conversion to the runtime type, so a boxed int yields a
        // double while a string throws instead of returning false.
        Result = FourthRowBinding.CallSiteCache.ToDouble.Target((System.Runtime.CompilerServices.CallSite)FourthRowBinding.CallSiteCache.ToDouble, value);

        e = Result;
        return true;
    }

    private static class CallSiteCache
    {
        public static System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, object, double>> ToDouble;
    }
}
