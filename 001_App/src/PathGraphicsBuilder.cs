/*
 * Turns an outline, made of one boundary, any number of holes and some filled regions, into
 * display entities plus an optional text label. The constructor copies its inputs and folds every
 * field into HashCode, which Equals complements for comparing builders. ClassifyItems asks the
 * view's master selection whether to draw at all. It then either builds the boundary path, hole
 * paths with direction marks and region meshes, or reuses the entities already held and only
 * recolors meshes. The label joins the strings returned by that query and sits on the boundary
 * path or at the vertex average, and GetColor picks mesh colors.
 */
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Builds the plan graphics of an outline: boundary path, hole paths with direction marks,
/// filled regions and a text label.
/// </summary>
internal sealed class PathGraphicsBuilder : EntityBase2
{
    /// <summary>
    /// Filled areas; each one becomes a mesh during a rebuild.
    /// </summary>
    List<RegionWrapper> regions;

    /// <summary>
    /// Outer outline; drawn as a dash-dot path and used to place the label.
    /// </summary>
    PointChain boundary;

    /// <summary>
    /// Inner outlines; each becomes a short-dash path with a direction mark, unless exportTexture
    /// is set.
    /// </summary>
    List<PointChain> holes;

    bool Filtered;

    /// <summary>
    /// Color and output flags: exportTexture overrides every other color and also suppresses holes
    /// and EntityData, isFlagged turns the boundary and holes red, and the other three only affect
    /// GetColor.
    /// </summary>
    bool isFlagged, useStateColor, isAssigned, isSelected, exportTexture;

    /// <summary>
    /// Extra Z offset that raises each hole mark above its path.
    /// </summary>
    double markOffset;

    /// <summary>
    /// Boundary path from the last rebuild, kept so that a later call reusing the entities can
    /// still place the label on it.
    /// </summary>
    LinearPath boundaryPath;

    /// <summary>
    /// constructor
    /// </summary>
    public PathGraphicsBuilder(object parentEntity,
        App.Views.AnalysisContext context,
        bool useStateColor,
        bool isAssigned,
        bool isSelected,
        bool exportTexture,
        double markOffset,
        bool Filtered,
        IEnumerable<Region> regions,
        IEnumerable<Point3D> boundary,
        IEnumerable<IEnumerable<Point3D>> holes,
        bool isFlagged,
        BuildContext2 buildContext) : base(1, new object[] { parentEntity }, context, null, buildContext)
    {
        this.isAssigned = isAssigned;
        this.isSelected = isSelected;
        this.exportTexture = exportTexture;
        this.useStateColor = useStateColor;
        //
        this.regions = new List<RegionWrapper>(regions.Select(b => new RegionWrapper(b)));
        this.boundary = new PointChain(boundary, false);
        this.holes = new List<PointChain>(holes.Select(cc => new PointChain(cc, false)));
        this.isFlagged = isFlagged;
        this.markOffset = markOffset;
        this.Filtered = Filtered;

        //
        unchecked
        {
            // Folds each field into the base HashCode by multiplying by 23 and adding; unchecked
            // lets the value wrap on overflow instead of throwing. Holes and regions are added in
            // list order, so the same shapes in a different order hash differently.
            this.HashCode *= 23;
            this.HashCode += isAssigned.GetHashCode();
            this.HashCode *= 23;
            this.HashCode += isSelected.GetHashCode();
            this.HashCode *= 23;
            this.HashCode += exportTexture.GetHashCode();
            this.HashCode *= 23;
            this.HashCode += useStateColor.GetHashCode();
            this.HashCode *= 23;
            this.HashCode += markOffset.GetHashCode();
            this.HashCode *= 23;
            this.HashCode += Filtered.GetHashCode();
            this.HashCode *= 23;
            this.HashCode += isFlagged.GetHashCode();
            this.HashCode *= 23;
            this.HashCode += this.boundary.GetHashCode();

            foreach (var item in this.holes)
            {
                this.HashCode *= 23;
                this.HashCode += item.GetHashCode();
            }
            foreach (var item in this.regions)
            {
                this.HashCode *= 23;
                this.HashCode += item.GetHashCode();
            }
        }
    }

    /// <summary>
    /// Requires base equality first, then compares the boundary with the == operator, the holes
    /// element by element in order, four flags, markOffset and Filtered.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
        {
            return false;
        }

