/// <summary>
/// How a range value is given: a fixed length, an angle or a percentage.
/// </summary>
internal enum RangeKind
{
    Fixed,
    Angle,
    Angular,
    Degrees,
    Percent
}
