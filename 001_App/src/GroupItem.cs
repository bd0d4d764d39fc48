using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Selection node of label 994992478: the frame's load text on the page drawings. PageDrawingsOptions
/// makes it with its four show flags and isCalculated, and beside it TextExportNode (the notes) with
/// isCalculated alone. It reads TextExportNode's three load lists of the frame; the first three flags
/// choose which of them are taken (in TextExportNode's order: markers, entries, styled labels), the
/// fourth adds the frame's point-load count line, and the fifth picks the primary scope as
/// TextExportNode's flag does.
/// </summary>
[Serializable]
internal sealed class GroupItem : NodeBase
{
    private bool showMarkers;
    private bool showEntries;
    private bool showLabels;
    private bool showSummary;
    private bool usePrimaryScope;

    internal GroupItem(ItemRegistry registry, List<NodeBase> children, string name, Action changed, Action<NodeBase> selected, Action<NodeBase, bool, ChangeArgs> valueChanged, bool flag, Action<NodeBase> removed, bool first, bool second, bool third, bool fourth, bool fifth)
      : base(registry, children, name, changed, selected, valueChanged, flag, removed)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(994992478));
        showMarkers = first;
        showEntries = second;
        showLabels = third;
        showSummary = fourth;
        usePrimaryScope = fifth;
    }

    internal override object FindValue(string text, RegionBuilder2 builder)
    {
        return null;
    }

    protected override IEnumerable<object> ResolveValues(ViewDisplayState state, object target, RegionBuilder2 builder, object context, bool flag)
    {
        NodeMerger owner = target as NodeMerger;
        if (owner == null)
        {
            return new object[0];
        }
        FramePlanItem frame = ItemSource.GetVertices(builder).Where(item => (object)item.GetPrimaryKey() == owner).FirstOrDefault();
        if (frame == null)
        {
            return new object[0];
        }

        List<NamedItem> parts = new List<NamedItem>();
        if (showMarkers)
        {
            parts.AddRange(builder.Markers.Where(entry => (object)entry.Item1.GetPrimaryKey() == (object)frame.GetPrimaryKey()).Select(entry => entry.Item7));
        }
        if (showEntries)
        {
            parts.AddRange(builder.GetEntries(frame).Select(entry => entry.Rest.Item4));
        }
        if (showLabels)
        {
            parts.AddRange(builder.styledLabels.Where(entry => (object)entry.Item1.GetPrimaryKey() == (object)frame.GetPrimaryKey()).Select(entry => entry.Rest.Item1));
        }

        Scope2 scope = usePrimaryScope ? Scope2.Primary : Scope2.Secondary;
        string text = string.Empty;
        foreach (NamedItem part in parts)
        {
            string partText = GetText(part, scope);
            if (partText == string.Empty)
            {
                continue;
            }
            text += (text == string.Empty ? string.Empty : StringDecoder.GetString(994830606)) + partText;
        }
        if (showSummary && parts.Count > 0)
        {
            text += (text == string.Empty ? string.Empty : StringDecoder.GetString(994830606)) + parts.Count.ToString();
        }
        return new object[] { text };
    }

    // A Breakdown is written part by part, as TextExportNode flattens it.
    private static string GetText(NamedItem item, Scope2 scope)
    {
        if (item == null)
        {
            return string.Empty;
        }
        if (item is Breakdown parts)
        {
            string text = string.Empty;
            foreach (NamedItem part in parts.GetChildren())
            {
                string partText = GetText(part, scope);
                if (partText != string.Empty)
                {
                    text += (text == string.Empty ? string.Empty : StringDecoder.GetString(994830606)) + partText;
                }
            }
            return text;
        }
        return item.GetLabel(scope);
    }
}
