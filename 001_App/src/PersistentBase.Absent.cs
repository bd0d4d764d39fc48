/// <summary>Members of the section record that its callers name and its file does not hold.</summary>
internal abstract partial class PersistentBase
{
    /// <summary>
    /// Whether the record is complete for the model-text export (CodeFilters' section pass takes only these): the
    /// record's own flag for being written with the model, which EntityRecord keeps from its constructor and reports
    /// through IsRootItem (every PersistentBase passes true there, so each of its sections is written).
    /// </summary>
    internal bool IsClosed()
    {
        return IsRootItem();
    }
}
