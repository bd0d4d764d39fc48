/// <summary>
/// An operator between the terms of a formula line (a product sign between a coefficient and a
/// term, as in "0.05 × T").
/// </summary>
internal sealed class OperatorSymbol : NamedObject
{
    private readonly SymbolKind kind;

    internal OperatorSymbol(SymbolKind kind)
    {
        this.kind = kind;
    }

    internal override string GetDisplayName()
    {
        return " " + kind + " ";
    }
}
