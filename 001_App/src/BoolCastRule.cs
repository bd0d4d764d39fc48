/*
 * Reads the section property from the host and turns it into notes text through Bounds.BuildNotes,
 * or returns an empty string when the host has no such property.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class BoolCastRule : CalcRuleBase
{
	internal BoolCastRule(CalcNode parent, CalcerKey key, ArgSet args) : base(parent, key, false, StringDecoder.GetString(994725065))
	{
		this.args = args;
	}

	internal override bool TryEvaluate(ICalcerHost host, out object value)
	{
		ValuePair valuePair;
		if ((valuePair = (host as ValuePair)) != null)
		{
			valuePair.First();
		}
		else
		{
			new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		bool result = true;
		object raw;
		// A missing property still counts as success, so callers get an empty string rather than a
		// failed evaluation.
		if (!host.TryGetValue2(ArgSet.SectionProperty, out raw))
		{
			value = string.Empty;
			return true;
		}
		// The dynamic conversion happens at run time, so a stored value that cannot convert to
		// Bounds throws here.
		Bounds bounds = (dynamic)raw;
		value = bounds.BuildNotes();
		return result;
	}

	private ArgSet args;
}
