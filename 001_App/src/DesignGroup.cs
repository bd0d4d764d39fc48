/// <summary>
/// A group of design objects read from the analysis program: the section item it belongs to and
/// its kind, as the analysis program names it (the filters compare it without regard to case).
/// </summary>
internal sealed class DesignGroup
{
    internal readonly NamedItem3 Item;

    private readonly string kind;

    internal DesignGroup(NamedItem3 item, string kind)
    {
        Item = item;
        this.kind = kind ?? string.Empty;
    }

    internal string GetKind()
    {
        return kind;
    }
}
