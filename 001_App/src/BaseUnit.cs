/*
 * Pairs a unit symbol with a name; the name serves as display text and ToString, and seeds a
 * MathNet symbolic variable.
 */
using System;
using MathNet.Symbolics;

[Serializable]
internal sealed class BaseUnit
{
    private string name;
    internal readonly string Symbol;
    internal readonly SymbolicExpression LatexSymbol;

    internal BaseUnit(string symbol, string name)
    {
        this.name = name;
        Symbol = symbol;
        LatexSymbol = SymbolicExpression.Variable(name);
    }

    public override string ToString() => name;
    internal string GetDisplayName() => name;
}
