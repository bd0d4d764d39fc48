/// <summary>
/// The unit a section's lengths are given in.
/// </summary>
public enum LengthUnit
{
    Default,
    Millimeter,
    Centimeter,
    Inch,
    Alternate,
}
