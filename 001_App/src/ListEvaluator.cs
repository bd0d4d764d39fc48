using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// Computes a section's point list (NamedItem3.PointList, a list of series) from the points the
/// section holds: the three sections that build it (Point2DSeries, PointCalcField, RiskScenario)
/// each keep their corner points and give them as their children, after their constructor has made
/// them (RefreshValues). The list holds those of them that are series; a section without points
/// gives an empty list, as the base constructor's literal.
/// </summary>
[Serializable]
internal sealed class ListEvaluator : CalcerFunction
{
    private readonly NamedItem3 section;

    internal ListEvaluator(CalcerNode slot, CalcerKey key) : base(slot, key, false, StringDecoder.GetString(994725065))
    {
        section = slot.GetOwnerNode() as NamedItem3;
    }

    internal override bool TryEvaluate(ICalcerHost host, out object value)
    {
        if (section == null)
        {
            value = null;
            return false;
        }
        value = section.EnumerateChildren().OfType<BDSRRIS>().ToArray();
        return true;
    }
}
