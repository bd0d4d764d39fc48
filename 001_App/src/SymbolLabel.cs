/// <summary>
/// A symbol placed among the parts of a formula line (a special sign, the angle letter phi, the
/// degree sign), shown by its kind as OperatorSymbol shows its operator.
/// </summary>
internal sealed class SymbolLabel : NamedObject
{
    private readonly SymbolKind kind;

    internal SymbolLabel(SymbolKind kind)
    {
        this.kind = kind;
    }

    internal override string GetDisplayName()
    {
        return kind.ToString();
    }
}
