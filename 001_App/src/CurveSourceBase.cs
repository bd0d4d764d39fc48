/*
 * Abstract layer that holds a collection of command descriptors and exposes it as one section: a
 * sorted observable list over that collection, with a single item command that calls the
 * subclass's ApplyValues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dialogs;

[Serializable]
internal abstract class CurveSourceBase : DimensionLayer
{
	/// <summary>
	/// Backing collection for the series built in CreateSeries; it is created once per instance in
	/// the constructor.
	/// </summary>
	internal readonly dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<CommandDescriptor> commandList;

	protected abstract void ApplyValues(IEnumerable p0);

	internal CurveSourceBase(CalcerNode context, AnnotationToolCommand command, string name, params ICalcerHost[] inputs)
		: base(context, command, name, inputs)
	{
		// The base constructor has already run at this point, so GetContext can be called.
		commandList = new dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<CommandDescriptor>(this, true, GetContext());
	}

	protected override void ApplyMetadata(Dictionary<object, IPropertyItem> values)
	{
		base.ApplyMetadata(values);
	}

	public SortedObservableList<CommandDescriptor> CreateSeries()
	{
		// GetOrCreate receives commandList, CaseTextSource and one ItemCommand bound to
		// ApplyValues.
		return SortedObservableList<CommandDescriptor>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994685365)), StringDecoder.GetString(994685038), StringDecoder.GetString(994685038), StringDecoder.GetString(994818859), null), commandList, true, CaseTextSource, false, false, default(ViewMode), new ItemCommand[1]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994685041)), StringDecoder.GetString(994692359), string.Empty, string.Empty, null), ApplyValues, StringDecoder.GetString(994774351), null, string.Empty)
		}, null, null, null, false);
	}

	[SpecialName]
	internal override IEnumerable<IEnumerable<CommandDescriptor>> BuildSectionLists()
	{
		// Always exactly one section: the series from CreateSeries.
		return new SortedObservableList<CommandDescriptor>[1]
		{
			CreateSeries()
		};
	}
}
