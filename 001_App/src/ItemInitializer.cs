using System;
using Dialogs;

/// <summary>
/// The weight per area of a band's two layer groups (BandPlot.GroupKey), the same stacked value as ArgSet's SortOrderProperty over a set with the same two row groups. The key's unit is a mass per area (AnnotationToolCommand.Stacked), and each layer row
/// holds a thickness (ScaledValueRow.CurrentValue) and a density (ScaledValueRow.NominalValue),
/// so the value is the sum of thickness times density over the rows of both groups.
/// </summary>
[Serializable]
internal sealed class ItemInitializer : ValueSourceBase
{
	protected readonly BandPlot Source;

	internal ItemInitializer(CalcerNode owner, CalcerKey key, BandPlot source)
		: base(owner, key, false, StringDecoder.GetString(994725065))
	{
		Source = source;
	}

	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		return SensitivityCalculator.SumLayerWeights(host, new[] { Source.StartSide, Source.EndSide }, out result);
	}
}
