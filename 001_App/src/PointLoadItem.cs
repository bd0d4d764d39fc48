using System;

/// <summary>
/// The report entry of a point load on a frame member: its name, load case, direction and value
/// as the uniform load's entry (PointElement) has them, and where along the member it acts (a
/// fraction of the member's length).
/// </summary>
internal sealed class PointLoadItem : PointElement
{
    /// <summary>The position along the member, 0 at its start and 1 at its end.</summary>
    private readonly double position;

    internal PointLoadItem(string description, LoadCaseElement source, string label, double amount, double position) : base(description, source, label, amount)
    {
        this.position = position;
    }
}
