/*
 * Turns a floor region and its measured edges into 3D entities for a plan view. The constructor
 * stores every display input and folds each into HashCode, and Equals compares the same inputs.
 * ClassifyItems draws only when the view state's master selection object accepts the source. It
 * then either reuses entities the base class already holds or builds a translucent region mesh,
 * stacked text labels and one coloured line per segment, all on layer 0.
 */
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Region = devDept.Eyeshot.Entities.Region;
using Color = System.Drawing.Color;

internal sealed class RegionDimensionGraphic : EntityBase2
{
    private RegionWrapper region;
    private double storyLabelY;
    private bool showStoryLabel;
    private double labelX;
    private double labelY;
    private int storyNumber;
    private double dimensionValue;
    private string bottomText;
    private string topText;
    private string extraText;
    /// <summary>
    /// Each tuple holds an edge, its reported length and a flag; edges whose Lan is true get no
    /// line and no labels.
    /// </summary>
    private IList<(Segment2D Line, double Length, Boolean Lan)> segments;
    private Color segmentColor;
    public RegionDimensionGraphic(object source, AnalysisContext context, Region region, double storyLabelY, bool showStoryLabel, double labelX, double labelY, int storyNumber, double dimensionValue, string bottomText, string extraText, string topText, IList<(Segment2D Line, double Length, Boolean Lan)> segments, Color segmentColor) : base(1, new object[] { source }, context, null, null)
    {
        this.region = new RegionWrapper(region);
        this.storyLabelY = storyLabelY;
        this.showStoryLabel = showStoryLabel;
        this.labelX = labelX;
        this.labelY = labelY;
        this.storyNumber = storyNumber;
        this.dimensionValue = dimensionValue;
        this.bottomText = bottomText;
        this.extraText = extraText;
        this.topText = topText;
        this.segments = segments;
        this.segmentColor = segmentColor;
        // Fields are mixed in with the multiply-by-23 pattern in the order Equals checks them; the
        // three text arguments must be non-null because GetHashCode is called on each.
        this.HashCode = this.HashCode * 23 + this.region.GetHashCode();
        this.HashCode = this.HashCode * 23 + storyLabelY.GetHashCode();
        this.HashCode = this.HashCode * 23 + showStoryLabel.GetHashCode();
        this.HashCode = this.HashCode * 23 + labelX.GetHashCode();
        this.HashCode = this.HashCode * 23 + labelY.GetHashCode();
        this.HashCode = this.HashCode * 23 + storyNumber.GetHashCode();
        this.HashCode = this.HashCode * 23 + dimensionValue.GetHashCode();
        this.HashCode = this.HashCode * 23 + bottomText.GetHashCode();
        this.HashCode = this.HashCode * 23 + extraText.GetHashCode();
        this.HashCode = this.HashCode * 23 + topText.GetHashCode();
        // Equals compares the segments by content, so each one is folded in rather than the list.
        foreach ((Segment2D Line, double Length, Boolean Lan) segment in segments)
        {
            this.HashCode = this.HashCode * 23 + segment.GetHashCode();
        }
        this.HashCode = this.HashCode * 23 + segmentColor.GetHashCode();
    }
    public override bool Equals(object b)
    {
        // The base comparison runs first, so graphics that differ in whatever the base compares
        // are unequal even when every field below matches.
        if (!base.Equals(b)) return false;
        RegionDimensionGraphic other = b as RegionDimensionGraphic;
        return other != null && region == other.region && storyLabelY == other.storyLabelY && showStoryLabel == other.showStoryLabel && labelX == other.labelX && labelY == other.labelY && storyNumber == other.storyNumber && dimensionValue == other.dimensionValue && bottomText == other.bottomText && extraText == other.extraText && topText == other.topText && Enumerable.SequenceEqual(segments, other.segments) && segmentColor == other.segmentColor;
    }
    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState state, RegionBuilder2 builder)
    {
        List<Entity> entities = new List<Entity>();
        Dictionary<int, IEnumerable<Entity>> entityLayers;
        Dictionary<int, IEnumerable<Label>> labelLayers;
        List<Label> labels = new List<Label>();
        entityLayers = new Dictionary<int, IEnumerable<Entity>>();
        entityLayers[0] = entities;
        labelLayers = new Dictionary<int, IEnumerable<Label>>();
        labelLayers[0] = labels;
        // With no master selection object, or when it reports the source should not be shown, the
        // empty layer-0 lists are returned and nothing is drawn.
        if (state.GetMasterSelectObject() == null) return UpdateCollections(entityLayers, labelLayers);
        if (!state.GetMasterSelectObject().CollectAppearance(state, Arguments[0], builder, Parameter).Item1) return UpdateCollections(entityLayers, labelLayers);
        // Entities the base class already holds are copied into layer 0 instead of building the
        // geometry again.
        if (Enumerable.Any<Entity>(GetEntities()))
        {
            entities.AddRange(EntitiesByLayer[0]);
        }
        else
        {
            // r sets the drawing heights: mesh at r - 10 = 290, segment lines at 300, top, bottom
            // and extra captions at 400 + 300 = 700, story and value text at 400 + 400 = 800.
            double r = 300;
            Region cen = (Region)region.GetRegion().Clone();
            cen.Translate(0, 0, r - 10);
            Mesh mesh = cen.ConvertToMesh(0, Mesh.natureType.ColorSmooth);
            mesh.ColorMethod = colorMethodType.byEntity;
            // Mesh edges
            mesh.EdgeStyle = Mesh.edgeStyleType.Sharp;
            // An alpha of 100 out of 255 makes the red fill translucent.
            mesh.Color = Color.FromArgb(100, 200, 0, 0);
            entities.Add(mesh);
            if (showStoryLabel)
            {
                // The caption sits 7 units above storyLabelY, so story 3 with storyLabelY 50 shows
                // "Story 3" anchored at y 57.
                Text text = new Text(labelX, storyLabelY + 7, 400, "Story " + storyNumber, 35, Text.alignmentType.TopCenter);
                text.Translate(0, 0, 400);
                entities.Add(text);
            }
            // Rounding keeps the label short, so 12.3456 shows as 12.35, formatted with the
            // current culture's number format.
            double Clength = System.Math.Round(dimensionValue, 2);
            Text cW = new Text(labelX, labelY, 400, Clength.ToString(), 14, Text.alignmentType.MiddleCenter);
            cW.Translate(0, 0, 400);
            cW.Color = Color.FromArgb(230, 230, 0);
            cW.ColorMethod = colorMethodType.byLayer;
            entities.Add(cW);
            // The top caption sits 9 units above the value, the bottom one 9 below and the
            // optional extra one 18 below.
            Text BL = new Text(labelX, labelY + 9, 400, topText, 8, Text.alignmentType.TopCenter);
            BL.Translate(0, 0, r);
            BL.Color = Color.FromArgb(230, 230, 0);
            BL.ColorMethod = colorMethodType.byLayer;
            BL.ColorMethod = colorMethodType.byLayer;
            entities.Add(BL);
            Text BR = new Text(labelX, labelY - 9, 400, bottomText, 8, Text.alignmentType.BottomCenter);
            BR.Translate(0, 0, r);
            BR.Color = Color.FromArgb(230, 230, 0);
            BR.ColorMethod = colorMethodType.byLayer;
            BR.ColorMethod = colorMethodType.byLayer;
            entities.Add(BR);
            if (extraText != string.Empty)
            {
                Text BRE = new Text(labelX, labelY - 18, 400, extraText, 8, Text.alignmentType.BottomCenter);
                BRE.Translate(0, 0, r);
                BRE.Color = Color.FromArgb(230, 230, 0);
                BRE.ColorMethod = colorMethodType.byLayer;
                BRE.ColorMethod = colorMethodType.byLayer;
                entities.Add(BRE);
            }
            foreach (var item in segments.Where(x => x.Lan != true))
            {
                Line line = new Line(item.Line);
                line.Translate(0, 0, r);
                line.ColorMethod = colorMethodType.byLayer;
                line.LineWeightMethod = colorMethodType.byLayer;
                line.LineWeight = 5f;
                // The line keeps segmentColor's red, green and blue but uses a fixed alpha of 230,
                // so segmentColor's own alpha is ignored.
                line.Color = Color.FromArgb(230, segmentColor.R, segmentColor.G, segmentColor.B);
                entities.Add(line);
                double length = System.Math.Round(item.Length, 2);
                Text t1 = new Text(item.Line.MidPoint.X, item.Line.MidPoint.Y + 2, 400, "Length=" + length.ToString(), 8, Text.alignmentType.TopCenter);
                // Length and angle captions sit 2 units above and below the midpoint; the angle is
                // the direction from P0 to P1 in degrees from Atan2, between -180 and 180, so
                // (0,0) to (0,5) reads Angle=90 and the reversed segment -90.
                Text t2 = new Text(item.Line.MidPoint.X, item.Line.MidPoint.Y - 2 , 400, "Angle=" + System.Math.Round(System.Math.Atan2(item.Line.P1.Y - item.Line.P0.Y, item.Line.P1.X - item.Line.P0.X) * 180 / System.Math.PI, 2).ToString(), 8, Text.alignmentType.BottomCenter);
                entities.Add(t1);
                entities.Add(t2);
            }
        }
        return UpdateCollections(entityLayers, labelLayers);
    }
    /// <summary>
    /// Returns the given color unchanged, or a translucent yellow with alpha 150 when Color.Empty
    /// is passed.
    /// </summary>
    private Color GetColorOrDefault(Color color)
    {
        if (color == Color.Empty) color = Color.FromArgb(150, 220, 225, 0);
        return color;
    }
}
