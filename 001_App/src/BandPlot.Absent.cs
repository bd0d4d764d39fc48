/// <summary>Members of the band plot that the document's defaults call and its file does not hold.</summary>
internal sealed partial class BandPlot
{
    // The two factor lists of a band (AnnotationToolCommand.DefaultCollections.cs: upper, then lower): its two sides in declaration order,
    // the start side (Modeling) and the end side (Behavior), each a list of (style, value) rows.
    internal SortableRow UpperFactors => StartSide;
    internal SortableRow LowerFactors => EndSide;

    /// <summary>Switches the band on or off (the enabled literal every calcer keeps).</summary>
    internal void SetEnabled(bool enabled)
    {
        SetCalcerLiteral(EnabledKey, false, enabled);
    }
}

internal sealed partial class BandPlot
{
    // The hatch cost DynamicValue reads for a wall: the band's weight per area (GroupKey, computed by ItemInitializer), as it
    // reads ArgSet.SortOrderProperty, the same stacked weight, for a floor's finish.
    internal static TypedValueNode CostKey => GroupKey;
}
