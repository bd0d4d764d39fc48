/*
 * Holds a label, an index and an area factor, and scales the steel quantity of a ValueHolder by
 * AreaUnit.
 */
using System;

internal sealed partial class ScaledFeature : ScaledGeometryBase
{
    string Desc;

    public string GetLabel()
    {
        return Desc;
    }

    public void SetLabel(string v)
    {
        Desc = v;
    }

    int Index;

    public int GetIndex()
    {
        return Index;
    }

    public void SetIndex(int v)
    {
        Index = v;
    }

    string txt;

    double AreaUnit;

    internal override double ComputeScaledValue(ZeroValueProvider c)
    {
        if (c is ValueHolder x)
        {
            // For example, AreaUnit 2 and a quantity of 5 give 10; other providers go to the base
            // method.
            return AreaUnit * x.GetInner().ComputeSteelQuantity(null, LayoutKind.Default);
        }
        else
        {
            return base.ComputeScaledValue(c);
        }
    }
}
