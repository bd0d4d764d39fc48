/// <summary>
/// The structural systems of the seismic code that the calcers offer in their choice lists (the
/// axis kind, the scenario's two slots, the sensitivity set). The code holds no table of
/// them, so the catalogue holds the systems the code names: 12, 16, 17 and 18 are the ones the
/// period rules test, and 17 is the default every caller selects (and the registry's fallback).
/// </summary>
internal static class BucketCatalog
{
    private static readonly BucketItem[] items =
    {
        new BucketItem(12),
        new BucketItem(16),
        new BucketItem(17),
        new BucketItem(18),
    };

    /// <summary>Every system held, by number.</summary>
    internal static BucketItem[] GetAll()
    {
        return (BucketItem[])items.Clone();
    }

    /// <summary>The choices of a system list (the same systems as <see cref="GetAll"/>).</summary>
    internal static BucketItem[] GetOptions() => GetAll();

    /// <summary>The choices of a system list (the same systems as <see cref="GetAll"/>).</summary>
    internal static BucketItem[] GetItems() => GetAll();
}
