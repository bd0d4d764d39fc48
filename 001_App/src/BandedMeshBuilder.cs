/*
 * Builds the Eyeshot meshes for one profile segment, made of five repeated trapezoidal bands in
 * the XZ plane. Up to three kinds of mesh come out of it: a corrugated cross-section mesh filled
 * up to GetSpacing(), a blue face strip under the band outline, and orange rib plates repeated
 * every 70 units along Y. BuildSegmentBoxes reads the band fields set by the constructor and
 * extrudes each outline over Length - start. It then stacks the meshes at the caller's currentZ
 * and advances currentZ by GetSpacing() plus a 20-unit gap, so the next segment starts above this
 * one.
 */
#nullable disable

using System;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using Region = devDept.Eyeshot.Entities.Region;
using devDept.Geometry;

internal sealed class BandedMeshBuilder : ProfileItem
{
    /// <summary>
    /// SupportPlateWidth is the pitch of one band and SupportSpace is the dip's width at the upper
    /// level. SupportPlateSpace is the dip's flat bottom, SupportPlateHeight is subtracted from
    /// GetSpacing() to give the dip depth, and SupportPlateLevel is both the Z of the dip bottom
    /// and the face strip's thickness.
    /// </summary>
    private double SupportPlateHeight,
                   SupportSpace,
                   SupportPlateSpace,
                   SupportPlateWidth,
                   SupportPlateLevel;
    /// <summary>
    /// When false, the cross-section mesh is not returned and the face strip is not lengthened by
    /// 5. The face strip and ribs are built either way.
    /// </summary>
    private bool HasSupportPlate;

    public BandedMeshBuilder(double length,
                             string label,
                             double topFacelevel,
                             double bottomFaceLevel,
                             double y,
                             Color color,
                             double supportPlateHeight,
                             double supportSpace,
                             double supportPlateSpace,
                             double supportPlateWidth,
                             double supportPlateLevel,
                             bool hasSupportPlate) : base(length,
                                                          label,
                                                          topFacelevel,
                                                          bottomFaceLevel,
                                                          y,
                                                          color)
    {
        SupportPlateHeight   = supportPlateHeight;
        SupportSpace         = supportSpace;
        SupportPlateSpace    = supportPlateSpace;
        SupportPlateWidth    = supportPlateWidth;
        SupportPlateLevel    = supportPlateLevel;
        HasSupportPlate      = hasSupportPlate;
    }

    /// <summary>
    /// The first value is the total width of the five bands that BuildSegmentBoxes lays out, e.g.
    /// SupportPlateWidth 100 gives 500.
    /// </summary>
    protected override (double, double) GetExtents()
    {
        return (SupportPlateWidth * 5, 0);
    }

