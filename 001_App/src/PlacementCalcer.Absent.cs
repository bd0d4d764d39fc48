using System;

/// <summary>
/// The point members the element ends and vertices call on their placement (under the names a second,
/// written copy of this class gave them), read on the placement's own layout, level and level index.
/// </summary>
internal sealed partial class PlacementCalcer
{
    /// <summary>The keys the copy and move tools read and write a coordinate point's values by.</summary>
    internal static readonly CalcerKey XKey = CalcerKey.Framework(typeof(PlacementCalcer), "X", typeof(double));
    internal static readonly CalcerKey YKey = CalcerKey.Framework(typeof(PlacementCalcer), "Y", typeof(double));
    internal static readonly CalcerKey OffsetZKey = CalcerKey.Framework(typeof(PlacementCalcer), "OffsetZ", typeof(double));
    internal static CalcerKey ZKey => OffsetZKey;

    /// <summary>The plan position of the placement in its layout (the parent's, for a child).</summary>
    internal double GetX() => GetDefaultPosition().Item1;
    internal double GetY() => GetDefaultPosition().Item2;

    /// <summary>The height of the level the placement stands on.</summary>
    internal double GetZ() => GetCachedHead()?.GetElevation() ?? 0d;
    internal double GetElevation() => GetZ();

    internal double GetX(FrameAnalysis analysis, bool reshaped) => ComputeOffsetX(analysis, reshaped);
    internal double GetY(FrameAnalysis analysis, bool reshaped) => ComputeOffsetY(analysis, reshaped);
    internal double GetZ(FrameAnalysis analysis, bool reshaped) => ComputeWidth(analysis, reshaped);
    internal double GetX(StoryInfo story, bool reshaped) => ComputeOffsetX(story, reshaped);
    internal double GetY(StoryInfo story, bool reshaped) => ComputeOffsetY(story, reshaped);

    internal BuildingLevel GetLevel() => GetCachedHead();
    internal BuildingLevel GetStory() => GetCachedHead();
    internal BuildingLevel GetBuildingLevel() => GetCachedHead();
    internal int GetIndex() => GetCachedLevel();
    internal int GetLevelIndex() => GetCachedLevel();
    internal int GetStoryOffset() => GetCachedLevel();

    internal CalcerBase GetHost() => owner;

    /// <summary>The storey structure the placement belongs to: its owner, or the storey of the element it is a point of.</summary>
    internal BuildingElement GetStoreyElement() => owner as BuildingElement ?? (owner as SceneObject)?.GetSourceInfo();

    internal void MoveTo(StoryInfo story, double x, double y) => SetPosition(story, x, y);
    internal void SetXY(StoryInfo story, double x, double y) => SetPosition(story, x, y);

    internal bool IsSameAs(PlacementCalcer other) => IsSameGeometry(other);

    /// <summary>Whether the placement (as a grid system's origin) holds an angle, read by the system under DescriptionDescriptor.</summary>
    internal bool HasRotation() => HasItem(ColumnDrawingBase.DescriptionDescriptor);
    internal bool HasDepth() => HasItem(OffsetZKey);

    /// <summary>
    /// The placement's connection: the holder of the placement it is matched to (its parent, an
    /// anchor on another element); the delete command reattaches an annotation whose other end is gone.
    /// </summary>
    internal CalcerHolder<PlacementCalcer> Connection => parentHolder;

    /// <summary>A placement is a point of the model (the storey's points are placements, see AddPoint).</summary>
    internal override bool IsPoint() => true;
}
