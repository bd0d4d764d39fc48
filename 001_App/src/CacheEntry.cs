using System;
using Dialogs;

/// <summary>One named entry of an EntryCache, made in the cache's entry set (EntryCache.AddEntry).</summary>
[Serializable]
internal sealed class CacheEntry : CalcerKeys2
{
    internal CacheEntry(CalcerNode owner, string name, params ICalcerHost[] hosts) : base(owner, hosts)
    {
        SetCalcerLiteral(Label2, false, name);
    }

    internal string GetName() => GetValue(Label2) as string ?? string.Empty;
}
