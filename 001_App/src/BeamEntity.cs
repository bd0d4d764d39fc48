using System;
using System.Linq;

/// <summary>
/// The beam choice of a deck area (IFlaggedElement.BeamKey): where its beams sit, bottom, middle or top,
/// as a value of a key (compared by its placement). The plan draws the placement (DynamicValue).
/// </summary>
[Serializable]
internal sealed class BeamEntity : IEquatable<BeamEntity>
{
    internal BeamEntity(PlacementInfo placement)
    {
        Placement = placement;
    }

    internal PlacementInfo Placement { get; }

    /// <summary>The choices the area's beam row offers.</summary>
    internal static BeamEntity[] GetAvailable()
    {
        return new[] { PlacementInfo.Bottom, PlacementInfo.Middle, PlacementInfo.Top }.Select(p => new BeamEntity(p)).ToArray();
    }

    public bool Equals(BeamEntity other)
    {
        return other != null && other.Placement == Placement;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BeamEntity);
    }

    public override int GetHashCode()
    {
        return Placement?.GetHashCode() ?? 0;
    }

    public override string ToString()
    {
        return Placement?.ToString() ?? string.Empty;
    }
}
