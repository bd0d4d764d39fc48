using Dialogs;
using System;

/// <summary>
/// The status row of a phase series (PhaseSeriesCalcer.StatusInfo): the series' mode and its two
/// values as they stand, read through the same pair lookup as the row bindings.
/// </summary>
[Serializable]
internal sealed class StatusBinding : ValueSourceBase
{
    private readonly PhaseSeriesCalcer series;

    internal StatusBinding(CalcerNode slot, CalcerKey key, PhaseSeriesCalcer series) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        this.series = series;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        ICalcerHost source = host is ValuePair pair ? pair.First() : new EmptyDataSource(Array.Empty<ICalcerHost>());
        ValuePair lookup = new ValuePair(source, series);
        if (!lookup.TryGetValue(PhaseSeriesCalcer.ModeSelection, out object mode) || !(mode is PhaseChoice choice))
        {
            value = null;
            return false;
        }
        double first = lookup.TryGetValue(PhaseSeriesCalcer.FirstValue, out object firstValue) ? Convert.ToDouble(firstValue) : 0d;
        double second = lookup.TryGetValue(PhaseSeriesCalcer.SecondValue, out object secondValue) ? Convert.ToDouble(secondValue) : 0d;
        value = new StatusData(choice.Phase, first, second);
        return true;
    }
}
