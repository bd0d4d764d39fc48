/// <summary>
/// Members of the analysis data that its callers use and no other file holds.
/// </summary>
internal sealed partial class EtabsData2
{
    /// <summary>
    /// A length read from the analysis program's tables, in the program's length unit: Factor
    /// turns it into the unit used here (1 for centimetres, 2.54 for inches).
    /// </summary>
    internal double ConvertLength(double value)
    {
        return value * Factor;
    }
}
