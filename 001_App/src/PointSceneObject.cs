/*
 * Represents a placed point in a building scene. It keeps one plan node, which holds the position
 * and level, and eleven keyed values: the kind, a length, three coordinates, rotation, offset,
 * thickness, height and two Rebar series. The constructor stores every value as a literal and then
 * applies the command's bindings. The three Calculate variants derive a new position, hand it and
 * all stored values to the target element's AddPoint, and then merge with the returned object.
 * CollectState fills the property panel, and the kind decides which items appear.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class PointSceneObject : SceneObject {
    /// <summary>
    /// The only geometric node. Every Calculate variant takes its position and level from it, and
    /// GetChildren3 exposes it as the sole child.
    /// </summary>
    private readonly NodeGeometry _node;

    /// <summary>
    /// The base constructor runs before any value is stored. It receives the element's owned
    /// elements, the group and a one-entry host array built from the element's command.
    /// </summary>
    internal PointSceneObject(BuildingElement element, double x, double y, BuildingLevel level, ObjectGroup group, PointKind kind, double length, double coordX, double coordY, double coordZ, double rotation, double offset, double thickness, double height, Rebar detailRebar, Rebar loadRebar, bool flag = false) : base(element.GetOwnedElements(), false, element, group, true, false, flag, new Dialogs.ICalcerHost[] { element.GetCommand().GetHost() }) {
        // A Basic point gets its own label and has its offset forced to 0, so any offset the
        // caller passes is discarded. For example, Basic with offset 0.25 stores Offset 0, while
        // other kinds keep 0.25.
        if (kind == PointKind.Basic) {
            SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994656268));
            offset = 0;
        }
        else {
            SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994656299));
        }
        // The node is built from this object, its command, null, the plan position and the level,
        // with 0 as the last argument.
        _node = new NodeGeometry(this, GetCommand(), null, x, y, level, 0);
        SetCalcerLiteral(Length, false, length);
        SetCalcerLiteral(CoordX, false, coordX);
        SetCalcerLiteral(CoordY, false, coordY);
        SetCalcerLiteral(CoordZ, false, coordZ);
        SetCalcerLiteral(Rotation, false, rotation);
        SetCalcerLiteral(Offset, false, offset);
        SetCalcerLiteral(Thickness, false, thickness);
        SetCalcerLiteral(Height, false, height);
        // loadRebar goes under LoadSeries and detailRebar under DetailSeries. The Calculate
        // methods pass DetailSeries before LoadSeries, which matches this constructor's
        // detailRebar, loadRebar parameter order.
        SetCalcerLiteral(LoadSeries, false, loadRebar);
        SetCalcerLiteral(DetailSeries, false, detailRebar);
        // The kind is stored wrapped in a HatchMode, and each reader in this class unwraps it
        // through mode.Kind.
        SetCalcerLiteral(PointParameter, false, new HatchMode(kind));

        // Runs only after all eleven values are stored, so anything ApplyBindings reads from this
        // object already holds them.
        GetCommand().ApplyBindings(PrilaFens.WinMain.MBuilding, new SceneObject[] { this });

    }
    /// <summary>
    /// Static keys under which each instance's values are stored and read back. PointParameter and
    /// the two series are ReferenceValueNodes typed as HatchMode and Rebar, and the rest are
    /// TypedValueNodes.
    /// </summary>
    internal static readonly ReferenceValueNode PointParameter = new ReferenceValueNode(typeof(PointSceneObject),
                   new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994656450)), StringDecoder.GetString(994810521), StringDecoder.GetString(994656503), StringDecoder.GetString(994656402), null), typeof(HatchMode), null, false);
    internal static readonly TypedValueNode Length = new TypedValueNode(typeof(PointSceneObject),
                 new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994656444)), StringDecoder.GetString(994810879), StringDecoder.GetString(994671094), StringDecoder.GetString(994657105), null), AnnotationToolCommand.Standard);
    internal static readonly TypedValueNode CoordX = new TypedValueNode(typeof(PointSceneObject),
         new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994657143)), StringDecoder.GetString(994810879), StringDecoder.GetString(994670660), StringDecoder.GetString(994657064), null), AnnotationToolCommand.Standard);
    /// <summary>
    /// CoordY is the only key built with AnnotationToolCommand.Paired. Rotation and Offset use
    /// Literal, and every other typed key uses Standard.
    /// </summary>
    internal static readonly TypedValueNode CoordY = new TypedValueNode(typeof(PointSceneObject),
         new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994657230)), StringDecoder.GetString(994811276), StringDecoder.GetString(994666650), StringDecoder.GetString(994656402), null), AnnotationToolCommand.Paired);
    internal static readonly TypedValueNode CoordZ = new TypedValueNode(typeof(PointSceneObject),
         new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994657251)), StringDecoder.GetString(994801154), StringDecoder.GetString(994657172), StringDecoder.GetString(994656402), null), AnnotationToolCommand.Standard);
    internal static readonly TypedValueNode Rotation = new TypedValueNode(typeof(PointSceneObject),
         new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994657191)), StringDecoder.GetString(994656856), StringDecoder.GetString(994656874), StringDecoder.GetString(994657105), null), AnnotationToolCommand.Literal);
    internal static readonly TypedValueNode Offset = new TypedValueNode(typeof(PointSceneObject),
         new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994656785)), StringDecoder.GetString(994656856), StringDecoder.GetString(994656970), StringDecoder.GetString(994657064), null), AnnotationToolCommand.Literal);
    internal static readonly TypedValueNode Thickness = new TypedValueNode(typeof(PointSceneObject),
         new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994657009)), StringDecoder.GetString(994767584), StringDecoder.GetString(994656938), StringDecoder.GetString(994657105), null), AnnotationToolCommand.Standard);
    internal static readonly TypedValueNode Height = new TypedValueNode(typeof(PointSceneObject),
         new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994657617)), StringDecoder.GetString(994767584), StringDecoder.GetString(994657546), StringDecoder.GetString(994657064), null), AnnotationToolCommand.Standard);
    internal static readonly ReferenceValueNode LoadSeries = new ReferenceValueNode(typeof(PointSceneObject),
         new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994657585)), StringDecoder.GetString(994766877), StringDecoder.GetString(994657770), StringDecoder.GetString(994656402), null), typeof(Rebar), null, false);
    internal static readonly ReferenceValueNode DetailSeries = new ReferenceValueNode(typeof(PointSceneObject),
         new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994657667)), StringDecoder.GetString(994767041), StringDecoder.GetString(994657716), StringDecoder.GetString(994656402), null), typeof(Rebar), null, false);
    // The names RegionHatch reads the same keys by, in declaration order: the two sizes (one caption, the two
    // categories), the angle (the radian unit), the one spacing, the two plain-number counts, the two spacings of
    // one caption, and the tie and longitudinal bars (the constructor's loadRebar and detailRebar).
    internal static TypedValueNode Width => Length;
    internal static TypedValueNode Depth => CoordX;
    internal static TypedValueNode Angle => CoordY;
    internal static TypedValueNode Spacing => CoordZ;
    internal static TypedValueNode Columns => Rotation;
    internal static TypedValueNode Rows => Offset;
    internal static TypedValueNode CellWidth => Thickness;
    internal static TypedValueNode CellHeight => Height;
    internal static ReferenceValueNode Direction => LoadSeries;
    internal static ReferenceValueNode Normal => DetailSeries;
    internal NodeGeometry GetNode() {
        return _node;
    }
    /// <summary>
    /// Builds a fresh one-element array on every call, so callers walking the children see only the
    /// node.
    /// </summary>
    internal override IEnumerable<object> GetChildren3() {
        return (new NodeGeometry[] {
            this._node
        });
    }
    public override string ToString() {
        // The serial number is shifted by 2147483648 before formatting, so a serial of -2147483648
        // prints as 0 and -2147483647 as 1.
        return StringDecoder.GetString(994657389) + (this.SerialNumber - -2147483648).ToString() + StringDecoder.GetString(994836406);
    }
    /// <summary>
    /// Copies this point onto the target with its node moved by the given offsets. The level, the
    /// kind and all other values are kept.
    /// </summary>
    internal override SceneObject Calculate(double offsetX, double offsetY, BuildingElement target) {
        PointSceneObject result;
        HatchMode mode = GetCalcerValue(PointSceneObject.PointParameter);
        // The node's X and Y plus the offsets give the new position. For example, a node at (2, 3)
        // with offsetX 1.5 and offsetY -1 yields (3.5, 2).
        result = target.AddPoint(mode.Kind, this._node.GetX() + offsetX,
            this._node.GetY() + offsetY, this._node.GetCachedHead(), GetCalcerValue(PointSceneObject.Length), GetCalcerValue(PointSceneObject.CoordX), GetCalcerValue(PointSceneObject.CoordY), GetCalcerValue(PointSceneObject.CoordZ), GetCalcerValue(PointSceneObject.Rotation), GetCalcerValue(PointSceneObject.Offset),
            GetCalcerValue(PointSceneObject.Thickness), GetCalcerValue(PointSceneObject.Height), GetCalcerValue(PointSceneObject.DetailSeries), GetCalcerValue(PointSceneObject.LoadSeries));
        // The object casts force a reference comparison. Merging is skipped when AddPoint returns
        // null or returns this very object, and null is passed back unchanged.
        if (result != null && ((object) this) != ((object) result)) {
            this.MergeFrom(result);
        }
        return result;
    }
    /// <summary>
    /// Like Calculate, but the new position comes from AnnotationToolCommand.OffsetPoint applied to
    /// the node's X and Y with the given point and distance.
    /// </summary>
    internal override SceneObject CalculateAt(devDept.Geometry.Point2D point, double distance, BuildingElement target) {
        PointSceneObject result;
        devDept.Geometry.Point2D shifted = AnnotationToolCommand.OffsetPoint(this._node.GetX(), this._node.GetY(), point, distance);
        HatchMode mode = GetCalcerValue(PointSceneObject.PointParameter);
        result = target.AddPoint(mode.Kind, shifted.X, shifted.Y, this._node.GetCachedHead(), GetCalcerValue(PointSceneObject.Length), GetCalcerValue(PointSceneObject.CoordX), GetCalcerValue(PointSceneObject.CoordY), GetCalcerValue(PointSceneObject.CoordZ), GetCalcerValue(PointSceneObject.Rotation), GetCalcerValue(PointSceneObject.Offset),
        GetCalcerValue(PointSceneObject.Thickness), GetCalcerValue(PointSceneObject.Height), GetCalcerValue(PointSceneObject.DetailSeries), GetCalcerValue(PointSceneObject.LoadSeries));
        if (result != null && ((object) this) != ((object) result)) {
            this.MergeFrom(result);
        }
        return result;
    }
    /// <summary>
    /// Like Calculate, but the new position is the node's X and Y projected onto the segment by
    /// AnnotationToolCommand.ProjectOntoSegment.
    /// </summary>
    internal override SceneObject CalculateOnSegment(devDept.Geometry.Segment2D segment, BuildingElement target) {
        PointSceneObject result;
        devDept.Geometry.Point2D projected = AnnotationToolCommand.ProjectOntoSegment(this._node.GetX(), this._node.GetY(), segment);
        HatchMode mode = GetCalcerValue(PointSceneObject.PointParameter);
        result = target.AddPoint(mode.Kind, projected.X, projected.Y, this._node.GetCachedHead(), GetCalcerValue(PointSceneObject.Length), GetCalcerValue(PointSceneObject.CoordX), GetCalcerValue(PointSceneObject.CoordY), GetCalcerValue(PointSceneObject.CoordZ), GetCalcerValue(PointSceneObject.Rotation), GetCalcerValue(PointSceneObject.Offset),
        GetCalcerValue(PointSceneObject.Thickness), GetCalcerValue(PointSceneObject.Height), GetCalcerValue(PointSceneObject.DetailSeries), GetCalcerValue(PointSceneObject.LoadSeries));
        if (result != null && ((object) this) != ((object) result)) {
            this.MergeFrom(result);
        }
        return result;
    }
    /// <summary>
    /// A null argument returns before the base merge runs at all.
    /// </summary>
    internal override void MergeFrom(SceneObject other) {
        if (other == null) {
            return;
        }
        base.MergeFrom(other);
        // A non-point object gets only the base merge. For a point, CopyValueTo is called with
        // each of the eleven keys and that object.
        if (!(other is PointSceneObject)) {
            return;
        }
        // Label2 is not among these keys, so the label set in the constructor is not part of this
        // step.
        CopyValueTo(PointSceneObject.Length, other);
        CopyValueTo(PointSceneObject.CoordX, other);
        CopyValueTo(PointSceneObject.CoordY, other);
        CopyValueTo(PointSceneObject.CoordZ, other);
        CopyValueTo(PointSceneObject.PointParameter, other);
        CopyValueTo(PointSceneObject.Thickness, other);
        CopyValueTo(PointSceneObject.Height, other);
        CopyValueTo(PointSceneObject.Rotation, other);
        CopyValueTo(PointSceneObject.Offset, other);
        CopyValueTo(PointSceneObject.LoadSeries, other);
        CopyValueTo(PointSceneObject.DetailSeries, other);
    }
    /// <summary>
    /// Item visibility depends on the kind. Basic shows 7 items and hides the kind selector,
    /// CoordX, Offset and Height. Extended shows all 11. Any other kind shows 10, everything except
    /// DetailSeries.
    /// </summary>
    protected override void CollectState(Dictionary<object, Dialogs.IPropertyItem> states) {
        HatchMode mode = GetCalcerValue(PointSceneObject.PointParameter);
        if (mode.Kind != PointKind.Basic) {
            base.AddItem(this.CreatePointSeries());
        }
        base.AddItem(this.CreateLoadSeries());
        // DetailSeries is offered only for Extended and Basic. LoadSeries, above, appears for
        // every kind.
        if (mode.Kind == PointKind.Extended || mode.Kind == PointKind.Basic) {
            base.AddItem(this.CreateDetailSeries());
        }
        base.AddItem(this.CreateLengthItem());
        if (mode.Kind != PointKind.Basic) {
            base.AddItem(this.CreateCoordXItem());
        }
        base.AddItem(this.CreateCoordYItem());
        base.AddItem(this.CreateCoordZItem());
        base.AddItem(this.CreateRotationItem());
        if (mode.Kind != PointKind.Basic) {
            base.AddItem(this.CreateOffsetItem());
        }
        base.AddItem(this.CreateThicknessItem());
        if (mode.Kind != PointKind.Basic) {
            base.AddItem(this.CreateHeightItem());
        }
    }
    /// <summary>
    /// The numeric items share one set of flags and ColumnMode.Single. Each is bound to its key as
    /// both arguments, to this object, to the owner group and to StateItems.
    /// </summary>
    internal DoublePropertyItem CreateLengthItem() {
        return DoublePropertyItem.GetOrCreate(PointSceneObject.Length, PointSceneObject.Length, this, false, true, ColumnMode.Single, false, true, false, false, true, this.GetOwnerGroup(), StateItems, ButtonStyle.Hidden);
    }
    internal DoublePropertyItem CreateCoordXItem() {
        return DoublePropertyItem.GetOrCreate(PointSceneObject.CoordX, PointSceneObject.CoordX, this, false, true, ColumnMode.Single, false, true, false, false, true, this.GetOwnerGroup(), StateItems, ButtonStyle.Hidden);
    }
    internal DoublePropertyItem CreateCoordYItem() {
        return DoublePropertyItem.GetOrCreate(PointSceneObject.CoordY, PointSceneObject.CoordY, this, false, true, ColumnMode.Single, false, true, false, false, true, this.GetOwnerGroup(), StateItems, ButtonStyle.Hidden);
    }
    internal DoublePropertyItem CreateCoordZItem() {
        return DoublePropertyItem.GetOrCreate(PointSceneObject.CoordZ, PointSceneObject.CoordZ, this, false, true, ColumnMode.Single, false, true, false, false, true, this.GetOwnerGroup(), StateItems, ButtonStyle.Hidden);
    }
    internal DoublePropertyItem CreateRotationItem() {
        return DoublePropertyItem.GetOrCreate(PointSceneObject.Rotation, PointSceneObject.Rotation, this, false, true, ColumnMode.Single, false, true, false, false, true, this.GetOwnerGroup(), StateItems, ButtonStyle.Hidden);
    }
    internal DoublePropertyItem CreateOffsetItem() {
        return DoublePropertyItem.GetOrCreate(PointSceneObject.Offset, PointSceneObject.Offset, this, false, true, ColumnMode.Single, false, true, false, false, true, this.GetOwnerGroup(), StateItems, ButtonStyle.Hidden);
    }
    internal DoublePropertyItem CreateThicknessItem() {
        return DoublePropertyItem.GetOrCreate(PointSceneObject.Thickness, PointSceneObject.Thickness, this, false, true, ColumnMode.Single, false, true, false, false, true, this.GetOwnerGroup(), StateItems, ButtonStyle.Hidden);
    }
    internal DoublePropertyItem CreateHeightItem() {
        return DoublePropertyItem.GetOrCreate(PointSceneObject.Height, PointSceneObject.Height, this, false, true, ColumnMode.Single, false, true, false, false, true, this.GetOwnerGroup(), StateItems, ButtonStyle.Hidden);
    }
    /// <summary>
    /// The Rebar options come from a new CreateLoopList call each time the item is built, and the
    /// item spans ColumnMode.Full.
    /// </summary>
    internal CalcItem<Rebar> CreateLoadSeries() {

        return CalcItem<Rebar>.GetOrCreate(false, PointSceneObject.LoadSeries, PointSceneObject.LoadSeries, this, false, true, this.GetCommand().CreateLoopList(), ColumnMode.Full, false, true, false, false, true, this.GetOwnerGroup(), StateItems, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden);
    }
    internal CalcItem<Rebar> CreateDetailSeries() {
        return CalcItem<Rebar>.GetOrCreate(false, PointSceneObject.DetailSeries, PointSceneObject.DetailSeries, this, false, true, this.GetCommand().CreateLoopList(), ColumnMode.Full, false, true, false, false, true, this.GetOwnerGroup(), StateItems, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden);
    }
    /// <summary>
    /// The kind selector takes its choices from HatchMode.GetOptions and is only built for
    /// non-Basic points.
    /// </summary>
    internal CalcItem<HatchMode> CreatePointSeries() {
        return CalcItem<HatchMode>.GetOrCreate(false, PointSceneObject.PointParameter, PointSceneObject.PointParameter, this, false, true, HatchMode.GetOptions(), ColumnMode.Full, false, true, false, false, true, this.GetOwnerGroup(), StateItems, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden);
    }
    /// <summary>
    /// Only node geometry decides a match. A null or non-point object never matches, and differing
    /// stored values do not prevent one.
    /// </summary>
    internal override bool MatchesOther(SceneObject other) {
        PointSceneObject point = other as PointSceneObject;
        return point != null && this._node.IsSameGeometry(point._node);
    }
    /// <summary>
    /// The body is empty, so calling this with any options leaves the point unchanged.
    /// </summary>
    internal override void ApplyContext(BuildOptions options) {
    }
}
