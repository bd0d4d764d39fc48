/*
 * Bundles nested sequences of (string, object[]) tuples under a label, optionally tied to a
 * Contour or an EntityRecord. When one of those is given, the label comes from its name and any
 * label argument is ignored.
 */
using System.Collections.Generic;

internal sealed class CommandGroup
{
	private EntityRecord sourceNode;

	private Contour contour;

	private string label;

	/// <summary>
	/// The outer sequence holds groups, and each group is a sequence of (string, object[]) entries;
	/// the constructors store the sequence as given.
	/// </summary>
	private IEnumerable<IEnumerable<(string, object[])>> groups;

	internal IEnumerable<IEnumerable<(string, object[])>> Groups
	{
		get
		{
			return groups;
		}
		set
		{
			groups = value;
		}
	}

	internal CommandGroup(string label = "")
	{
		this.label = label;
	}

	internal CommandGroup(Contour contour, IEnumerable<IEnumerable<(string, object[])>> groups, string label = "")
	{
		this.contour = contour;
		// A null contour falls back to the label argument, which defaults to "". This constructor
		// leaves sourceNode unset, so GetSourceNode returns null for such groups.
		if (contour == null)
		{
			this.label = label;
		}
		else
		{
			this.label = contour.GetName();
		}
		this.groups = groups;
	}

	internal CommandGroup(EntityRecord sourceNode, IEnumerable<IEnumerable<(string, object[])>> groups, string label = "")
	{
		this.sourceNode = sourceNode;
		// Same choice as the contour constructor: a non-null node's name overrides the label
		// argument.
		if (sourceNode == null)
		{
			this.label = label;
		}
		else
		{
			this.label = sourceNode.GetName();
		}
		this.groups = groups;
	}

	internal string GetLabel()
	{
		return label;
	}

	internal void SetLabel(string value)
	{
		label = value;
	}

	internal EntityRecord GetSourceNode()
	{
		return sourceNode;
	}

	internal void SetSourceNode(EntityRecord value)
	{
		sourceNode = value;
	}
}
