using System;

/// <summary>
/// The spec of a summary calcer's child row in the later stages (BoundChildNode.SpecKey): the
/// direction it acts in, which decides what the row pairs its magnitude with, and the label the
/// report shows for it.
/// </summary>
[Serializable]
internal sealed class Spec : IEquatable<Spec>
{
    internal Spec(Direction direction)
    {
        Direction = direction;
    }

    internal Direction Direction { get; }

    /// <summary>The label the report row shows: the direction's name.</summary>
    internal string GetLabel() => Direction.ToString();

    public bool Equals(Spec other) => other != null && Direction == other.Direction;

    public override bool Equals(object obj) => Equals(obj as Spec);

    public override int GetHashCode() => Direction.GetHashCode();

    public override string ToString() => GetLabel();
}
