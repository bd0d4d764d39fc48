using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// The stress-table rows (NamedItem3.Unit) of a beam design or a bridge steel section. Written in
/// the form of the other rules on that key (EmptyResultOperation on the column design,
/// EmptyCompositePath on the brace): these sections export no stress rows, so the table is empty.
/// </summary>
[Serializable]
internal sealed class UnitReportBuilder : ValueEvaluator
{
	internal UnitReportBuilder(CalcerOwner owner, CalcerKey key)
		: base(owner, key, false, StringDecoder.GetString(994725065))
	{
	}

	internal override bool TryEvaluate(ICalcerHost host, out object result)
	{
		ValuePair pair = host as ValuePair;
		if (pair != null)
		{
			pair.First();
		}
		else
		{
			new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		result = new List<IEnumerable<(string, object[])>>();
		return true;
	}
}
