using System;
using System.Collections.Generic;
using System.Windows;

using Dialogs;

/// <summary>
/// A named design sheet of the model (the loads a slab strip is designed for): three values, A,
/// B and C, and the direction they act in. A hatch names its default sheet and an edge may name
/// another; the strip loads read the values of the sheet that applies. New sheets start at zero.
/// </summary>
[Serializable]
internal partial class DesignSheet : CalcerBase
{
    internal static readonly TypedValueNode ValueAKey = new TypedValueNode(typeof(DesignSheet), Describe("ValueA"), AnnotationToolCommand.Standard);

    internal static readonly TypedValueNode ValueBKey = new TypedValueNode(typeof(DesignSheet), Describe("ValueB"), AnnotationToolCommand.Standard);

    internal static readonly TypedValueNode ValueCKey = new TypedValueNode(typeof(DesignSheet), Describe("ValueC"), AnnotationToolCommand.Standard);

    internal static readonly CalcerKey DirectionKey = CalcerKey.Framework(typeof(DesignSheet), "Direction", typeof(DirectionInfo));

    internal DesignSheet(CalcerNode owner, AnnotationToolCommand command, string name)
        : base(owner, command, new ICalcerHost[] { command.GetKey06() })
    {
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        SetCalcerLiteral(ValueAKey, false, 0.0);
        SetCalcerLiteral(ValueBKey, false, 0.0);
        SetCalcerLiteral(ValueCKey, false, 0.0);
    }

    private static CalcerDescriptor Describe(string name)
    {
        return new CalcerDescriptor(new ResourceKey(12, name), name, string.Empty, string.Empty);
    }

    /// <summary>The sheet's name, then its three values.</summary>
    protected override void PopulateEntries(Dictionary<object, IPropertyItem> entries)
    {
        base.PopulateEntries(entries);
        AddEntry(GetHeaderEntry());
        AddEntry(GetValueEntry(ValueAKey));
        AddEntry(GetValueEntry(ValueBKey));
        AddEntry(GetValueEntry(ValueCKey));
    }

    internal void AddEntry(IPropertyItem entry)
    {
        AddColumn(entry);
    }

    /// <summary>The name column (left aligned).</summary>
    internal AlignmentProperty GetHeaderEntry()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, default(ColumnMode), false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal DoublePropertyItem GetValueEntry(TypedValueNode key)
    {
        return DoublePropertyItem.GetOrCreate(key, key, this, false, true, default(ColumnMode), false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }
}
