using System.Collections.Generic;
using System.Linq;

[System.Serializable]
internal sealed class KeyedNode : ValueBox
{
	internal string key;

	public KeyedNode(ResourceKey resourceKey, string nodeKey) : base(resourceKey)
	{
		key = nodeKey;
	}

	/// <summary>
	/// Returns the first entry in LanguageResolver.PendingItems whose GetValue() equals resourceKey
	/// and that is a KeyedNode, or null when none matches.
	/// </summary>
	internal static KeyedNode FindMatching(ResourceKey resourceKey)
	{
		return (KeyedNode)((IEnumerable<ValueBox>)LanguageResolver.PendingItems)
			.Where(item => item.GetValue() == resourceKey && item is KeyedNode)
			.FirstOrDefault();
	}
}
