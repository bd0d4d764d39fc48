using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// The export rows (CommandDescriptor.ItemsKey) of a row that only adds items to a collection. Its
/// siblings on the same key (ModelCheckRule, EtabsVersionValidator) report each option of their row
/// that differs from its default; a collection-add row has no option of its own (its AddColumns adds
/// nothing to the base), so nothing differs from the defaults and the report holds no group.
/// </summary>
[Serializable]
internal sealed class DefaultValueRule : ValueSourceBase
{
	internal DefaultValueRule(CalcerNode owner, CalcerKey key)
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
