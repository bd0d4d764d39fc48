using System;
using System.Collections.Generic;

[Serializable]
sealed internal class CacheItem
{
    internal ArgumentInfo Owner;
    internal string Name;
    internal bool IsEnabled;
    internal AnnotationFlags Kind;
    /// <summary>
    /// Starts empty, so the three-argument constructor leaves it with no pairs.
    /// </summary>
    internal List<(string, double)> Items = new List<(string, double)>();
    public CacheItem(string text, bool isEnabled, AnnotationFlags kind)
    {
        this.Name = text;
        this.Kind = kind;
        this.IsEnabled = isEnabled;
    }

    public CacheItem(string text, bool isEnabled, AnnotationFlags kind, IEnumerable<(string, double)>
        incrementalLevelsDic)
    {
        this.Name = text;
        this.Kind = kind;
        this.IsEnabled = isEnabled;
        // Copies the pairs in the order the sequence yields them and keeps duplicates; a null
        // sequence throws here.
        foreach (var (item1, item2) in incrementalLevelsDic)
        {
            Items.Add((item1, item2));
        }
    }
    /// <summary>
    /// Returns Name as it is, so a null name gives null.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }

}
