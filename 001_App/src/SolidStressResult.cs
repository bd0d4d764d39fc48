/*
 * Node that reads literal text as a NumericValue and, for a SceneObject parent, reports the
 * rounded largest of its matching vertex's min, max and max-absolute values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#region Interactions

[Serializable]
internal sealed class SolidStressResult : NodeBase
{
	#region New

	internal SolidStressResult(ItemRegistry prRegistry, List<NodeBase> prChildren, string prName, Action prOnChanged, Action<NodeBase> prOnAdded, Action<NodeBase, bool, ChangeArgs> prOnValueChanged, bool prIsEnabled, Action<NodeBase> prOnRemoved)
		: base(prRegistry, prChildren, prName, prOnChanged, prOnAdded, prOnValueChanged, prIsEnabled, prOnRemoved)
	{
		Context = new ResourceKey(0x15, StringDecoder.GetString(995008092));
	}

	#endregion

	#region ParseLiteral

	internal override object FindValue(string value, RegionBuilder2 prBuilder)
	{
		// double.Parse uses the current culture, so non-numeric text throws FormatException
		// instead of returning a value.
		return new NumericValue(double.Parse(value), 0.4, 1d, string.Empty, true, true);
	}

	#endregion

	#region GetPeakValues

	protected override IEnumerable<object> ResolveValues(ViewDisplayState prDisplayState, object prParentResult, RegionBuilder2 prBuilder, object newValue, bool AddToList)
	{
		SceneObject xTarget = prParentResult as SceneObject;
		if (xTarget == null)
			return new object[0];

		// The vertex is matched by reference equality between its primary key and the parent
		// result, and the first match wins.
		FramePlanItem xLookUp = ItemSource.GetVertices(prBuilder)
							.Where(p => (object)p.GetPrimaryKey() == xTarget)
							.FirstOrDefault();
		if (xLookUp == null)
			return new object[0];

		if (xLookUp.GetPrimaryKey() is NodeMerger xMerger)
		{
			// Example: min 2, max 5 and maxAbs 7 give 7, while a negative worst value returns no
			// result.
			double xWorst = Math.Max(xMerger.xMin, Math.Max(xMerger.xMax, xMerger.xMaxAbs));
			if (xWorst >= 0)
				return new object[] { new NumericValue(Math.Round(xWorst, 3), 0.4, 1d, string.Empty, true, true) };
		}
		return new object[0];
	}

	#endregion
}

#endregion
