using System;
using Dialogs;

/// <summary>
/// The link of a comment block (Assignment.LinkCalcer): the block it was made from, which its
/// constructor stores under Assignment.SourceCalcer (null for a comment of its own). Nothing else
/// is set under the link key; the name and the one value the comment holds about another block
/// point to that reading.
/// </summary>
[Serializable]
internal sealed class CalcerLink : ValueSourceBase
{
	protected readonly Comment Source;

	internal CalcerLink(CalcerNode owner, CalcerKey key, Comment source)
		: base(owner, key, false, StringDecoder.GetString(994725065))
	{
		Source = source;
	}

	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		ValuePair pair = host as ValuePair;
		if (pair != null)
		{
			pair.First();
		}
		if (!host.TryGetValue2(Assignment.SourceCalcer, out object sourceValue))
		{
			result = null;
			return false;
		}
		result = sourceValue as Assignment;
		return true;
	}
}
