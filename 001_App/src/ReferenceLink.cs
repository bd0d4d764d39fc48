using System;
using System.Collections.Generic;
using Dialogs;
using ETABS_Integration.Model.ETABS_Object.Data.Files;

/// <summary>
/// The section-property rows (NamedItem3.DesignSectionKey, read as IEnumerable&lt;NamedItem2&gt; by the
/// property panes and the export) of a section read from a property file. It replaces the
/// integration that NamedItem3 installs on that key: a brace has no regions or segments of its own
/// (its constructor stores empty ones), its section lives in the referenced file, so no property
/// is integrated here and the list holds no rows.
/// </summary>
[Serializable]
internal sealed class ReferenceLink : ValueEvaluator
{
	protected readonly Brace Source;

	internal ReferenceLink(CalcerOwner owner, CalcerKey key, Brace source)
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
			pair.Second();
		}
		object pathValue;
		bool success = host.TryGetValue2(Brace.FilePathKey, out pathValue);
		result = new List<NamedItem2>();
		return success;
	}
}
