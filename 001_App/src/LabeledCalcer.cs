/*
 * Defines an abstract group calcer. It stores a display name and an options flag and shows them as
 * columns alongside two further columns. Subclasses may override whether they are hidden relative
 * to another calcer and whether they are read-only; both default to false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Dialogs;

[Serializable]
internal abstract partial class LabeledCalcer : CalcerBase
{
    internal LabeledCalcer(CalcerNode context, AnnotationToolCommand command, string name, params ICalcerHost[] hosts)
        : base(context, command, hosts)
    {
        // The name is stored under ItemCountKey, which NameColumn also binds, so the name column
        // displays this value. The options flag starts as true.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, name);
        SetCalcerLiteral(CalcerBase.ShowOptions, false, true);
    }

    public override bool IsGroup()
    {
        return true;
    }

    protected override void RegisterColumns(Dictionary<object, ColumnBinding> columns)
    {
        base.RegisterColumns(columns);
        // Base columns are added first, then name, kind, info and flag, in that order.
        AddColumn(NameColumn());
        AddColumn(KindColumn());
        AddColumn(InfoColumn());
        AddColumn(FlagColumn());
    }

    /// <summary>
    /// By default a calcer is never hidden from another calcer; subclasses override this to hide
    /// themselves.
    /// </summary>
    internal virtual bool IsHiddenIn(LabeledCalcer other)
    {
        return false;
    }

    internal virtual bool IsReadOnly()
    {
        return false;
    }

    internal AlignmentProperty NameColumn()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, default(ColumnMode), false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty FlagColumn()
    {
        // Unlike NameColumn, the flag column uses ColumnMode.Fill and passes true for two further
        // options that the name column leaves false.
        return AlignmentProperty.GetOrCreate(CalcerBase.ShowOptions, CalcerBase.ShowOptions, this, false, true, ColumnMode.Fill, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Standard, null, false, null, false, HorizontalAlignment.Left);
    }
}
