/// <summary>
/// Members of the direction flags that their callers use and no other file holds.
/// </summary>
internal partial struct StatusFlags {
    /// <summary>
    /// A vertical (Z) case: a load case takes its first pattern's options (design, check,
    /// gravity, torsion, vertical, hazard, as WinMain.Results reads them), whose fifth flag is the
    /// vertical one.
    /// </summary>
    internal bool HasZ ( ) {
        return GetFifth ( );
    }
}
