using System;

/// <summary>
/// The ten section factors at one end of a member (read from the end style, or made uniform), and
/// the factor (sni) a reduced load is scaled by at that end. A unit set leaves everything as it is.
/// </summary>
[Serializable]
internal sealed class ScaleFactors
{
    internal double FactorA;
    internal double FactorB;
    internal double FactorC;
    internal double FactorD;
    internal double FactorE;
    internal double FactorF;
    internal double FactorG;
    internal double FactorH;
    internal double FactorI;
    internal double FactorJ;
    internal double sni;

    /// <summary>Every factor the same (the depth of a constraint's end, or 1 for a unit set).</summary>
    internal ScaleFactors(double factor)
        : this(factor, factor, factor, factor, factor, factor, factor, factor, factor, factor)
    {
    }

    /// <summary>The factors A to H, then J and I (QuadShellElement rebuilds a set keeping J and I this way).</summary>
    internal ScaleFactors(double a, double b, double c, double d, double e, double f, double g, double h, double j, double i)
    {
        FactorA = a;
        FactorB = b;
        FactorC = c;
        FactorD = d;
        FactorE = e;
        FactorF = f;
        FactorG = g;
        FactorH = h;
        FactorJ = j;
        FactorI = i;
        sni = 1d;
    }

    internal static ScaleFactors CreateUnit() => new ScaleFactors(1d);
}
