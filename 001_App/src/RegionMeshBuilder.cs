/*
 * Supplies display entities for one region. On the first ClassifyItems call it converts a cloned
 * region to a colored mesh; on later calls it reuses and recolors the stored meshes. It adds a
 * text label at the vertex centroid when the appearance lookup returns strings. ResolveColor picks
 * the fill from the lookup's color, the label flag and the bind settings. The constructor's hash
 * and Equals cover the same six fields, so equal builders hash alike.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using devDept.Eyeshot;
using App.Views;
using Region = devDept.Eyeshot.Entities.Region;

#pragma warning disable 1591
internal sealed class RegionMeshBuilder : EntityBase2
{
    private RegionWrapper regionWrapper;
    private System.Drawing.Color bindColor;
    private bool bindType, showLabel, par4;
    private double par3;

    public RegionMeshBuilder(object source, AnalysisContext context, Region region, bool boolBindType, bool show_label, double par3, bool par4, Color color, BuildContext2 buildContext) : base(1, new object[] { source }, context, null, buildContext)
    {
        this.showLabel = show_label;
        this.bindType = boolBindType;
        this.bindColor = color;
        this.par3 = par3;
        this.par4 = par4;
        this.regionWrapper = new RegionWrapper(region);

        // Folds each field in with the multiplier 23 in a fixed order; changing that order changes
        // every hash.
        this.HashCode = this.HashCode * 23 + this.regionWrapper.GetHashCode();
        this.HashCode = this.HashCode * 23 + show_label.GetHashCode();
        this.HashCode = this.HashCode * 23 + boolBindType.GetHashCode();
        this.HashCode = this.HashCode * 23 + par3.GetHashCode();
        this.HashCode = this.HashCode * 23 + color.GetHashCode();
        this.HashCode = this.HashCode * 23 + par4.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj)) return false;

        var other = obj as RegionMeshBuilder;
        return other != null &&
               this.regionWrapper == (other.regionWrapper) &&
                this.showLabel == other.showLabel &&
                this.bindType == other.bindType &&
                this.par3 == other.par3 &&
                this.bindColor == other.bindColor &&
               this.par4 == other.par4;
    }
    /// <summary>
    /// Asks the master selection object for visibility, color and label strings; when it reports
    /// false, the collections are updated with empty lists.
    /// </summary>
    internal override (IEnumerable<Entity>, IEnumerable<Entity>,
        IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(ViewDisplayState displayState, RegionBuilder2 regionBuilder)
    {
        var entitiesToAdd = new List<Entity>();
        var entitiesPreview = new Dictionary<int, IEnumerable<Entity>>
        {
            [0] = entitiesToAdd
        };
        var labelsToAdd = new List<Label>();
        var labelsPreview = new Dictionary<int, IEnumerable<Label>>
        {
            [0] = labelsToAdd
        };

        (bool result, System.Drawing.Color color, string[] stringValue) vr = displayState.GetMasterSelectObject().CollectAppearance(displayState, this.Arguments[0], regionBuilder, this.Parameter);

        if (!vr.result) return this.UpdateCollections(entitiesPreview, labelsPreview);

        var labelText = string.Empty;
        if (vr.stringValue != null && vr.stringValue.Length > 0)
        {
            // Joins the strings with line breaks and no trailing break; for {"A", "B"} the text is
            // "A", newline, "B".
            foreach (var i in vr.stringValue)
            {
                if (labelText != string.Empty)
                    labelText += Environment.NewLine;
                labelText += i;
            }
        }

        // The mesh is built only once; later calls reuse layer 0 entities, so changes to
        // showLabel-dependent settings after the first build are not reapplied.
        if (!this.GetEntities().Any())
        {
            var meshedRegion = ((Region)this.regionWrapper.GetRegion().Clone())
                .ConvertToMesh(1, Mesh.natureType.ColorSmooth);

            // Entity data points to the source object only in the non-label mode, and that mode
            // also draws sharp edges.
            if (!this.showLabel) meshedRegion.EntityData = this.Arguments[0];
            meshedRegion.ColorMethod = colorMethodType.byEntity;
            meshedRegion.LineWeightMethod = colorMethodType.byEntity;

            if (this.showLabel) meshedRegion.EdgeStyle = Mesh.edgeStyleType.None;
            else meshedRegion.EdgeStyle = Mesh.edgeStyleType.Sharp;

            meshedRegion.Color = ResolveColor(vr.color);

            entitiesToAdd.Add(meshedRegion);
        }
        else
        {
            entitiesToAdd.AddRange(this.EntitiesByLayer[0]);

            var colorToUse = ResolveColor(vr.color);
            foreach (var e in entitiesToAdd)
            {
                // Assigns a color only when it differs, leaving unchanged entities untouched.
                if (colorToUse != e.Color)
                    e.Color = colorToUse;
            }
        }

        if (vr.stringValue != null && vr.stringValue.Length > 0 &&
            entitiesPreview[0].Any())
        {
            // The label sits at the average of all vertex coordinates across entities; entities
            // with no vertex array add nothing.
            var avgX = entitiesPreview[0]
                .SelectMany(e => e.Vertices?.Select(v => v.X) ?? new double[0]).Average();
            var avgY = entitiesPreview[0]
                .SelectMany(e => e.Vertices?.Select(v => v.Y) ?? new double[0]).Average();
            var avgZ = entitiesPreview[0]
                .SelectMany(e => e.Vertices?.Select(v => v.Z) ?? new double[0]).Average();

            var label = CreateTextLabel(new Point3D(avgX, avgY, avgZ), labelText,
                 Color.Red, displayState.GetFontSize());
            // Red text on a white fill with alpha 150 of 255, so geometry behind the label stays
            // partly visible.
            label.FillColor = Color.FromArgb(150, 255, 255, 255);
            labelsToAdd.Add(label);
        }

        return this.UpdateCollections(entitiesPreview, labelsPreview);
    }

    private Color ResolveColor(Color colorToUse)
    {
        // The label mode always uses its own fixed color; otherwise an empty color from the lookup
        // falls back to bindColor when bindType is set, or else to a fixed color with alpha 179.
        if (colorToUse == Color.Empty || this.showLabel)
        {
            if (this.showLabel)
            {
                colorToUse = Color.FromArgb(255, 230, 128);
            }
            else if (this.bindType)
            {
                colorToUse = this.bindColor;
            }
            else
            {
                colorToUse = Color.FromArgb(179, 255, 255, 200);
            }
        }
        return colorToUse;
    }
}
