/// <summary>
/// Members of the set of checks that its callers use and no other file holds.
/// </summary>
internal sealed partial class CheckSet
{
    /// <summary>
    /// The shear wall code's default check set (DesignParameterCalcer: new CheckSet(OneKind.Standard)). The standard set
    /// is the mode's first value: BaseDesign tells a check set by Mode != 0 and CombinationResultsWindow by
    /// Mode == Elastic (1), so the one other set they show is value 0.
    /// </summary>
    internal CheckSet(OneKind kind) : this((AnalysisMode)(int)kind)
    {
    }

    /// <summary>
    /// The level the wall design takes the joint factor at. The static check is the one that
    /// takes a single factor for the whole section (the wall design's global branch: the largest
    /// over all loads); every other check takes it per load.
    /// </summary>
    internal DesignCode.EnumCWALLJOINTTYPECALCULATIONLEVEL CalculationLevel =>
        Mode == AnalysisMode.Static ? DesignCode.EnumCWALLJOINTTYPECALCULATIONLEVEL.Global : DesignCode.EnumCWALLJOINTTYPECALCULATIONLEVEL.Local;
}
