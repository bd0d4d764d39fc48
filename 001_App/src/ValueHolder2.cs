/*
 * Holds a node's child-page and child-group choices, a count, a numeric tags value and three
 * enum-backed selections, and exposes each as an editable column. The constructor seeds every
 * stored value and then adds the new instance to the command's source table. RegisterColumns later
 * builds one column per stored key through the column factory methods below. The child-page and
 * child-group pickers offer only those connection rules of the command that pass the private
 * filters, which reject items tied to the parent marker's kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class ValueHolder2 : CalcerBase
{
    /// <summary>
    /// The parent marker is set once in the constructor. The filters use it to exclude items of its
    /// own kind from the child choices.
    /// </summary>
    protected readonly SpecialMarker Parent;

    /// <summary>
    /// The base receives command.GetKey06() first, followed by the given hosts. Union drops repeats
    /// under default equality, so passing that same host in hosts again does not register it twice.
    /// </summary>
    internal ValueHolder2(CalcerNode context, AnnotationToolCommand command, SpecialMarker parent, NamedItem3 childPages, NamedItem3 childGroups, double limit, params ICalcerHost[] hosts)
        : base(context, command, new ICalcerHost[] { command.GetKey06() }.Union(hosts).ToArray())
    {
        Parent = parent;
        SetCalcerLiteral(ChildPagesKey, false, childPages);
        SetCalcerLiteral(ChildGroupsKey, false, childGroups);
        // The count starts at zero and the tags value at 100.0. The tags value is stored as a
        // double to match the double column built by TagsColumn.
        SetCalcerLiteral(CountKey, false, 0);
        SetCalcerLiteral(TagsKey, false, 100d);
        // Mode, range and limit start at the default member of their enums, wrapped in result
        // objects. Range and limit share one wrapper type and start from the same default.
        SetCalcerLiteral(ModeKey, false, new DynamicResult06(default(ModeKind)));
        SetCalcerLiteral(RangeKey, false, new DynamicResult07(default(RangeKind2)));
        SetCalcerLiteral(LimitKey, false, new DynamicResult07(default(RangeKind2)));
        // Registration runs last, so the source table receives the instance with every key already
        // populated.
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// Each static key identifies one stored value and names the type it holds. The same key is
    /// used to store the value in the constructor and to look it up for its column.
    /// </summary>
    internal static readonly CalcerProperty ChildPagesKey = new CalcerProperty(typeof(ValueHolder2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995060821)), StringDecoder.GetString(995060750), StringDecoder.GetString(995060762), StringDecoder.GetString(995060799), default((bool, byte, byte, byte, byte)?)), typeof(NamedItem3), null, false, false);
    internal static readonly CalcerProperty ChildGroupsKey = new CalcerProperty(typeof(ValueHolder2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995060954)), StringDecoder.GetString(995060879), StringDecoder.GetString(995060889), StringDecoder.GetString(995060799), default((bool, byte, byte, byte, byte)?)), typeof(NamedItem3), null, false, false);
    /// <summary>
    /// Unlike the other keys, this one is a TypedValueNode tied to AnnotationToolCommand.Standard3
    /// rather than to a declared CLR type.
    /// </summary>
    internal static readonly TypedValueNode TagsKey = new TypedValueNode(typeof(ValueHolder2), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(995060898)), StringDecoder.GetString(994810879), StringDecoder.GetString(994671487), StringDecoder.GetString(995060799), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard3, null, null);
    internal static readonly CalcerProperty CountKey = new CalcerProperty(typeof(ValueHolder2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995061591)), StringDecoder.GetString(994726398), StringDecoder.GetString(994726386), StringDecoder.GetString(995060799), default((bool, byte, byte, byte, byte)?)), typeof(int), null, false, false);
    internal static readonly CalcerProperty ModeKey = new CalcerProperty(typeof(ValueHolder2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995061512)), StringDecoder.GetString(995061565), StringDecoder.GetString(995061711), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)), typeof(DynamicResult06), null, false, false);
    internal static readonly CalcerProperty RangeKey = new CalcerProperty(typeof(ValueHolder2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995061722)), StringDecoder.GetString(995061647), StringDecoder.GetString(995061658), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)), typeof(DynamicResult07), null, false, false);
    internal static readonly CalcerProperty LimitKey = new CalcerProperty(typeof(ValueHolder2), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(995061319)), StringDecoder.GetString(995061368), StringDecoder.GetString(995061255), StringDecoder.GetString(994726065), default((bool, byte, byte, byte, byte)?)), typeof(DynamicResult07), null, false, false);

    /// <summary>
    /// Reads the value stored under CountKey, which the constructor seeds to 0.
    /// </summary>
    internal int GetCount()
    {
        return GetCalcerValue(CountKey);
    }

    protected override void RegisterColumns(Dictionary<object, ColumnBinding> columns)
    {
        // Base columns register first, then the seven value columns in display order.
        base.RegisterColumns(columns);
        AddColumn(CountColumn());
        AddColumn(ChildPagesColumn());
        AddColumn(ChildGroupsColumn());
        AddColumn(ModeColumn());
        AddColumn(TagsColumn());
        AddColumn(RangeColumn());
        AddColumn(LimitColumn());
    }

    internal AlignmentProperty CountColumn()
    {
        // Unlike the other columns here, the count column uses the compact button style and the
        // default column mode rather than Fill.
        return AlignmentProperty.GetOrCreate(CountKey, CountKey, this, true, true, default(ColumnMode), false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, HorizontalAlignment.Left);
    }

    internal CalcItem<NamedItem3> ChildPagesColumn()
    {
        // The choices are the command's connection rules filtered by CanBeChildPage. Where is
        // deferred, so the filter runs only when the sequence is enumerated.
        return CalcItem<NamedItem3>.GetOrCreate(false, ChildPagesKey, ChildPagesKey, this, false, true, GetCommand().ConnectionRules.Where(CanBeChildPage), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
    }

    internal CalcItem<NamedItem3> ChildGroupsColumn()
    {
        return CalcItem<NamedItem3>.GetOrCreate(false, ChildGroupsKey, ChildGroupsKey, this, false, true, GetCommand().ConnectionRules.Where(CanBeChildGroup), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
    }

    internal DoublePropertyItem TagsColumn()
    {
        return DoublePropertyItem.GetOrCreate(TagsKey, TagsKey, this, false, true, ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null);
    }

    internal CalcItem<DynamicResult06> ModeColumn()
    {
        // The mode choices come from DynamicResult06.GetValues().
        return CalcItem<DynamicResult06>.GetOrCreate(false, ModeKey, ModeKey, this, false, true, DynamicResult06.GetValues(), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
    }

    internal CalcItem<DynamicResult07> RangeColumn()
    {
        return CalcItem<DynamicResult07>.GetOrCreate(false, RangeKey, RangeKey, this, false, true, DynamicResult07.GetValues(), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
    }

    internal CalcItem<DynamicResult07> LimitColumn()
    {
        // The range and limit columns offer the same DynamicResult07 value list but read and write
        // separate keys.
        return CalcItem<DynamicResult07>.GetOrCreate(false, LimitKey, LimitKey, this, false, true, DynamicResult07.GetValues(), ColumnMode.Fill, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Standard, null, false, null);
    }

    /// <summary>
    /// Accepts an item only if it does not match the parent's kind and is neither a SpecialMarker
    /// nor an ItemKeys instance. For example, any SpecialMarker passed here is rejected whatever
    /// its kind.
    /// </summary>
    private bool CanBeChildPage(NamedItem3 item)
    {
        return !item.MatchesKind(Parent) && !(item is SpecialMarker) && !(item is ItemKeys);
    }

    /// <summary>
    /// Applies the same three exclusions as CanBeChildPage, so both pickers offer the same choices
    /// from the same rules.
    /// </summary>
    private bool CanBeChildGroup(NamedItem3 item)
    {
        return !item.MatchesKind(Parent) && !(item is SpecialMarker) && !(item is ItemKeys);
    }
}
