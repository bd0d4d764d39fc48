/// <summary>Members of the resource key that its callers name and its file does not hold.</summary>
public sealed partial class ResourceKey
{
    /// <summary>
    /// What a quick-access entry is remembered by between sessions (the main window's closing writes one per
    /// entry, the start matches it with GetId()): the key's id, a text without the list's separator.
    /// </summary>
    internal System.Guid GetState()
    {
        return GetId();
    }
}
