/*
 * A tree node that finds a rule in the builder's source by exact name and, for scene objects,
 * lists the story parts of their source info.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class SerializedNode : NodeBase
{
	internal SerializedNode(ItemRegistry registry, List<NodeBase> children, string name, Action onRefresh, Action<NodeBase> onSelected, Action<NodeBase, bool, ChangeArgs> onChanged, bool isExpandable, Action<NodeBase> onRemoved) : base(registry, children, name, onRefresh, onSelected, onChanged, isExpandable, onRemoved)
	{
		Context = new ResourceKey(21, StringDecoder.GetString(994993018));
	}

	internal override object FindValue(string name, RegionBuilder2 builder)
	{
		NameMatcher matcher = new NameMatcher();
		matcher.Name = name;
		// Takes the first rule whose GetName() equals the name by ordinal string equality; if
		// nothing matches, FirstOrDefault gives null.
		StoryInfo story = builder.GetSource().ElementRules.Where(matcher.MatchesName).FirstOrDefault();
		if (story != null)
		{
			return story;
		}
		return null;
	}

	protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object item, RegionBuilder2 builder, object parent, bool includeAll)
	{
		SceneObject sceneObject = item as SceneObject;
		if (sceneObject != null)
		{
			// The parts are materialized with ToArray, so callers get a snapshot.
			return builder.GetStoryParts(sceneObject.GetSourceInfo()).ToArray();
		}
		// Any other item, including null, yields an empty array rather than null.
		return new object[0];
	}

	/// <summary>
	/// Holds the sought name so that MatchesName can serve as the Where predicate.
	/// </summary>
	private sealed class NameMatcher
	{
		public string Name;

		internal bool MatchesName(StoryInfo story)
		{
			return story.GetName() == Name;
		}
	}
}
