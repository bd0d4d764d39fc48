/*
 * Turns a selected scene object into at most one numeric value. The region's frame plan items are
 * searched for one whose primary key is that same object, and that key is then read as a merger.
 * The larger of its two values is returned when either is non-negative, and any failed step yields
 * an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class FormulaNode : NodeBase
{
	internal FormulaNode(ItemRegistry registry, List<NodeBase> children, string name, Action onChanged, Action<NodeBase> onAdded, Action<NodeBase, bool, ChangeArgs> onNodeChanged, bool isEnabled, Action<NodeBase> onRemoved) : base(registry, children, name, onChanged, onAdded, onNodeChanged, isEnabled, onRemoved)
	{
		this.Context = new ResourceKey(21, StringDecoder.GetString(995008427));
	}

	internal override object FindValue(string text, RegionBuilder2 region)
	{
		// Parsing uses the current culture and throws on text that is not a number.
		return new NumericValue(double.Parse(text), 0.4, 1.0, string.Empty, true, true);
	}

	protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object selection, RegionBuilder2 region, object context, bool refresh)
	{
		TargetMatcher matcher = new TargetMatcher();
		matcher.target = selection as SceneObject;
		bool flag = matcher.target != null;
		object[] array;
		if (flag)
		{
			FramePlanItem frameItem = ((IEnumerable<FramePlanItem>)ItemSource.GetVertices(region)).Where(matcher.Matches).FirstOrDefault<FramePlanItem>();
			bool flag2 = frameItem != null;
			if (flag2)
			{
				NodeMerger merger = frameItem.GetPrimaryKey() as NodeMerger;
				bool flag3 = merger != null;
				if (flag3)
				{
					// For example, values of -1 and 3 give 3, while -1 and -2 give no result.
					bool flag4 = merger.FirstValue >= 0.0 || merger.SecondValue >= 0.0;
					if (flag4)
					{
						array = new object[]
						{
							new NumericValue(Math.Max(merger.FirstValue, merger.SecondValue), 0.5, 1.0, StringDecoder.GetString(994830711) + merger.FirstValue.ToString() + StringDecoder.GetString(994833193) + merger.SecondValue.ToString() + StringDecoder.GetString(994832696), true, false)
						};
						return array;
					}
				}
			}
		}
		array = new object[0];
		return array;
	}

	private sealed class TargetMatcher
	{
		public TargetMatcher()
		{
		}

		internal bool Matches(FramePlanItem item)
		{
			// Compares by reference, so only the very object selected matches, not an equal copy.
			return object.ReferenceEquals(item.GetPrimaryKey(), this.target);
		}

		public SceneObject target;
	}
}
