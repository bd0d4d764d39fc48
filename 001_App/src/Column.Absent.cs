using CSiAPIv1;

/// <summary>
/// Members of the load combination that its callers use and no other file holds.
/// </summary>
internal sealed partial class Column
{
    /// <summary>
    /// A combination the wall design takes: one in use that adds its cases (linearly or by
    /// absolute values), a strength combination whose forces act together; envelopes and SRSS
    /// combinations only gather other combinations.
    /// </summary>
    internal bool IsWall()
    {
        return IsActive() && IsFlagG();
    }

    /// <summary>
    /// The combination's kind as the analysis program's output setup names it: an adding
    /// combination gives simultaneous results; the other kinds have no such type (null).
    /// </summary>
    internal eType? type => IsFlagG() ? eType.cSimultaneous : null;
}
