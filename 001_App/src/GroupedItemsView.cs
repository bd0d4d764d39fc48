/*
 * Wraps a source collection, a command list, a view mode and a has-items flag in a view-model
 * object and exposes them to dialogs through explicitly implemented IEditableCollection members.
 * GetOrCreate keeps one live instance per UI object in a static weak-reference table, so repeated
 * calls reuse an instance until it is collected or a purge is requested. ScriptDetector is a
 * separate static helper that tests strings against decoded regular-expression patterns and
 * against fixed Unicode ranges.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

/// <summary>
/// Grouped list view model. It keeps the source collection, the commands and the view mode, and
/// serves them through the IEditableCollection interface.
/// </summary>
internal sealed class GroupedItemsView : BindableBase, Dialogs.IEditableCollection
{
    /// <summary>
    /// Reported unchanged by HasItems; it is taken from the caller and never recomputed from the
    /// source collection.
    /// </summary>
    private bool _hasItems;
    private System.Collections.Generic.IEnumerable<ItemCommand> commands;
    private System.Collections.IEnumerable _sourceCollection;
    private ViewMode _viewMode;

    /// <summary>
    /// Hands the source and a descriptor built from data, p1, p2 and p3 to the base class, then
    /// keeps source, the params command array, the view mode and the flag for the interface members
    /// to return.
    /// </summary>
    internal GroupedItemsView(
        object uiobj,
        ResourceKey data,
        string p1,
        string p2,
        string p3,
        bool annot,
        bool track,
        System.Collections.IEnumerable source,
        bool hasItems,
        ViewMode viewMode,
        bool p5,
        System.Windows.HorizontalAlignment align,
        params ItemCommand[] cmds)
        : base(uiobj,
               new CalcerDescriptor(data, p1, p2, p3, default(ValueTuple<bool, byte, byte, byte, byte>?)),
               source,
               string.Empty,
               typeof(System.Collections.IEnumerable),
               annot,
               ButtonStyle.Flat)
    {
        _sourceCollection = source;
        commands = cmds;
        _viewMode = viewMode;
        _hasItems = hasItems;
    }

    // 缓存字典
    private static readonly Dictionary<object, WeakReference> _drawingCommandDict = new Dictionary<object, WeakReference>();

    /// <summary>
    /// Returns the cached instance for uiobj when one is still alive and purge is false; otherwise
    /// builds a new one and stores it under uiobj. On a cache hit every other argument is ignored,
    /// so a call for the same uiobj with a different source still gets the old instance unless
    /// purge is true.
    /// </summary>
    internal static GroupedItemsView GetOrCreate(
        object uiobj, ResourceKey data, string p1, string p2, string p3,
        bool annot, bool track, System.Collections.IEnumerable source, bool hasItems,
        ViewMode viewMode, bool purge, bool p5,
        System.Windows.HorizontalAlignment align, ItemCommand[] cmds)
    {
        WeakReference wr;
        // Target is read once in the test and again on return; the check against null is what lets
        // a collected instance fall through to re-creation.
        if (!purge && _drawingCommandDict.TryGetValue(uiobj, out wr) && wr.Target != null)
        {
            return (GroupedItemsView)wr.Target;
        }

        // Dead entries are pruned only here, on the create path, so keys whose views were
        // collected stay in the table until the next creation.
        RemoveDeadEntries();

        GroupedItemsView cmd = new GroupedItemsView(uiobj, data, p1, p2, p3, annot, track, source, hasItems, viewMode, p5, align, cmds);
        // The key is held strongly and only the view is weak, so an entry does not keep its view
        // alive; the indexer overwrites any existing entry for uiobj, including a live one when
        // purge is true.
        _drawingCommandDict[uiobj] = new WeakReference(cmd, false);
        return cmd;
    }

    /// <summary>
    /// Collects dead keys first and removes them afterwards, because removing from a Dictionary
    /// while enumerating it makes the enumerator throw InvalidOperationException.
    /// </summary>
    private static void RemoveDeadEntries()
    {
        List<object> dead = new List<object>();
        foreach (KeyValuePair<object, WeakReference> entry in _drawingCommandDict)
        {
            if (!entry.Value.IsAlive)
            {
                dead.Add(entry.Key);
            }
        }
        foreach (object key in dead)
        {
            _drawingCommandDict.Remove(key);
        }
    }

    // 显式接口实现 (隐藏内部 API)
    bool Dialogs.IEditableCollection.HasItems()
    {
        return _hasItems;
    }

    IEnumerable<ItemCommand> Dialogs.IEditableCollection.GetCommands()
    {
        return commands;
    }

    IEnumerable Dialogs.IEditableCollection.GetEnumerable()
    {
        // Returns the same reference as the public SourceCollection property.
        return SourceCollection;
    }

    public IEnumerable SourceCollection
    {
        get { return _sourceCollection; }
    }

    ViewMode Dialogs.IEditableCollection.GetSource()
    {
        // Returns the stored view mode passed to the constructor.
        return _viewMode;
    }

    /// <summary>
    /// Two views are equal when both have equal Key values through IPropertyItem and their source
    /// collections compare equal under the default object comparer; commands, view mode and the
    /// flag are not part of the comparison.
    /// </summary>
    public override bool Equals(object obj)
    {
        GroupedItemsView e = obj as GroupedItemsView;
        return e != null &&
               System.Collections.Generic.EqualityComparer<object>.Default.Equals(((Dialogs.IPropertyItem)this).Key, ((Dialogs.IPropertyItem)e).Key) &&
               System.Collections.Generic.EqualityComparer<object>.Default.Equals(_sourceCollection, e._sourceCollection);
    }
}

/// <summary>
/// Each method takes a non-null string; ToCharArray and Regex.IsMatch throw on null.
/// </summary>
internal sealed class ScriptDetector
{
    internal static bool MatchesPrimaryPattern(string target)
    {
        // A new Regex is built from the decoded pattern on every call.
        Regex searchregex = new Regex(StringDecoder.GetString(994818583));
        return searchregex.IsMatch(target);
    }

    internal static bool MatchesStaticPattern(string target)
    {
        return Regex.IsMatch(target, StringDecoder.GetString(994818754));
    }

    internal static bool MatchesFallbackPattern(string target)
    {
        // Uses the same pattern id as MatchesPrimaryPattern, so both methods return the same
        // result for any input.
        Regex searchregex = new Regex(StringDecoder.GetString(994818583));
        return searchregex.IsMatch(target);
    }

    /// <summary>
    /// Returns true at the first character inside any of four Unicode blocks: Arabic
    /// (U+0600–U+06FF), Arabic Supplement (U+0750–U+077F), Arabic Presentation Forms-A
    /// (U+FB50–U+FD3F) and Presentation Forms-B up to U+FEFC. An empty string returns false.
    /// </summary>
    internal static bool ContainsRtlCharacter(string target)
    {
        foreach (char c in target.ToCharArray())
        {
            if (c >= 0x0600 && c <= 0x06FF) { return true; }
            if (c >= 0x0750 && c <= 0x077F) { return true; }
            if (c >= 0xFB50 && c <= 0xFD3F) { return true; }
            if (c >= 0xFE70 && c <= 0xFEFC) { return true; }
        }
        return false;
    }
}
