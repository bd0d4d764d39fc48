/// <summary>The node's place among its owner's items, which a grid model writes as its index token.</summary>
internal partial class CalcerNode
{
    /// <summary>
    /// The node's place in its owner's item list (0 for the first, and 0 when the owner holds no list); an item of a
    /// binder gives its own number (BaseNode.GetIndex, its GetNumber), which DimensionLayout writes for this token.
    /// </summary>
    internal virtual int GetIndex()
    {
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
