using System.Windows;

internal sealed partial class SensitivityMeasureSet
{
    // The columns of the three links the constructor attaches (owner, region, result): read-only,
    // as the linked inputs' columns are when the set is not entered by hand.
    internal AlignmentProperty BuildOwnerColumn()
    {
        return AlignmentProperty.GetOrCreate(MeasureSetBase.OwnerKey, MeasureSetBase.OwnerKey, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildRegionColumn()
    {
        return AlignmentProperty.GetOrCreate(MeasureSetBase.RegionKey, MeasureSetBase.RegionKey, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildResultColumn()
    {
        return AlignmentProperty.GetOrCreate(MeasureSetBase.ResultKey, MeasureSetBase.ResultKey, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetDisplayGroup(), CaseTexts, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }
}
