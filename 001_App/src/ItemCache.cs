using System.Collections.Generic;

/// <summary>
/// The items of one kind that an object keeps at hand (NodeMerger keeps one of its mergers):
/// a plain list, filled and read by its owner.
/// </summary>
internal sealed class ItemCache<T> where T : class
{
    internal List<T> Items { get; } = new List<T>();
}
