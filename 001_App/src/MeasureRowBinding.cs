using Dialogs;
using System;

/// <summary>
/// A row of the report read from its measure set, in the form of FourthRowBinding: a ValuePair supplies the data
/// source, any other input an empty one, and a missing value yields false with a null result. The first and second
/// rows are numbers, the fifth and sixth texts.
/// </summary>
[Serializable]
internal abstract class MeasureRowBinding : ValueSourceBase
{
    private SensitivityReport sensitivityReport;
    private CalcerKey row;
    private bool text;

    protected MeasureRowBinding(CalcerOwner b, CalcerKey e, SensitivityReport i, CalcerKey row, bool text) : base(b, e, false, StringDecoder.GetString(994725065))
    {
        sensitivityReport = i;
        this.row = row;
        this.text = text;
    }

    internal override bool TryEvaluate(ICalcerHost b, out object e)
    {
        ValuePair pair = b as ValuePair;
        ICalcerHost host = pair != null ? pair.First() : new EmptyDataSource(Array.Empty<ICalcerHost>());
        ValuePair lookup = new ValuePair(host, sensitivityReport.GetRiskFactor());
        object value;
        if (!lookup.TryGetValue(row, out value))
        {
            e = null;
            return false;
        }
        e = text ? (string)value : (object)Convert.ToDouble(value);
        return true;
    }
}
