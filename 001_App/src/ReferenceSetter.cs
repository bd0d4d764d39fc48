using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// The export rows (EntityRecord.ChildrenCalcer) of a plain slab section: its name, the shell kind
/// and design kind rows, and its material and thickness. Written in the form of the deck kinds' rows
/// on the same key (SectionPropertiesExporter, ModelSummaryReport): the same labels for the name,
/// material and thickness; the deck-only rows (deck type, rib sizes) are left out, as a plain slab
/// has none.
/// </summary>
[Serializable]
internal sealed class ReferenceSetter : ValueSourceBase
{
	internal ReferenceSetter(CalcerNode owner, CalcerKey key)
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
		object value;
		if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out value))
		{
			result = null;
			return false;
		}
		string name = (dynamic)value;
		if (!host.TryGetValue2(CalcElementBase.Shape, out value))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		OperatorKind material = (dynamic)value;
		if (!host.TryGetValue2(EntityRecord.CaptionCalcer, out value))
		{
			result = new List<IEnumerable<(string, object[])>>();
			return true;
		}
		double thickness = (dynamic)value;
		host.TryGetValue2(EntityRecord.TitleCalcer, out value);
		string title = (dynamic)value ?? string.Empty;
		List<IEnumerable<(string, object[])>> rows = new List<IEnumerable<(string, object[])>>();
		rows.Add(new (string, object[])[]
		{
			(StringDecoder.GetString(994659552), new object[] { name }),
			(StringDecoder.GetString(994659568), new object[] { StringDecoder.GetString(994636398) }),
			(StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(994636387) })
		});
		rows.Add(new (string, object[])[]
		{
			(StringDecoder.GetString(994659552), new object[] { name }),
			(StringDecoder.GetString(994636289), new object[] { material.GetName() + title }),
			(StringDecoder.GetString(994636306), new object[] { thickness })
		});
		result = rows;
		return true;
	}
}
