/*
 * Builds and caches the drawable entities and the text label for an annotation drawn along the
 * first two points of a path. The constructor stores the display flags and folds every one of them
 * into HashCode, and Equals compares the same fields, so two annotations with the same settings
 * match. ClassifyItems asks the display for the source's visibility, colour and text. It then
 * either creates the lines, mid-point mark, end spheres and band on first use, or reuses the
 * stored entities and recolours them. ResolveColor picks the fallback colour from the preview,
 * active and confirmed flags.
 */
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

internal sealed class PathAnnotation : EntityBase2
{
    bool isActive;
    bool isPreview;
    bool hideBand;
    double elevation;
    PointChain path;
    bool isConfirmed;
    double bandWidth;
    double bandOffset;
    bool showOffsetLine;
    (bool, bool) endMarkers;
    /// <summary>
    /// Only the first two of the given points are read when drawing, so points must hold at least
    /// two.
    /// </summary>
    public PathAnnotation(
        object source,
        AnalysisContext context,
        IEnumerable<Point3D> points,
        bool active,
        bool preview,
        double z,
        bool noBand,
        bool confirmed,
        double width,
        double offset,
        bool offsetLine,
        (bool, bool) markers,
        BuildContext2 buildContext)
        : base(

1,
        new object[] { source },
        context,
       null,
        buildContext
        )
    {
        isPreview = preview;
        isActive = active;
        endMarkers = markers;
        elevation = z;
        hideBand = noBand;
        path = new PointChain(points, false);
        isConfirmed = confirmed;
        bandWidth = width;
        bandOffset = offset;
        showOffsetLine = offsetLine;
        // Each field is mixed in on top of the base HashCode with the multiply-by-23 pattern, so
        // changing any flag changes the hash; a new field belongs both here and in Equals.
        HashCode = HashCode * 23 + path.GetHashCode();
        HashCode = HashCode * 23 + preview.GetHashCode();
        HashCode = HashCode * 23 + active.GetHashCode();
        HashCode = HashCode * 23 + z.GetHashCode();
        HashCode = HashCode * 23 + noBand.GetHashCode();
        HashCode = HashCode * 23 + confirmed.GetHashCode();
        HashCode = HashCode * 23 + width.GetHashCode();
        HashCode = HashCode * 23 + offset.GetHashCode();
        HashCode = HashCode * 23 + offsetLine.GetHashCode();
        HashCode = HashCode * 23 + markers.Item1.GetHashCode();
        HashCode = HashCode * 23 + markers.Item2.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // The base comparison runs first, then every stored field must match, with the tuple
        // comparing both end-marker flags.
        if (!base.Equals(obj))
        {
            return false;
        }

        var other = obj as PathAnnotation;
        return other != null &&
            path == other.path &&
            isPreview == other.isPreview &&
            isActive == other.isActive &&
            endMarkers == other.endMarkers &&
            isConfirmed == other.isConfirmed &&
            showOffsetLine == other.showOffsetLine &&
            elevation == other.elevation &&
            bandWidth == other.bandWidth &&
            bandOffset == other.bandOffset &&
            hideBand == other.hideBand;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState display, RegionBuilder2 builder)
    {
        List<Entity> entities = new List<Entity>();
        List<Entity> overlay = new List<Entity>();
        List<Label> labels = new List<Label>();
        // Layer 0 holds the visible entities and layer 1 the overlay ones, while labels have a
        // single layer 0; both maps go to UpdateCollections.
        Dictionary<int, IEnumerable<Entity>> layers = new Dictionary<int, IEnumerable<Entity>>
        {
            [0] = entities,
            [1] = overlay
        };
        Dictionary<int, IEnumerable<Label>> labelLayers = new Dictionary<int, IEnumerable<Label>>
        {
            [0] = labels
        };
        var state = display.GetMasterSelectObject().CollectAppearance(display, Arguments[0], builder, Parameter);
        // When the display reports the source as not shown, empty collections are handed on and
        // nothing is built.
        if (!state.Item1)
        {
            return UpdateCollections(layers, labelLayers);
        }
        // Entities are built only the first time; afterwards the stored layers are reused and just
        // recoloured.
        if (!GetEntities().Any())
        {
            double offsetX = 0, offsetY = 0;
            if (showOffsetLine)
            {
                // The angle is taken from the first segment; a segment pointing along +x has angle
                // 0, which gives offsetX 0 and offsetY 20.
                double angle = Math.Atan2(path.Points[1].Y - path.Points[0].Y, path.Points[1].X - path.Points[0].X);
                double distance = 20;
                // A unit normal to the segment scaled to 20 units. Both ends move in the same
                // direction, so the offset line runs parallel to the main line.
                offsetX = -Math.Sin(angle) * distance;
                offsetY = Math.Cos(angle) * distance;
                // The sign is flipped for upward-pointing segments so that the offset line lies on
                // a consistent side whichever way the path runs.
                if (angle>0)
                {
                    offsetX = -offsetX;
                    offsetY = -offsetY;
                }
                // The offset line sits 50 units above the elevation, like the main line, and only
                // a non-preview line carries the source as EntityData.
                Line offsetLine = new Line(new Point3D(offsetX + path.Points[0].X, offsetY + path.Points[0].Y, elevation + 50), new Point3D(offsetX + path.Points[1].X, offsetY + path.Points[1].Y, elevation + 50));
                if (!isPreview)
                {
                    offsetLine.EntityData = Arguments[0];
                }
                offsetLine.ColorMethod = colorMethodType.byEntity;
                offsetLine.LineWeightMethod = colorMethodType.byEntity;
                offsetLine.LineWeight = 2;
                if (isPreview)
                {
                    offsetLine.Color = Color.FromArgb(255, 230, 128);
                }
                else if (isActive)
                {
                    offsetLine.Color = Color.FromArgb(0, 100, 0);
                }
                else
                {
                    offsetLine.Color = Color.FromArgb(179, 255, 255);
                }
                overlay.Add(offsetLine);
            }
            // The two lines share endpoints: the main line of weight 4 goes to layer 0 with the
            // resolved colour, while the second line, of weight 6, goes to the overlay.
            Line mainLine = new Line(new Point3D(path.Points[0].X, path.Points[0].Y, elevation + 50), new Point3D(path.Points[1].X, path.Points[1].Y, elevation + 50));
            Line pickLine = new Line(new Point3D(path.Points[0].X, path.Points[0].Y, elevation + 50), new Point3D(path.Points[1].X, path.Points[1].Y, elevation + 50));
            if (!isPreview)
            {
                mainLine.EntityData = Arguments[0];
                pickLine.EntityData = Arguments[0];
            }
            mainLine.ColorMethod = colorMethodType.byEntity;
            mainLine.LineWeightMethod = colorMethodType.byEntity;
            mainLine.LineWeight = 4;
            pickLine.ColorMethod = colorMethodType.byEntity;
            pickLine.LineWeightMethod = colorMethodType.byEntity;
            pickLine.LineWeight = 6;
            // Alpha 0 makes this overlay line fully transparent, so it stays unseen although it is
            // wider than the main line.
            pickLine.Color = Color.FromArgb(0, 0, 0, 255);
            mainLine.Color = ResolveColor(state.Item2);
            entities.Add(mainLine);
            overlay.Add(pickLine);
            Point3D midPoint = mainLine.MidPoint;
            double direction = mainLine.Tangent.AngleInXY;
            // The mark starts at the origin, is turned to the line's direction in the XY plane and
            // is then moved to the mid-point. Its Z adds the elevation to a mid-point already at
            // elevation plus 50, so elevation 10 puts the line at 60 and the mark at 70.
            BlockReference mark = new BlockReference(AnalysisDrawing.AngleMarkBlock);
            mark.InsertionPoint = new Point3D(0, 0, 0);
            mark.Rotate(direction, Vector3D.AxisZ);
            mark.Translate(midPoint.X, midPoint.Y, midPoint.Z + elevation);
            mark.ColorMethod = colorMethodType.byEntity;
            mark.Color = Color.Black;
            entities.Add(mark);
            if (endMarkers.Item1 || endMarkers.Item2)
            {
                // The spheres sit at 10% and 90% along the segment between the raw path points, so
                // they use those points' own Z rather than elevation plus 50, and both carry the
                // source as EntityData even in preview.
                Segment3D segment = new Segment3D(path.Points[0], path.Points[1]);
                if (endMarkers.Item1)
                {
                    Point3D center = segment.PointAt(0.1);
                    Mesh sphere = Mesh.CreateSphere(14, 8, 8);
                    sphere.Translate(center.X, center.Y, center.Z);
                    sphere.ColorMethod = colorMethodType.byEntity;
                    sphere.LineWeightMethod = colorMethodType.byEntity;
                    sphere.EntityData = Arguments[0];
                    sphere.ColorMethod = colorMethodType.byEntity;
                    sphere.Color = ResolveColor(state.Item2);
                    entities.Add(sphere);
                }
                if (endMarkers.Item2)
                {
                    Point3D center = segment.PointAt(0.9);
                    Mesh sphere = Mesh.CreateSphere(14, 8, 8);
                    sphere.Translate(center.X, center.Y, center.Z);
                    sphere.ColorMethod = colorMethodType.byEntity;
                    sphere.LineWeightMethod = colorMethodType.byEntity;
                    sphere.EntityData = Arguments[0];
                    sphere.ColorMethod = colorMethodType.byEntity;
                    sphere.Color = ResolveColor(state.Item2);
                    entities.Add(sphere);
                }
            }
            // The band is drawn only while the annotation is active, unconfirmed and not hidden.
            if (!isConfirmed && !hideBand && isActive)
            {
                double length = Math.Sqrt(Math.Pow(path.Points[1].X - path.Points[0].X, 2) + Math.Pow(path.Points[1].Y - path.Points[0].Y, 2));
                double ang = Math.Atan2(path.Points[1].Y - path.Points[0].Y, path.Points[1].X - path.Points[0].X);
                // The rectangle starts at the first point, is shifted down by half its width plus
                // the offset, and is rotated about that point; with width 10 and offset 5 it spans
                // from the line to 10 units on its right side.
                CompositeCurve band = CompositeCurve.CreateRectangle(path.Points[0].X, path.Points[0].Y, length, bandWidth, 0, false);
                band.Translate(0, -bandWidth / 2 - bandOffset, elevation + 50);
                band.Rotate(ang, Vector3D.AxisZ, new Point3D(path.Points[0].X, path.Points[0].Y));
                if (!isPreview)
                {
                    band.EntityData = Arguments[0];
                }
                band.ColorMethod = colorMethodType.byEntity;
                band.LineWeightMethod = colorMethodType.byEntity;
                band.LineWeight = 1;
                if (isPreview)
                {
                    band.Color = Color.FromArgb(255, 230, 128);
                }
                else if (isActive)
                {
                    if (!isConfirmed)
                    {
                        band.Color = Color.FromArgb(0, 0, 0);
                    }
                    else
                    {
                        band.Color = Color.FromArgb(0, 100, 0);
                    }
                }
                else
                {
                    band.Color = Color.FromArgb(179, 255, 255);
                }
                band.Color = ResolveColor(state.Item2);
                entities.Add(band);
            }
        }
        else
        {
            // Reused entities take the current resolved colour, and an unchanged colour is not
            // reassigned. Only layer-0 entities are touched, so the overlay lines keep the colour
            // they were built with.
            entities.AddRange(EntitiesByLayer[0]);
            overlay.AddRange(EntitiesByLayer[1]);
            Color color = ResolveColor(state.Item2);
            foreach (Entity entity in entities)
            {
                if (color != entity.Color)
                {
                    entity.Color = color;
                }
            }
        }
        string text = string.Empty;
        // The text parts are joined end to end in order.
        if (state.Item3 != null && state.Item3.Length > 0)
        {
            foreach (string part in state.Item3)
            {
                if (text != string.Empty)
                {
                    text += "";
                }
                text += part;
            }
        }
        // A label is made only when there is text and layer 0 holds at least one entity.
        if (state.Item3 != null && state.Item3.Length > 0 && layers[0].Any())
        {
            var fontSize = display.GetFontSize();
            // When the display is modified, the font scales with segment length over the default
            // scale, clamped between half and the full base size. With size 12 and scale 100,
            // length 50 gives 6, length 30 gives 3.6 raised to 6, and length 200 gives 24 lowered
            // to 12.
            if (display.GetIsModified())
            {
                double distance = path.Points[0].DistanceTo(path.Points[1]);
                fontSize = (float)(display.GetFontSize() * distance / display.GetDefaultScale());
                if (fontSize > display.GetFontSize())
                {
                    fontSize = (float)display.GetFontSize();
                }
                if (fontSize < display.GetFontSize() / 2)
                {
                    fontSize = (float)(display.GetFontSize() / 2);
                }
            }
            // The label is centred on the mean of all vertex coordinates of layer-0 entities;
            // entities without vertices add nothing to the mean.
            double centerX = layers[0].SelectMany(entity => (entity.Vertices == null) ? new double[] { } : entity.Vertices.Select(v => v.X)).Average();
            double centerY = layers[0].SelectMany(entity => (entity.Vertices == null) ? new double[] { } : entity.Vertices.Select(v => v.Y)).Average();
            double centerZ = layers[0].SelectMany(entity => (entity.Vertices == null) ? new double[] { } : entity.Vertices.Select(v => v.Z)).Average();
            TextOnly label = EntityBase2.CreateTextLabel(new Point3D(centerX, centerY, centerZ), text, Color.Red, fontSize);
            // Red text sits on a white fill with alpha 150, so geometry behind it stays partly
            // visible.
            label.FillColor = Color.FromArgb(150, 255, 255, 255);
            labels.Add(label);
        }
        return UpdateCollections(layers, labelLayers);
    }
    private Color ResolveColor(Color color)
    {
        // A colour from the display is kept unless it is empty, but preview always overrides it.
        // The fallback then depends on the active and confirmed flags, and inactive annotations
        // get the third colour.
        if (color == Color.Empty || isPreview)
        {
            if (isPreview)
            {
                color = Color.FromArgb(255, 230, 128);
            }
            else if (isActive)
            {
                if (!isConfirmed)
                {
                    color = Color.FromArgb(0, 0, 0);
                }
                else
                {
                    color = Color.FromArgb(0, 100, 0);
                }
            }
            else
            {
                color = Color.FromArgb(179, 255, 255);
            }
        }
        return color;
    }
}
