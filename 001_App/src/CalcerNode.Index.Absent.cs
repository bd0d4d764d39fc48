/// <summary>The node's place among its owner's items, which a grid model writes as its index token.</summary>
internal partial class CalcerNode
{
    /// <summary>
    /// The node's place in its owner (0 for the first). An item of a binder keeps its place itself (BaseNode's number,
    /// which DimensionLayout writes under the same token); any other node is counted in its owner's item list.
    /// </summary>
    internal int GetIndex()
    {
        if (this is BaseNode node)
        {
            return node.GetNumber();
        }
        if (GetOwnerNode() is System.Collections.IEnumerable items)
        {
            int index = 0;
            foreach (object item in items)
            {
                if (ReferenceEquals(item, this))
                {
                    return index;
                }
                index++;
            }
        }
        return 0;
    }
}
