using System;

internal sealed partial class AreaPlot
{
    /// <summary>
    /// Shows the caption stored under Label2 (set by AxisKind3's constructor), as CreateLabel shows
    /// the name under ItemCountKey, aligned left.
    /// </summary>
    internal AlignmentProperty CreateCaptionView()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.Label2, CalcerKeys2.Label2, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Compact, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
}

internal sealed partial class AreaPlot
{
    // The three factor lists the document's defaults fill (AnnotationToolCommand.DefaultCollections.cs): the plot's first three sides in
    // declaration order (AxisKind3: left, right, top), each a list of (style, value) rows.
    internal SortableRow FirstFactors => LeftCell;
    internal SortableRow SecondFactors => RightCell;
    internal SortableRow ThirdFactors => TopCell;

    /// <summary>Switches the plot on or off (the enabled literal every calcer keeps).</summary>
    internal void SetEnabled(bool enabled)
    {
        SetCalcerLiteral(EnabledKey, false, enabled);
    }
}
