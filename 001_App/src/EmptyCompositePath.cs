/*
 * Evaluator that returns true with a new, empty list of name and argument sequences for any host.
 * A ValuePair host only has First called on it, and that call's result is discarded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Dialogs;

[Serializable]
internal sealed class EmptyCompositePath : ValueEvaluator
{
	internal EmptyCompositePath(CalcerOwner owner, CalcerKey key)
		: base(owner, key, recalc: false, StringDecoder.GetString(994725065))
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
		bool evaluated = true;
		List<IEnumerable<(string, object[])>> list = new List<IEnumerable<(string, object[])>>();
		result = list;
		return evaluated;
	}
}
