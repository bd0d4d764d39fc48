using System;
using System.Collections.Generic;
using System.Windows;

using Dialogs;
using Interfaces.Database;

/// <summary>
/// A block of the calculation booklet (a chapter, a paragraph, a table, a page break...): the
/// settings every block has (title shown, numbered, new page, indent, prefix, style) and the
/// hooks the booklet calls on each block. The files name the same settings differently, so a
/// setting has several names here, all the same key. The hooks go by several names too (one per
/// block class); each name hands on to the next, so whichever a block overrides is reached:
/// Render -> WriteToReport -> RenderBlock -> WriteReport (writes nothing, returns 0), and
/// likewise for making a copy of a block and copying settings into it.
/// </summary>
[Serializable]
internal class RenderOptions : BaseNode, IBatchWriter
{
    internal static readonly CalcerKey ShowTitleKey = CalcerKey.Framework(typeof(RenderOptions), "ShowTitle", typeof(bool));
    internal static readonly CalcerKey ShowTitleLiteral = ShowTitleKey;
    internal static readonly CalcerKey ShowHeadingField = ShowTitleKey;
    internal static readonly CalcerKey ShowHeadingLiteral = ShowTitleKey;
    internal static readonly CalcerKey FirstFlagKey = ShowTitleKey;

    internal static readonly CalcerKey NumberedKey = CalcerKey.Framework(typeof(RenderOptions), "Numbered", typeof(bool));
    internal static readonly CalcerKey NumberingKey = NumberedKey;
    internal static readonly CalcerKey NumberingLiteral = NumberedKey;
    internal static readonly CalcerKey NumberHeadingLiteral = NumberedKey;

    internal static readonly CalcerKey NewPageKey = CalcerKey.Framework(typeof(RenderOptions), "NewPage", typeof(bool));
    internal static readonly CalcerKey PageBreakKey = NewPageKey;
    internal static readonly CalcerKey PageBreakLiteral = NewPageKey;
    internal static readonly CalcerKey PageBreakField = NewPageKey;
    internal static readonly CalcerKey PageBreakFlagKey = NewPageKey;

    internal static readonly CalcerKey StyleKey = CalcerKey.Framework(typeof(RenderOptions), "Style", typeof(TextStyleCalcer));
    internal static readonly CalcerKey StyleLiteral = StyleKey;
    internal static readonly CalcerKey StyleField = StyleKey;
    internal static readonly CalcerKey StyleSourceKey = StyleKey;

    internal static readonly CalcerKey UsePrefixKey = CalcerKey.Framework(typeof(RenderOptions), "UsePrefix", typeof(bool));
    internal static readonly CalcerKey PrefixFlagKey = UsePrefixKey;
    internal static readonly CalcerKey PrefixField = UsePrefixKey;
    internal static readonly CalcerKey PrefixTitleKey = UsePrefixKey;

    internal static readonly CalcerKey IndentKey = CalcerKey.Framework(typeof(RenderOptions), "Indent", typeof(bool));
    internal static readonly CalcerKey IndentFlagKey = IndentKey;
    internal static readonly CalcerKey IndentTitleKey = IndentKey;

    internal static readonly CalcerKey BookmarkField = CalcerKey.Framework(typeof(RenderOptions), "Bookmark", typeof(bool));
    internal static readonly CalcerKey VisibleKey = CalcerKey.Framework(typeof(RenderOptions), "Visible", typeof(bool));
    internal static readonly CalcerKey ExpandedKey = CalcerKey.Framework(typeof(RenderOptions), "Expanded", typeof(bool));
    internal static readonly CalcerKey HiddenLiteral = CalcerKey.Framework(typeof(RenderOptions), "Hidden", typeof(bool));
    internal static readonly CalcerKey SectionName = CalcerKey.Framework(typeof(RenderOptions), "SectionName", typeof(object));

    /// <summary>Whether the block offers a title of its own (shown and numbered).</summary>
    protected readonly bool HasTitle;

    /// <summary>Whether the block holds other blocks.</summary>
    protected readonly bool IsContainer;

