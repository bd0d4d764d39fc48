using System.Linq;

/// <summary>
/// The factory methods of a storey's structure the tools call to make an element on it: each
/// element is created with the storey's element collection as its owner, so it joins the storey.
/// </summary>
internal sealed partial class BuildingElement
{
    /// <summary>A node of this storey at the plan position given, on the level and point index given.</summary>
    internal Annotation AddNode(BuildingElement source, double x, double y, BuildingLevel level, int index)
    {
        return new Annotation(this, source ?? this, x, y, level, index, GetContext());
    }

    /// <summary>
    /// The node of this storey at the place given: an existing node there is returned, else a new
    /// one is made.
    /// </summary>
    internal Annotation FindOrCreateNode(double x, double y, BuildingLevel level, int index)
    {
        Annotation node = AddNode(this, x, y, level, index);
        Annotation existing = Items.OfType<Annotation>().FirstOrDefault(a => !ReferenceEquals(a, node) && a.MatchesOther(node));
        if (existing == null)
        {
            return node;
        }
        RemoveElement(node);
        return existing;
    }

    /// <summary>A beam of this storey between the two points given (a piece of a trimmed or extended beam).</summary>
    internal NodeMerger CreateBeamPiece(double startX, double startY, double endX, double endY, BuildingLevel startLevel, BuildingLevel endLevel, int startIndex, int endIndex, NamedItem3 section)
    {
        return BuildBeam(startX, startY, endX, endY, startLevel, endLevel, startIndex, endIndex, section, true, false);
    }

    /// <summary>A point of this storey at the plan position and height given (copies of points).</summary>
    internal PlacementCalcer AppendPoint(double x, double y, double z)
    {
        return AddPoint(x, y, z);
    }

    /// <summary>A sketch element of this storey through the points given, with its width, depth and material.</summary>
    internal SketchSource BuildSketch(double width, double depth, Dimension material, ElementKind kind, StripKind strip, params WeightedEntry[] points)
    {
        return new SketchSource(this, GetContext(), width, depth, material, kind, strip, points);
    }

    /// <summary>
    /// An area of this storey over four corners (two end points with their levels, two more levels
    /// and indices), with its load, plot, length, end values and lock, as ArcEntity copies itself.
    /// </summary>
    internal ArcEntity placeLine(EntityRecord load, BandPlot plot, double startX, double startY, BuildingLevel startLevel, int startIndex, double endX, double endY, BuildingLevel endLevel, int endIndex, BuildingLevel thirdLevel, int thirdIndex, BuildingLevel fourthLevel, int fourthIndex, ArcMode mode, double length, double startValue, double endValue, bool locked, bool flag)
    {
        ArcEntity entity = new ArcEntity(GetOwnedElements(), this, GetContext(), load, plot, startX, startY, startLevel, startIndex, endX, endY, endLevel, endIndex, thirdLevel, thirdIndex, fourthLevel, fourthIndex, mode, flag);
        entity.SetCalcerLiteral(AreaRef.Length, false, length);
        entity.SetCalcerLiteral(OffsetKind.StartValue, false, startValue);
        entity.SetCalcerLiteral(OffsetKind.EndValue, false, endValue);
        entity.SetCalcerLiteral(OffsetKind.IsLocked, false, locked);
        return entity;
    }

    /// <summary>A mat foundation of this storey over the outline given, with its section and thickness.</summary>
    internal FoundMat BuildFoundMat(ElementGroupCalcer section, double thickness, ArgKind kind, params WeightedEntry[] outline)
    {
        return new MatFoundationElement(this, section, thickness, kind, outline);
    }

    /// <summary>
    /// A wall of this storey between two points (each with its level and point index) up to two
    /// more levels, with its record, cover, line kind, height, offsets and end points; the walls'
    /// settings hold the record and the cover as the objects picked.
    /// </summary>
    internal OffsetKind MakeFloorObjectWPoints(object record, object cover, double startX, double startY, BuildingLevel startLevel, int startIndex, double endX, double endY, BuildingLevel endLevel, int endIndex, BuildingLevel thirdLevel, int thirdIndex, BuildingLevel fourthLevel, int fourthIndex, ArcMode mode, double length, double startValue, double endValue, bool locked, bool option, StoryPoint startPoint, StoryPoint endPoint)
    {
        return new OffsetKind(GetOwnedElements(), this, GetContext(), record as EntityRecord, cover as BandPlot, startX, startY, startLevel, startIndex, endX, endY, endLevel, endIndex, thirdLevel, thirdIndex, fourthLevel, fourthIndex, mode, length, startValue, endValue, locked, option, startPoint, endPoint);
    }

