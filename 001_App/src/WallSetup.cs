using System;

/// <summary>
/// The settings a wall is drawn with: the structural wall section or the architectural (partition)
/// type, the cover (material or band), the level, and the axis the wall is drawn along. A setup
/// with an architectural type is an architectural wall (IsArchitectural).
/// </summary>
[Serializable]
internal sealed class WallSetup
{
    internal readonly object Section;
    internal readonly object tfo;
    internal readonly object WallCover;
    internal readonly BuildingLevel Level;
    internal readonly AxisInfo tfq;

    /// <param name="section">The structural wall section, if a shear wall is drawn.</param>
    /// <param name="architectural">The architectural wall type, if a partition is drawn.</param>
    /// <param name="cover">The cover (material or band) of the wall.</param>
    /// <param name="level">The level the wall is drawn up to; null takes the current level.</param>
    /// <param name="mode">The axis the wall is drawn along.</param>
    internal WallSetup(object section, object architectural, object cover, object level, ArcMode mode)
    {
        Section = section;
        tfo = architectural;
        WallCover = cover;
        Level = level as BuildingLevel;
        tfq = new AxisInfo(mode);
    }

    /// <summary>An architectural wall (a partition type is given).</summary>
    internal bool IsArchitectural => tfo != null;

    /// <summary>A structural wall (a wall section is given).</summary>
    internal bool Siflag => Section != null;

    /// <summary>The level of the wall's other end: the same level.</summary>
    internal BuildingLevel Level2 => Level;

    internal AxisInfo LineType => tfq;
}
