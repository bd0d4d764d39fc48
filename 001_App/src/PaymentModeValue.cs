using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Whether the site model applies (a BinaryFlag), as the value of the seismic grid's site key (compared by the flag; the choices are both).</summary>
[Serializable]
internal sealed class PaymentModeValue : IEquatable<PaymentModeValue>
{
    internal PaymentModeValue(BinaryFlag value)
    {
        ANM_Model = value;
    }

    internal BinaryFlag ANM_Model { get; }

    internal static PaymentModeValue[] GetAll()
    {
        return Enum.GetValues(typeof(BinaryFlag)).Cast<BinaryFlag>().Select(v => new PaymentModeValue(v)).ToArray();
    }

    internal static PaymentModeValue[] SiteImplementationPos()
    {
        return GetAll();
    }

    public bool Equals(PaymentModeValue other)
    {
        return other != null && EqualityComparer<BinaryFlag>.Default.Equals(ANM_Model, other.ANM_Model);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PaymentModeValue);
    }

    public override int GetHashCode()
    {
        return ANM_Model.GetHashCode();
    }

    public override string ToString()
    {
        return ANM_Model.ToString();
    }
}
