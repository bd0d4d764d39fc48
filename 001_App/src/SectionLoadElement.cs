using System;
using System.Collections.Generic;

/// <summary>
/// One-line result of a load over part of a member (the twin of PointElement, which is the
/// load over the whole length): the start value as PointElement keeps it, the end value and
/// the relative range the load covers. RegionBuilder2 and FramePlanItem name it SectionElement,
/// the name the project's aliases give ConvertedValue, so it has a name of its own.
/// </summary>
internal sealed class SectionLoadElement : PointElement, IEquatable<SectionLoadElement>
{
    private readonly double EndAmount;
    private readonly double RelativeStart;
    private readonly double RelativeEnd;

    internal SectionLoadElement(string description, LoadCaseElement source, string label, double startAmount, double endAmount, double relativeStart, double relativeEnd, NamedItem inner = null)
        : base(description, source, label, startAmount, inner)
    {
        // Rounded as the base rounds the start amount.
        EndAmount = Math.Round(endAmount, 1);
        RelativeStart = relativeStart;
        RelativeEnd = relativeEnd;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as SectionLoadElement);
    }

    public bool Equals(SectionLoadElement other)
    {
        return base.Equals(other) && EndAmount == other.EndAmount && RelativeStart == other.RelativeStart && RelativeEnd == other.RelativeEnd;
    }

    public override int GetHashCode()
    {
        int hashCode = base.GetHashCode();
        hashCode = hashCode * -1521134295 + EndAmount.GetHashCode();
        hashCode = hashCode * -1521134295 + RelativeStart.GetHashCode();
        hashCode = hashCode * -1521134295 + RelativeEnd.GetHashCode();
        return hashCode;
    }
}
