using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A map from each key to a set of values (the snap index keeps its points' data and its snap
/// candidates in it). A key is present only while values were added under it.
/// </summary>
internal sealed class MultiMap<TKey, TValue>
{
    /// <summary>The sets by key; callers read it and copy sets from one map into another.</summary>
    internal readonly Dictionary<TKey, HashSet<TValue>> sets = new Dictionary<TKey, HashSet<TValue>>();

    /// <summary>The flag the creator passed; the map's own members do not read it.</summary>
    private readonly bool flag;

    internal MultiMap(bool flag)
    {
        this.flag = flag;
    }

    /// <summary>Adds one value under the key.</summary>
    internal void obv(TKey key, TValue value)
    {
        GetOrAddSet(key).Add(value);
    }

    /// <summary>Adds every value under the key.</summary>
    internal void AddRange(TKey key, IEnumerable<TValue> values)
    {
        GetOrAddSet(key).UnionWith(values);
    }

    /// <summary>The keys that hold values.</summary>
    internal IEnumerable<TKey> GetKeys()
    {
        return sets.Keys;
    }

    /// <summary>The values under the key; none when the key is absent.</summary>
    internal IEnumerable<TValue> GetValues(TKey key)
    {
        return sets.TryGetValue(key, out HashSet<TValue> set) ? set : Enumerable.Empty<TValue>();
    }

    /// <summary>A copy whose sets are new, so changing one map leaves the other as it was.</summary>
    internal MultiMap<TKey, TValue> Clone()
    {
        MultiMap<TKey, TValue> copy = new MultiMap<TKey, TValue>(flag);
        foreach (KeyValuePair<TKey, HashSet<TValue>> entry in sets)
        {
            copy.sets[entry.Key] = new HashSet<TValue>(entry.Value);
        }
        return copy;
    }

    private HashSet<TValue> GetOrAddSet(TKey key)
    {
        if (!sets.TryGetValue(key, out HashSet<TValue> set))
        {
            set = new HashSet<TValue>();
            sets[key] = set;
        }
        return set;
    }
}
