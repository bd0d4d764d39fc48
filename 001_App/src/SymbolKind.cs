public enum SymbolKind
{
    Special,
    Phi,
    Degree,
    Multiply
}
