/*
 * ValueBox that stores a caller-supplied string alongside the key passed to its base.
 */
using System;

#region TextNode

[Serializable]
internal sealed class TextNode : ValueBox
{
	internal string Text;

	#region New

	public TextNode(ResourceKey prKey, string prText) : base(prKey)
	{
		Text = prText;
	}

	#endregion
}

#endregion
