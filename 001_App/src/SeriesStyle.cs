/*
 * Holds a style record for a series and a node that reports a rounded percentage for a scene
 * object. SeriesStyle is a plain value struct that stores an amount, several flags and an anchor
 * behind paired get and set methods. RoundedPercentFunction turns typed text into a NumericValue.
 * To resolve values, it finds the builder's first vertex whose primary key is the target object
 * and converts that vertex's LeftDepth into a percent.
 */
#pragma warning disable
using System;
using System.Collections.Generic;

[Serializable]
internal struct SeriesStyle
{
	private double amount;

	private bool visible;

	private bool smooth;

	private bool dashed;

	private bool filled;

	private bool hidden;

	private bool locked;

	private AnchorPosition anchor;

	private bool enabled;

	internal SeriesStyle(double amount, bool visible, bool smooth, bool dashed, bool filled, bool hidden, bool locked, AnchorPosition anchor, bool enabled)
	{
		this.amount = amount;
		this.visible = visible;
		this.smooth = smooth;
		this.dashed = dashed;
		this.filled = filled;
		this.hidden = hidden;
		this.locked = locked;
		this.anchor = anchor;
		this.enabled = enabled;
	}

	internal double GetAmount()
	{
		return amount;
	}

	internal void SetAmount(double value)
	{
		amount = value;
	}

	internal bool GetVisible()
	{
		return visible;
	}

	internal void SetVisible(bool value)
	{
		visible = value;
	}

	internal bool GetSmooth()
	{
		return smooth;
	}

	internal void SetSmooth(bool value)
	{
		smooth = value;
	}

	internal bool GetDashed()
	{
		return dashed;
	}

	internal void SetDashed(bool value)
	{
		dashed = value;
	}

	internal bool GetFilled()
	{
		return filled;
	}

	internal void SetFilled(bool value)
	{
		filled = value;
	}

	internal bool GetHidden()
	{
		return hidden;
	}

	internal void SetHidden(bool value)
	{
		hidden = value;
	}

	internal bool GetLocked()
	{
		return locked;
	}

	internal void SetLocked(bool value)
	{
		locked = value;
	}

	internal AnchorPosition GetAnchor()
	{
		return anchor;
	}

	internal void SetAnchor(AnchorPosition value)
	{
		anchor = value;
	}

	internal bool GetEnabled()
	{
		return enabled;
	}

	internal void SetEnabled(bool value)
	{
		enabled = value;
	}
}

[Serializable]
internal sealed class RoundedPercentFunction : NodeBase
{
	internal RoundedPercentFunction(ItemRegistry registry, List<NodeBase> children, string name, global::System.Action onChanged, global::System.Action<NodeBase> onAdded, global::System.Action<NodeBase, bool, ChangeArgs> onToggled, bool flag, global::System.Action<NodeBase> onRemoved)
		: base(registry, children, name, onChanged, onAdded, onToggled, flag, onRemoved)
	{
		Context = new ResourceKey(21, StringDecoder.GetString(995008477));
	}

	internal override object FindValue(string text, RegionBuilder2 builder)
	{
		// double.Parse uses the current culture and throws on text that is not a number; the other
		// arguments match those used in ResolveValues.
		return new NumericValue(double.Parse(text), 1d, 3.5, string.Empty, true, true);
	}

	protected override global::System.Collections.Generic.IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 builder, object context, bool refresh)
	{
		ItemMatcher matcher = new ItemMatcher();
		matcher.Owner = target as SceneObject;
		// A target that is not a SceneObject leaves Owner null, so the method returns the empty
		// result.
		if (matcher.Owner != null)
		{
			// The method uses only the first vertex whose primary key is the same object, compared
			// by reference rather than by Equals.
			FramePlanItem item = global::System.Linq.Enumerable.FirstOrDefault(global::System.Linq.Enumerable.Where(ItemSource.GetVertices(builder), new global::System.Func<FramePlanItem, bool>(matcher.Matches)));
			if (item != null)
			{
				// LeftDepth 0.256789 becomes 25.6789 and rounds to 25.68, while 0.00004 becomes
				// 0.004, rounds to 0 and yields an empty array.
				double percent = global::System.Math.Round(item.LeftDepth * 100d, 2);
				if (percent <= 0d)
				{
					return new object[0];
				}
				return new object[1]
				{
					new NumericValue(percent, 1d, 3.5, string.Empty, true, true)
				};
			}
		}
		return new object[0];
	}

	private sealed class ItemMatcher
	{
		public SceneObject Owner;

		internal bool Matches(FramePlanItem item)
		{
			return object.ReferenceEquals(item.GetPrimaryKey(), Owner);
		}
	}
}
