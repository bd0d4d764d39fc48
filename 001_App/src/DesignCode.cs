/// <summary>
/// The choices of the shear-wall design code that the wall design reads beside its checks.
/// </summary>
internal static class DesignCode
{
    /// <summary>
    /// How the wall design takes the joint (amplification) factor of a section: per load
    /// (Local), or the largest over all loads for every load (Global).
    /// </summary>
    internal enum EnumCWALLJOINTTYPECALCULATIONLEVEL
    {
        Local,
        Global
    }
}
