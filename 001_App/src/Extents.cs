/*
 * A pair of X and Y ranges stored as minimum and maximum values, assigned only in the constructor
 * and read through getters. Nothing checks that each minimum is at most its maximum.
 */
#nullable disable

internal struct Extents
{
    private double xMin;
    private double yMin;
    private double xMax;
    private double yMax;

    internal Extents(double xMin, double yMin, double xMax, double yMax)
    {
        this.xMin = xMin;
        this.yMin = yMin;
        this.xMax = xMax;
        this.yMax = yMax;
    }

    internal double GetXMin()
    {
        return xMin;
    }

    internal double GetYMin()
    {
        return yMin;
    }

    internal double GetXMax()
    {
        return xMax;
    }

    internal double GetYMax()
    {
        return yMax;
    }
}
