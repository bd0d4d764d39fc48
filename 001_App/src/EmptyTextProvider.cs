/// <summary>
/// Supplies a label that is always empty, whatever scope is passed.
/// </summary>
internal sealed class EmptyTextProvider : NamedItem
{
    internal override string GetLabel(Scope2 b)
    {
        return string.Empty;
    }
}
