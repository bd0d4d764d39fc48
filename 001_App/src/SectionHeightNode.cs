/*
 * Gives a numeric section-height value for a scene object. ResolveValues finds the first
 * frame-plan vertex whose primary key is that same object. It reports that vertex's section
 * height, or zero when the plan has no section or its section has one specific name. FindValue
 * turns typed text into the same kind of numeric value.
 */
using System.Collections.Generic;
using System.Linq;
using System;
[System.Serializable]
internal sealed class SectionHeightNode : NodeBase {
	internal SectionHeightNode(ItemRegistry registry, List<NodeBase> children, string name, System.Action onChanged, System.Action<NodeBase> onSelected, System.Action<NodeBase, bool, ChangeArgs> onToggled, bool isExpanded, System.Action<NodeBase> onRemoved) : base(registry, children, name, onChanged, onSelected, onToggled, isExpanded, onRemoved) {
		Context = new ResourceKey(21, StringDecoder.GetString(995008042));
	}
	internal override object FindValue(string text, RegionBuilder2 builder) {
		// double.Parse uses the current culture's number format and throws on text that is not a
		// number.
		return (new NumericValue(double.Parse(text), 10d, 80d, StringDecoder.GetString(994829432), true, true));
	}
	protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object item, RegionBuilder2 builder, object context, bool refresh) {
		SectionHeightNode.ParentMatcher matcher = new ParentMatcher();
		// An item that is not a SceneObject leaves Parent null, so the method returns an empty
		// array.
		matcher.Parent = item as SceneObject;
		if (matcher.Parent != null) {
			FramePlanItem plan = System.Linq.Enumerable.FirstOrDefault<FramePlanItem>(System.Linq.Enumerable.Where<FramePlanItem>(ItemSource.GetVertices(builder), matcher.MatchesParent));
			if (plan != null) {
				double height = plan.SectionHeight;
				// A plan with no section reports 0 instead of its stored SectionHeight.
				if (plan.GetSection() == null || plan.GetSection().GetName() == StringDecoder.GetString(994825198)) {
					return (new object[] {new NumericValue(0d, 10d, 80d, StringDecoder.GetString(994829432), true, true)});
				}
				return (new object[] {new NumericValue(height, 10d, 80d, StringDecoder.GetString(994829432), true, true)});
			}
		}
		// Empty when the item is not a SceneObject or when no vertex belongs to it.
		return (new object[0]);
	}
	private sealed class ParentMatcher {
		public SceneObject Parent;
		public ParentMatcher() {
		}
		internal bool MatchesParent(FramePlanItem plan) {
			// The cast to object makes this a reference comparison, so only the very same instance
			// matches, not an equal copy.
			return ((object) (plan.GetPrimaryKey()) == Parent);
		}
	}
}
