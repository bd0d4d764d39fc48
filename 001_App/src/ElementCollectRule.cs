/*
 * Gathers items from each child of an element set into a new registry and returns them, reporting
 * failure if any child fails to collect.
 */
using System;
using Dialogs;

[Serializable]
internal sealed class ElementCollectRule : CalcRuleBase
{
	internal ElementCollectRule(CalcNode parent, CalcerKey key, bool option, IElementSet elements) : base(parent, key, option, StringDecoder.GetString(994725065))
	{
		this.elements = elements;
		// The element set is also registered as a value with the base rule at construction.
		base.DoAddValue(elements);
	}

	internal override bool TryEvaluate(ICalcerHost host, out object value)
	{
		ValuePair valuePair = host as ValuePair;
		ICalcerHost source;
		if (valuePair != null)
		{
			source = valuePair.First();
			valuePair.Second();
		}
		else
		{
			source = new EmptyDataSource(Array.Empty<ICalcerHost>());
		}
		EntityRegistry registry = new EntityRegistry();
		bool result = true;
		// Every child is still visited after a failure, so the result holds whatever the other
		// children collected and only the flag records the failure.
		foreach (IChild child in this.elements.GetChildren())
		{
			if (!child.Collect(source, registry, host))
			{
				result = false;
			}
		}
		value = registry.GetItems();
		return result;
	}

	private IElementSet elements;
}
