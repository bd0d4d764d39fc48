/// <summary>
/// Pairs a numeric factor with an inner item; its text is always empty.
/// </summary>
internal sealed class ScaledOperand : NamedItem
{
    private double x;
    private NamedItem y;

    public ScaledOperand(double N, NamedItem S)
    {
        x = N; y = S;
    }

    public double GetFactor() => x;
    public void SetFactor(double d1) => x = d1;

    internal NamedItem GetInner() => y;
    internal void SetInner(NamedItem d1) => y = d1;

    internal override string GetLabel(Scope2 scope) => string.Empty;
}
