/*
 * Represents a drawable set of primary and secondary 2D segments and marker points, shown with a
 * text label in the colour that the current view's appearance supplies. The constructor stores
 * every input and folds it into a running hash, and Equals compares the same values after the base
 * check. ClassifyItems either builds Eyeshot lines and circles from the stored geometry or reuses
 * and recolours the entities already held. It then places a label at their average vertex, and
 * hands both layer dictionaries to UpdateCollections. ResolveColor supplies a fallback colour when
 * the appearance gives none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class GeometryLabelSet : EntityBase2 {
    int hashCode;
    bool darkColor;
    double originX;
    double originY;
    double dimension1;
    double dimension2;
    double dimension3;
    double dimension4;
    double dimension5;
    double dimension6;
    double dimension7;
    double dimension8;
    double dimension9;
    double dimension10;
    double dimension11;
    Rebar firstRebar;
    Rebar secondRebar;
    SegmentSet primarySegments;
    SegmentSet secondarySegments;
    PointChain points;

    /// <summary>
    /// Keeps the scalar inputs as given and wraps the two segment lists and the point list in
    /// SegmentSet and PointChain objects. The source goes to the base as a one-element array.
    /// </summary>
    public GeometryLabelSet(object source, App.Views.AnalysisContext context, bool darkColor, (double, double) origin, double dimension1, double dimension2, double dimension3, double dimension4, double dimension5, double dimension6, double dimension7, double dimension8, double dimension9, double dimension10, double dimension11, Rebar firstRebar, Rebar secondRebar, List<devDept.Geometry.Segment2D> primaryLines, List<devDept.Geometry.Segment2D> secondaryLines, List<devDept.Geometry.Point3D> pointList, BuildContext2 buildContext) : base(1, new object[] { source }, context, null, buildContext) {
        this.darkColor = darkColor;
        originX = origin.Item1;
        originY = origin.Item2;
        this.dimension1 = dimension1;
        this.dimension2 = dimension2;
        this.dimension3 = dimension3;
        this.dimension4 = dimension4;
        this.dimension5 = dimension5;
        this.dimension6 = dimension6;
        this.dimension7 = dimension7;
        this.dimension8 = dimension8;
        this.dimension9 = dimension9;
        this.dimension10 = dimension10;
        this.dimension11 = dimension11;
        this.firstRebar = firstRebar;
        this.secondRebar = secondRebar;
        primarySegments = new SegmentSet(primaryLines);
        secondarySegments = new SegmentSet(secondaryLines);
        points = new PointChain(pointList, false);
        // hashCode starts at 0, the field default, and each step multiplies it by 23 and adds the
        // next member's hash. For example, darkColor true gives 0 * 23 + 1 = 1, and originX then
        // gives 23 plus its own hash. In the default unchecked context the value wraps on
        // overflow. firstRebar and secondRebar must be non-null here, because GetHashCode is
        // called on them.
        hashCode = hashCode * 23 + darkColor.GetHashCode();
        hashCode = hashCode * 23 + originX.GetHashCode();
        hashCode = hashCode * 23 + originY.GetHashCode();
        hashCode = hashCode * 23 + dimension1.GetHashCode();
        hashCode = hashCode * 23 + dimension2.GetHashCode();
        hashCode = hashCode * 23 + dimension3.GetHashCode();
        hashCode = hashCode * 23 + dimension4.GetHashCode();
        hashCode = hashCode * 23 + dimension5.GetHashCode();
        hashCode = hashCode * 23 + dimension6.GetHashCode();
        hashCode = hashCode * 23 + dimension7.GetHashCode();
        hashCode = hashCode * 23 + dimension8.GetHashCode();
        hashCode = hashCode * 23 + dimension9.GetHashCode();
        hashCode = hashCode * 23 + dimension10.GetHashCode();
        hashCode = hashCode * 23 + dimension11.GetHashCode();
        hashCode = hashCode * 23 + firstRebar.GetHashCode();
        hashCode = hashCode * 23 + secondRebar.GetHashCode();
        hashCode = hashCode * 23 + primarySegments.GetHashCode();
        hashCode = hashCode * 23 + secondarySegments.GetHashCode();
        hashCode = hashCode * 23 + points.GetHashCode();
    }

    /// <summary>
    /// Requires base equality first, then compares every stored value. Doubles use exact ==, so a
    /// NaN dimension never matches. The rebars are compared by reference through the object casts,
    /// and the segment and point sets use whatever == their types define.
    /// </summary>
    public override bool Equals(object obj) {
        if (!base.Equals(obj)) {
            return false;
        }

        GeometryLabelSet other = obj as GeometryLabelSet;
        return other != null && darkColor == other.darkColor && originX == other.originX && originY == other.originY && dimension1 == other.dimension1 && dimension2 == other.dimension2 && dimension3 == other.dimension3 && dimension4 == other.dimension4 && dimension5 == other.dimension5 && dimension6 == other.dimension6 && dimension7 == other.dimension7 && dimension8 == other.dimension8 && dimension9 == other.dimension9 && dimension10 == other.dimension10 && dimension11 == other.dimension11 && (object)firstRebar == (object)other.firstRebar && (object)secondRebar == (object)other.secondRebar && primarySegments == other.primarySegments && secondarySegments == other.secondarySegments && points == other.points;
    }

    /// <summary>
    /// Both dictionaries use only key 0. appearance.Item2 is the colour to resolve, and Item3 holds
    /// the label's text lines.
    /// </summary>
    internal override (IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>, IEnumerable<devDept.Eyeshot.Labels.Label>) ClassifyItems(ViewDisplayState view, RegionBuilder2 builder) {
        var appearance = view.GetMasterSelectObject().CollectAppearance(view, Arguments[0], PrilaFens.WinMain.MBuilding, Parameter);
        List<devDept.Eyeshot.Entities.Entity> entities = new List<devDept.Eyeshot.Entities.Entity>();
        Dictionary<int, IEnumerable<devDept.Eyeshot.Entities.Entity>> entityLayers = new Dictionary<int, IEnumerable<devDept.Eyeshot.Entities.Entity>>();
        entityLayers[0] = entities;
        List<devDept.Eyeshot.Labels.Label> labels = new List<devDept.Eyeshot.Labels.Label>();
        Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>> labelLayers = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>();
        labelLayers[0] = labels;
        // Entities are built only when GetEntities returns none. Otherwise the existing ones are
        // reused, so on that path the geometry stays as it was and only the colour follows the
        // current appearance.
        if (!GetEntities().Any()) {
            foreach (var segment in primarySegments.Segments) {
                var line = new devDept.Eyeshot.Entities.Line(segment);
                // Every built entity is lifted 0.1 in Z and carries Arguments[0] as EntityData.
                // Primary lines get weight 2 and secondary lines weight 1.
                line.Translate(0d, 0d, 0.1);
                line.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
                line.EntityData = Arguments[0];
                line.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
                line.LineWeight = 2;
                line.Color = ResolveColor(appearance.Item2);
                entities.Add(line);
            }

            foreach (var segment in secondarySegments.Segments) {
                var line = new devDept.Eyeshot.Entities.Line(segment);
                line.Translate(0d, 0d, 0.1);
                line.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
                line.EntityData = Arguments[0];
                line.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
                line.LineWeight = 1;
                line.Color = ResolveColor(appearance.Item2);
                entities.Add(line);
            }

            foreach (var point in points.Points) {
                // Each point becomes a circle region of radius 1.5 centred at its X and Y; the
                // point's Z is not used.
                var circle = devDept.Eyeshot.Entities.Region.CreateCircle(point.X, point.Y, 1.5);
                circle.Translate(0d, 0d, 0.1);
                circle.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
                circle.EntityData = Arguments[0];
                circle.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
                circle.LineWeight = 1;
                circle.Color = ResolveColor(appearance.Item2);
                entities.Add(circle);
            }
        } else {
            entities.AddRange(GetEntities());
            var color = ResolveColor(appearance.Item2);
            foreach (var entity in entities) {
                if (color != entity.Color) {
                    entity.Color = color;
                }
            }
        }

        string text = string.Empty;
        if (appearance.Item3 != null && appearance.Item3.Length > 0) {
            foreach (var part in appearance.Item3) {
                // The separator is added only once text is non-empty, so leading empty parts
                // vanish. For example, parts "", "A", "B" give "A\r\nB".
                if (text != string.Empty) {
                    text += "\r\n";
                }

                text += part;
            }
        }

        // A label is added only when there is text and at least one entity. It sits at the plain
        // average of all vertex coordinates, and entities whose Vertices is null add nothing to
        // that average. The text is red on white at alpha 150.
        if (appearance.Item3 != null && appearance.Item3.Length > 0 && entityLayers[0].Any()) {
            var centerX = entityLayers[0].SelectMany(item => item.Vertices == null ? new double[] { } : item.Vertices.Select(vertex => vertex.X)).Average();
            var centerY = entityLayers[0].SelectMany(item => item.Vertices == null ? new double[] { } : item.Vertices.Select(vertex => vertex.Y)).Average();
            var centerZ = entityLayers[0].SelectMany(item => item.Vertices == null ? new double[] { } : item.Vertices.Select(vertex => vertex.Z)).Average();
            var label = EntityBase2.CreateTextLabel(new devDept.Geometry.Point3D(centerX, centerY, centerZ), text, System.Drawing.Color.Red, view.GetFontSize());
            label.FillColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            labels.Add(label);
        }

        return UpdateCollections(entityLayers, labelLayers);
    }

    /// <summary>
    /// Only Color.Empty itself is replaced, because System.Drawing.Color equality also compares
    /// name and state; a named transparent colour passes through unchanged. The dark fallback is
    /// opaque RGB 20, 20, 20, and the light one is RGB 179, 255, 255 at alpha 100.
    /// </summary>
    System.Drawing.Color ResolveColor(System.Drawing.Color color) {
        if (color == System.Drawing.Color.Empty) {
            if (darkColor) {
                color = System.Drawing.Color.FromArgb(20, 20, 20);
            } else {
                color = System.Drawing.Color.FromArgb(100, 179, 255, 255);
            }
        }

        return color;
    }
}
