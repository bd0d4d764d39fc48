/*
 * Builds the Eyeshot display entities for a wall: a mesh from a closed footprint raised by Height,
 * optional blue top-edge lines from Segments, and an optional translucent mesh reaching down from
 * the wall. The constructor folds every geometry and colour input into HashCode, and Equals
 * compares the same fields, so equal builders can be matched. ClassifyItems sorts output into
 * layers 0 (wall mesh), 1 (edge lines) and 2 (shadowing mesh), plus a label layer. It builds
 * geometry only when GetEntities() yields nothing and otherwise recolours the entities already in
 * EntitiesByLayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Color = System.Drawing.Color;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using App.Views;
using static PrilaFens.WinMain;
using Entity = devDept.Eyeshot.Entities.Entity;
using Region = devDept.Eyeshot.Entities.Region;
using LinearPath = devDept.Eyeshot.Entities.LinearPath;

/// <summary>
/// The fields are set once in the constructor and read by ClassifyItems and getClerWall.
/// </summary>
internal sealed class WallEntityBuilder : EntityBase2
{
    bool showWallWidth;
    bool showWallFill;
    bool showLinesOnly;

    bool showFaces;
    double Height;
    EntityRecord clrMeth;
    double ext;
    internal List<Segment3D> Segments;
    bool useMeshForEdges;
    double HeightOffset;
    public WallEntityBuilder(
    object ent, AnalysisContext ns,
    IEnumerable<Point3D> points, EntityRecord clrMeth,
    double ext = 0, bool showWallFill = true, bool showWallWidth = false, bool showLinesOnly = false, double Height = 0, bool showFaces = false, List<Segment3D> triagnles = null, bool useMeshForEdges = false, double HeightOffset = 0, int objInd = 0, BuildContext2 stm = null) :
base(1, new object[] { ent }, ns, objInd, stm)
    {
        this.HeightOffset = HeightOffset;
        // The footprint is built from the points with false passed as the second argument, so
        // ClassifyItems closes the outline itself by repeating the first vertex.
        footprint = new PointChain(points, false);
        // Every parameter that changes the built geometry or colour is folded into HashCode with the
        // usual multiply-by-23 hash step, so two builders with equal inputs hash alike and match
        // Equals below.
        HashCode = HashCode * 23 + footprint.GetHashCode();
        HashCode = HashCode * 23 + showWallWidth.GetHashCode();
        HashCode = HashCode * 23 + showLinesOnly.GetHashCode();
        HashCode = HashCode * 23 + showWallFill.GetHashCode();
        HashCode = HashCode * 23 + Height.GetHashCode();
        HashCode = HashCode * 23 + clrMeth.GetHashCode();
        HashCode = HashCode * 23 + ext.GetHashCode();
        HashCode = HashCode * 23 + showFaces.GetHashCode();
        // Segments may be null, and then it adds nothing to the hash; Equals treats null and an
        // empty list alike.
        if (triagnles != null)
            foreach (var itm in triagnles)
                HashCode = HashCode * 23 + itm.GetHashCode();
        HashCode = HashCode * 23 + useMeshForEdges.GetHashCode();
        HashCode = HashCode * 23 + HeightOffset.GetHashCode();
        this.showWallFill = showWallFill;
        this.showWallWidth = showWallWidth;
        this.clrMeth = clrMeth;
        this.Height = Height;
        this.showLinesOnly = showLinesOnly;
        this.showFaces = showFaces;
        this.ext = ext;
        this.Segments = triagnles;
        this.useMeshForEdges = useMeshForEdges;
    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
            return false;

        var tp = obj as WallEntityBuilder;
        if (tp == null)
            return false;
        // SequenceEqual compares the segments in order, so the same segments in a different order
        // make two builders unequal.
        return footprint == tp.footprint && showLinesOnly == tp.showLinesOnly && Height == tp.Height &&
           showFaces == tp.showFaces && showWallWidth == tp.showWallWidth && ext == tp.ext && clrMeth == tp.clrMeth &&
             showWallFill == tp.showWallFill && useMeshForEdges == tp.useMeshForEdges && HeightOffset == tp.HeightOffset
             && Enumerable.SequenceEqual(Segments ?? Enumerable.Empty<Segment3D>(), tp.Segments ?? Enumerable.Empty<Segment3D>());
    }

    internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>, IEnumerable<devDept.Eyeshot.Labels.Label>) ClassifyItems(ViewDisplayState rn, RegionBuilder2 vp)
    {
        Dictionary<int, IEnumerable<Entity>> itmsd = new Dictionary<int, IEnumerable<Entity>>();

        var ents = new List<Entity>();
        var edgeEnts = new List<Entity>();
        var shadowingEnts = new List<Entity>();
        itmsd[0] = ents;
        itmsd[1] = edgeEnts;
        itmsd[2] = shadowingEnts;

        Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>> labels = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>();
        var lb = new List<devDept.Eyeshot.Labels.Label>();
        labels[0] = lb;

        (bool show, Color clr, string[] lbl) res = rn.GetMasterSelectObject().CollectAppearance(rn, Arguments[0], MBuilding, Parameter);
        if (!res.show)
            return UpdateCollections(itmsd, labels);

        // Geometry is built only when GetEntities() yields nothing. Otherwise the entities in EntitiesByLayer are
        // reused and only their colour is refreshed.
        if (!GetEntities().Any())
        {

            // A null Segments list draws no top edge. Each segment is lifted by
            // Height to draw the top edge.
            foreach (var col in Segments ?? Enumerable.Empty<Segment3D>())
            {
                var lns = new Line(col.P0.X, col.P0.Y, col.P0.Z + Height, col.P1.X, col.P1.Y, col.P1.Z + Height)
                {
                    EntityData = Arguments[0],
                    ColorMethod = colorMethodType.byEntity,
                    LineWeightMethod = colorMethodType.byEntity,
                    LineWeight = 2,
                    Color = Color.FromArgb(0, 0, 255)
                };
                edgeEnts.Add(lns);
            }

            // The outline is closed by repeating the first vertex, so a four-corner footprint
            // gives five points.
            var outline = new List<Point3D>(footprint.vertices); outline.Add(outline[0]);

            // The region is built flat at Z = 0 so the mesh can be made in the XY plane, and the
            // real heights are written back afterwards.
            var rn2 = new Region(new LinearPath(new List<Point3D>(outline.Select(x => new Point3D(x.X, x.Y, 0)))));
            Mesh mesh3 = rn2.ConvertToMesh(1, Mesh.natureType.RichSmooth);
            for (int i = 0; i < mesh3.Vertices.Count(); i++)
            {
                // Mesh vertex i takes its Z from outline point i by index, plus Height; for a
                // point at Z = 0 and Height = 3 the vertex goes to Z = 3.
                mesh3.Vertices[i].Z = outline[i].Z + Height;
            }

            Mesh offsetMesh = null;
            if (useMeshForEdges)
            {
                offsetMesh = (Mesh)mesh3.Clone();
                for (int i = 0; i < offsetMesh.Vertices.Count(); i++)
                {
                    // The copy is lowered by ext so its top sits ext below the wall top.
                    offsetMesh.Vertices[i].Z -= ext;
                }

                offsetMesh.ColorMethod = colorMethodType.byEntity;
                offsetMesh.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.Free;
                // The extrusion depth carries the copy down to the lowest footprint Z, or to
                // HeightOffset above it when Height is 0. For ext = 0.2, a lowest Z of 0 and
                // Height = 3, the depth is 0.2 - 0 - 3 = -2.8, so a top at 2.8 reaches 0. For
                // Height = 0, HeightOffset = 1 and ext = 0.2, the depth is 0.2 + 1 = 1.2, so a top
                // at -0.2 reaches 1.0.
                offsetMesh.ExtrudePlanar(0, 0, ext - footprint.vertices.Min(x => x.Z) + (Height == 0 ? HeightOffset : 0) - Height);
            }

            if (!showFaces)
                mesh3.ExtrudePlanar(0, 0, -ext);

            mesh3.EntityData = Arguments[0];
            if (offsetMesh != null)
                offsetMesh.EntityData = Arguments[0];

            mesh3.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.Boundaries;
            mesh3.ColorMethod = colorMethodType.byEntity;
            mesh3.Color = getClerWall(res.clr);

            if (offsetMesh != null)
            {
                var c = getClerWall(res.clr);
                // The shadow copy keeps the wall's RGB at half its alpha, using integer division,
                // so an alpha of 255 becomes 127.
                offsetMesh.Color = Color.FromArgb((int)Math.Max(0, (c.A / 2) * 1.0),
                    c.R,
                    c.G, c.B);
            }


            ents.Add(mesh3);
            if (offsetMesh != null)
                shadowingEnts.Add(offsetMesh);


        }
        else
        {
            // Reused entities come back on the same layers they were built on, in the same order.
            ents.AddRange(EntitiesByLayer[0]);
            edgeEnts.AddRange(EntitiesByLayer[1]);
            shadowingEnts.AddRange(EntitiesByLayer[2]);

            var clr = getClerWall(res.clr);
            foreach (var itm in ents)
            {
                // Only layer-0 entities are recoloured; the edge lines and the shadowing mesh keep
                // the colours they were built with.
                if (clr != itm.Color)
                    itm.Color = clr;
            }
        }

        // The label strings are joined with CRLF, so the lines "A" and "B" give "A\r\nB".
        var lbln = string.Empty;
        if (res.lbl != null && res.lbl.Length > 0)
            foreach (var lbl in res.lbl)
            {
                if (lbln != string.Empty)
                    lbln += "\r\n";
                lbln += lbl;
            }

        if (res.lbl != null && res.lbl.Length > 0 && itmsd[0].Any())
        {
            // The label is placed at the mean of all vertex coordinates of the layer-0 entities,
            // and entities with null Vertices add nothing to it.
            var avrgX = itmsd[0].SelectMany(ans => ans.Vertices == null ? new double[] { } : ans.Vertices.Select(y => y.X)).Average();
            var avrgY = itmsd[0].SelectMany(ans => ans.Vertices == null ? new double[] { } : ans.Vertices.Select(y => y.Y)).Average();
            var avrgZ = itmsd[0].SelectMany(csi => csi.Vertices == null ? new double[] { } : csi.Vertices.Select(y => y.Z)).Average();

            var lab = CreateTextLabel(new Point3D(avrgX, avrgY, avrgZ), lbln, Color.Red, rn.GetFontSize());
            lab.FillColor = Color.FromArgb(150, 255, 255, 255);
            lb.Add(lab);
        }
        return UpdateCollections(itmsd, labels);
    }
    private PointChain footprint;

    private Color getClerWall(Color clr)
    {
        // Color.Empty means the appearance gave no colour, so a default is picked by the flags in
        // priority order: a filled wall with mesh edges, then wall width, then lines only, then a
        // plain fill. An unfilled wall gets its own colour.
        if (clr == Color.Empty)
        {
            if (showWallFill)
                if (useMeshForEdges)
                    clr = Color.FromArgb(80, 0, 0, 250);
                else if (showWallWidth)
                    clr = Color.FromArgb(0, 100, 0);
                else if (showLinesOnly)
                    clr = Color.FromArgb(80, 240, 240, 240);
                else
                    clr = Color.FromArgb(180, 180, 180);
            else
                clr = Color.FromArgb(100, 179, 255, 255);
        }

        return clr;
    }
}
