using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// The weight per area (EntityRecord.WidthCalcer) of a plain slab section: the unit weight of its
/// material (the kind's PrimaryProperty) times the thickness the constructor stores under
/// CaptionCalcer. Written as the twins on the same key in the slab kinds (ScaledValueEvaluator on the
/// solid deck, ExpressionEvaluator on the ribbed slab), which multiply the same lookup by the
/// section's thickness; a plain slab has only that one thickness.
/// </summary>
[Serializable]
internal sealed class CollectionSetter : ValueSourceBase
{
	private readonly CalcElementBase element;

	internal CollectionSetter(CalcerNode owner, CalcerKey key, CalcElementBase element)
		: base(owner, key, false, StringDecoder.GetString(994725065))
	{
		this.element = element;
	}

	internal override bool TryEvaluate(ICalcerHost host, out object result)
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
		// With no material the slab weighs nothing but still reports success, as in the twins.
		if (!host.TryGetValue2(CalcElementBase.Shape, out dynamic shape))
		{
			result = 0.0;
			return true;
		}
		ConvertedValue converted = shape;
		if (!new ValuePair(source, converted).TryGetValue(OperatorKind.PrimaryProperty, out dynamic unitWeightValue))
		{
			result = 0.0;
			return true;
		}
		double unitWeight = unitWeightValue;
		if (!host.TryGetValue2(EntityRecord.CaptionCalcer, out dynamic thicknessValue))
		{
			result = 0.0;
			return true;
		}
		double thickness = thicknessValue;
		result = unitWeight * thickness;
		return true;
	}
}
