/// <summary>
/// A value type pairing a NamedItem3 node with a CalcerInterop host and an integer index.
/// </summary>
internal struct TaggedItem
{
	internal NamedItem3 Node;

	internal CalcerInterop.ICalcerHost Host;

	internal int Index;

	internal TaggedItem(NamedItem3 node, CalcerInterop.ICalcerHost host, int index)
	{
		Node = node;
		Host = host;
		Index = index;
	}
}
