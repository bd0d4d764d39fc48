/*
 * Draws a force path as a dashed polyline in the Eyeshot viewport, raised above the deck and
 * coloured by which force component it shows, with an optional text label at the mean of its
 * vertices. PathOverlay builds the polyline on the first ClassifyItems pass; when GetEntities
 * already returns any, it takes EntitiesByLayer[0] and only recolours those entities. Each pass
 * first asks the master select object whether to draw and for the label strings, then hands both
 * collections to UpdateCollections. NamedSource keeps a replaceable name, and TaggedText turns its
 * text into an HTML body fragment for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Eyeshot.Labels;
using System.Drawing;
using Color = System.Drawing.Color;
using App.Views;

internal sealed class PathOverlay : EntityBase2
{
    private bool _drawForceX;
    private bool _drawForceY;
    private bool _drawIncludePDeltaEffect;
    private double _deckElevatrion;
    private readonly PointChain _ForcePath;
    public PathOverlay(object tag, AnalysisContext entityData,
        IEnumerable<Point3D> rawPoints,
        bool drawForceX,
        bool drawForceY,
        double deckElevatrion,
        bool drawIncludePDeltaEffect)
    : base(
          b: (int)ListEntityDrawingType.CreateLinearPath,
          e: new object[] { tag },
          i: entityData,
          m: null,
          p: null
          )
    {
        _drawIncludePDeltaEffect = drawIncludePDeltaEffect;
        _drawForceY = drawForceY;
        _deckElevatrion = deckElevatrion;
        _drawForceX = drawForceX;

        _ForcePath = new PointChain(rawPoints, false);

        // Each field's hash is folded in by multiplying the running value by 23 and adding, over
        // the same fields that Equals compares, so overlays that compare equal get the same hash.
        this.HashCode = this.HashCode * 23 + _ForcePath.GetHashCode();
        this.HashCode = this.HashCode * 23 + drawForceY.GetHashCode();
        this.HashCode = this.HashCode * 23 + drawForceX.GetHashCode();
        this.HashCode = this.HashCode * 23 + deckElevatrion.GetHashCode();
        this.HashCode = this.HashCode * 23 + drawIncludePDeltaEffect.GetHashCode();
    }
    public override bool Equals(object obj)
    {
        // Ensure the other object is of the same type and has the same values for fields
        if (!base.Equals(obj))
        {
            return false;
        }

        if (!(obj is PathOverlay other))
        {
            return false;
        }

        // Base equality must hold first; then the point chain and all four drawing settings must
        // also match.
        return _ForcePath == other._ForcePath &&
               _drawForceX == other._drawForceX &&
               _drawForceY == other._drawForceY &&
               _deckElevatrion == other._deckElevatrion &&
               _drawIncludePDeltaEffect == other._drawIncludePDeltaEffect;
    }
    internal override (
        IEnumerable<Entity>,
        IEnumerable<Entity>,
        IEnumerable<Label>,
        IEnumerable<Label>
        ) ClassifyItems(
        ViewDisplayState canvasDrawer,
        RegionBuilder2 regionBuilder
        )
    {
        List<Entity> entityToBeAdded = new();
        Dictionary<int, IEnumerable<Entity>> entityNeedToBeSaved = new()
        {
            [0] = entityToBeAdded,
        };


        List<Label> labelToBeAdded = new();
        Dictionary<int, IEnumerable<Label>> labelNeedToBeSaved = new()
        {
            [0] = labelToBeAdded,
        };

        // The tag in Arguments[0] drives the query, which returns the draw flag, a colour and the
        // strings used for the label.
        var (draw, colorFromQuery, userStrings) = canvasDrawer.GetMasterSelectObject()
                                .CollectAppearance(canvasDrawer,
                                Arguments[0],
                                regionBuilder,
                                Parameter);
        if (!draw)
        {
            // Hiding still goes through UpdateCollections, with empty entity and label lists.
            return UpdateCollections(entityNeedToBeSaved, labelNeedToBeSaved);
        }

        if (!GetEntities().Any())
        {
            LinearPath linearPath = new(new List<Point3D>(_ForcePath.vertices));

            // Z is raised by the deck elevation plus 500, so a deck elevation of 3000 puts the
            // path at Z + 3500.
            linearPath.Translate(0, 0, 500 + _deckElevatrion);
            linearPath.LineWeight = 2f;
            linearPath.LineTypeMethod = colorMethodType.byEntity;

            linearPath.LineTypeName = AnalysisDrawing.ShortDashLineType;
            // EntityData is attached only when the Y-force flag is off.
            if (!_drawForceY)
            {
                linearPath.EntityData = Arguments[0];

            }
            linearPath.ColorMethod = colorMethodType.byEntity;
            linearPath.LineWeightMethod = colorMethodType.byEntity;
            linearPath.Color = ChangeColor(colorFromQuery);

            entityToBeAdded.Add(linearPath);
        }
        else
        {
            // On later passes the stored entities are reused, and a colour is assigned only where
            // it differs from the wanted one.
            entityToBeAdded.AddRange(EntitiesByLayer[0]);

            Color desiredColor = ChangeColor(colorFromQuery);
            foreach (var linearPath in entityToBeAdded)
            {
                if (desiredColor != linearPath.Color)
                {
                    linearPath.Color = desiredColor;
                }
            }
        }


        {
            // Strings are joined with newlines, so ["A", "B"] becomes "A", a newline, then "B"; a
            // null or empty array leaves the text empty.
            var labelToAdd = string.Empty;
            if (userStrings != null && userStrings.Length > 0)
            {
                foreach (var label in userStrings)
                {
                    if (labelToAdd != string.Empty)
                    {
                        labelToAdd += Environment.NewLine;
                    }
                    labelToAdd += label;
                }
            }
            {
                    {
                        // The label is added only when strings exist and at least one entity is in
                        // the list. It sits at the mean of every vertex coordinate, so vertices
                        // (0,0,0) and (10,20,0) place it at (5,10,0).
                        if (userStrings != null && userStrings.Length > 0 && entityNeedToBeSaved[0].Any())
                        {
                            var x = entityNeedToBeSaved[0].SelectMany(i => i.Vertices is null ? new double[] { } : i.Vertices.Select(i => i.X)).Average();
                            var y = entityNeedToBeSaved[0].SelectMany(i => i.Vertices is null ? new double[] { } : i.Vertices.Select(i => i.Y)).Average();
                            var z = entityNeedToBeSaved[0].SelectMany(i => i.Vertices is null ? new double[] { } : i.Vertices.Select(i => i.Z)).Average();

                            var textOnly = CreateTextLabel(
                                            new Point3D(x, y, z),
                                            labelToAdd,
                                            Color.Red,
                                            canvasDrawer.GetFontSize()
                                            );
                            // The text gets a white background with alpha 150, so it is partly
                            // transparent.
                            textOnly.FillColor = Color.FromArgb(150, Color.White);
                            labelToBeAdded.Add(textOnly);

                        }
                    }
            }
        }

        return UpdateCollections(entityNeedToBeSaved, labelNeedToBeSaved);

    }
    /// <summary>
    /// The Y-force flag takes precedence over X; when neither flag is set, the colour is blue.
    /// </summary>
    private Color ChangeColor(Color color)
    {
        if (_drawForceY)
        {
            // This three-argument FromArgb overload takes red, green and blue only, so the colour
            // is fully opaque, unlike the other two branches, which use alpha 180.
            color = Color.FromArgb(180, 230, 128);
        }
        else if (_drawForceX)
        {
            color = Color.FromArgb(180, 41, 137, 0);
        }
        else
        {
            color = Color.FromArgb(180, 0, 0, 250);
        }
        return color;
    }
}

/// <summary>
/// The name passed to the constructor can be replaced later through SetName; subclasses supply the
/// segment behaviours.
/// </summary>
internal abstract class NamedSource
{
    private string label;
    internal abstract IEnumerable<SegmentBehavior> Segments { get; }
    internal NamedSource(
        string label
        )
    {
        this.label = label;
    }
    internal string GetName()
    {
        return label;
    }
    internal void SetName(string value)
    {
        label = value;
    }
}
internal sealed class TaggedText : NamedObject
{
    private string textt;
    internal TaggedText(string textt)
    {
        this.textt = textt;
    }
    internal override string GetDisplayName()
    {
        if (textt is null)
        {
            return string.Empty;
        }
        // Non-null text is wrapped in a body element fixed at 350 by 350 pixels, and null text
        // gives an empty string.
        return $"<body height=\"350px\" width=\"350px\">{textt}</body>";
    }
}
