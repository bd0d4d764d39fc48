using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// An element spanning between two points of a storey and reaching over a height: a load or wall
/// panel drawn as a quad whose corners are the start and end points on their levels (Corners 0
/// and 1) and the same plan points on the levels above or below (Corners 2 and 3). The plan and
/// copy operations of SceneObject are handed on to the hooks the kinds of panel override. It is an
/// EntityRelation: the panel kinds set EntityRelation's literals on themselves and list its child collection.
/// </summary>
[Serializable]
internal abstract partial class AreaRef : EntityRelation
{
    internal static readonly CalcerKey Length = Key("Length", typeof(double));
    internal static readonly CalcerKey Plot = Key("Plot", typeof(object));
    internal static readonly CalcerKey Axis = Key("Axis", typeof(AxisInfo));
    internal static readonly CalcerKey Nodes = Key("Nodes", typeof(object));
    internal static readonly CalcerKey WidthKey = Key("Width", typeof(double));
    internal static readonly CalcerKey HatchKey = Key("Hatch", typeof(object));
    internal static readonly CalcerKey ModeKey = Key("Mode", typeof(ArcMode));

    /// <summary>The names the panel kinds read the same keys by.</summary>
    internal static CalcerKey AxisKey => Axis;

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(AreaRef), name, valueType);
    }

    /// <summary>The four corners: start, end, and the end and start points on the other levels.</summary>
    internal readonly PlacementCalcer[] Corners;

    /// <summary>The panel's boundary markers (numbered by quantity) and the placement handlers a copy carries over;
    /// null until a panel kind makes them.</summary>
    internal dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<BoundaryMarker> Zones;
    internal dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<CalcColumn> PlacementHandlers;

    internal IEnumerable<BoundaryMarker> GetMarkers() => Zones ?? Enumerable.Empty<BoundaryMarker>();

    /// <summary>
    /// A new placement handler for a copy, numbered by Count: with no reference, the first one when there is
    /// none yet (else null); with a reference, one placed right after it, the handlers renumbered in order.
    /// </summary>
    internal CalcColumn ResolvePlacementHandler(CalcColumn reference)
    {
        IEnumerable<CalcColumn> handlers = PlacementHandlers ?? Enumerable.Empty<CalcColumn>();
        if (reference == null)
        {
            if (handlers.Count() == 0)
            {
                return new CalcColumn(PlacementHandlers, GetCommand(), this);
            }
            return null;
        }
        CalcColumn[] before = handlers.Where(x => x.GetCountValue() <= reference.GetCountValue()).OrderBy(x => x.GetCountValue()).ToArray();
        CalcColumn[] after = handlers.Where(x => x.GetCountValue() > reference.GetCountValue()).OrderBy(x => x.GetCountValue()).ToArray();
        CalcColumn created = new CalcColumn(PlacementHandlers, GetCommand(), this);
        int index = 0;
        foreach (CalcColumn column in before.Concat(new[] { created }).Concat(after))
        {
            column.SetCalcerLiteral(CalcColumn.Count, false, index++);
        }
        return created;
    }

    /// <summary>The panel's openings are its boundary markers (DynamicValue splits the wall at the first; the add-opening
    /// command is offered for areas that have none).</summary>
    internal dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<BoundaryMarker> Openings => Zones;

    internal AreaRef(CalcerNode parent, BuildingElement element, CalcerContext history, BandPlot plot,
        double startX, double startY, BuildingLevel startLevel, int startIndex,
        double endX, double endY, BuildingLevel endLevel, int endIndex,
        BuildingLevel thirdLevel, int thirdIndex, BuildingLevel fourthLevel, int fourthIndex,
        ArcMode mode, bool flag, bool option,
        PlacementCalcer startPoint = null, PlacementCalcer endPoint = null)
        : base(parent, false, element, history)
    {
        AnnotationToolCommand command = element.GetCommand();
        Corners = new[]
        {
            new PlacementCalcer(this, command, null, startX, startY, startLevel, startIndex, true, false, option, startPoint, false, false, 0d),
            new PlacementCalcer(this, command, null, endX, endY, endLevel, endIndex, false, false, option, endPoint, false, false, 0d),
            new PlacementCalcer(this, command, null, endX, endY, thirdLevel, thirdIndex, false, false, option, null, false, false, 0d),
            new PlacementCalcer(this, command, null, startX, startY, fourthLevel, fourthIndex, false, false, option, null, false, false, 0d),
        };
        SetCalcerLiteral(Plot, false, plot);
        SetCalcerLiteral(ModeKey, false, mode);
    }

    /// <summary>The start point (corner 0).</summary>
    internal PlacementCalcer GetStart() => Corners[0];

    /// <summary>The end point (corner 1).</summary>
    internal PlacementCalcer GetEnd() => Corners[1];

    internal PlacementCalcer GetCorner1() => Corners[0];

    internal PlacementCalcer GetCorner2() => Corners[1];

    internal PlacementCalcer GetCorner3() => Corners[2];

    internal PlacementCalcer GetCorner4() => Corners[3];

    internal IEnumerable<PlacementCalcer> GetNodes() => Corners;

    internal ArcMode GetCategory()
    {
        return GetValue(ModeKey) is ArcMode mode ? mode : default(ArcMode);
    }

    /// <summary>The plan length between the start and end points.</summary>
    internal double GetSpanLength()
    {
        return Math.Sqrt(Math.Pow(GetEnd().GetX() - GetStart().GetX(), 2) + Math.Pow(GetEnd().GetY() - GetStart().GetY(), 2));
    }

    #region Hooks of the panel kinds

    internal virtual void ApplyDefaultLiterals()
    {
    }

    internal virtual void OnAfterLoad(BuildOptions options)
    {
    }

    internal virtual void OnBeforeCalc(BuildOptions options)
    {
    }

    internal virtual void ResolveConnections(BuildOptions options)
    {
    }

    internal virtual void ApplyLayout(BuildOptions options)
    {
    }

    internal virtual void ChainTo(SceneObject other)
    {
        AttachChild(other);
    }

    internal virtual void AttachChild(SceneObject other)
    {
    }

    internal virtual bool IsSameSpan(SceneObject other)
    {
        return HasSameEndpoints(other);
    }

    /// <summary>The same two end points, in either order.</summary>
    internal virtual bool HasSameEndpoints(SceneObject other)
    {
        return other is AreaRef area && (GetStart().IsSameGeometry(area.GetStart()) && GetEnd().IsSameGeometry(area.GetEnd()) || GetStart().IsSameGeometry(area.GetEnd()) && GetEnd().IsSameGeometry(area.GetStart()));
    }

    /// <summary>A copy moved in plan, made in the target storey.</summary>
    internal virtual SceneObject CalculateAt(double dx, double dy, BuildingElement target)
    {
        return CloneWithOffset(dx, dy, target);
    }

    internal virtual SceneObject CloneWithOffset(double dx, double dy, BuildingElement target)
    {
        throw new NotSupportedException(GetType().Name);
    }

    /// <summary>A copy turned about a point, made in the target storey.</summary>
    internal virtual SceneObject CalculateAtPoint(Point2D origin, double angle, BuildingElement target)
    {
        return CloneAtPoint(origin, angle, target);
    }

    internal virtual SceneObject CloneAtPoint(Point2D origin, double angle, BuildingElement target)
    {
        throw new NotSupportedException(GetType().Name);
    }

    /// <summary>A copy mirrored about a line, made in the target storey.</summary>
    internal virtual SceneObject CreateMirrored(Segment2D segment, BuildingElement target)
    {
        throw new NotSupportedException(GetType().Name);
    }

    #endregion

    #region SceneObject

    internal override bool MatchesOther(SceneObject other)
    {
        return IsSameSpan(other);
    }

    internal override void ApplyContext(BuildOptions options)
    {
        OnBeforeCalc(options);
        ResolveConnections(options);
        ApplyLayout(options);
    }

    internal override SceneObject Calculate(double x, double y, BuildingElement target)
    {
        return CalculateAt(x, y, target);
    }

    internal override SceneObject CalculateAt(Point2D point, double angle, BuildingElement target)
    {
        return CalculateAtPoint(point, angle, target);
    }

    internal override SceneObject CalculateOnSegment(Segment2D segment, BuildingElement target)
    {
        return CreateMirrored(segment, target);
    }

    #endregion
}
