using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// The export rows (CommandDescriptor.ResultKey) of a score calculator: as its siblings on the same
/// key (ModelCheckRule, EtabsVersionValidator) report each option of their row that differs from its
/// default, this reports each of the calculator's ten settings whose value differs from the default
/// its constructor seeds, as (the setting's title, [value]), in one group. A setting that cannot be
/// read leaves the report empty, as the siblings do.
/// </summary>
[Serializable]
internal sealed class CalcerReference : CalcerFunction
{
    private static readonly (CalcerKey Key, double Default)[] Settings =
    {
        (ScoreCalculator.PrimaryScale, 1d),
        (ScoreCalculator.PrimaryOffset, 0d),
        (ScoreCalculator.SecondaryScale, 1d),
        (ScoreCalculator.SecondaryOffset, 0d),
        (ScoreCalculator.TertiaryScale, 1d),
        (ScoreCalculator.LowerBound, 25d),
        (ScoreCalculator.UpperBound, 100d),
        (ScoreCalculator.Threshold, 40d),
        (ScoreCalculator.Multiplier, 1d),
        (ScoreCalculator.MaxIterations, 5000d),
    };

    internal CalcerReference(CalcerNode slot, CalcerKey key) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        List<IEnumerable<(string, object[])>> groups = new List<IEnumerable<(string, object[])>>();
        List<(string, object[])> group = new List<(string, object[])>();
        foreach ((CalcerKey key, double defaultValue) in Settings)
        {
            if (!host.TryGetValue2(key, out object value))
            {
                result = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            double number = Convert.ToDouble(value);
            if (number != defaultValue)
            {
                group.Add((key.GetDisplayName(), new object[] { number }));
            }
        }
        if (group.Count > 0)
        {
            groups.Add(group);
        }
        result = groups;
        return true;
    }
}
