using System;

/// <summary>
/// The given values of an area-load modifier of a load case (the twin of SensorReading for the
/// area kind): the load case it is taken from, whether it applies at the top (else the bottom) and
/// its amount. LoadCaseElement builds an AreaLoadRecord from it.
/// </summary>
[Serializable]
internal struct AreaLoadInput
{
    private LoadCaseElement _Owner;
    private bool _Flag;
    private double _Amount;

    public AreaLoadInput(LoadCaseElement owner, bool flag, double amount)
    {
        _Owner = owner;
        _Flag = flag;
        _Amount = amount;
    }

    internal LoadCaseElement GetOwner()
    {
        return _Owner;
    }

    public bool GetFlag()
    {
        return _Flag;
    }

    public double GetAmount()
    {
        return _Amount;
    }
}
