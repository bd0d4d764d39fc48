/*
 * Blends a primary and a secondary value from inputs read off the host, splitting the factor
 * between them by the ratio of two lengths. Each lookup is guarded, and any missing input gives a
 * result of 0 while the method still returns true.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class WeightedBlendEvaluator : ValueSourceBase
{
	private DeckFilledSection section;

	internal WeightedBlendEvaluator(CalcerNode context, CalcerKey key, DeckFilledSection section)
		: base(context, key, false, StringDecoder.GetString(994725065))
	{
		this.section = section;
	}

	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		ICalcerHost source;
		// When the host is a pair, its first member is the source for resolving the primary
		// property; otherwise an empty source is used.
		ValuePair pair = (object)host as ValuePair;
		if (pair != null)
		{
			source = pair.First();
		}
		else
		{
			source = new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		object selfValue;
		if (!host.TryGetValue2(DeckFilledSection.SelfLiteral, out selfValue))
		{
			result = 0d;
			return true;
		}
		ConvertedValue converted = (dynamic)selfValue;
		object primaryValue;
		// The primary value comes from a new pair of that source and the converted self value, not
		// from the host directly.
		if (!new ValuePair(source, converted).TryGetValue2(OperatorKind.PrimaryProperty, out primaryValue))
		{
			result = 0d;
			return true;
		}
		double primary = (dynamic)primaryValue;
		object inputA;
		if (!host.TryGetValue2(DeckFilledSection.InputALiteral, out inputA))
		{
			result = 0d;
			return true;
		}
		double baseWeight = (dynamic)inputA;
		object inputC;
		if (!host.TryGetValue2(DeckFilledSection.InputCLiteral, out inputC))
		{
			result = 0d;
			return true;
		}
		double firstLength = (dynamic)inputC;
		object inputD;
		if (!host.TryGetValue2(DeckFilledSection.InputDLiteral, out inputD))
		{
			result = 0d;
			return true;
		}
		double factor = (dynamic)inputD;
		object inputE;
		if (!host.TryGetValue2(DeckFilledSection.InputELiteral, out inputE))
		{
			result = 0d;
			return true;
		}
		double secondLength = (dynamic)inputE;
		object inputF;
		if (!host.TryGetValue2(DeckFilledSection.InputFLiteral, out inputF))
		{
			result = 0d;
			return true;
		}
		double secondary = (dynamic)inputF;
		object categoryValue;
		if (!host.TryGetValue2(DeckFilledSection.CategoryLiteral, out categoryValue))
		{
			result = 0d;
			return true;
		}
		EndStyleType endStyle = (dynamic)categoryValue;
		// A nonzero end style kind doubles the second length before it enters the weighting.
		if (endStyle.Kind != 0)
		{
			secondLength *= 2d;
		}
		double total = secondLength + firstLength;
		// Example: base weight 1, factor 2, lengths 1 and 3, primary 10 and secondary 4 give a
		// total of 4 and (1+1.5)*10 + 0.5*4 = 27.
		result = (baseWeight + factor * secondLength / total) * primary + factor * firstLength / total * secondary;
		return true;
	}
}
