internal sealed partial class NTColumn
{
    /// <summary>
    /// Brings the member's calculated values up to date once it is attached again (after an undo
    /// or a load): its calculations run anew on the values now in place.
    /// </summary>
    internal void RegenerateModelData()
    {
        Invalidate();
    }
}
