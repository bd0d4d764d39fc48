/// <summary>
/// The unit registry of the program and the units built from it in the static constructor
/// (AnnotationToolCommand.Construction.cs); property rows convert the values they show and take in with them.
/// </summary>
internal sealed partial class AnnotationToolCommand
{
    internal static UnitRegistry Units;

    internal static ComparableItem Standard2;
    internal static ComparableItem Literal;
    internal static ComparableItem RevolutionsPerSecond;
    internal static ComparableItem GramRatio;
    internal static ComparableItem Total;
    internal static ComparableItem GramPerCentimeterInverse;
    internal static ComparableItem Summary;
    internal static ComparableItem GramCentimeter;
    internal static ComparableItem GramCentimeterSquared;
    internal static ComparableItem InverseHertz;
    internal static ComparableItem SecondUnit;
    internal static ComparableItem Paired;
    internal static ComparableItem DegreeUnit;
    internal static ComparableItem Standard3;
    internal static ComparableItem Standard;
    internal static ComparableItem DecimeterUnit;
    internal static ComparableItem GramPerSquareMeter;
    internal static ComparableItem GramPerSquareCentimeter;
    internal static ComparableItem GramPerSquareCentimeterAlt;
    internal static ComparableItem GramPerSquareMeterAlt;
    internal static ComparableItem GramPerCubicMeter;
    internal static ComparableItem GramPerCubicCentimeter;
    internal static ComparableItem Stacked;
    internal static ComparableItem GramPerCentimeterAlt;
    internal static ComparableItem PoundCentimeterRatio;
    internal static ComparableItem PoundPerSquareCentimeter;
    internal static ComparableItem PoundPerCubicCentimeter;
    internal static ComparableItem GramPerMeterInverse;
    internal static ComparableItem GramMeterDegree;
    internal static ComparableItem GramDegree;
    internal static ComparableItem CentimetersPerSecond;
    internal static ComparableItem MetersPerSecond;
    internal static ComparableItem KilometersPerHour;
    internal static ComparableItem ReciprocalHertz;
    internal static ComparableItem GalUnit;
    internal static ComparableItem GalCentimeter;
    internal static ComparableItem GalPound;

    // The same units under the names the tools and value nodes give them: lengths (the metre-bound
    // length unit; the small ones of sections the centimetre-bound one), angles (degrees), plain
    // numbers and counts.
    internal static ComparableItem LengthUnit => Standard;
    internal static ComparableItem Length => Standard;
    internal static ComparableItem Distance => Standard;
    internal static ComparableItem DistanceUnit => Standard;
    internal static ComparableItem OffsetDistance => Standard;
    internal static ComparableItem DefaultRange => Standard;
    internal static ComparableItem SizeUnit => Standard;
    internal static ComparableItem ThicknessUnit => Standard;
    internal static ComparableItem CoordinateUnit => Standard;
    internal static ComparableItem ElevationUnit => Standard;
    internal static ComparableItem FloorUnit => Standard;
    internal static ComparableItem NumberUnit_Length => Standard;
    internal static ComparableItem LengthMm => Standard3;
    internal static ComparableItem Millimeter => Standard3;
    internal static ComparableItem Angle => DegreeUnit;
    internal static ComparableItem AngleUnit => DegreeUnit;
    internal static ComparableItem NumberUnit_Angle => DegreeUnit;
    internal static ComparableItem NumberUnit_Int => Literal;
    internal static ComparableItem DefaultUnit => Standard2;
    internal static ComparableItem ScaleUnit => Standard2;
    internal static ComparableItem Unit => Standard2;
    internal static ComparableItem Coefficient => Standard2;
    internal static ComparableItem Scalar => Standard2;
    internal static ComparableItem Ratio => Standard2;
    // The stress unit of materials (E and G of ConvertedValue, Fy/Fu of Dimension, fc of the concrete), in kgf/cm2.
    internal static ComparableItem Standard1 => GramPerSquareCentimeter;
    internal static ComparableItem Basic => GramPerSquareCentimeter;
    internal static ComparableItem Calculated => GramPerSquareCentimeter;
    internal static ComparableItem Integer => Literal;
    internal static ComparableItem Degree => DegreeUnit;
    internal static ComparableItem WidthSetting => Standard;
    internal static ComparableItem HeightSetting => Standard;
}
