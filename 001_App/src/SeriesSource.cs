using System;

/// <summary>
/// The kind of drawing a rebar series (ChartSeries) stands for: a pattern, a line, a circle... Also the
/// tag a drawing view puts in an entity's EntityData (EntityTag, kind None).
/// </summary>
[Serializable]
internal sealed class SeriesSource
{
    internal SeriesSource(EntityKind kind = EntityKind.None)
    {
        Kind = kind;
    }

    internal EntityKind Kind { get; }
}
