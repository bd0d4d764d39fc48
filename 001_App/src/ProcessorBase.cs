using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A constraint of the section search (FrameSectionDesigner): it names the geometries it ties
/// together (GetChildren) and accepts or rejects a partial split of the sections, as a whole or with
/// one more geometry given one candidate value. The designer groups constraints that share
/// geometries and searches each group for a split every constraint of the group accepts.
/// </summary>
internal abstract class ProcessorBase
{
    private readonly FrameSectionDesigner designer;

    protected ProcessorBase(FrameSectionDesigner designer)
    {
        this.designer = designer;
    }

    internal FrameSectionDesigner GetDesigner()
    {
        return designer;
    }

    /// <summary>The geometries the constraint ties together.</summary>
    internal virtual IEnumerable<IndexedNode> GetChildren()
    {
        return Enumerable.Empty<IndexedNode>();
    }

    /// <summary>Forgets what the constraint worked out for the previous search.</summary>
    internal virtual void Refresh()
    {
    }

    internal void Reset()
    {
        Refresh();
    }

    /// <summary>Whether the partial split satisfies the constraint.</summary>
    internal virtual bool Accepts(SplitNode node)
    {
        return true;
    }

    /// <summary>Whether the partial split with the candidate value given to the geometry satisfies the constraint.</summary>
    internal virtual bool Accepts(SplitNode node, IndexedNode child, ZeroValueProvider provider)
    {
        return true;
    }

    /// <summary>Whether the constraint holds for the assignment of the search node.</summary>
    internal virtual bool CanHandle(SearchNode node)
    {
        return true;
    }
}
