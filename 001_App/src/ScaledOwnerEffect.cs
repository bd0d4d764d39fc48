/*
 * Reports one numeric value for a scene object by finding the region's vertex entry keyed to that
 * exact object and scaling its top depth by ten, or reports nothing. Typed text is parsed into the
 * same kind of value.
 */
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
internal sealed class ScaledOwnerEffect : NodeBase
{

	internal ScaledOwnerEffect(ItemRegistry registry, List<NodeBase> children, string name, Action onChanged, Action<NodeBase> onAdded, Action<NodeBase, bool, ChangeArgs> onUpdated, bool enabled, Action<NodeBase> onRemoved) : base(registry, children, name, onChanged, onAdded, onUpdated, enabled, onRemoved)
	{
		Context = new ResourceKey(21, StringDecoder.GetString(995008375));
	}

	internal override object FindValue(string text, RegionBuilder2 region)
	{
		// double.Parse uses the current culture and throws on non-numeric text.
		return new NumericValue(double.Parse(text), 4, 25, StringDecoder.GetString(995008381), true, true);
	}

	protected override System.Collections.Generic.IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 region, object context, bool flag)
	{
		// Targets that are not a SceneObject fall through to the empty result.
		var foundationTop = target as SceneObject;
		if (foundationTop != null)
		{
			// Casting both keys to object compares references, so only the entry keyed by this
			// exact instance matches.
			var foundationThickness = ItemSource.GetVertices(region)
										.FirstOrDefault(fd => (object)fd.GetPrimaryKey() == (object)foundationTop);

			if (foundationThickness != null)
			{
				// For example, a TopDepth of 0.25 gives 2.5, while zero or negative results yield
				// an empty array.
				var foundationThicknessValue = foundationThickness.TopDepth * 10;
				if (foundationThicknessValue <= 0) return new object[0];
				return new object[]
				{
					new NumericValue(foundationThicknessValue, 4, 25, StringDecoder.GetString(995008381), true, true)
				};
			}
		}

		return new object[0];
	}
}