    /// <summary>
    /// A block shows its title, is not numbered, starts no new page, has no indent, no prefix
    /// and no style of its own (it writes in the style it is given).
    /// </summary>
    internal RenderOptions(CalcerNode owner, AnnotationToolCommand command, BinderBase binder, bool hasTitle, bool isContainer, params ICalcerHost[] hosts)
        : base(owner, command, binder, hosts)
    {
        HasTitle = hasTitle;
        IsContainer = isContainer;
        SetCalcerLiteral(ShowTitleKey, false, true);
        SetCalcerLiteral(NumberedKey, false, false);
        SetCalcerLiteral(NewPageKey, false, false);
        SetCalcerLiteral(IndentKey, false, false);
        SetCalcerLiteral(UsePrefixKey, false, false);
        SetCalcerLiteral(StyleKey, false, null);
    }

    /// <summary>
    /// Writes the block into the report. The prefix is the block's number in the booklet, parent
    /// the block it is written inside (null at the top level), level its depth. Returns the font
    /// size a nested block used (0 otherwise).
    /// </summary>
    internal virtual double Render(ReportBuilder builder, string prefix, bool applyPrefix, BuildContext context, RenderOptions parent = null, int level = 0)
    {
        return WriteToReport(builder, prefix, applyPrefix, context, parent, level);
    }

    internal virtual double WriteToReport(ReportBuilder builder, string prefix, bool applyPrefix, BuildContext context, RenderOptions parent = null, int level = 0)
    {
        return RenderBlock(builder, prefix, applyPrefix, context, parent, level);
    }

    internal virtual double RenderBlock(ReportBuilder builder, string prefix, bool applyPrefix, BuildContext context, RenderOptions parent = null, int level = 0)
    {
        return WriteReport(builder, prefix, applyPrefix, context, parent, level);
    }

    internal virtual double WriteReport(ReportBuilder builder, string prefix, bool applyPrefix, BuildContext context, RenderOptions parent = null, int level = 0)
    {
        return 0d;
    }

    /// <summary>The blocks inside this one, in order (none unless the block holds others).</summary>
    internal new virtual IBatchWriter[] GetChildren()
    {
        return new IBatchWriter[0];
    }

    IBatchWriter[] IBatchWriter.GetChildren()
    {
        return GetChildren();
    }

    void IBatchWriter.Write(ReportBuilder builder, string prefix, bool applyPrefix, BuildContext context, int level)
    {
        Render(builder, prefix, applyPrefix, context, null, level);
    }

    /// <summary>Makes a new block of the same kind under the owner given (null when the kind makes none).</summary>
    internal override BaseNode CreateItem(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateNode(owner, command, binder);
    }

    internal virtual BaseNode CreateNode(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateField(owner, command, binder);
    }

    internal virtual BaseNode CreateField(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateFieldInstance(owner, command, binder);
    }

    internal virtual BaseNode CreateFieldInstance(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateCopy(owner, command, binder);
    }

    internal virtual BaseNode CreateCopy(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateDerived(owner, command, binder);
    }

    internal virtual BaseNode CreateDerived(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateInstance(owner, command, binder);
    }

    internal virtual BaseNode CreateInstance(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateCalcer(owner, command, binder);
    }

    internal virtual BaseNode CreateCalcer(CalcerNode owner, AnnotationToolCommand command, BinderBase binder)
    {
        return null;
    }

    /// <summary>Copies the block's settings into a block of the same kind.</summary>
    internal override void AttachItems(BaseNode target)
    {
        if (target is RenderOptions)
        {
            AssociateCalcer(ShowTitleKey, target);
            AssociateCalcer(NumberedKey, target);
            AssociateCalcer(NewPageKey, target);
            AssociateCalcer(IndentKey, target);
            AssociateCalcer(UsePrefixKey, target);
            AssociateCalcer(StyleKey, target);
        }
        AddChild(target);
    }

    internal virtual void AddChild(BaseNode target)
    {
        ApplyLayout(target);
    }

    internal virtual void ApplyLayout(BaseNode target)
    {
        AppendChild(target);
    }

