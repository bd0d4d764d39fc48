using System.Collections.Generic;
using System.Linq;
using Dialogs;

internal sealed partial class BeamDesign
{
    /// <summary>
    /// The hosts the design was made with; a copy (Duplicate) takes the same ones, as a column
    /// design's copy takes its children.
    /// </summary>
    internal IEnumerable<ICalcerHost> EnumerateChildren()
    {
        return GetParentHosts().ToArray();
    }

    /// <summary>
    /// The design's second option: the section report reads the two options of the design base side by side (PrimaryOptionKey,
    /// then this one), and nothing else reads SecondaryOptionKey, which the constructor writes.
    /// </summary>
    internal static CalcerKey IsCheckedKey => SecondaryOptionKey;
}

internal sealed partial class BeamDesign
{
    /// <summary>
    /// The number of longitudinal bars of the round section: what every caller of the constructor passes as its height
    /// (the importer numberCBars from GetRebarColumn_1, the main window GetCircularBarCount, the defaults 6 and 24 bars for
    /// 30 and 80 diameters), stored under Height, whose unit is the count unit (Literal).
    /// </summary>
    internal static TypedValueNode BarCountProperty => Height;

    /// <summary>
    /// The flag the frame plan turns into the section's confinement kind (2 when set, else 1, the kind the rectangular
    /// column branch always passes). No caller of the constructor and no editor sets it, so a design reads false.
    /// </summary>
    internal static readonly CalcerKey TwoLayerProperty = CalcerKey.Framework(typeof(BeamDesign), "TwoLayer", typeof(bool));

    /// <summary>
    /// The checked flag the frame plan reads (the section is designed when it is not set): the same flag of the design
    /// that the section report reads under IsCheckedKey.
    /// </summary>
    internal static CalcerKey IsCheckedProperty => IsCheckedKey;
}
