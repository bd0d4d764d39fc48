/*
 * Wraps a double so that equality and hashing use its value rounded to five decimal places, making
 * nearby values the same key while keeping the unrounded value.
 */
using System;
using System.Collections.Generic;

internal sealed class BreakPoint : IEquatable<BreakPoint>
{
    private double rawValue;
    private double roundedValue;
    private int hashCode;

    public BreakPoint(double b)
    {
        rawValue = b;
        // Example: 0.1234567 and 0.123456 both round to 0.12346, so they compare equal.
        roundedValue = Round(b);
        // Computed once from the rounded value, matching Equals.
        hashCode = -1982701547 + roundedValue.GetHashCode();
    }

    private static int decimals = 5; // Round to 5 only

    internal static double Round(double b)
    {
        return Math.Round(b, decimals);
    }

    public double GetRawValue()
    {
        return rawValue;
    }

    public void SetRawValue(double b)
    {
        rawValue = b;
    }

    public double GetRoundedValue()
    {
        return roundedValue;
    }

    public void SetRoundedValue(double b)
    {
        roundedValue = b;
    }

    public override bool Equals(object b)
    {
        return Equals(b as BreakPoint);
    }

    public bool Equals(BreakPoint b)
    {
        // A null argument, including a failed cast in Equals(object), gives false.
        return b != null &&
               roundedValue == b.roundedValue;
    }

    public override int GetHashCode()
    {
        return hashCode;
    }

    public static bool operator ==(BreakPoint b, BreakPoint e)
    {
        // The default comparer handles null on either side.
        return EqualityComparer<BreakPoint>.Default.Equals(b, e);
    }

    public static bool operator !=(BreakPoint b, BreakPoint e)
    {
        return !(b == e);
    }
}
