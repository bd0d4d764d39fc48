/*
 * Holds a settings entity for one AnnotationToolCommand: two picked types, a caption, a star
 * count, two single-character strings and two numeric thresholds. The constructor writes a default
 * for every property. Populate then builds one editor per property, and the two pickers draw their
 * choices from the stored command each time they are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using oy = OxyPlot;
using Microsoft;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;
[Serializable]
internal sealed class ShellSettings : EntityBase
{
    /// <summary>
    /// Kept so the pickers can query the command for fresh option lists whenever they are rebuilt.
    /// </summary>
    private AnnotationToolCommand command;
    internal ShellSettings(AnnotationToolCommand b)
        : base(b.allies,
       new CalcerSettings(), Array.Empty<ICalcerHost>())
    {
        this.command = b;
        // The two picked types start as whatever the command reports through GetRecordSet and
        // GetWindowAlt at construction time.
        SetCalcerLiteral(ChildrenProperty, false, b.GetRecordSet());
        SetCalcerLiteral(LinksProperty, false, b.GetWindowAlt());
        // Scale starts at 3; it is a TypedValueNode, so it is edited through a DoublePropertyItem
        // rather than as plain text.
        SetCalcerLiteral(ScaleProperty, false, 3d);
        SetCalcerLiteral(CaptionProperty, false, "绿色建筑星级");
        // Label and Description each start as a single literal character; their descriptors carry
        // empty display names and differ only in description text.
        SetCalcerLiteral(LabelProperty, false, "¾");
        SetCalcerLiteral(DescriptionProperty, false, "√");
        // The two thresholds default to 0.01 and 0.03, so the high value starts three times the
        // low one. Nothing in this class enforces that order.
        SetCalcerLiteral(LowTolerance, false, 0.01);
		SetCalcerLiteral(HighTolerance, false, 0.03);
    }

    /// <summary>
    /// Typed as ConvertedValue, which lets the picker in GetPageItems hold any frame section the
    /// command lists.
    /// </summary>
    internal static readonly CalcerProperty ChildrenProperty =
                new CalcerProperty(
                    typeof(ShellSettings),
                    new CalcerDescriptor(
                        new ResourceKey(0xb, ResourceCategory),
                        "_GkGildedbeam", "梁", "梁类型.",
                        (ValueTuple<bool, byte, byte, byte, byte>?)null),
                    typeof(ConvertedValue), null, false, false);

    /// <summary>
    /// Typed as Rebar, matching the CreateLoopList options offered by GetLinkItems.
    /// </summary>
    internal static readonly CalcerProperty LinksProperty =
                new CalcerProperty(
                    typeof(ShellSettings),
                    new CalcerDescriptor(
                        new ResourceKey(0xb, ResourceCategory),
                        "_GkGildedcol", "柱", "柱类型.",
                        (ValueTuple<bool, byte, byte, byte, byte>?)null),
                    typeof(Rebar), null, false, false);

    internal static readonly CalcerProperty CaptionProperty =
                new CalcerProperty(
                    typeof(ShellSettings),
                    new CalcerDescriptor(
                        new ResourceKey(0xb, ResourceCategory),
                        "_GkGildedlev", "绿建等级", "绿建等级",
                        (ValueTuple<bool, byte, byte, byte, byte>?)null),
                    typeof(string), null, false, false);
    /// <summary>
    /// Unlike the string and type properties, Scale, LowTolerance and HighTolerance are
    /// TypedValueNodes built on AnnotationToolCommand.Standard and a different resource key.
    /// </summary>
    internal static readonly TypedValueNode ScaleProperty =
                new TypedValueNode(
                    typeof(ShellSettings),
                    new CalcerDescriptor(
                        new ResourceKey(0xc, ResourceCategory),
                        "Grid_gappremAlevel", "星级数量", "绿建星级数量.",
                        (ValueTuple<bool, byte, byte, byte, byte>?)null),
                    AnnotationToolCommand.Standard, null, null);

    internal static readonly CalcerProperty LabelProperty =
                new CalcerProperty(
                    typeof(ShellSettings),
                    new CalcerDescriptor(
                        new ResourceKey(0xb, ResourceCategory),
                        "_GkGildedsz", string.Empty, "字符1",
                        (ValueTuple<bool, byte, byte, byte, byte>?)null),
                    typeof(string), null, false, false);

    internal static readonly CalcerProperty DescriptionProperty =
                new CalcerProperty(
                    typeof(ShellSettings),
                    new CalcerDescriptor(
                        new ResourceKey(0xb, ResourceCategory),
                        "_GkGildedsz2", string.Empty, "字符2",
                        (ValueTuple<bool, byte, byte, byte, byte>?)null),
                    typeof(string), null, false, false);
    internal static readonly TypedValueNode LowTolerance =
                new TypedValueNode(
                    typeof(ShellSettings),
                    new CalcerDescriptor(
                        new ResourceKey(0xc, ResourceCategory),
                        "Grid_gappremAsp", "构件跨度阈值", "构件跨度阈值.",
                        (ValueTuple<bool, byte, byte, byte, byte>?)null),
                    AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode HighTolerance =
                new TypedValueNode(
                    typeof(ShellSettings),
                    new CalcerDescriptor(
                        new ResourceKey(0xc, ResourceCategory),
                        "Grid_gappremBsp", "构件挠度阈值", "构件挠度阈值.",
                        (ValueTuple<bool, byte, byte, byte, byte>?)null),
                    AnnotationToolCommand.Standard, null, null);

    protected override void Populate(Dictionary<object, CalcerInterop.IPropertyItem> b)
    {
        // Base items come first, then the editors are added in this sequence. The caption box
        // precedes the scale cell even though Scale is declared after Caption.
        base.Populate(b);
        AddItem(GetPageItems());
        AddItem(GetLinkItems());
        AddItem(CreateCaptionBox());
        AddItem(CreateScale());
        AddItem(CreateLabelBox());

        AddItem(CreateDescriptionBox());
        AddItem(CreateLowToleranceCell());
        AddItem(CreateHighToleranceCell());
    }
    internal CalcItem<ConvertedValue> GetPageItems()
    {
        // Offers every FrameSection the command lists; unlike GridLevelCommand's value picker,
        // virtual sections are not filtered out.
        return CalcItem<ConvertedValue>.GetOrCreate(false, ChildrenProperty, ChildrenProperty, this, false, true, command.BuildCalcList().Where(value => value is FrameSection), ColumnMode.Span, false, true, false, false, true, GetContext(), CaseTextSource, false, "类型选择", ButtonStyle.Picker, null, false, null);
    }
    internal CalcItem<Rebar> GetLinkItems()
    {
        // The options are whatever CreateLoopList returns at the moment this picker is built.
        return CalcItem<Rebar>.GetOrCreate(false, LinksProperty, LinksProperty, this, false, true, command.CreateLoopList(), ColumnMode.Span, false, true, false, false, true, GetContext(), CaseTextSource, false, "类型选择", ButtonStyle.Picker, null, false, null);
    }
    internal DoublePropertyItem CreateScale()
    {
        return DoublePropertyItem.GetOrCreate(ScaleProperty, ScaleProperty, this, false, true, ColumnMode.Span, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Picker, null, false, null);
    }
    internal AlignmentProperty CreateCaptionBox()
    {
        // Caption, Label and Description use left-aligned text boxes in the default column mode,
        // while the numeric cells span the column.
        return AlignmentProperty.GetOrCreate(CaptionProperty, CaptionProperty, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Picker, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateLabelBox()
    {
        return AlignmentProperty.GetOrCreate(LabelProperty, LabelProperty, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Picker, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateDescriptionBox()
    {
        return AlignmentProperty.GetOrCreate(DescriptionProperty, DescriptionProperty, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Picker, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal DoublePropertyItem CreateLowToleranceCell()
    {
        return DoublePropertyItem.GetOrCreate(LowTolerance, LowTolerance, this, false, true, ColumnMode.Span, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Picker, null, false, null);
    }
    internal DoublePropertyItem CreateHighToleranceCell()
    {
        return DoublePropertyItem.GetOrCreate(HighTolerance, HighTolerance, this, false, true, ColumnMode.Span, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Picker, null, false, null);
    }

    [Serializable]
    private sealed class SummaryFilterCache
    {
        public static readonly SummaryFilterCache Instance = new SummaryFilterCache();
        public static Func<ConvertedValue, bool> PageFilter;
    }
}
