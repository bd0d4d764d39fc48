using System.Collections.Generic;

/// <summary>Bộ nhớ đệm kết quả đã tính.</summary>
internal sealed class ResultCache
{
    /// <summary>
    /// A single process-wide map. Key matching relies on TypedValueNode's Equals and GetHashCode.
    /// </summary>
    private static Dictionary<TypedValueNode, ComparableItem> EleCache = new Dictionary<TypedValueNode, ComparableItem>();

    internal static Dictionary<TypedValueNode, ComparableItem> GetCache() => EleCache;

    internal static void SetCache(Dictionary<TypedValueNode, ComparableItem> value) => EleCache = value;

    internal static ComparableItem GetOrCompute(TypedValueNode key)
    {
        if (EleCache.TryGetValue(key, out var found)) return found;
        // On a miss, one GetInnerItem result is stored and returned.
        var item = key.GetInnerItem();   // dựng lần đầu
        GetCache()[key] = item;
        return item;
    }
}
