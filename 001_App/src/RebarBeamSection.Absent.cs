/// <summary>
/// Members of the beam section that its callers use and no other file holds.
/// </summary>
internal sealed partial class RebarBeamSection
{
    /// <summary>
    /// The two dimensions in the order the section was built with them (its first dimension goes
    /// to T3, its second to T2), the order the beam section's constructor takes them back.
    /// </summary>
    internal double Direction_Y() => T3;

    internal double Direction_X() => T2;
}