    internal virtual void AppendChild(BaseNode target)
    {
        BindLiterals(target);
    }

    internal virtual void BindLiterals(BaseNode target)
    {
        BindFields(target);
    }

    internal virtual void BindFields(BaseNode target)
    {
        CopySectionsFrom(target);
    }

    internal virtual void CopySectionsFrom(BaseNode target)
    {
        ApplyLiteralValues(target);
    }

    internal virtual void ApplyLiteralValues(BaseNode target)
    {
    }

    /// <summary>The cache of the block's editing items.</summary>
    internal Dictionary<object, WeakReference> TextSource => CaseTextSource;

    /// <summary>The list the block belongs to.</summary>
    internal BinderBase DatabaseBinder => GetBinder();

    /// <summary>The block's text: its title (the name it is listed under).</summary>
    internal string GetTitleText()
    {
        return GetValue(ItemCountKey) as string ?? string.Empty;
    }

    internal string GetText() => GetTitleText();

    internal string GetHeadingText() => GetTitleText();

    /// <summary>Called when the block is refreshed (after loading or an undo).</summary>
    internal virtual void OnRefresh()
    {
    }

    /// <summary>Called when the block's editing items are laid out.</summary>
    internal virtual void OnPrepare(BuildOptions options)
    {
    }

    internal override void RefreshState()
    {
        base.RefreshState();
        OnRefresh();
    }

    internal override void InitializeLayout(BuildOptions options)
    {
        base.InitializeLayout(options);
        OnPrepare(options);
    }

    /// <summary>Recomputes the block's calculated values.</summary>
    internal void UpdateValues()
    {
        RefreshCalcers();
    }

    /// <summary>Gives a block of the same kind the value this block has under the key.</summary>
    internal void AssociateCalcer(CalcerKey key, CalcerBase target)
    {
        target?.SetCalcerLiteral(key, false, GetValue(key));
    }

    internal void AddHeader(IPropertyItem item) => AddItem(item);

    internal void AddSection(IPropertyItem item) => AddItem(item);

    internal void RegisterCalcer(IPropertyItem item) => AddItem(item);

    internal void RecordExtraDependencies(IPropertyItem item) => AddItem(item);

    /// <summary>The styles a block can be given: the one it has (a block keeps no list of the model's styles).</summary>
    protected virtual IEnumerable<TextStyleCalcer> GetStyleChoices()
    {
        var choices = new List<TextStyleCalcer> { null };
        if (GetValue(StyleKey) is TextStyleCalcer current)
        {
            choices.Add(current);
        }
        return choices;
    }

