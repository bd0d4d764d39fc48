using Dialogs;
using System;

/// <summary>
/// The report's sixth row: its measure set's sixth row text, in the form of FourthRowBinding.
/// </summary>
[Serializable]
internal sealed class SixthRowBinding : ValueSourceBase
{
    private SensitivityReport sensitivityReport;

    internal SixthRowBinding(CalcerOwner b, CalcerKey e, SensitivityReport i) : base(b, e, false, StringDecoder.GetString(994725065))
    {
        sensitivityReport = i;
    }

    internal override bool TryEvaluate(ICalcerHost b, out object e)
    {
        // As FourthRowBinding: a ValuePair supplies the data source, any other input an empty one.
        ValuePair pair = b as ValuePair;
        ICalcerHost host = pair != null ? pair.First() : new EmptyDataSource(Array.Empty<ICalcerHost>());
        ValuePair lookup = new ValuePair(host, sensitivityReport.GetRiskFactor());
        object value;
        // A missing value yields false with a null result.
        if (!lookup.TryGetValue(RiskFactor.SixthRowDescriptor, out value))
        {
            e = null;
            return false;
        }
        e = (string)value;
        return true;
    }
}
