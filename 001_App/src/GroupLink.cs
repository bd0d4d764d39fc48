using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// The notes table (NamedItem3.Description) of a section read from a property file (Brace): a table of (label, values) rows
/// like the section's other report tables. Written in the form of the rules that fill the other
/// tables with no rows of their own (CollectResultsStep on GroupedNotes, EmptyResultOperation and
/// EmptyCompositePath on Unit): nothing reads this table, and the section adds no note rows.
/// </summary>
[Serializable]
internal sealed class GroupLink : ValueEvaluator
{
	internal GroupLink(CalcerOwner owner, CalcerKey key)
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
