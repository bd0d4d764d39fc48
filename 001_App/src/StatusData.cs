using System;

/// <summary>
/// The state a phase series shows in its status row (PhaseSeriesCalcer.StatusInfo): how its values
/// are found (the mode) and the two values it holds.
/// </summary>
[Serializable]
internal sealed class StatusData : IEquatable<StatusData>
{
    internal StatusData(CalculationPhase phase, double firstValue, double secondValue)
    {
        Phase = phase;
        FirstValue = firstValue;
        SecondValue = secondValue;
    }

    internal CalculationPhase Phase { get; }

    internal double FirstValue { get; }

    internal double SecondValue { get; }

    public bool Equals(StatusData other)
    {
        return other != null && Phase == other.Phase && FirstValue == other.FirstValue && SecondValue == other.SecondValue;
    }

    public override bool Equals(object obj) => Equals(obj as StatusData);

    public override int GetHashCode() => ((int)Phase * 397 ^ FirstValue.GetHashCode()) * 397 ^ SecondValue.GetHashCode();

    public override string ToString() => Phase + " " + FirstValue + " " + SecondValue;
}