    /// <summary>
    /// An area (floor) of this storey through the corners given, with its section and cover; the
    /// floor tools hold the section and the cover as the objects picked.
    /// </summary>
    internal ColumnEntity AddFloor(object section, object cover, bool isNew, double value, bool visible, string label, params WeightedEntry[] points)
    {
        return CreateArea(section as RequestHandlerBase, cover as ArgSet, isNew, value, visible, label, points);
    }

    internal ColumnEntity CreateFloor(object section, object cover, bool isNew, double value, bool visible, string label, params WeightedEntry[] points)
    {
        return AddFloor(section, cover, isNew, value, visible, label, points);
    }

    internal ColumnEntity BuildArea(RequestHandlerBase section, ArgSet cover, bool isNew, double value, bool visible, string label, params WeightedEntry[] points)
    {
        return CreateArea(section, cover, isNew, value, visible, label, points);
    }

    /// <summary>A design strip of this storey through the points given (the sketch element).</summary>
    internal SketchSource BuildDesignStripPoly(double width, double depth, Dimension material, ElementKind kind, StripKind strip, params WeightedEntry[] points)
    {
        return BuildSketch(width, depth, material, kind, strip, points);
    }

    /// <summary>A stretched plate of this storey at the plan position given, with its three measures.</summary>
    internal BasePlateElement AddStrechPlate(double x, double y, BuildingLevel level, double height, double margin, double distance)
    {
        return CreateBasePlate(x, y, level, height, margin, distance);
    }

    /// <summary>
    /// A shear reinforcement of this storey at the plan position given: its kind, the eight measures
    /// of its legs and ties, and the longitudinal and tie bars.
    /// </summary>
    internal PointSceneObject AddNewShearReinf(ReinfKind kind, double x, double y, BuildingLevel level, double length, double firstCut, double lastCut, double legSpacing, double tieCover, double longCover, double startSpacing, double endSpacing, Rebar longBar, Rebar tieBar)
    {
        return AddPoint(kind, x, y, level, length, firstCut, lastCut, legSpacing, tieCover, longCover, startSpacing, endSpacing, longBar, tieBar);
    }

    /// <summary>The point element of this storey PointSceneObject copies itself with (the same measures).</summary>
    internal PointSceneObject AddPoint(ReinfKind kind, double x, double y, BuildingLevel level, double length, double coordX, double coordY, double coordZ, double rotation, double offset, double thickness, double height, Rebar detailRebar, Rebar loadRebar)
    {
        return new PointSceneObject(this, x, y, level, GetContext(), kind, length, coordX, coordY, coordZ, rotation, offset, thickness, height, detailRebar, loadRebar);
    }

    /// <summary>A hatched region of this storey through the corners given, with its sheet.</summary>
    internal HatchEntity FindPattern(DesignSheet sheet, params WeightedEntry[] corners)
    {
        return new HatchEntity(this, GetContext(), sheet, corners);
    }

    /// <summary>
    /// A stair of this storey through the points given: its landing and flight sections, its axis,
    /// the kind of profile it exports, its slope and whether it is closed.
    /// </summary>
    internal ConstraintKind AddStair(RequestHandlerBase landing, RequestHandlerBase flight, AxisKind3 axis, ProfileSourceKind source, double slope, bool closed, params WeightedEntry[] points)
    {
        return new ConstraintKind(this, GetContext(), landing, flight, axis, slope, closed, source, points);
    }

    /// <summary>A strip foundation of this storey through the points given, with its section, width and layer.</summary>
    internal StripFoundationElement AddStrip(Contour section, double width, ElementKind layer, params WeightedEntry[] points)
    {
        return new StripFoundationElement(this, section, width, layer, points);
    }
}
