using System;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// A point of an element on a level: its plan coordinates, the level it stands on and the index of
/// the storey point it is tied to (as WeightedEntry carries them). Elements keep one per end or
/// vertex; the level is held under ValueDescriptor so it can be changed like any other value.
/// </summary>
[Serializable]
internal sealed class dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd : CalcerBase
{
    internal static readonly CalcerKey XKey = Key("X", typeof(double));
    internal static readonly CalcerKey YKey = Key("Y", typeof(double));
    internal static readonly CalcerKey ValueDescriptor = Key("Level", typeof(BuildingLevel));
    internal static readonly CalcerKey IndexKey2 = Key("Index", typeof(int));
    internal static readonly CalcerKey OffsetZKey = Key("OffsetZ", typeof(double));

    /// <summary>The names the copy and move tools read the coordinates by.</summary>
    internal static CalcerKey ZKey => OffsetZKey;
    internal static CalcerKey akns => XKey;
    internal static CalcerKey aknt => YKey;
    internal static CalcerKey aknu => OffsetZKey;

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd), name, valueType);
    }

    private readonly CalcerNode element;
    private readonly bool isStart;
    private readonly bool isFixed;
    private readonly bool isShared;
    private readonly bool isHidden;
    private readonly bool isLocked;
    private readonly dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd linked;

    /// <param name="element">The element the point belongs to.</param>
    /// <param name="command">The model (or the context of the owner, for points made before the model is known).</param>
    /// <param name="source">The point it was copied from, if any (its values are taken over first).</param>
    /// <param name="x">The plan X coordinate.</param>
    /// <param name="y">The plan Y coordinate.</param>
    /// <param name="level">The level the point stands on.</param>
    /// <param name="index">The index of the storey point it is tied to.</param>
    /// <param name="isStart">The point is the start of its element.</param>
    /// <param name="isFixed">The point does not move with the element.</param>
    /// <param name="isShared">The point is shared with other elements.</param>
    /// <param name="linked">The point this one is tied to (a chained merger ties its second end to the first), if any.</param>
    /// <param name="isHidden">The point is not drawn.</param>
    /// <param name="isLocked">The point cannot be edited.</param>
    /// <param name="offsetZ">The height above the level.</param>
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd(CalcerNode element, CalcerNode command, CalcerBase source, double x, double y, BuildingLevel level, int index = 0, bool isStart = false, bool isFixed = false, bool isShared = false, dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd linked = null, bool isHidden = false, bool isLocked = false, double offsetZ = 0d)
        : base(element, command as AnnotationToolCommand ?? (element as CalcerBase)?.GetCommand(), null, source)
    {
        this.element = element;
        this.isStart = isStart;
        this.isFixed = isFixed;
        this.isShared = isShared;
        this.isHidden = isHidden;
        this.isLocked = isLocked;
        SetCalcerLiteral(XKey, false, x);
        SetCalcerLiteral(YKey, false, y);
        SetCalcerLiteral(ValueDescriptor, false, level);
        SetCalcerLiteral(IndexKey2, false, index);
        SetCalcerLiteral(OffsetZKey, false, offsetZ);
        this.linked = linked;
    }

    internal double GetX()
    {
        return GetValue(XKey) is double x ? x : 0d;
    }

    internal double GetY()
    {
        return GetValue(YKey) is double y ? y : 0d;
    }

    internal double ajce() => GetX();

    internal double ajcg() => GetY();

    /// <summary>The level the point stands on.</summary>
    internal BuildingLevel GetCachedHead()
    {
        return GetValue(ValueDescriptor) as BuildingLevel;
    }

    internal BuildingLevel GetLevel() => GetCachedHead();

    internal BuildingLevel ajct() => GetCachedHead();

    /// <summary>The index of the storey point the point is tied to.</summary>
    internal int GetCachedLevel()
    {
        return GetValue(IndexKey2) is int index ? index : 0;
    }

    internal int ajcw() => GetCachedLevel();

    /// <summary>The element the point belongs to.</summary>
    internal CalcerNode ajbz()
    {
        return element;
    }

    /// <summary>Whether the point (as a grid system's origin) holds an angle, read by the system under akhs.</summary>
    internal bool HasRotation() => HasItem(ColumnDrawingBase.akhs);

    internal bool ajca() => HasRotation();

    /// <summary>Whether the point holds a height above its level (OffsetZKey).</summary>
    internal bool HasDepth() => HasItem(OffsetZKey);

    internal bool IsStart() => isStart;

    internal bool IsFixed() => isFixed;

    internal bool IsShared() => isShared;

    internal bool IsHidden() => isHidden;

    internal bool IsLocked() => isLocked;

    /// <summary>The point this one is tied to, or null.</summary>
    internal dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd GetLinkedPoint() => linked;

    /// <summary>The height of the point: the level's elevation plus the point's own offset.</summary>
    internal double GetElevation()
    {
        double offset = GetValue(OffsetZKey) is double z ? z : 0d;
        return (GetCachedHead()?.GetElevation() ?? 0d) + offset;
    }

    internal double GetZ() => GetElevation();

    internal double Cx() => GetX();

    internal double Cy() => GetY();

    internal double Cz() => GetZ();

    internal Point3D ToPoint3D()
    {
        return new Point3D(GetX(), GetY(), GetZ());
    }

    /// <summary>Moves the point in plan and onto the level given.</summary>
    internal void SetPosition(BuildingLevel level, double x, double y)
    {
        SetCalcerLiteral(XKey, true, x);
        SetCalcerLiteral(YKey, true, y);
        if (level != null)
        {
            SetCalcerLiteral(ValueDescriptor, true, level);
        }
    }

    /// <summary>Same plan position, same level and same storey point.</summary>
    internal bool IsSameGeometry(dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd other)
    {
        return other != null && GetX() == other.GetX() && GetY() == other.GetY() && ReferenceEquals(GetCachedHead(), other.GetCachedHead()) && GetCachedLevel() == other.GetCachedLevel();
    }

    internal bool ajco(dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd other) => IsSameGeometry(other);

    internal bool IsSamePlacement(dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd other) => IsSameGeometry(other);

    /// <summary>The level the point stands on, where the frame tools compare two end points' storeys.</summary>
    internal BuildingLevel GetStory() => GetCachedHead();

    internal BuildingLevel GetBuildingLevel() => GetCachedHead();

    /// <summary>The index of the storey point the point is tied to (the analysis' level offset).</summary>
    internal int GetLevelIndex() => GetCachedLevel();

    internal int GetStoryOffset() => GetCachedLevel();

    /// <summary>The element the point belongs to.</summary>
    internal CalcerNode GetHost() => ajbz();

    /// <summary>The storey structure the point belongs to: its element, or the storey of the element it is a point of.</summary>
    internal BuildingElement aynz()
    {
        return element as BuildingElement ?? (element as SceneObject)?.GetSourceInfo();
    }

    /// <summary>The plan X of the point as the analysis placed it (its node state), or its own X.</summary>
    internal double GetX(FrameAnalysis analysis, bool reshaped)
    {
        return analysis != null && analysis.GetNodeStates().TryGetValue(this, out SpatialPoint state) && state != null ? state.X : GetX();
    }

    /// <summary>The plan Y of the point as the analysis placed it (its node state), or its own Y.</summary>
    internal double GetY(FrameAnalysis analysis, bool reshaped)
    {
        return analysis != null && analysis.GetNodeStates().TryGetValue(this, out SpatialPoint state) && state != null ? state.Y : GetY();
    }

    /// <summary>The height of the point as the analysis placed it (its node state), or its own height.</summary>
    internal double GetZ(FrameAnalysis analysis, bool reshaped)
    {
        return analysis != null && analysis.GetNodeStates().TryGetValue(this, out SpatialPoint state) && state != null ? state.Z : GetZ();
    }

    /// <summary>The plan X of the point as the analysis of the storey given placed it.</summary>
    internal double GetX(StoryInfo story, bool reshaped) => GetX(PrilaFens.WinMain.MBuilding?.FindEntity(story), reshaped);

    /// <summary>The plan Y of the point as the analysis of the storey given placed it.</summary>
    internal double GetY(StoryInfo story, bool reshaped) => GetY(PrilaFens.WinMain.MBuilding?.FindEntity(story), reshaped);

    internal double ajcd(FrameAnalysis analysis, bool reshaped) => GetX(analysis, reshaped);

    internal double ajcf(FrameAnalysis analysis, bool reshaped) => GetY(analysis, reshaped);

    internal double ComputeOffsetX(FrameAnalysis analysis, bool reshaped) => GetX(analysis, reshaped);

    internal double ComputeOffsetY(FrameAnalysis analysis, bool reshaped) => GetY(analysis, reshaped);

    internal int GetIndex() => GetCachedLevel();

    /// <summary>Moves the point in plan, keeping its level (the storey given is the one it is moved in).</summary>
    internal void MoveTo(object story, double x, double y)
    {
        SetPosition(null, x, y);
    }

    internal void SetXY(object story, double x, double y) => MoveTo(story, x, y);

    internal void ajcj(object story, double x, double y) => MoveTo(story, x, y);

    internal bool IsSameAs(dje_z5GRUKLCS83DK3D95PHDTRE5X5XEWZHUDG3_ejd other) => IsSameGeometry(other);

    /// <summary>A point belongs to its element and goes with it: it is never deleted on its own.</summary>
    internal bool Delete()
    {
        return false;
    }

    /// <summary>The point as the entry other elements are built from.</summary>
    internal WeightedEntry ToEntry()
    {
        return new WeightedEntry(GetX(), GetY(), GetCachedHead(), GetCachedLevel());
    }
}
