/*
 * Supplies numeric values for a node: row objects of type OffsetKind resolve to the ScaleFactor of
 * their matching measure, and cell text is parsed into the same NumericValue form. The constructor
 * passes all arguments to NodeBase and then sets Context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class OwnerLookupNode : NodeBase
{
	internal OwnerLookupNode(ItemRegistry dcrZLqIV, List<NodeBase> lstBOM, string strWPFViewEventTypeSectionIndex, Action actionOnWPFViewEvent, Action<NodeBase> actionOnBOMEvent, Action<NodeBase, bool, ChangeArgs> actionOnBOMDrag, bool blnIsGroupByCheckBoxVisible, Action<NodeBase> actionOnFilterChanged)
		: base(dcrZLqIV, lstBOM, strWPFViewEventTypeSectionIndex, actionOnWPFViewEvent, actionOnBOMEvent, actionOnBOMDrag, blnIsGroupByCheckBoxVisible, actionOnFilterChanged)
	{
		// Context holds a pipe-delimited list of ten values, from 0.01 to 500.0.
		Context = new ResourceKey(21, "0.01|0.05|0.1|0.5|1.0|5.0|10.0|50.0|100.0|500.0");
	}

	internal override object FindValue(string cell, RegionBuilder2 currentColumnRecord)
	{
		// double.Parse throws on null or non-numeric text and reads the text using the current
		// culture.
		return new NumericValue(double.Parse(cell), 0, 1, string.Empty,true, true);
	}

	protected override IEnumerable<object> ResolveValues(ViewDisplayState ecDevComponentsThread, object oRowObject, RegionBuilder2 currentColumnRecord, object oCellObject = null, bool blnGetUniqueValues = false)
	{
		if (oRowObject is OffsetKind dice)
		{
			// The object cast makes == compare references, so a measure matches only when its
			// primary key is that same instance. FirstOrDefault keeps the first such measure.
			var height = ItemSource.GetMeasures(currentColumnRecord).Where(a => (object)a.GetPrimaryKey() == dice).FirstOrDefault();

            if (height != null)
            {
				var h = height.ScaleFactor;

				return new[] { new NumericValue(h, 0, 1, string.Empty,true, true) };
			}
        }

		// Rows that are not OffsetKind, or that have no matching measure, yield an empty sequence
		// rather than null.
		return new object[] { };
	}
}
