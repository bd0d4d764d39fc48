/*
 * Builds a default-value rule over its items property at construction, and adds exactly the
 * columns its base descriptor adds and nothing more.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class CollectionAddNode : CommandDescriptor
{
	internal CollectionAddNode(CalcNode parent, AnnotationToolCommand command, string name, CalcerBase calculators, bool option, params ICalcerHost[] hosts) : base(parent, command, name, calculators, hosts)
	{
		// The items property is fetched with false as the second argument before the rule wraps
		// it.
		new DefaultValueRule(base.GetProperty(CommandDescriptor.ItemsKey, false), CommandDescriptor.ItemsKey);
	}

	protected override void AddColumns(Dictionary<object, PropertyEntry> properties)
	{
		base.AddColumns(properties);
	}
}
