/*
 * Keeps a position, numeric parameters, flags, two rebars, two segment lists and marker points for
 * one overlay object, and turns them into Eyeshot entities and a text label. The constructor folds
 * every stored value into HashCode, and Equals compares the same set, so equal overlays can be
 * matched. ClassifyItems asks the master select object for a success flag, a colour and text
 * lines. It then either builds lines and circles from the stored geometry or reuses and recolours
 * existing entities. ResolveColor picks the colour used for both paths.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using Region = devDept.Eyeshot.Entities.Region;
using devDept.Eyeshot.Labels;
using devDept.Geometry;

/// <summary>
/// 엣지 제약 선택 결과를 Eyeshot 모델에 표시하는 오버레이입니다.
/// </summary>
internal sealed class SketchOverlay : EntityBase2 {
    /// <summary>
    /// Built from the x, y and z constructor arguments; ClassifyItems places the text label at this
    /// point.
    /// </summary>
    private CoordinateTriple position;
    private double param1;
    private double param2;
    private double param3;
    private double param4;
    private double param5;
    /// <summary>
    /// Chooses between the dark and the light fallback colour in ResolveColor when no colour is
    /// supplied and useEntryPoint is off.
    /// </summary>
    private bool isPlate;
    private bool useDrawPoint;
    private bool usePointInput;
    /// <summary>
    /// When set, ResolveColor replaces any supplied colour, and the lines built in ClassifyItems
    /// get no EntityData.
    /// </summary>
    private bool useEntryPoint;
    private bool auxiliaryFlag;
    private double param6;
    private double param7;
    private double param8;
    private double param9;
    private Rebar firstRebar;
    private Rebar secondRebar;
    /// <summary>
    /// Primary segments are drawn with line weight 2 and secondary ones with weight 1; each marker
    /// point becomes a small circle.
    /// </summary>
    private SegmentSet primarySegments;
    private SegmentSet secondarySegments;
    private PointChain markerPoints;
    /// <summary>
    /// The owner is passed to the base as the only element of its argument array. The three lists
    /// are wrapped in SegmentSet and PointChain objects before they are stored and hashed.
    /// </summary>
    public SketchOverlay(
        object owner,
        App.Views.AnalysisContext context,
        bool isPlate,
        bool useDrawPoint,
        bool usePointInput,
        bool useEntryPoint,
        bool auxiliaryFlag,
        double x,
        double y,
        double z,
        double param1,
        double param2,
        double param3,
        double param4,
        double param5,
        double param6,
        double param7,
        double param8,
        double param9,
        Rebar firstRebar,
        Rebar secondRebar,
        System.Collections.Generic.List<devDept.Geometry.Segment2D> primarySegments,
        System.Collections.Generic.List<devDept.Geometry.Segment2D> secondarySegments,
        System.Collections.Generic.List<devDept.Geometry.Point3D> markerPoints,
        BuildContext2 buildContext) :
        base(1, new object[] { owner }, context, null, buildContext) {
        this.useDrawPoint = useDrawPoint;
        this.usePointInput = usePointInput;
        this.useEntryPoint = useEntryPoint;
        this.isPlate = isPlate;
        position = new CoordinateTriple(x, y, z);
        this.param1 = param1;
        this.param2 = param2;
        this.param3 = param3;
        this.param4 = param4;
        this.param5 = param5;
        this.primarySegments = new SegmentSet(primarySegments);
        this.secondarySegments = new SegmentSet(secondarySegments);
        this.markerPoints = new PointChain(markerPoints, false);
        this.auxiliaryFlag = auxiliaryFlag;
        this.param6 = param6;
        this.param7 = param7;
        this.param8 = param8;
        this.param9 = param9;
        this.firstRebar = firstRebar;
        this.secondRebar = secondRebar;
        // Every value compared in Equals is folded into HashCode with the factor 23, so overlays that
        // compare equal also hash alike; a field added to one must be added to the other.
        HashCode = HashCode * 23 + useDrawPoint.GetHashCode();
        HashCode = HashCode * 23 + usePointInput.GetHashCode();
        HashCode = HashCode * 23 + useEntryPoint.GetHashCode();
        HashCode = HashCode * 23 + isPlate.GetHashCode();
        HashCode = HashCode * 23 + auxiliaryFlag.GetHashCode();
        HashCode = HashCode * 23 + position.GetHashCode();
        HashCode = HashCode * 23 + param1.GetHashCode();
        HashCode = HashCode * 23 + param2.GetHashCode();
        HashCode = HashCode * 23 + param3.GetHashCode();
        HashCode = HashCode * 23 + param4.GetHashCode();
        HashCode = HashCode * 23 + param5.GetHashCode();
        HashCode = HashCode * 23 + param6.GetHashCode();
        HashCode = HashCode * 23 + param7.GetHashCode();
        HashCode = HashCode * 23 + param8.GetHashCode();
        HashCode = HashCode * 23 + param9.GetHashCode();
        HashCode = HashCode * 23 + firstRebar.GetHashCode();
        HashCode = HashCode * 23 + secondRebar.GetHashCode();
        HashCode = HashCode * 23 + this.primarySegments.GetHashCode();
        HashCode = HashCode * 23 + this.secondarySegments.GetHashCode();
        HashCode = HashCode * 23 + this.markerPoints.GetHashCode();
    }
    /// <summary>
    /// The base comparison runs first. The rebars are then compared by reference identity through
    /// the object casts, not through any Equals override.
    /// </summary>
    public override bool Equals(object obj) {
        if (!base.Equals(obj)) {
            return false;
        }
        SketchOverlay other = obj as SketchOverlay;
        return (object)other != null
            && position == other.position
            && param1 == other.param1
            && param2 == other.param2
            && param3 == other.param3
            && param4 == other.param4
            && param5 == other.param5
            && param6 == other.param6
            && param7 == other.param7
            && param8 == other.param8
            && param9 == other.param9
            && (object)firstRebar == (object)other.firstRebar
            && (object)secondRebar == (object)other.secondRebar
            && useDrawPoint == other.useDrawPoint
            && usePointInput == other.usePointInput
            && useEntryPoint == other.useEntryPoint
            && isPlate == other.isPlate
            && primarySegments == other.primarySegments
            && secondarySegments == other.secondarySegments
            && markerPoints == other.markerPoints
            && auxiliaryFlag == other.auxiliaryFlag;
    }
    /// <summary>
    /// Every entity goes into the list under key 0 and every label into the list under key 0, and
    /// both dictionaries are handed to UpdateCollections for the result.
    /// </summary>
    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState displayState, RegionBuilder2 regionBuilder) {
        List<Entity> entities = new List<Entity>();
        Dictionary<int, IEnumerable<Entity>> entityGroups = new Dictionary<int, IEnumerable<Entity>> {
            { 0, entities }
        };
        (bool success, Color color, string[] drawStrings) = displayState.GetMasterSelectObject().CollectAppearance(displayState, Arguments[0], regionBuilder, Parameter);

        // On failure an empty entity list and an empty label list are returned under key 0, so
        // this overlay contributes nothing.
        if (!success) {
            return UpdateCollections(entityGroups, new Dictionary<int, IEnumerable<Label>> {
                    { 0, new List<Label>() }
                });
        }
        List<Label> labels = new List<Label>();
        Dictionary<int, IEnumerable<Label>> labelGroups = new Dictionary<int, IEnumerable<Label>> {
            { 0, labels }
        };
        // Computed once for the recolouring branch; the building branch calls ResolveColor with
        // the same colour for each entity and gets the same value.
        Color entityColor = ResolveColor(color);
        // Geometry is built from the segments only when GetEntities() yields nothing; otherwise the
        // entities in EntitiesByLayer[0] are reused and only recoloured.
        if (!GetEntities().Any()) {
            // Segment2D lines lie at Z = 0, so each line is moved up to Z = 500.
            double elevation = 500;
            foreach (Segment2D segment in primarySegments.Segments) {
                Line line = new Line(segment);
                line.Translate(0, 0, elevation);
                line.ColorMethod = colorMethodType.byLayer;
                // With useEntryPoint set, lines carry no EntityData, while markers below always
                // carry Arguments[0].
                if (!useEntryPoint) { line.EntityData = Arguments[0]; }
                line.LineWeightMethod = colorMethodType.byLayer;
                line.LineWeight = 2f;
                line.Color = ResolveColor(color);
                entities.Add(line);
            }
            foreach (Segment2D segment in secondarySegments.Segments) {
                Line line = new Line(segment);
                line.Translate(0, 0, elevation);
                line.ColorMethod = colorMethodType.byLayer;
                if (!useEntryPoint) { line.EntityData = Arguments[0]; }
                line.LineWeightMethod = colorMethodType.byLayer;
                line.LineWeight = 1f;
                line.Color = ResolveColor(color);
                entities.Add(line);
            }
            foreach (Point3D point in markerPoints.Points) {
                // Each circle has radius 1.5 around the point's X and Y; the point's own Z is
                // ignored, and the circle is lifted to 500.1, 0.1 above the lines.
                var marker = devDept.Eyeshot.Entities.Region.CreateCircle(point.X, point.Y, 1.5);
                marker.Translate(0, 0, elevation + 0.1);
                marker.ColorMethod = colorMethodType.byLayer;
                marker.EntityData = Arguments[0];
                marker.LineWeightMethod = colorMethodType.byLayer;
                marker.LineWeight = 1f;
                marker.Color = ResolveColor(color);
                entities.Add(marker);
            }
        } else {
            entities.AddRange(EntitiesByLayer[0]);
            // Only entities whose colour differs from the resolved one are changed.
            foreach (Entity entity in entities) {
                if (entityColor != entity.Color) {
                    entity.Color = entityColor;
                }
            }

        }

        // Joins the strings with line breaks, for example {"A", "B"} becomes "A\nB"; null or empty
        // input leaves an empty text.
        string labelText = string.Empty;
        if (drawStrings != null && drawStrings.Length > 0) {
            foreach (string drawString in drawStrings) {
                if (labelText != string.Empty) {
                    labelText = labelText + "\n";
                }
                labelText = labelText + drawString;
            }
        }

        // A label is made only when there is text and at least one entity was built or reused.
        if (drawStrings != null && drawStrings.Length > 0 && entityGroups[0].Any()) {
            var labelPosition = new Point3D(position.X, position.Y, position.Z);
            var label = CreateTextLabel(labelPosition, labelText, Color.Red, displayState.GetFontSize());
            // White fill with alpha 150 of 255, so the background behind the red text is partly
            // transparent.
            label.FillColor = Color.FromArgb(150, 255, 255, 255);
            labels.Add(label);
        }
        return UpdateCollections(entityGroups, labelGroups);
    }
    /// <summary>
    /// For example, with Color.Empty, isPlate true and useEntryPoint false the result is (20, 20,
    /// 20). With useEntryPoint true the result is (255, 230, 128) whatever colour is passed. Any
    /// non-empty colour without useEntryPoint is returned unchanged.
    /// </summary>
    private Color ResolveColor(Color color) {
        if (color == Color.Empty || useEntryPoint) {
            //셀 색상 바꾸고 싶으면 RGB값 변경
            color = useEntryPoint
                ? Color.FromArgb(255, 230, 128)
                : isPlate
                    ? Color.FromArgb(20, 20, 20)
                    : Color.FromArgb(179, 255, 255);
        }
        return color;
    }
}
