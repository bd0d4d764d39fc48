/// <summary>
/// Name provider that always yields an empty string, whatever the scope.
/// </summary>
internal sealed class EmptyTextProvider : NamedItem
{
    internal override string __n8687c8adfd5df05c3f512275(Scope2 b)
    {
        return string.Empty;
    }
}
