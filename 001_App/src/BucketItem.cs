using System;

/// <summary>
/// A structural system of the seismic code (moment frame, braced frame, wall, dual ...), known by
/// its number in the code's table; the number is what the seismic calculations test (systems 12,
/// 16-18 take their own rules). The behaviour factor and the drift amplification go with the
/// system; a system whose factors were not given gets 1 for both (no reduction, no amplification).
/// </summary>
[Serializable]
internal sealed partial class BucketItem : IEquatable<BucketItem>
{
    private readonly int code;
    private readonly double behaviorFactor;
    private readonly double driftFactor;

    internal BucketItem(int code) : this(code, 1d, 1d)
    {
    }

    internal BucketItem(int code, double behaviorFactor, double driftFactor)
    {
        this.code = code;
        this.behaviorFactor = behaviorFactor;
        this.driftFactor = driftFactor;
    }

    /// <summary>The system's number in the code's table.</summary>
    internal int GetCode() => code;

    internal int GetSubtype() => code;

    internal int GetTypeId() => code;

    internal int GetSystemCode() => code;

    internal int ToNumber() => code;

    /// <summary>The behaviour (force reduction) factor R.</summary>
    internal double GetBehaviorFactor() => behaviorFactor;

    internal double GetBehaviourFactor() => behaviorFactor;

    /// <summary>The drift amplification factor.</summary>
    internal double GetDriftFactor() => driftFactor;

    internal double GetNumber() => driftFactor;

    public bool Equals(BucketItem other)
    {
        return other != null && other.code == code;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BucketItem);
    }

    public override int GetHashCode()
    {
        return code;
    }

    public override string ToString()
    {
        return code.ToString();
    }
}