    private AlignmentProperty CreateTextItem(CalcerKey key)
    {
        return AlignmentProperty.GetOrCreate(key, key, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

    private AlignmentProperty CreateFlagItem(CalcerKey key)
    {
        return AlignmentProperty.GetOrCreate(key, key, this, false, true, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

    private CalcItem<TextStyleCalcer> CreateStyleItem()
    {
        return CalcItem<TextStyleCalcer>.GetOrCreate(false, StyleKey, StyleKey, this, false, true, GetStyleChoices(), ColumnMode.Full, false, false, false, false, true, GetContext(), CaseTextSource, true, string.Empty, ButtonStyle.Flat, null, false, null);
    }

    // The editing items of the common settings, under the names the block classes call them by.

    internal AlignmentProperty CreateNameControl() => CreateTextItem(ItemCountKey);
    internal AlignmentProperty CreateNameCalcer() => CreateTextItem(ItemCountKey);
    internal AlignmentProperty CreateNameSection() => CreateTextItem(ItemCountKey);
    internal AlignmentProperty CreateNameRow() => CreateTextItem(ItemCountKey);
    internal AlignmentProperty BuildNameOption() => CreateTextItem(ItemCountKey);
    internal AlignmentProperty BuildNameItem() => CreateTextItem(ItemCountKey);
    internal AlignmentProperty GetTextCalcer() => CreateTextItem(ItemCountKey);
    internal AlignmentProperty CreateTextItem() => CreateTextItem(ItemCountKey);
    internal AlignmentProperty GetLabelCalcer() => CreateTextItem(Label2);
    internal AlignmentProperty BuildRemarksItem() => CreateTextItem(Label2);

    internal CalcItem<TextStyleCalcer> CreateStyleControl() => CreateStyleItem();
    internal CalcItem<TextStyleCalcer> CreateStyleCalcer() => CreateStyleItem();
    internal CalcItem<TextStyleCalcer> CreateStyleSection() => CreateStyleItem();
    internal CalcItem<TextStyleCalcer> CreateStyleRow() => CreateStyleItem();
    internal CalcItem<TextStyleCalcer> BuildStyleOption() => CreateStyleItem();
    internal CalcItem<TextStyleCalcer> BuildStyleItem() => CreateStyleItem();
    internal CalcItem<TextStyleCalcer> GetStyleSourceCalcer() => CreateStyleItem();

    internal AlignmentProperty CreateShowTitleControl() => CreateFlagItem(ShowTitleKey);
    internal AlignmentProperty CreateShowTitleCalcer() => CreateFlagItem(ShowTitleKey);
    internal AlignmentProperty CreateTitleSection() => CreateFlagItem(ShowTitleKey);
    internal AlignmentProperty CreateHeadingRow() => CreateFlagItem(ShowTitleKey);
    internal AlignmentProperty BuildShowTitleOption() => CreateFlagItem(ShowTitleKey);
    internal AlignmentProperty BuildShowHeadingItem() => CreateFlagItem(ShowTitleKey);
    internal AlignmentProperty GetFirstFlagCalcer() => CreateFlagItem(ShowTitleKey);

    internal AlignmentProperty CreateNumberedControl() => CreateFlagItem(NumberedKey);
    internal AlignmentProperty CreateNumberingCalcer() => CreateFlagItem(NumberedKey);
    internal AlignmentProperty CreateNumberingSection() => CreateFlagItem(NumberedKey);
    internal AlignmentProperty CreateNumberRow() => CreateFlagItem(NumberedKey);
    internal AlignmentProperty BuildNumberHeadingItem() => CreateFlagItem(NumberedKey);
    internal AlignmentProperty BuildSpacingOption() => CreateFlagItem(NumberedKey);

    internal AlignmentProperty CreatePageBreakControl() => CreateFlagItem(NewPageKey);
    internal AlignmentProperty CreatePageBreakCalcer() => CreateFlagItem(NewPageKey);
    internal AlignmentProperty CreateBreakSection() => CreateFlagItem(NewPageKey);
    internal AlignmentProperty CreatePageBreakRow() => CreateFlagItem(NewPageKey);
    internal AlignmentProperty BuildPageBreakOption() => CreateFlagItem(NewPageKey);
    internal AlignmentProperty BuildPageBreakItem() => CreateFlagItem(NewPageKey);
    internal AlignmentProperty GetPageBreakFlagCalcer() => CreateFlagItem(NewPageKey);

    internal AlignmentProperty CreateIndentControl() => CreateFlagItem(IndentKey);
    internal AlignmentProperty BuildIndentOption() => CreateFlagItem(IndentKey);
    internal AlignmentProperty GetIndentFlagCalcer() => CreateFlagItem(IndentKey);

    internal AlignmentProperty CreateFormatControl() => CreateFlagItem(UsePrefixKey);
    internal AlignmentProperty CreatePrefixCalcer() => CreateFlagItem(UsePrefixKey);
    internal AlignmentProperty CreatePrefixRow() => CreateFlagItem(UsePrefixKey);
    internal AlignmentProperty BuildPrefixOption() => CreateFlagItem(UsePrefixKey);
    internal AlignmentProperty GetPrefixFlagCalcer() => CreateFlagItem(UsePrefixKey);

    internal AlignmentProperty CreateVisibilityCalcer() => CreateFlagItem(VisibleKey);
    internal AlignmentProperty CreateHiddenSection() => CreateFlagItem(HiddenLiteral);
    internal AlignmentProperty CreateCaptionSection() => CreateFlagItem(BookmarkField);
    internal AlignmentProperty CreateBookmarkRow() => CreateFlagItem(BookmarkField);
}