        var csi = obj as PathGraphicsBuilder;
        return (object)csi != null
            && boundary == csi.boundary
            && holes.Count == csi.holes.Count && holes.SequenceEqual(csi.holes)
            && isAssigned == csi.isAssigned
            && isSelected == csi.isSelected
            && exportTexture == csi.exportTexture
            && useStateColor == csi.useStateColor
            && markOffset == csi.markOffset
            && Filtered == csi.Filtered
            ;
    }

    /// <summary>
    /// Returns results through UpdateCollections: entity set 0 holds the boundary, marks and
    /// meshes, entity set 1 holds the hole paths, and label set 0 holds the optional text.
    /// </summary>
    internal override (IEnumerable<Entity>, IEnumerable<Entity>,
        IEnumerable<Label>, IEnumerable<Label>)
        ClassifyItems(ViewDisplayState view, RegionBuilder2 builder)
    {
        var entities = new List<Entity>();
        var entities2 = new List<Entity>();

        var ents = new Dictionary<int, IEnumerable<Entity>>();
        ents[0] = entities;
        ents[1] = entities2;

        var lbs = new Dictionary<int, IEnumerable<Label>>();
        var labs = new List<Label>();
        lbs[0] = labs;

        var csi2Do = view.GetMasterSelectObject().CollectAppearance(view, Arguments[0], builder, Parameter);
        // When the appearance query says not to draw, the still-empty collections are handed to
        // UpdateCollections.
        if (csi2Do.Item1 == false)
        {
            return UpdateCollections(ents, lbs);
        }

        // Geometry is rebuilt only when GetEntities() yields nothing; otherwise the entities in EntitiesByLayer are
        // reused and only their color is refreshed.
        if (!GetEntities().Any())
        {
            // The boundary and every hole path are lifted by the same 200 units in Z.
            var v3 = 200;

            this.boundaryPath = new LinearPath(boundary.Points);

            this.boundaryPath.Translate(0, 0, v3);

            if (!exportTexture)
            {
                // EntityData is set to the parent object passed to the constructor, except when
                // exporting a texture.
                this.boundaryPath.EntityData = this.Arguments[0];
            }
            this.boundaryPath.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
            this.boundaryPath.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
            this.boundaryPath.LineWeight = 2;
            this.boundaryPath.LineTypeMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
            this.boundaryPath.LineTypeName = AnalysisDrawing.DashDotLineType;

            // The export color takes precedence over the flagged red; otherwise the path is a
            // semi-transparent blue.
            if (exportTexture)
            {
                boundaryPath.Color = System.Drawing.Color.FromArgb(255, 230, 128);
            }
            else if (isFlagged)
            {
                boundaryPath.Color = System.Drawing.Color.FromArgb(200, 214, 0, 0);
            }
            else
            {
                boundaryPath.Color = System.Drawing.Color.FromArgb(200, 0, 0, 255);
            }
            entities.Add(boundaryPath);

            if (!exportTexture)
            {
                foreach (var item in holes)
                {
                    var hole = new LinearPath(new List<Point3D>(item.Points));

                    hole.Translate(0, 0, v3);

                    if (!exportTexture)
                    {
                        hole.EntityData = this.Arguments[0];
                    }
                    hole.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                    hole.LineWeightMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                    hole.LineWeight = 1;

                    hole.LineTypeMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
                    hole.LineTypeName = AnalysisDrawing.ShortDashLineType;

                    if (exportTexture)
                    {
                        hole.Color = System.Drawing.Color.FromArgb(255, 230, 128);
                    }
                    else if (isFlagged)
                    {
                        hole.Color = System.Drawing.Color.FromArgb(200, 214, 0, 0);
                    }
                    else
                    {
                        hole.Color = System.Drawing.Color.FromArgb(200, 0, 0, 255);
                    }

                    // The mark direction comes from a short chord between 51% and 52% of the hole
                    // length, so it follows the path just past its midpoint; for a hole 100 long,
                    // the chord runs from 51 to 52 along it.
                    var v1 = hole.PointAt(0.51 * hole.Length());
                    var v2 = hole.PointAt(0.52 * hole.Length());
                    var ag = new Segment2D(v1, v2).Tan().Angle;
                    var mark = new devDept.Eyeshot.Entities.BlockReference(AnalysisDrawing.NegativeAngleMarkBlock)
                    {
                        InsertionPoint = new Point3D(0, 0, 0)
                    };
                    // The block is placed at the origin, rotated to the chord angle about Z, then
                    // moved to the chord start and raised by markOffset; rotating first keeps the
                    // turn about its own insertion point.
                    mark.Rotate(ag, Vector3D.AxisZ);
                    mark.Translate(v1.X, v1.Y, v1.Z + markOffset);
                    mark.ColorMethod = colorMethodType.byEntity;
                    mark.Color = System.Drawing.Color.FromArgb(255, 255, 0, 0);
                    entities.Add(mark);

                    // Hole paths go to the second entity set, while their marks stay in the first.
                    entities2.Add(hole);
                }
            }
            foreach (var rg in regions)
            {
                // Each region is meshed. Exported meshes get no edges and others get sharp edges,
                // and the color comes from GetColor applied to the appearance color.
                var mesh = rg.GetRegion().ConvertToMesh(1, Mesh.natureType.MulticolorSmooth);

                var meshEntity = mesh as Entity;

                if (!exportTexture)
                {
                    meshEntity.EntityData = this.Arguments[0];
                }

                if (exportTexture)
                {
                    mesh.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.None;
                }
                else
                {
                    mesh.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.Sharp;
                }

                meshEntity.ColorMethod = colorMethodType.byEntity;
                meshEntity.LineWeightMethod = colorMethodType.byEntity;

                meshEntity.Color = GetColor(csi2Do.Item2);
                entities.Add(meshEntity);
            }
        }
        else
        {
            entities.AddRange(EntitiesByLayer[0]);
            entities2.AddRange(EntitiesByLayer[1]);

            var color = GetColor(csi2Do.Item2);

            // Only the meshes of the first set are recolored on reuse; outline, marks and holes
            // keep the color they were built with.
            foreach (var item in entities)
            {
                if (item is Mesh && color != item.Color)
                {
                    item.Color = color;
                }
            }
        }

        // Joins the label strings and adds the separator only once text is present. For ["A", "B"]
        // this gives A, separator, B; an empty first item leaves labString empty, so no separator
        // follows it.
        var labString = string.Empty;

        if (csi2Do.Item3 != null && csi2Do.Item3.Length != 0)
        {
            foreach (var item in csi2Do.Item3)
            {
                if (labString != string.Empty)
                {
                    labString += StringDecoder.GetString(994830606);
                }
                labString += item;
            }
        }

        // A label is made only when there are strings and the first entity set is not empty.
        if ((csi2Do.Item3 != null && csi2Do.Item3.Length != 0) && ents[0].Any())
        {
            double x, y, z;
            if (this.boundaryPath != null)
            {
                // GetPointsByLength(1) samples the boundary at length steps of 1, and with more
                // than two samples the label sits on the middle one: 7 samples give index 3.
                // Otherwise, or without a boundary path, it sits at the average of all first-set
                // vertices, where entities with no vertices add nothing.
                var midPoint = this.boundaryPath.GetPointsByLength(1);
                if (midPoint != null && midPoint.Count() > 2)
                {
                    var even = (int)(midPoint.Count() / 2.0);
                    x = midPoint[even].X;
                    y = midPoint[even].Y;
                    z = midPoint[even].Z;
                }
                else
                {
                    x = ents[0].SelectMany(b => b.Vertices == null ? new double[0] : b.Vertices.Select(i => i.X)).Average();
                    y = ents[0].SelectMany(csi => csi.Vertices == null ? new double[0] : csi.Vertices.Select(i => i.Y)).Average();
                    z = ents[0].SelectMany(dgt => dgt.Vertices == null ? new double[0] : dgt.Vertices.Select(i => i.Z)).Average();
                }
            }
            else
            {
                x = ents[0].SelectMany(b => b.Vertices == null ? new double[0] : b.Vertices.Select(i => i.X)).Average();
                y = ents[0].SelectMany(csi => csi.Vertices == null ? new double[0] : csi.Vertices.Select(i => i.Y)).Average();
                z = ents[0].SelectMany(dgt => dgt.Vertices == null ? new double[0] : dgt.Vertices.Select(i => i.Z)).Average();
            }
            TextOnly aa = EntityBase2.CreateTextLabel(new Point3D(x, y, z),
                labString,
                System.Drawing.Color.Red,
                view.GetFontSize());
            // Gives the label a partly transparent white fill (alpha 150) behind the red text.
            aa.FillColor = System.Drawing.Color.FromArgb(150,
                                System.Drawing.Color.White.R,
                                System.Drawing.Color.White.G,
                                System.Drawing.Color.White.B);
            labs.Add(aa);
        }

        return UpdateCollections(ents, lbs);
    }

    /// <summary>
    /// Keeps a non-empty appearance color unless exporting, and export always yields the fixed
    /// export color. With an empty color and useStateColor set, assigned takes precedence over
    /// selected, which takes precedence over the default state color; without useStateColor, a
    /// translucent light color is used.
    /// </summary>
    System.Drawing.Color GetColor(System.Drawing.Color i)
    {
        if (i == System.Drawing.Color.Empty || exportTexture)
        {
            if (exportTexture)
            {
                i = System.Drawing.Color.FromArgb(255, 230, 128);
            }
            else if (useStateColor)
            {
                if (isAssigned)
                {
                    i = System.Drawing.Color.FromArgb(0, 100, 0);
                }
                else if (isSelected)
                {
                    i = System.Drawing.Color.FromArgb(255, 255, 255);
                }
                else
                {
                    i = System.Drawing.Color.FromArgb(150, 204, 51, 0);
                }
            }
            else
            {
                i = System.Drawing.Color.FromArgb(179, 255, 255, 200);
            }
        }

        return i;
    }
}
