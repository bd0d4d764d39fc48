using System;

/// <summary>
/// The kind of a load's distribution (PressureLoad's Category and Classification) and the orientation
/// a sheet's anchors are read with (ArgSet.DirectionKey / DesignSheet.DirectionKey). Compared by value.
/// </summary>
[Serializable]
internal sealed class DirectionInfo : IEquatable<DirectionInfo>
{
    internal DirectionInfo(CategoryKind kind, Orientation2 orientation = Orientation2.Default)
    {
        Kind = kind;
        Orientation = orientation;
    }

    internal CategoryKind Kind { get; }

    internal Orientation2 Orientation { get; }

    public bool Equals(DirectionInfo other) => other != null && Kind == other.Kind && Orientation == other.Orientation;

    public override bool Equals(object obj) => Equals(obj as DirectionInfo);

    public override int GetHashCode() => ((int)Kind * 397) ^ (int)Orientation;

    public override string ToString() => Kind.ToString();
}
