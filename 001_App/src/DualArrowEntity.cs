/*
 * Draws slope ticks between paired start and end points, coloured by selection state and
 * optionally labelled with text. The constructor stores both point chains and the flags and folds
 * them into HashCode, and Equals compares the same fields. ClassifyItems builds tick block
 * references on the first call and afterwards reuses the entities cached by layer, recolouring
 * them from the highlighted and checked flags. It returns ticks on entity layer 0, cached extras
 * on layer 1 and at most one text label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Views;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;

internal sealed class DualArrowEntity : EntityBase2
{
    private bool isChecked;
    private bool isHighlighted;
    private bool isReversed;
    private double elevation;
    private PointChain startChain;
    private PointChain endChain;

    public DualArrowEntity(object source, AnalysisContext context, IEnumerable<Point3D> startPoints, IEnumerable<Point3D> endPoints, bool isChecked, bool isHighlighted, double elevation, bool isReversed)
        : base(1, new object[] { source }, context, null, null)
    {
        this.isHighlighted = isHighlighted;
        this.isChecked = isChecked;
        this.elevation = elevation;
        this.isReversed = isReversed;

        startChain = new PointChain(startPoints, false);
        endChain = new PointChain(endPoints, false);
        // Each field is mixed in with a multiply-by-23 step, starting from the HashCode value
        // present after the base constructor.
        HashCode = HashCode * 23 + startChain.GetHashCode();
        HashCode = HashCode * 23 + endChain.GetHashCode();
        HashCode = HashCode * 23 + isHighlighted.GetHashCode();
        HashCode = HashCode * 23 + isChecked.GetHashCode();
        HashCode = HashCode * 23 + elevation.GetHashCode();
        HashCode = HashCode * 23 + isReversed.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // The base comparison runs first, then every field that feeds HashCode is compared, so
        // Equals stays consistent with the hash.
        if (!base.Equals(obj))
        {
            return false;
        }
        DualArrowEntity other = obj as DualArrowEntity;
        return (object)other != null && startChain == other.startChain && endChain == other.endChain && isHighlighted == other.isHighlighted && isChecked == other.isChecked && elevation == other.elevation && isReversed == other.isReversed;
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState view, RegionBuilder2 builder)
    {
        var entities = new Dictionary<int, IEnumerable<Entity>>();
        var eCheckHoldArmors = new List<Entity>();
        var porthole = new List<Entity>();
        entities[0] = eCheckHoldArmors;
        entities[1] = porthole;

        var labels = new Dictionary<int, IEnumerable<Label>>();
        var textOnly = new List<Label>();
        labels[0] = textOnly;
        (bool attr, System.Drawing.Color penColor, string[] texts) = view.GetMasterSelectObject().CollectAppearance(view, Arguments[0], builder, Parameter);

        // When the appearance flag comes back false, the still-empty lists are returned without
        // building ticks or labels.
        if (attr == false)
        {
            return UpdateCollections(entities, labels);
        }
        // With no cached entities yet, one tick is built per start point, paired by index with the
        // end point at the same position in endChain.
        if (!GetEntities().Any())
        {
            for (int p = 0; p < startChain.Points.Length; p++)
            {
                var pp = startChain.Points[p];
                var sp = endChain.Points[p];
                // Example: start (0, 0) and end (200, 0) give midpoint (100, 0), angle 0 and scale
                // 2, since the tick block is scaled by distance over 100.
                double cpX = (pp.X + sp.X) / 2;
                double cpY = (pp.Y + sp.Y) / 2;
                double angle = Math.Atan2(-pp.Y + sp.Y, -pp.X + sp.X);
                double scale = sp.DistanceTo(pp) / 100;
                var gorubri = new BlockReference(AnalysisDrawing.SlopeTickBlock);
                // Rotation and scaling act about the origin before the move to the midpoint, so
                // the tick turns and grows in place; it is then lifted 200 units above elevation.
                gorubri.InsertionPoint = new Point3D(0, 0, 0);
                gorubri.Rotate(angle, Vector3D.AxisZ);
                gorubri.Scale(scale);
                gorubri.Translate(cpX, cpY, elevation + 200);
                gorubri.ColorMethod = colorMethodType.byLayer;
                gorubri.Color = System.Drawing.Color.FromArgb(220, 255, 0, 0);
                eCheckHoldArmors.Add(gorubri);
            }
        }
        else
        {
            // Later calls reuse the cached entities and recolour only the tick layer, so the fixed
            // red of freshly built ticks lasts until the next call.
            eCheckHoldArmors.AddRange(EntitiesByLayer[0]);
            porthole.AddRange(EntitiesByLayer[1]);
            System.Drawing.Color eHookakonCheckMultilph = ButtonMode(penColor);

            foreach (Entity entity in eCheckHoldArmors)
            {
                if (eHookakonCheckMultilph != entity.Color)
                {
                    entity.Color = eHookakonCheckMultilph;
                }
            }
        }

        string value = string.Empty;

        if (texts != null && texts.Length != 0)
        {
            foreach (string text in texts)
            {
                // The separator goes only between texts, never before the first, so [a, b] joins
                // as a, separator, b.
                if (value != string.Empty)
                {
                    value += StringDecoder.GetString(994830606);
                }
                value += text;
            }
        }

        if (texts != null && texts.Length != 0 && entities[0].Any())
        {
            // The label sits at the mean of all X, Y and Z vertex coordinates on the tick layer;
            // entities without vertices add nothing.
            var labelPosX = entities[0].SelectMany(x => x.Vertices == null ? new double[0] : x.Vertices.Select(p => p.X)).Average();
            var labelPosY = entities[0].SelectMany(x => x.Vertices == null ? new double[0] : x.Vertices.Select(p => p.Y)).Average();
            var labelPosz = entities[0].SelectMany(x => x.Vertices == null ? new double[0] : x.Vertices.Select(p => p.Z)).Average();
            TextOnly textOnly2 = CreateTextLabel(new Point3D(labelPosX, labelPosY, labelPosz), value, System.Drawing.Color.Red, view.GetFontSize());
            textOnly2.FillColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            textOnly.Add(textOnly2);
        }

        return UpdateCollections(entities, labels);
    }

    private System.Drawing.Color ButtonMode(System.Drawing.Color section)
    {
        // The incoming pen colour is replaced outright: highlighted takes precedence over checked,
        // checked gives green, and neither gives blue.
        if (isHighlighted)
        {
            section = System.Drawing.Color.FromArgb(180, 230, 128);
        }
        else if (isChecked)
        {
            section = System.Drawing.Color.FromArgb(180, 41, 137, 0);
        }
        else
        {
            section = System.Drawing.Color.FromArgb(180, 0, 0, 250);
        }
        return section;
    }
}
