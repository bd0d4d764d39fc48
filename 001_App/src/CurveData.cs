using System;

/// <summary>The points of a curve (a spectrum, a plotted series) as rows of numbers: x, y.</summary>
[Serializable]
internal sealed class CurveData
{
    private readonly double[][] rows;

    internal CurveData(double[][] rows)
    {
        this.rows = rows ?? new double[0][];
    }

    internal double[][] GetRows() => rows;
}
