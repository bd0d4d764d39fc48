using System.Collections.Generic;

/// <summary>
/// Collects the bodies the children of an element set produce in one evaluation
/// (ElementCollectRule: each IChild.Collect registers its transformed bodies here, in order).
/// </summary>
internal sealed class EntityRegistry
{
    private readonly List<BodySet> items = new List<BodySet>();

    internal void Register(BodySet body)
    {
        items.Add(body);
    }

    internal List<BodySet> GetItems()
    {
        return items;
    }
}