    protected override Entity[] BuildSegmentBoxes(double width,
                                                  double Length,
                                                  double start,
                                                  ref double currentZ,
                                                  bool invertY = false,
                                                  bool zIsVertical = false)
    {
        int i;
        double verticalPlateLength;
        double verticalPlateStep;
        Mesh crossSectionMesh;

        // This is the vertical lift applied to the cross-section and face meshes. It is also
        // passed to BuildProfileRegions and sets the ribs' Y and Z offsets and the extra currentZ
        // advance.
        double supportPlateGapFromCorner = 20;

        System.Collections.Generic.List<Entity> returnList = new System.Collections.Generic.List<Entity>();

        double extrudeAmount = SupportPlateWidth - SupportSpace;
        double SupportPlateInner = SupportSpace;
        double remainingSupportSpaceToStep = SupportPlateSpace;
        // Each band's outline is a flat of extrudeAmount/2, a slope of halfExtrudeAmount, a bottom
        // of SupportPlateSpace, a slope of halfExtrudeAmount, and a flat of extrudeAmount/2. For
        // example, with width 100, space 60 and plate space 20, the X values are 0, 20, 40, 60, 80
        // and 100.
        double halfExtrudeAmount = (SupportSpace - SupportPlateSpace) / 2;
        double supportPlateDepth = GetSpacing() - SupportPlateHeight;

        double zSupport = SupportPlateLevel;

        System.Collections.Generic.List<Point3D> points = new System.Collections.Generic.List<Point3D>();
        System.Collections.Generic.List<Point3D> facePoints = new System.Collections.Generic.List<Point3D>();

        double pointX = 0;

        // Each pass adds six points and moves pointX by one band width, giving 30 points from X 0
        // to 5 * SupportPlateWidth. Flats sit at supportPlateDepth + zSupport and the dip bottom
        // sits at zSupport.
        for (i = 0; i < 5; i++)
        {
            points.Add(new Point3D(pointX,
                                   0,
                                   supportPlateDepth + zSupport));
            points.Add(new Point3D(pointX + extrudeAmount / 2,
                                   0,
                                   supportPlateDepth + zSupport));
            points.Add(new Point3D(pointX + extrudeAmount / 2 + halfExtrudeAmount,
                                   0,
                                   zSupport));
            points.Add(new Point3D(pointX + extrudeAmount / 2 + halfExtrudeAmount + remainingSupportSpaceToStep,
                                   0,
                                   zSupport));
            points.Add(new Point3D(pointX + extrudeAmount / 2 + SupportPlateInner,
                                   0,
                                   supportPlateDepth + zSupport));
            points.Add(new Point3D(pointX + SupportPlateWidth,
                                   0,
                                   supportPlateDepth + zSupport));
            pointX += SupportPlateWidth;
        }

        facePoints.AddRange(points);
        // The face outline runs back along the band line from right to left, then forward along
        // the same line lowered by zSupport, and closes on its first point. This forms a strip
        // zSupport thick.
        facePoints.Reverse();

        facePoints.AddRange(points.Select(point => new Point3D(point.X, point.Y, point.Z - zSupport)));
        facePoints.Add(facePoints[0]);


        // These points are added after the face outline was copied, so only the cross-section
        // closes up to Z = GetSpacing() across the full five-band width.
        points.Add(new Point3D(pointX,
                               0,
                               GetSpacing()));
        points.Add(new Point3D(0,
                               0,
                               GetSpacing()));
        points.Add(points[0]);

        // Extruded over Length - start and then moved to Y = start and Z = currentZ.
        crossSectionMesh            = new Region(new LinearPath(points)).ExtrudeAsMesh(-(Length - start), 0.1, Mesh.natureType.Smooth);
        crossSectionMesh.EdgeStyle  = Mesh.edgeStyleType.Sharp;
        crossSectionMesh.ColorMethod= colorMethodType.byEntity;
        crossSectionMesh.Color      = GetColor();
        crossSectionMesh.Translate(0, start, currentZ);

        if (HasSupportPlate)
            returnList.Add(crossSectionMesh);

        // face
        Region faceRegion = new Region(new LinearPath(facePoints));

        // With the support plate, the face starts 5 units earlier and is 5 units longer, e.g.
        // start 0 gives Y from -5 over Length + 5.
        double increaseFace = HasSupportPlate ? 5 : 0;

        var faceMesh            = faceRegion.ExtrudeAsMesh(-(Length - (start - increaseFace)), 0.01, Mesh.natureType.Smooth);
        faceMesh.EdgeStyle      = Mesh.edgeStyleType.Sharp;
        faceMesh.ColorMethod    = colorMethodType.byEntity;
        faceMesh.Color          = Color.FromArgb(255, 0, 26, 173);
        faceMesh.Translate(0, start - increaseFace, currentZ);
        returnList.Add(faceMesh);

        // Only the cross-section and face meshes get this lift, because the ribs are added after
        // this loop and carry their own Z offset.
        foreach (Entity entity in returnList)
        {
            entity.Translate(0, 0, supportPlateGapFromCorner);
        }

        foreach (Region innerDiameterRegion in BuildProfileRegions(supportPlateGapFromCorner, false, false, SectionKind.Rib))
        {
            // The two quarter turns reorient each profile region before it is extruded over the
            // segment width.
            innerDiameterRegion.Rotate(Math.PI / 2, Vector3D.AxisZ);
            innerDiameterRegion.Rotate(Math.PI / 2, Vector3D.AxisY);

            var crossSectionV2Mesh              = innerDiameterRegion.ExtrudeAsMesh(width,
                                                                                    0.1,
                                                                                    Mesh.natureType.Smooth);

            crossSectionV2Mesh.EdgeStyle        = Mesh.edgeStyleType.Sharp;
            crossSectionV2Mesh.ColorMethod      = colorMethodType.byEntity;
            crossSectionV2Mesh.Color            = Color.FromArgb(255, 255, 132, 50);
            // With a 20 gap, the first rib sits at Y = start + 10 and Z = currentZ + 10.
            var layoutPoint                     = start + (supportPlateGapFromCorner / 4) + 5;
            crossSectionV2Mesh.Translate(0, layoutPoint, currentZ + supportPlateGapFromCorner - (supportPlateGapFromCorner / 2));
            returnList.Add(crossSectionV2Mesh);

            // Copies are added while the remaining length stays positive. For example, Length 300
            // and start 0 give 290 - 70 = 220, so ribs land at Y 10, 80, 150, 220 and 290.
            verticalPlateLength = Length - start - supportPlateGapFromCorner / 2;
            verticalPlateStep = 70;
            verticalPlateLength -= verticalPlateStep;

            while (verticalPlateLength > 0)
            {
                // Each copy is cloned from the previous one and shifted again, so the offsets add
                // up step by step.
                crossSectionV2Mesh = (Mesh) crossSectionV2Mesh.Clone();
                crossSectionV2Mesh.Translate(0, verticalPlateStep, 0);
                returnList.Add(crossSectionV2Mesh);
                verticalPlateLength -= verticalPlateStep;
            }
        }

        // The caller's Z advances by this segment's height plus the same 20 gap used for the lift.
        currentZ += GetSpacing();
        currentZ += supportPlateGapFromCorner;
        return returnList.ToArray();
    }
}
