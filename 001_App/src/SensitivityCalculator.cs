using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// The weight per area of a layer set (ArgSet.SortOrderProperty, which the hatch, finish and region readers take as the set's weight): the same display name as the slab's weight per area (EntityRecord.WidthCalcer). The key's unit is a mass per area (AnnotationToolCommand.Stacked), and each layer row
/// holds a thickness (ScaledValueRow.CurrentValue) and a density (ScaledValueRow.NominalValue),
/// so the value is the sum of thickness times density over the rows of both groups.
/// </summary>
[Serializable]
internal sealed class SensitivityCalculator : ValueSourceBase
{
	protected readonly ArgSet Source;

	internal SensitivityCalculator(CalcerNode owner, CalcerKey key, ArgSet source)
		: base(owner, key, false, StringDecoder.GetString(994725065))
	{
		Source = source;
	}

	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		return SumLayerWeights(host, new[] { Source.PrimaryGroup, Source.SecondaryGroup }, out result);
	}

	/// <summary>
	/// The sum of thickness times density over the rows of the given layer groups (a null group adds
	/// nothing); false when a row lacks either value. ItemInitializer sums a band's two groups the same way.
	/// </summary>
	internal static bool SumLayerWeights(ICalcerHost host, SortableRow[] groups, out object result)
	{
		ICalcerHost source;
		ValuePair pair = host as ValuePair;
		if (pair != null)
		{
			source = pair.First();
		}
		else
		{
			source = new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		bool success = true;
		double total = 0d;
		foreach (SortableRow group in groups)
		{
			if (group == null)
			{
				continue;
			}
			foreach (ScaledValueRow row in group.Items)
			{
				ValuePair rowPair = new ValuePair(source, row);
				if (!rowPair.TryGetValue(ScaledValueRow.CurrentValue, out dynamic thicknessValue) || !rowPair.TryGetValue(ScaledValueRow.NominalValue, out dynamic densityValue))
				{
					success = false;
					continue;
				}
				double thickness = thicknessValue;
				double density = densityValue;
				total += thickness * density;
			}
		}
		result = total;
		return success;
	}
}
