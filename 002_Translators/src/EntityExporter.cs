/*
 * Converts Eyeshot entities into Teigha database objects so that they can be written to a drawing
 * file. WriteEntity is the entry point. It drops entities whose layer is not in at.tq(), picks an
 * exporter by runtime type, and CompositeCurve and FemMesh send their pieces back through it. A
 * typical exporter creates the Teigha object in a using block, passes it to
 * at.tm().appendOdDbEntity and calls EntityStyle.ApplyCommonProperties. Planar shapes such as
 * arcs, ellipses, text and hatches are built at the origin or on XY and moved into place with
 * EntityStyle.GetPlaneMatrix. B-reps and trimmed surfaces are assembled with OdBrepBuilder, and a
 * last group writes a block to its own external-reference file, renaming nested components and
 * then restoring them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Teigha.Core;
using Teigha.TD;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Translators;
using devDept.Geometry;
using Eyeshot = devDept.Eyeshot;

internal sealed partial class EntityExporter
{
    #region Utility functions
    /// <summary>
    /// Dispatches one entity to its exporter. The tests run in a fixed order and the first match
    /// returns, so an entity that is an instance of several tested types is handled by the earliest
    /// test. For example, a HatchRegion that is also a Region reaches ExportHatch, and a FemMesh
    /// that is also a Mesh reaches ExportFemMesh. The worker and ev arguments are passed only to
    /// exporters that can call back into this method.
    /// </summary>
    internal static void WriteEntity(Entity e, WriteDatabase.WriteSession at, BackgroundWorker worker, DoWorkEventArgs ev)
    {
        // The layer test comes before any type test, so an entity on a layer missing from the
        // collection returned by at.tq() produces no output at all, whatever its type.
        if (!at.tq().Contains(e.LayerName)) return;

        if (e is Xline)
        {
            ExportXline((Xline)e, at);
            return;
        }

        if (e is Point)
        {
            ExportPoint((Point)e, at);
            return;
        }

        if (e is Line)
        {
            ExportLine((Line)e, at);
            return;
        }

        if (e is Arc)
        {
            ExportArc((Arc)e, at);
            return;
        }

        if (e is Circle)
        {
            ExportCircle((Circle)e, at);
            return;
        }

        if (e is EllipticalArc)
        {
            ExportEllipticalArc((EllipticalArc)e, at);
            return;
        }

        if (e is Ellipse)
        {
            ExportEllipse((Ellipse)e, at);
            return;
        }

        if (e is AngularDim)
        {
            ExportAngularDim((AngularDim)e, at);
            return;
        }

        if (e is Eyeshot.Entities.Attribute)
        {
            ExportAttribute((Eyeshot.Entities.Attribute)e, at);
            return;
        }

        if (e is Bar)
        {
            ExportBar((Bar)e, at);
            return;
        }

        if (e is Eyeshot.Entities.View)
        {
            ExportView((Eyeshot.Entities.View)e, at);
            return;
        }

        if (e is BlockReference)
        {
            ExportBlockReference((BlockReference)e, at);
            return;
        }

        // A composite curve gets worker and ev because it may call WriteEntity again for each of
        // its sub-curves, and they pass through this same layer filter.
        if (e is CompositeCurve)
        {
            ExportCompositeCurve((CompositeCurve)e, at, worker, ev);
            return;
        }

        if (e is DiametricDim)
        {
            ExportDiametricDim((DiametricDim)e, at);
            return;
        }

        if (e is Eyeshot.Entities.Joint)
        {
            ExportJoint((Eyeshot.Entities.Joint)e, at);
            return;
        }

        if (e is LinearDim)
        {
            ExportLinearDim((LinearDim)e, at);
            return;
        }

        if (e is OrdinateDim)
        {
            ExportOrdinateDim((OrdinateDim)e, at);
            return;
        }

        if (e is Leader)
        {
            ExportLeader((Leader)e, at);
            return;
        }

        if (e is LinearPath)
        {
            ExportLinearPath((LinearPath)e, at);
            return;
        }

        if (e is MultilineText)
        {
            ExportMultilineText((MultilineText)e, at);
            return;
        }

        if (e is Picture)
        {
            ExportPicture((Picture)e, at);
            return;
        }

        if (e is PointCloud)
        {
            ExportPointCloud((PointCloud)e, at);
            return;
        }

        if (e is Quad)
        {
            ExportQuad((Quad)e, at);
            return;
        }

        if (e is RadialDim)
        {
            ExportRadialDim((RadialDim)e, at);
            return;
        }

        // Tested ahead of Region, so a HatchRegion is written as a hatch rather than as triangles
        // through ExportRegion.
        if (e is HatchRegion)
        {
            ExportHatch((HatchRegion)e, at);
            return;
        }

        if (e is Region)
        {
            ExportRegion((Region)e, at);
            return;
        }

        if (e is Text)
        {
            ExportText((Text)e, at);
            return;
        }

        if (e is Table)
        {
            ExportTable((Table)e, at);
            return;
        }

        if (e is Triangle)
        {
            ExportTriangle((Triangle)e, at);
            return;
        }

        // Tested ahead of Mesh so that a FemMesh is first converted; ExportFemMesh then re-enters
        // this method with the converted mesh.
        if (e is FemMesh)
        {
            ExportFemMesh((FemMesh)e, at, worker, ev);
            return;
        }

        if (e is Eyeshot.Entities.Mesh)
        {
            ExportMesh((Eyeshot.Entities.Mesh)e, at);
            return;
        }

        if (e is Eyeshot.Entities.Curve)
        {
            ExportSpline((Eyeshot.Entities.Curve)e, at);
            return;
        }

        if (e is Eyeshot.Entities.Solid)
        {
            ExportSolid((Eyeshot.Entities.Solid)e, at);
            return;
        }

        if (e is Eyeshot.Entities.Brep)
        {
            ExportBrep((Eyeshot.Entities.Brep)e, at);
            return;
        }

        // This last test has no fallback, so an entity that matches none of the types above is
        // skipped without any error.
        if (e is Eyeshot.Entities.Surface)
        {
            ExportSurface((Eyeshot.Entities.Surface)e, at);
        }
    }

    /// <summary>
    /// Writes a solid as one mesh per portion. Each portion first takes the parent's attributes
    /// through CopyAttributes, so its layer and colour are the solid's when ExportMesh runs. This
    /// changes the portion objects themselves, not copies.
    /// </summary>
    public static void ExportSolid(Eyeshot.Entities.Solid e, WriteDatabase.WriteSession at)
    {
        for (int i = 0; i < e.Portions.Count; i++)
        {
            Eyeshot.Entities.Solid.Portion p = e.Portions[i];

            p.CopyAttributes(e);

            // ExportMesh sees the vertices as they are after PackVertices; the array that
            // PackVertices returned is put back into Vertices once the export is done.
            Point3D[] bak = p.PackVertices();
            ExportMesh(p, at);
            p.Vertices = bak;
        }
    }

    public static void ExportPoint(Point e, WriteDatabase.WriteSession at)
    {
        using (OdDbPoint p = OdDbPoint.createObject())
        {
            p.setPosition(ToOdPoint(e));

            // The point is appended before ApplyCommonProperties runs, the same order most
            // exporters in this class use.
            at.tm().appendOdDbEntity(p);

            EntityStyle.ApplyCommonProperties(e, p, at);
        }
    }

    /// <summary>
    /// Uses only Vertices[0]. A Point with an empty Vertices array throws IndexOutOfRangeException
    /// here.
    /// </summary>
    internal static OdGePoint3d ToOdPoint(Point e)
    {
        return new OdGePoint3d(e.Vertices[0].X, e.Vertices[0].Y, e.Vertices[0].Z);
    }

    public static OdGePoint3d ToOdPoint(Point3D e)
    {
        return new OdGePoint3d(e.X, e.Y, e.Z);
    }

    public static OdGeVector3d ToOdVector(Vector3D e)
    {
        return new OdGeVector3d(e.X, e.Y, e.Z);
    }

    public static OdGePlane ToOdPlane(Plane e)
    {
        // The plane is rebuilt from its origin and its X and Y axes; the normal is left for
        // OdGePlane to derive from those two vectors.
        return new OdGePlane(ToOdPoint(e.Origin), ToOdVector(e.AxisX), ToOdVector(e.AxisY));
    }

    public static void ExportLine(Line e, WriteDatabase.WriteSession at)
    {
        using (OdDbLine l = OdDbLine.createObject())
        {
            l.setStartPoint(ToOdPoint(e.StartPoint));
            l.setEndPoint(ToOdPoint(e.EndPoint));

            at.tm().appendOdDbEntity(l);

            EntityStyle.ApplyCommonProperties(e, l, at);
        }
    }

    /// <summary>
    /// Writes an infinite construction line. Its base point is Vertices[0] and its direction is
    /// copied component by component into setUnitDir, with no normalisation in this method.
    /// </summary>
    public static void ExportXline(Xline e, WriteDatabase.WriteSession at)
    {
        using (OdDbXline l = OdDbXline.createObject())
        {
            l.setBasePoint(ToOdPoint(e.Vertices[0]));
            l.setUnitDir(new OdGeVector3d(e.Direction.X, e.Direction.Y, e.Direction.Z));

            at.tm().appendOdDbEntity(l);

            EntityStyle.ApplyCommonProperties(e, l, at);
        }
    }

    public static void ExportArc(Arc e, WriteDatabase.WriteSession at)
    {
        // An arc that spans more than 359.999999 degrees is written as a full circle on the same
        // plane, centre and radius. For example, an AngleInDegrees of 360 takes this branch, while
        // 359.9 stays an arc.
        if (e.AngleInDegrees > 359.999999)
        {
            Circle c = new Circle(e.Plane, e.Center, e.Radius);
            // CopyAttributes gives the temporary circle the arc's layer, colour and other
            // attributes, so ApplyCommonProperties inside ExportCircle applies the arc's style.
            c.CopyAttributes(e);
            ExportCircle(c, at);
        }
        else
        {
            using (OdDbArc arc = OdDbArc.createObject())
            {
                // The arc is defined about the origin on the default XY plane, using the Domain
                // bounds directly as its start and end angles. transformBy with the arc's plane
                // matrix then moves it to its real centre and orientation.
                arc.setCenter(OdGePoint3d.kOrigin);
                arc.setRadius(e.Radius);
                arc.setStartAngle(e.Domain.t0);
                arc.setEndAngle(e.Domain.t1);

                arc.transformBy(EntityStyle.GetPlaneMatrix(e));

                at.tm().appendOdDbEntity(arc);

                EntityStyle.ApplyCommonProperties(e, arc, at);
            }
        }
    }

    /// <summary>
    /// Writes a circle at the origin with a +Z normal and then moves it with the circle's plane
    /// matrix, so the centre and orientation come only from that matrix.
    /// </summary>
    public static void ExportCircle(Circle e, WriteDatabase.WriteSession at)
    {
        using (OdDbCircle cir = OdDbCircle.createObject())
        {
            cir.setCenter(OdGePoint3d.kOrigin);
            cir.setNormal(OdGeVector3d.kZAxis);
            cir.setRadius(e.Radius);

            cir.transformBy(EntityStyle.GetPlaneMatrix(e));

            at.tm().appendOdDbEntity(cir);

            EntityStyle.ApplyCommonProperties(e, cir, at);
        }
    }

    /// <summary>
    /// Picks the longer radius as the major axis and returns minor over major as the ratio, so the
    /// ratio is never above 1. For RadiusX=2 and RadiusY=5 the results are axisX=(0,5,0), ratio 0.4
    /// and add=-π/2. The shift makes up for the major axis lying along local Y rather than X. When
    /// the radii are equal, the first branch is taken and the ratio is 1.
    /// </summary>
    public static void GetEllipseAxes(Ellipse e, out OdGeVector3d axisX, out double ratio, out double add)
    {
        add = 0;

        if (e.RadiusX >= e.RadiusY)
        {
            axisX = new OdGeVector3d(e.RadiusX, 0, 0);
            ratio = e.RadiusY / e.RadiusX;
        }
        else
        {
            axisX = new OdGeVector3d(0, e.RadiusY, 0);
            ratio = e.RadiusX / e.RadiusY;
            add = -Math.PI / 2;
        }
    }

    public static void ExportEllipticalArc(EllipticalArc e, WriteDatabase.WriteSession at)
    {
        OdGeVector3d axisX;
        double ratio;
        double add;
        GetEllipseAxes(e, out axisX, out ratio, out add);

        double start, end;
        // The Domain bounds, each shifted by add, go to EllipticalArc.GetIntervalOfAngles together
        // with both radii. The start and end values it returns are then normalised below.
        EllipticalArc.GetIntervalOfAngles(e.RadiusX, e.RadiusY, e.Domain.t0 + add, e.Domain.t1 + add, out start, out end);
        // Both ends are moved by the same 2π so that the span stays the same. For example, start
        // -0.5 and end 1.0 become about 5.78 and 7.28.
        if (start < 0)
        {
            start += 2 * Math.PI;
            end += 2 * Math.PI;
        }

        if (start > 2 * Math.PI)
        {
            start -= 2 * Math.PI;
            end -= 2 * Math.PI;
        }

        // A span wider than 2π, or narrower than 0.001 rad, is replaced by a full turn starting at
        // start. For example, start 1.0 and end 1.0005 become 1.0 and about 7.283.
        if (end - start > 2 * Math.PI || end - start < 0.001)
            end = start + 2 * Math.PI;

        using (OdDbEllipse ell = OdDbEllipse.createObject())
        {
            // The ellipse is defined at the origin with a +Z normal. It is appended first and only
            // then transformed by the arc's plane matrix, which places it in model space.
            ell.set(OdGePoint3d.kOrigin, OdGeVector3d.kZAxis, axisX, ratio, start, end);

            at.tm().appendOdDbEntity(ell);

            ell.transformBy(EntityStyle.GetPlaneMatrix(e));

            EntityStyle.ApplyCommonProperties(e, ell, at);
        }
    }

    /// <summary>
    /// Writes a full ellipse in the same way as ExportEllipticalArc, always over the 0 to 2π range.
    /// The add value from GetEllipseAxes is ignored because a full turn needs no shift.
    /// </summary>
    public static void ExportEllipse(Ellipse e, WriteDatabase.WriteSession at)
    {
        OdGeVector3d axisX; double ratio; double add;
        GetEllipseAxes(e, out axisX, out ratio, out add);

        using (OdDbEllipse ell = OdDbEllipse.createObject())
        {
            ell.set(OdGePoint3d.kOrigin, OdGeVector3d.kZAxis, axisX, ratio, 0.0, 2 * Math.PI);

            at.tm().appendOdDbEntity(ell);

            ell.transformBy(EntityStyle.GetPlaneMatrix(e));

            EntityStyle.ApplyCommonProperties(e, ell, at);
        }
    }

    /// <summary>
    /// Writes a three-point angular dimension. The points come from GetAngleArcPoints in
    /// coordinates local to e.Plane, with the vertex at the origin and Z dropped. The dimension is
    /// appended and given the common properties before its geometry is set.
    /// </summary>
    public static void ExportAngularDim(AngularDim e, WriteDatabase.WriteSession at)
    {
        using (OdDb3PointAngularDimension agDim = OdDb3PointAngularDimension.createObject())
        {
            agDim.setDatabaseDefaults(at.to());

            at.tm().appendOdDbEntity(agDim);

            EntityStyle.ApplyCommonProperties(e, agDim, at);

            Point3D P0, P1, P2, P3;
            GetAngleArcPoints(e, out P0, out P1, out P2, out P3);

            agDim.setCenterPoint(new OdGePoint3d());
            agDim.setXLine1Point(new OdGePoint3d(P0.X, P0.Y, 0));
            agDim.setXLine2Point(new OdGePoint3d(P1.X, P1.Y, 0));
            agDim.setArcPoint(new OdGePoint3d(P2.X, P2.Y, 0));
            agDim.setTextPosition(new OdGePoint3d(P3.X, P3.Y, 0));
            // Precision is cast to short for the angular decimal-places setting. A value outside
            // the short range wraps when it is cast.
            agDim.setDimadec((short)e.Precision);
            agDim.setDimensionText(e.TextOverride);
            agDim.setDimexo(e.ExtLineOffset);
            agDim.setDimexe(e.ExtLineExt);

            // Arrowheads are set before ApplyDimensionStyle, so anything the dimension style sets
            // afterwards overrides them.
            EntityStyle.SetArrowheads(agDim, e.LeftArrowhead, e.RightArrowhead);
            EntityStyle.ApplyDimensionStyle(e, agDim, at);
        }
    }

    /// <summary>
    /// Gathers the angular dimension's points in a frame where e.Plane has been mapped onto
    /// Plane.XY. If the entity has never been regenerated, it is regenerated so that Vertices
    /// exists; Vertices[4] supplies the text position. The arc point is the midpoint of an arc of
    /// e.Radius about the origin, between StartAngle and EndAngle.
    /// </summary>
    private static void GetAngleArcPoints(AngularDim e, out Point3D P0, out Point3D P1, out Point3D P2, out Point3D P3)
    {
        if (e.Vertices == null)
            e.Regen(new RegenParams(0, null));

        Transformation toXY = new Transformation();
        toXY.Rotation(e.Plane, Plane.XY);
        P0 = toXY * e.ExtLine1;
        P1 = toXY * e.ExtLine2;
        Arc arc = new Arc(Plane.XY, Point3D.Origin, e.Radius, e.StartAngle, e.EndAngle);
        P2 = arc.MidPoint;
        P3 = toXY * e.Vertices[4];
    }

    /// <summary>
    /// Writes an attribute definition. It is built at the origin, given its tag, value, prompt and
    /// flags, mirrored as needed, and then moved by the entity's plane matrix. The text style is
    /// assigned last.
    /// </summary>
    public static void ExportAttribute(Eyeshot.Entities.Attribute e, WriteDatabase.WriteSession at)
    {
        using (OdDbAttributeDefinition at1 = OdDbAttributeDefinition.createObject())
        {
            at.tm().appendOdDbEntity(at1);

            at1.setPosition(OdGePoint3d.kOrigin);

            at1.setTag(e.Tag);
            at1.setTextString(e.Value);
            at1.setPrompt(e.Prompt);

            at1.setHeight(e.Height);
            at1.setInvisible(e.Invisible);
            at1.setConstant(e.Constant);
            at1.setVerifiable(e.Verify);
            at1.setPreset(e.Preset);

            // Backward and UpsideDown are passed straight to mirrorInX and mirrorInY, before the
            // plane transform is applied.
            at1.mirrorInX(e.Backward);
            at1.mirrorInY(e.UpsideDown);
            // A WidthFactor of -1 is taken from the text style; see GetAttributeWidthFactor.
            at1.setWidthFactor(GetAttributeWidthFactor(e.WidthFactor, e.StyleName, at.tx()));
            TextHorzMode at2;
            TextVertMode at3;
            // WriteDatabase.rq fills in the horizontal and vertical modes from the Eyeshot
            // alignment through its out parameters.
            WriteDatabase.rq(e.Alignment, out at2, out at3);
            at1.setHorizontalMode(at2);
            at1.setVerticalMode(at3);

            at1.transformBy(EntityStyle.GetPlaneMatrix(e));

            EntityStyle.ApplyCommonProperties(e, at1, at);

            // override any of the above if there's a style
            at1.setTextStyle(at.su[(String.IsNullOrEmpty(e.StyleName) ? StringPool.GetString(-578129857) : e.StyleName)]);
        }
    }

    /// <summary>
    /// A Bar is written by passing its own vertices and triangles to WriteDatabase.rx. ExportJoint,
    /// ExportRegion and ExportMesh follow the same pattern.
    /// </summary>
    public static void ExportBar(Bar e, WriteDatabase.WriteSession at)
    {
        WriteDatabase.rx(e, e.Vertices, e.Triangles, at);
    }

    /// <summary>
    /// Writes a layout view as a viewport. When at.sc is set, the view is written as a block
    /// reference instead; that call compiles because View is a BlockReference.
    /// </summary>
    public static void ExportView(Eyeshot.Entities.View e, WriteDatabase.WriteSession at)
    {
        if (at.sc)
        {
            ExportBlockReference(e, at);
            return;
        }

        using (OdDbViewport vp = OdDbViewport.createObject())
        {
            vp.setDatabaseDefaults(at.to());

            at.tm().appendOdDbEntity(vp);

            // XData is set to null on the source view itself, before ApplyCommonProperties, so the
            // model entity no longer carries it after the export.
            e.XData = null;

            EntityStyle.ApplyCommonProperties(e, vp, at);

            // The visual style is looked up by name in the database's visual-style dictionary. A
            // VectorView always uses one key. A RasterView chooses by DisplayMode, and HiddenLines
            // and any unlisted mode share the VectorView key.
            OdDbDictionary vsd = (OdDbDictionary)at.to().getVisualStyleDictionaryId().openObject();
            OdDbObjectId vsdId;
            if (e is VectorView)
                vsdId = vsd.getAt(StringPool.GetString(-578131709));
            else
            {
                switch (((RasterView)e).DisplayMode)
                {
                    case displayType.Wireframe: vsdId = vsd.getAt(StringPool.GetString(-578131660)); break;
                    case displayType.Shaded: vsdId = vsd.getAt(StringPool.GetString(-578131676)); break;
                    case displayType.Rendered: vsdId = vsd.getAt(StringPool.GetString(-578131492)); break;
                    case displayType.Flat: vsdId = vsd.getAt(StringPool.GetString(-578131508)); break;
                    case displayType.HiddenLines: vsdId = vsd.getAt(StringPool.GetString(-578131709)); break;
                    default: vsdId = vsd.getAt(StringPool.GetString(-578131709)); break;
                }
            }
            vp.setVisualStyle(vsdId);

            Eyeshot.Camera cam = null;
            // Dispatcher.Invoke runs the lambda on the WPF application's dispatcher thread and
            // waits for it to finish, so cam is assigned before GetFrame reads it. The projection
            // mode is read there and decides between setPerspectiveOn and setPerspectiveOff.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                cam = (Eyeshot.Camera)e.Camera.Clone();
                // A non-null WindowCenter replaces the target of the cloned camera; e.Camera is
                // left unchanged because only the clone is modified.
                if (e.WindowCenter != null)
                    cam.Target = e.WindowCenter;

                if (cam.ProjectionMode == devDept.Graphics.projectionType.Perspective)
                    vp.setPerspectiveOn();
                else
                    vp.setPerspectiveOff();
            }));

            Vector3D camX, camY, camDirection;

            #region Transformation from arbitrary plane to plane XY
            Point3D dummy;
            // GetFrame yields the camera's X and Y axes and its view direction; the location
            // output is discarded.
            cam.GetFrame(out dummy, out camX, out camY, out camDirection);

            // The viewport UCS is placed at the origin with the camera's X and Y axes, and
            // setUcsPerViewport keeps that UCS specific to this viewport.
            vp.setUcs(OdGePoint3d.kOrigin,
                      new OdGeVector3d(camX.X, camX.Y, camX.Z),
                      new OdGeVector3d(camY.X, camY.Y, camY.Z));
            vp.setUcsPerViewport(true);

            vp.setViewDirection(new OdGeVector3d(camDirection.X, camDirection.Y, camDirection.Z));
            #endregion

            // The view centre is the camera location projected onto the plane through the origin
            // spanned by camX and camY. It is therefore expressed in the same axes as the UCS
            // above.
            Plane p = new Plane(Point3D.Origin, camX, camY);

            Point2D origin = p.Project(cam.Location);

            vp.setViewCenter(new OdGePoint2d(origin.X, origin.Y));
            // Width, height and centre come from the view's own layout values, with the centre set
            // at Z=0.
            vp.setWidth(e.Width);
            vp.setHeight(e.Height);
            vp.setCenterPoint(new OdGePoint3d(e.X, e.Y, 0));
            // The custom scale is e.Scale times the conversion factor between at.se and
            // at.tv().Units. For example, a Scale of 0.5 with a factor of 25.4 gives 12.7.
            double scaleFactor = devDept.Geometry.Utility.GetLinearUnitsConversionFactor(at.se, at.tv().Units);
            vp.setCustomScale(e.Scale * scaleFactor);
        }
    }

    /// <summary>
    /// Writes a block reference. The scale is split out of the transform: the scale factors go to
    /// setScaleFactors and the rest is applied as a rotation and translation. The transform is
    /// cloned so that normalising it does not change the entity. The full transformation from
    /// GetFullTransformation(at.tt()) is used only when the attributes are placed.
    /// </summary>
    public static void ExportBlockReference(BlockReference e, WriteDatabase.WriteSession at)
    {
        Transformation transformation = (Transformation)e.Transformation.Clone();
        Transformation fullTransformation = e.GetFullTransformation(at.tt());

        double scaleFactorX = e.GetScaleFactorX();
        double scaleFactorY = e.GetScaleFactorY();
        double scaleFactorZ = e.GetScaleFactorZ();

        // The block table record is found through WriteDatabase.ru from the block name with
        // surrounding whitespace trimmed.
        OdDbObjectId btrId = WriteDatabase.ru(at.to(), e.BlockName.Trim());

        using (OdDbBlockReference blkRef = OdDbBlockReference.createObject())
        {
            blkRef.setPosition(OdGePoint3d.kOrigin);
            blkRef.setBlockTableRecord(btrId);

            at.tm().appendOdDbEntity(blkRef);

            // extract the block scale factors
            blkRef.setScaleFactors(new OdGeScale3d(scaleFactorX, scaleFactorY, scaleFactorZ));

            // and normalise the transform for it
            transformation[0, 0] /= scaleFactorX;
            // Dividing each axis column by its scale factor leaves unit-length axes. For example,
            // a column (2,0,0) with scaleFactorX=2 becomes (1,0,0); the translation column is not
            // touched.
            transformation[1, 0] /= scaleFactorX;
            transformation[2, 0] /= scaleFactorX;
            transformation[0, 1] /= scaleFactorY;
            transformation[1, 1] /= scaleFactorY;
            transformation[2, 1] /= scaleFactorY;
            transformation[0, 2] /= scaleFactorZ;
            transformation[1, 2] /= scaleFactorZ;
            transformation[2, 2] /= scaleFactorZ;

            // extract the orientation
            Plane p = Plane.XY; p.TransformBy(transformation);
            // The normalised transform is turned into a matrix by transforming the XY plane. A
            // matrix that is not scaled-orthogonal, for example one with shear, is rejected with
            // an EyeshotException before anything is applied to the reference.
            OdGeMatrix3d mtn = EntityStyle.GetPlaneMatrix(p);
            if (!mtn.isScaledOrtho())
                throw new EyeshotException(StringPool.GetString(-578131464));
            // The reference was created at the origin, so this single transform sets both its
            // insertion point and its rotation.
            blkRef.transformBy(mtn);

            // write any attributes
            WriteAttributes(e, at, blkRef, fullTransformation, scaleFactorX, scaleFactorY, scaleFactorZ);

            // Common properties are applied after the attributes have been written.
            EntityStyle.ApplyCommonProperties(e, blkRef, at);

            Block b = at.tt()[e.BlockName];
            // A BlockEx whose ExportMode is anything other than Entities has its reference pointed
            // at the id stored in at.tk()[e.BlockName].ui instead of the record found earlier.
            if (b is BlockEx && ((BlockEx)b).ExportMode != WriteAutodesk.blockExportType.Entities)
            {
                blkRef.setBlockTableRecord(at.tk()[e.BlockName].ui);
            }
        }
    }

    /// <summary>
    /// Adds one attribute to blkRef for each entry in e.Attributes. Each attribute is placed
    /// through the block reference's full transformation and then normalised by the same scale
    /// factors as the reference.
    /// </summary>
    private static void WriteAttributes(BlockReference e, WriteDatabase.WriteSession at, OdDbBlockReference blkRef, Transformation transformation, double scaleFactorX, double scaleFactorY, double scaleFactorZ)
    {
        if (e.Attributes.Count > 0)
        {
            foreach (KeyValuePair<String, AttributeReference> de in e.Attributes)
            {
                AttributeReference eref = de.Value;

                using (OdDbAttribute ad = OdDbAttribute.createObject())
                {
                    ad.setDatabaseDefaults(at.to());
                    // The attribute is appended to the block reference before its properties are
                    // set, so each property is set on an attribute that is already attached.
                    blkRef.appendAttribute(ad);

                    String tag = de.Key;
                    // Keys that contain the pooled string are cut at its first occurrence, so the
                    // tag written is only the text before it.
                    if (tag.Contains(StringPool.GetString(-578127897)))
                        tag = tag.Substring(0, tag.IndexOf(StringPool.GetString(-578127897)));
                    ad.setTag(tag);
                    ad.setTextString(eref.Value);
                    // Height scales with the Y factor, and the width factor is multiplied by X
                    // over Y. For example, with scaleFactorX=2, scaleFactorY=1, a height of 1 and
                    // a width factor of 1, the height stays 1 and the width factor becomes 2.
                    ad.setHeight(eref.Height * scaleFactorY);
                    ad.setInvisible(eref.Invisible);
                    ad.mirrorInX(eref.Backward);
                    ad.mirrorInY(eref.UpsideDown);
                    double widthFactor = GetAttributeWidthFactor(eref.WidthFactor, eref.StyleName, at.tx());
                    ad.setWidthFactor(widthFactor * scaleFactorX / scaleFactorY);
                    TextHorzMode ah;
                    TextVertMode av;
                    WriteDatabase.rq(eref.Alignment, out ah, out av);
                    ad.setHorizontalMode(ah);
                    ad.setVerticalMode(av);

                    // transform the attribute (always relative to block entity)
                    Plane pl = eref.Plane;
                    Transformation adxf = new Transformation(pl.Origin, pl.AxisX, pl.AxisY, pl.AxisZ);
                    // The attribute's own plane frame is multiplied by the block reference's full
                    // transformation, which expresses it in model space.
                    adxf = transformation * adxf;

                    // normalise the transform
                    Transformation normAdxf = adxf;
                    // The same column-by-column division as in ExportBlockReference removes the
                    // scale, because that scale is already carried by the height and width factor
                    // set above.
                    normAdxf[0, 0] /= scaleFactorX;
                    normAdxf[1, 0] /= scaleFactorX;
                    normAdxf[2, 0] /= scaleFactorX;
                    normAdxf[0, 1] /= scaleFactorY;
                    normAdxf[1, 1] /= scaleFactorY;
                    normAdxf[2, 1] /= scaleFactorY;
                    normAdxf[0, 2] /= scaleFactorZ;
                    normAdxf[1, 2] /= scaleFactorZ;
                    normAdxf[2, 2] /= scaleFactorZ;

                    // retrieve the position and orientation
                    Plane adp = Plane.XY; adp.TransformBy(normAdxf);
                    // Transforming the XY plane by the normalised matrix gives the attribute's
                    // origin and axes, and these become its placement matrix.
                    ad.transformBy(EntityStyle.GetPlaneMatrix(adp));

                    EntityStyle.ApplyCommonProperties(eref, ad, at);

                    // override any of the above if there's a style
                    ad.setTextStyle(at.su[(String.IsNullOrEmpty(eref.StyleName) ? StringPool.GetString(-578129857) : eref.StyleName)]);
                }
            }
        }
    }

    /// <summary>
    /// Resolves a text width factor. Any value other than -1 is returned as it is. A value of -1
    /// means the factor comes from the named text style, and an empty or null style name falls back
    /// to the style keyed by the pooled default name. A style name missing from textStyles makes
    /// the indexer fail.
    /// </summary>
    private static double GetAttributeWidthFactor(double widthFactor, string styleName, TextStyleKeyedCollection textStyles)
    {
        if (widthFactor == -1d)
        {
            if (string.IsNullOrEmpty(styleName))
            {
                return textStyles[StringPool.GetString(-578129857)].WidthFactor;
            }
            return textStyles[styleName].WidthFactor;
        }
        return widthFactor;
    }
    #endregion

    #region CompositeCurve

    /// <summary>
    /// Writes a composite curve as one lightweight polyline when it is planar and made only of
    /// lines and arcs. Otherwise each sub-curve is exported as a separate entity.
    /// </summary>
    public static void ExportCompositeCurve(CompositeCurve e, WriteDatabase.WriteSession at, BackgroundWorker worker, DoWorkEventArgs ev)
    {
        // The planarity tolerance scales with the curve's size when a bounding box exists. For
        // example, a box diagonal of 1000 gives 1e-6; without a box it stays 1e-9.
        double planarTolerance = 1.0e-09;
        if (e.BoxMin != null)
            planarTolerance *= e.BoxSize.Diagonal;

        Plane compositePlane;
        bool isCompositePlanar = e.IsPlanar(planarTolerance, out compositePlane);
        // A single-curve composite never becomes a polyline; it falls through to the else branch,
        // which writes that curve through WriteEntity.
        bool toLWPolyline = e.CurveList.Count != 1;
        if (toLWPolyline)
        {
            foreach (ICurve item in e.CurveList)
            {
                if ((!(item is Line) && !(item is Arc)))
                {
                    toLWPolyline = false;
                    break;
                }
            }
        }

        if (isCompositePlanar && toLWPolyline)
        {
            // change the orientation of the composite plane (and its contents) to lie flush onto the xy-plane
            Transformation toXY = new Transformation();
            toXY.Rotation(compositePlane, Plane.XY);

            // A closed chain of N curves needs N vertices and an open chain needs N+1. For
            // example, three open segments give four vertices.
            int verticesCount = e.IsClosed ? e.CurveList.Count : e.CurveList.Count + 1;

            using (OdDbPolyline polyline = OdDbPolyline.createObject())
            {
                polyline.reset(false, (uint)(e.CurveList.Count + 1));

                at.tm().appendOdDbEntity(polyline);

                // The first vertex is the start of the first curve, and each later vertex is the
                // end of curve i-1. After rotation onto XY only X and Y are kept, which is valid
                // because the curve was checked to be planar.
                Point3D va = toXY * e.CurveList[0].StartPoint;
                polyline.addVertexAt(0, new OdGePoint2d(va[0], va[1]), 0.0, 0.0, 0.0);
                for (int i = 1; i < verticesCount; i++)
                {
                    ICurve curve = e.CurveList[i - 1];

                    Point3D vb = toXY * curve.EndPoint;
                    polyline.addVertexAt((uint)i, new OdGePoint2d(vb[0], vb[1]), 0.0, 0.0, 0.0);
                }

                // Set the bulge value for each segment of the polyline different than zero to define the arcs
                for (int i = 0; i < e.CurveList.Count; ++i)
                {
                    Entity o = (Entity)e.CurveList[i];
                    if (o is Arc)
                    {
                        Arc arc = (Arc)o;

                        // bulge = Tan(angle/4)
                        double bulge = Math.Tan(arc.AngleInRadians / 4.0);

                        // bulge > 0 => arc is counterclockwise
                        if (Vector3D.AreCoincident(arc.Plane.AxisZ, compositePlane.AxisZ))
                        {
                            polyline.setBulgeAt((uint)i, bulge);
                        }
                        // bulge < 0 => arc is clockwise
                        else
                        {
                            polyline.setBulgeAt((uint)i, -bulge);
                        }
                    }
                }

                // The polyline was built flat on XY, so the composite plane's matrix moves it back
                // to the curve's real position. The closed flag is set after that move.
                OdGeMatrix3d mtn = EntityStyle.GetPlaneMatrix(compositePlane);
                polyline.transformBy(mtn);
                polyline.setClosed(e.IsClosed);

                EntityStyle.ApplyCommonProperties(e, polyline, at);
            }
        }
        else
        {
            // Each sub-curve gets the composite's attributes and goes through WriteEntity, so the
            // layer filter applies to it and nested composites are handled recursively.
            // CopyAttributes changes the sub-curve objects that the composite holds.
            foreach (ICurve item in e.CurveList)
            {
                Entity ent = (Entity)item;
                ent.CopyAttributes(e);
                WriteEntity(ent, at, worker, ev);
            }
        }
    }
    #endregion

    #region DiametricDim
    /// <summary>
    /// Writes a diametric dimension in coordinates local to its plane, with the centre at the
    /// origin. The far chord point is the chord point mirrored through that centre.
    /// </summary>
    public static void ExportDiametricDim(DiametricDim e, WriteDatabase.WriteSession at)
    {
        using (OdDbDiametricDimension dmDim = OdDbDiametricDimension.createObject())
        {
            dmDim.setDatabaseDefaults(at.to());

            at.tm().appendOdDbEntity(dmDim);

            EntityStyle.ApplyCommonProperties(e, dmDim, at);

            Point3D P0, P3;
            // Passing true halves Distance, so P0 lies one radius from the centre in the direction
            // of the text.
            GetArcPoints(e, true, out P0, out P3);

            dmDim.setChordPoint(new OdGePoint3d(P0.X, P0.Y, 0));
            dmDim.setFarChordPoint(new OdGePoint3d(-P0.X, -P0.Y, 0));
            // The leader length is set to 0 and the text is placed explicitly through
            // setTextPosition.
            dmDim.setLeaderLength(0);
            dmDim.setTextPosition(new OdGePoint3d(P3.X, P3.Y, 0));

            // CenterMarkSize is written as the centre-mark size setting, and Precision is cast to
            // short for the decimal places.
            dmDim.setDimcen(e.CenterMarkSize);
            dmDim.setDimdec((short)e.Precision);
            dmDim.setDimensionText(e.TextOverride);

            EntityStyle.SetArrowheads(dmDim, e.LeftArrowhead, e.RightArrowhead);
            EntityStyle.ApplyDimensionStyle(e, dmDim, at);
        }
    }
    #endregion

    #region Joint
    public static void ExportJoint(Eyeshot.Entities.Joint e, WriteDatabase.WriteSession at)
    {
        WriteDatabase.rx(e, e.Vertices, e.Triangles, at);
    }
    #endregion

    #region LinearDim
    /// <summary>
    /// Writes a linear dimension as a rotated dimension with rotation 0. Its points are in
    /// coordinates local to the dimension plane, with the first extension line at the origin.
    /// </summary>
    public static void ExportLinearDim(LinearDim e, WriteDatabase.WriteSession at)
    {
        using (OdDbRotatedDimension rdDim = OdDbRotatedDimension.createObject())
        {
            rdDim.setDatabaseDefaults(at.to());
            at.tm().appendOdDbEntity(rdDim);

            EntityStyle.ApplyCommonProperties(e, rdDim, at);

            rdDim.setRotation(0);

            Point3D p0, p1, dimLinePoint, textPosition;
            GetLinearPoints(e, out p0, out p1, out dimLinePoint, out textPosition);

            rdDim.setXLine1Point(new OdGePoint3d(p0.X, p0.Y, 0));
            rdDim.setXLine2Point(new OdGePoint3d(p1.X, p1.Y, 0));
            rdDim.setDimLinePoint(new OdGePoint3d(dimLinePoint.X, dimLinePoint.Y, 0));
            rdDim.setTextPosition(new OdGePoint3d(textPosition.X, textPosition.Y, 0));
            rdDim.setDimdec((short)e.Precision);
            rdDim.setDimensionText(e.TextOverride);
            rdDim.setDimexo(e.ExtLineOffset);
            rdDim.setDimexe(e.ExtLineExt);

            // The suppress flags are the inverse of the Show flags, so ShowExtLine1=false becomes
            // a suppressed first extension line.
            rdDim.setDimse1(!e.ShowExtLine1);
            rdDim.setDimse2(!e.ShowExtLine2);

            EntityStyle.SetArrowheads(rdDim, e.LeftArrowhead, e.RightArrowhead);
            EntityStyle.ApplyDimensionStyle(e, rdDim, at);
        }
    }

    /// <summary>
    /// Unlike the angular, ordinate and radial helpers, this one does not regenerate a dimension
    /// that has no Vertices; it throws an EyeshotException. The first point is fixed at the local
    /// origin, the dimension-line point is Vertices[1], and the text position is DimLinePosition.
    /// </summary>
    private static void GetLinearPoints(LinearDim e, out Point3D p0, out Point3D p1, out Point3D dimLinePoint, out Point3D textPosition)
    {
        if (e.Vertices == null)
            throw new EyeshotException(StringPool.GetString(-578131887));

        p0 = Point3D.Origin;

        Transformation toXY = new Transformation();
        toXY.Rotation(e.Plane, Plane.XY);
        p1 = toXY * e.ExtLine2;
        dimLinePoint = toXY * e.Vertices[1];
        textPosition = toXY * e.DimLinePosition;
    }

    #endregion

    #region OrdinateDim
    /// <summary>
    /// Writes an ordinate dimension. IsVertical selects useXAxis and anything else selects
    /// useYAxis. The points are mapped into the dimension plane's local XY.
    /// </summary>
    public static void ExportOrdinateDim(OrdinateDim e, WriteDatabase.WriteSession at)
    {
        using (OdDbOrdinateDimension orDim = OdDbOrdinateDimension.createObject())
        {
            orDim.setDatabaseDefaults(at.to());

            at.tm().appendOdDbEntity(orDim);

            EntityStyle.ApplyCommonProperties(e, orDim, at);

            if (e.IsVertical)
                orDim.useXAxis();
            else
                orDim.useYAxis();

            // Get Points and transform to plane XY
            Point3D p0, p1, p2, textMidPoint;
            GetOrdinatePoints(e, out p0, out p1, out p2, out textMidPoint);

            // Set Points
            orDim.setOrigin(new OdGePoint3d(p0.X, p0.Y, 0));
            orDim.setDefiningPoint(new OdGePoint3d(p1.X, p1.Y, 0));
            orDim.setLeaderEndPoint(new OdGePoint3d(p2.X, p2.Y, 0));
            orDim.setTextPosition(new OdGePoint3d(textMidPoint.X, textMidPoint.Y, 0));

            orDim.setDimdec((short)e.Precision);
            orDim.setDimensionText(e.TextOverride);
            orDim.setDimexo(e.ExtLineOffset);

            Vector3D ocsX, ocsY;
            // The horizontal rotation is the angle between the arbitrary-axis X direction for the
            // plane normal and the plane's own X axis, as computed by Vector3D.AngleBetween.
            Transformation.AutocadOCS(e.Plane.AxisZ, out ocsX, out ocsY);
            double beta = Vector3D.AngleBetween(new Plane(Point3D.Origin, ocsX, ocsY).AxisX, e.Plane.AxisX);
            orDim.setHorizontalRotation(beta);

            EntityStyle.ApplyDimensionStyle(e, orDim, at);
        }
    }

    /// <summary>
    /// Regenerates the dimension when Vertices is null and then maps the origin, defining point,
    /// leader end and text position into the dimension plane's local XY.
    /// </summary>
    private static void GetOrdinatePoints(OrdinateDim e, out Point3D p0, out Point3D p1, out Point3D p2, out Point3D textMidPoint)
    {
        if (e.Vertices == null)
            e.Regen(0);

        Transformation toXY = new Transformation();
        toXY.Rotation(e.Plane, Plane.XY);
        p0 = toXY * e.Origin;
        p1 = toXY * e.DefiningPoint;
        p2 = toXY * e.LeaderEndPoint;
        textMidPoint = toXY * e.DimLinePosition;
    }
    #endregion

    #region Leader
    /// <summary>
    /// Writes a leader whose vertices are mapped into the leader plane's local frame, keeping Z,
    /// and then moves the whole leader with its plane matrix.
    /// </summary>
    public static void ExportLeader(Leader e, WriteDatabase.WriteSession at)
    {
        using (OdDbLeader ldr = OdDbLeader.createObject())
        {
            ldr.setDatabaseDefaults(at.to());

            at.tm().appendOdDbEntity(ldr);

            EntityStyle.ApplyCommonProperties(e, ldr, at);

            if (e.Vertices == null)
                e.Regen(0);

            Transformation toXY = new Transformation();
            toXY.Rotation(e.Plane, Plane.XY);

            foreach (Point3D ep in e.Vertices)
            {
                Point3D p = toXY * ep;
                ldr.appendVertex(new OdGePoint3d(p.X, p.Y, p.Z));
            }

            OdDbObjectId arrowheadExtr;
            // To get the object id for e.Arrowhead, the arrowhead is set on the leader's dimension
            // style record and read back, and then the previous value is restored. The style
            // record ends up unchanged, and the id is stored on the leader itself through
            // setDimldrblk.
            using (OdDbDimStyleTableRecord rec = (OdDbDimStyleTableRecord)ldr.dimensionStyle().openObject(OpenMode.kForWrite))
            {
                OdDbHardPointerId tmp1 = rec.dimblk1();

                rec.setDimblk1(ReadAutodesk.mn(e.Arrowhead));
                arrowheadExtr = rec.dimblk1();

                rec.setDimblk1(tmp1);
            }

            ldr.setDimldrblk(arrowheadExtr);

            // The scale and arrowhead size are set after the plane transform has been applied.
            ldr.transformBy(EntityStyle.GetPlaneMatrix(e));
            ldr.setDimscale(e.Scale);
            ldr.setDimasz(e.ArrowheadSize);
        }
    }
    #endregion

    #region LinearPath
    /// <summary>
    /// Writes a polyline. A path that is planar within 1e-6 becomes a lightweight polyline in its
    /// plane's object coordinate system; any other path becomes a 3D polyline with world
    /// coordinates. This tolerance is absolute, unlike the size-scaled tolerance in
    /// ExportCompositeCurve.
    /// </summary>
    public static void ExportLinearPath(LinearPath e, WriteDatabase.WriteSession at)
    {
        double planarTolerance = 1.0e-06;
        // A closed path is taken to repeat its first vertex at the end, so the last vertex is
        // dropped. For example, five vertices on a closed path give four polyline vertices.
        int verticesCount = e.IsClosed ? e.Vertices.Length - 1 : e.Vertices.Length;
        if (e.IsPlanar(planarTolerance, out Plane pl))
        {
            using (OdDbPolyline polyline = OdDbPolyline.createObject())
            {
                polyline.reset(false, (uint)verticesCount);

                at.tm().appendOdDbEntity(polyline);

                polyline.setNormal(new OdGeVector3d(pl.AxisZ.X, pl.AxisZ.Y, pl.AxisZ.Z));
                // With the plane written as ax+by+cz+D=0 and a unit normal, -D is the plane's
                // distance along the normal. For example, the plane z=3 with a +Z normal has D=-3,
                // which gives an elevation of 3.
                polyline.setElevation(-pl.Equation.D);

                polyline.setConstantWidth(e.GlobalWidth);

                // Vertices are projected onto a plane built from the normal's object coordinate
                // system, which puts them in the 2D frame that goes with setNormal and
                // setElevation.
                Plane toXY = ReadAutodesk.CreatePlaneFromOcs(pl.AxisZ.ToArray());

                for (uint i = 0; i < verticesCount; i++)
                {
                    Point2D vertex = toXY.Project(e.Vertices[i]);
                    OdGePoint2d vtx = new OdGePoint2d(vertex.X, vertex.Y);
                    polyline.addVertexAt(i, vtx, 0.0, 0, 0);
                }

                polyline.setClosed(e.IsClosed);

                EntityStyle.ApplyCommonProperties(e, polyline, at);
            }
        }
        else
        {
            using (OdDb3dPolyline polyline = OdDb3dPolyline.createObject())
            {
                at.tm().appendOdDbEntity(polyline);

                // Without a planar frame, the vertices are copied as world coordinates into a
                // simple, non-spline 3D polyline.
                polyline.setPolyType(Poly3dType.k3dSimplePoly);

                for (int i = 0; i < verticesCount; i++)
                {
                    using (OdDb3dPolylineVertex vtx = OdDb3dPolylineVertex.createObject())
                    {
                        vtx.setPosition(new OdGePoint3d(e.Vertices[i].X, e.Vertices[i].Y, e.Vertices[i].Z));
                        polyline.appendVertex(vtx);
                    }
                }

                if (e.IsClosed)
                    polyline.makeClosed();
                else
                    polyline.makeOpen();

                EntityStyle.ApplyCommonProperties(e, polyline, at);
            }
        }
    }
    #endregion

    #region MultilineText
    /// <summary>
    /// This method always throws an EyeshotException and has no other path.
    /// </summary>
    public OdGeCurve2d ToOdCurve2dUnsupported(Transformation toSketch)
    {
        throw new EyeshotException(StringPool.GetString(-578131845));
    }

    /// <summary>
    /// Writes multiline text. The contents are rewritten for per-line width factors, the text is
    /// laid out at the origin and moved by the plane matrix, and the style and attachment are set
    /// last.
    /// </summary>
    public static void ExportMultilineText(MultilineText e, WriteDatabase.WriteSession at)
    {
        using (OdDbMText mt = OdDbMText.createObject())
        {
            at.tm().appendOdDbEntity(mt);

            mt.setContents(ConvertContentsForWidthFactors(e.TextString, e.WidthFactors,
                                  at.tz(e.StyleName).WidthFactor));

            // The line spacing factor is LineSpaceDistance divided by Height, times 3/5. For
            // example, a height of 2.5 and a distance of 4.1667 give 1.0. A factor outside the
            // range 0.25 to 4 throws before anything else is set.
            double spacing = e.LineSpaceDistance / e.Height * 3d / 5d;
            if (spacing < 0.25 || spacing > 4)
                throw new EyeshotException(StringPool.GetString(-578131940));

            mt.setTextHeight(e.Height);
            mt.setLineSpacingFactor(e.LineSpaceDistance / e.Height * 3d / 5d);
            mt.setWidth(e.RectWidth);
            mt.setHeight(e.RectHeight);
            mt.setLocation(OdGePoint3d.kOrigin);

            mt.transformBy(EntityStyle.GetPlaneMatrix(e));

            EntityStyle.ApplyCommonProperties(e, mt, at);

            // override any of the above if there's a style
            mt.setTextStyle(at.su[(string.IsNullOrEmpty(e.StyleName) ? StringPool.GetString(-578129857) : e.StyleName)]);

            TextHorzMode thm;
            TextVertMode tvm;
            // The attachment is the return value of WriteDatabase.rq; its out parameters are not
            // used here.
            mt.setAttachment(WriteDatabase.rq(e.Alignment, out thm, out tvm));
        }
    }

    /// <summary>
    /// Inserts width-factor changes into the text, line by line. Line i uses widthFactors[i], and
    /// -1 or a missing entry means defaultScale. A prefix is added only when the factor changes
    /// from the previous line. For example, with a default of 1 and factors [2,-1,-1] over three
    /// lines, lines one and two get prefixes and line three does not.
    /// </summary>
    private static string ConvertContentsForWidthFactors(string textString, double[] widthFactors, double defaultScale)
    {
        string lf = System.Environment.NewLine;

        double currentScale = defaultScale;

        // The first line is handled here because the loop below only looks at text after each line
        // break; this is why position starts at 1.
        if (widthFactors != null && widthFactors[0] != -1d && widthFactors[0] != defaultScale)
        {
            currentScale = widthFactors[0];
            textString = string.Concat(StringPool.GetString(-578131749), widthFactors[0], StringPool.GetString(-578131776), textString);
        }

        int sep, position = 1;
        string first, second;
        double scale;
        while (true)
        {
            // Each pass splits the text at its first remaining Environment.NewLine and joins the
            // two halves with the pooled separator string instead.
            sep = textString.IndexOf(lf);
            if (sep < 0)
                break;

            first = textString.Substring(0, sep);
            second = textString.Substring(sep + lf.Length, textString.Length - sep - lf.Length);

            if (widthFactors != null && widthFactors.Length > position)
            {
                scale = widthFactors[position] != -1d ? widthFactors[position] : defaultScale;
                if (scale != currentScale)
                {
                    currentScale = scale;
                    second = string.Concat(StringPool.GetString(-578131749), scale, StringPool.GetString(-578131776), second);
                }
            }

            position++;
            textString = first + StringPool.GetString(-578127929) + second;
        }

        return textString;
    }
    #endregion

    #region Picture

    /// <summary>
    /// Writes a picture as a raster image. The image is saved under a name built from at.ti(), the
    /// counter at.sh and a pooled extension. The post-increment gives each picture in the session a
    /// different number.
    /// </summary>
    public static void ExportPicture(Picture e, WriteDatabase.WriteSession at)
    {
        string tmp = at.ti() + (at.sh++) + StringPool.GetString(-578131768);

        try
        {
            if (e.Image is System.Drawing.Bitmap)
            {
                ((System.Drawing.Bitmap)e.Image).Save(tmp);
            }
            else
            {
                // An image that is not a Bitmap is copied into a new Bitmap so that it can be
                // saved, and that copy is disposed after saving.
                System.Drawing.Bitmap bm = new System.Drawing.Bitmap(e.Image);
                bm.Save(tmp);
                bm.Dispose();
            }
        }
        catch
        {
        }

        using (OdDbDictionary dict = (OdDbDictionary)at.td().openObject(OpenMode.kForWrite))
        {
            using (OdDbRasterImageDef imageDef = OdDbRasterImageDef.createObject())
            {
                string relPath = System.IO.Path.GetFileName(tmp);

                // The image definition is stored in the dictionary returned by at.td() under the
                // bare file name, and it refers to the file by that same name.
                OdDbObjectId id = dict.setAt(relPath, imageDef);

                imageDef.setSourceFileName(relPath);

                // The raster descriptor takes the image's pixel width and height, with inches as
                // its units.
                using (OdGiRasterImage image = OdGiRasterImageDesc.createObject((uint)e.Image.Width, (uint)e.Image.Height, OdGiRasterImage.Units.kInch))
                {
                    imageDef.setImage(image, true);

                    using (OdDbRasterImage imageEntity = OdDbRasterImage.createObject())
                    {
                        imageEntity.setDatabaseDefaults(at.to());
                        at.tm().appendOdDbEntity(imageEntity);
                        imageEntity.setImageDefId(id);

                        // Scaling the plane's axes by Width and Height makes the image cover
                        // exactly e.Width by e.Height in model units, starting at the plane
                        // origin.
                        Vector3D cx = e.Plane.AxisX * e.Width;
                        Vector3D cy = e.Plane.AxisY * e.Height;

                        imageEntity.setOrientation(new OdGePoint3d(e.Plane.Origin.X, e.Plane.Origin.Y, e.Plane.Origin.Z),
                                                   new OdGeVector3d(cx.X, cx.Y, cx.Z),
                                                   new OdGeVector3d(cy.X, cy.Y, cy.Z));

                        imageEntity.setDisplayOpt(OdDbRasterImage.ImageDisplayOpt.kShow | OdDbRasterImage.ImageDisplayOpt.kShowUnAligned | OdDbRasterImage.ImageDisplayOpt.kTransparent, true);

                        EntityStyle.ApplyCommonProperties(e, imageEntity, at);
                    }
                }
            }
        }
    }

    #endregion

    #region PointCloud
    /// <summary>
    /// Writes a point cloud as a new block holding one point entity per vertex, plus a block
    /// reference to that block. The block name is the pooled prefix followed by the first counter
    /// value not already used in the block table.
    /// </summary>
    public static void ExportPointCloud(PointCloud e, WriteDatabase.WriteSession at)
    {
        int count = 0;
        bool found = false;
        String nm = StringPool.GetString(-578131713) + count;

        using (OdDbBlockTable blockTable = (OdDbBlockTable)at.to().getBlockTableId().openObject(OpenMode.kForWrite))
        {
            OdDbSymbolTableIterator iterator = blockTable.newIterator();

            // The whole table is scanned again for each candidate name. For example, if the names
            // with 0 and 1 exist, two scans find them and the third confirms that 2 is free.
            while (true)
            {
                iterator.start(true);

                while (!iterator.done())
                {
                    using (OdDbBlockTableRecord record = (OdDbBlockTableRecord)iterator.getRecord(OpenMode.kForRead))
                    {
                        if (record.getName() == nm)
                        {
                            found = true;
                            break;
                        }
                    }

                    iterator.step();
                }

                if (!found)
                    break;

                count++;
                nm = StringPool.GetString(-578131713) + count;
                found = false;
            }

            using (OdDbBlockTableRecord blockTableRecord = OdDbBlockTableRecord.createObject())
            {
                blockTableRecord.setName(nm);
                // The block origin and the reference position are both Vertices[0], so the points
                // appear at their original coordinates.
                blockTableRecord.setOrigin(new OdGePoint3d(e.Vertices[0].X, e.Vertices[0].Y, e.Vertices[0].Z));

                blockTable.add(blockTableRecord);

                foreach (Point3D p in e.Vertices)
                {
                    using (OdDbPoint odPoint = OdDbPoint.createObject())
                    {
                        odPoint.setPosition(new OdGePoint3d(p.X, p.Y, p.Z));
                        blockTableRecord.appendOdDbEntity(odPoint);

                        // set the color for each point
                        switch (e.Nature)
                        {
                            // Shaded clouds give each point a ByBlock colour, so the points take
                            // the reference's colour. Multicolor clouds use each point's own RGB,
                            // which requires every vertex to be a PointRGB for the cast to
                            // succeed. Other natures leave the point colour unchanged.
                            case PointCloud.natureType.Shaded:
                                OdCmColor cmColor = new OdCmColor(OdCmEntityColor.Items_ColorMethod.kByBlock);
                                cmColor.setColorIndex(0);
                                odPoint.setColor(cmColor);
                                break;
                            case PointCloud.natureType.Multicolor:
                                odPoint.setColor(EntityStyle.MakeColor(((PointRGB)p).R, ((PointRGB)p).G, ((PointRGB)p).B, at.sy()));
                                break;
                        }
                    }
                }

                using (OdDbBlockReference blockReference = OdDbBlockReference.createObject())
                {
                    blockReference.setPosition(new OdGePoint3d(e.Vertices[0].X, e.Vertices[0].Y, e.Vertices[0].Z));
                    blockReference.setBlockTableRecord(blockTableRecord.objectId());

                    at.tm().appendOdDbEntity(blockReference);

                    EntityStyle.ApplyCommonProperties(e, blockReference, at);
                }
            }
        }
    }
    #endregion

    #region Quad
    /// <summary>
    /// Writes a quad as a four-vertex face. Bits 1, 2, 4 and 8 of VisibleEdgeFlag control edges 0
    /// to 3 in turn. For example, a flag of 5 makes edges 0 and 2 visible and edges 1 and 3
    /// invisible.
    /// </summary>
    public static void ExportQuad(Quad e, WriteDatabase.WriteSession at)
    {
        using (OdDbFace wipeOut = OdDbFace.createObject())
        {
            wipeOut.setVertexAt(0, new OdGePoint3d(e.Vertices[0].X, e.Vertices[0].Y, e.Vertices[0].Z));
            wipeOut.setVertexAt(1, new OdGePoint3d(e.Vertices[1].X, e.Vertices[1].Y, e.Vertices[1].Z));
            wipeOut.setVertexAt(2, new OdGePoint3d(e.Vertices[2].X, e.Vertices[2].Y, e.Vertices[2].Z));
            wipeOut.setVertexAt(3, new OdGePoint3d(e.Vertices[3].X, e.Vertices[3].Y, e.Vertices[3].Z));

            if ((e.VisibleEdgeFlag & 1) != 0)
                wipeOut.makeEdgeVisibleAt(0);
            else
                wipeOut.makeEdgeInvisibleAt(0);

            if ((e.VisibleEdgeFlag & 2) != 0)
                wipeOut.makeEdgeVisibleAt(1);
            else
                wipeOut.makeEdgeInvisibleAt(1);

            if ((e.VisibleEdgeFlag & 4) != 0)
                wipeOut.makeEdgeVisibleAt(2);
            else
                wipeOut.makeEdgeInvisibleAt(2);

            if ((e.VisibleEdgeFlag & 8) != 0)
                wipeOut.makeEdgeVisibleAt(3);
            else
                wipeOut.makeEdgeInvisibleAt(3);

            // Here the face is appended only after its vertices and edge visibility are set.
            at.tm().appendOdDbEntity(wipeOut);

            EntityStyle.ApplyCommonProperties(e, wipeOut, at);
        }
    }

    #endregion

    #region RadialDim
    /// <summary>
    /// Writes a radial dimension about the local origin. Both arrowhead slots get e.Arrowhead
    /// because a radial dimension has only one.
    /// </summary>
    public static void ExportRadialDim(RadialDim e, WriteDatabase.WriteSession at)
    {
        using (OdDbRadialDimension rdDim = OdDbRadialDimension.createObject())
        {
            rdDim.setDatabaseDefaults(at.to());

            at.tm().appendOdDbEntity(rdDim);

            EntityStyle.ApplyCommonProperties(e, rdDim, at);

            Point3D P0, P3;
            GetArcPoints(e, false, out P0, out P3);

            rdDim.setCenter(OdGePoint3d.kOrigin);
            rdDim.setChordPoint(new OdGePoint3d(P0.X, P0.Y, 0));
            rdDim.setLeaderLength(0);
            rdDim.setTextPosition(new OdGePoint3d(P3.X, P3.Y, 0));

            rdDim.setDimcen(e.CenterMarkSize);
            rdDim.setDimdec((short)e.Precision);
            rdDim.setDimensionText(e.TextOverride);

            EntityStyle.SetArrowheads(rdDim, e.Arrowhead, e.Arrowhead);
            EntityStyle.ApplyDimensionStyle(e, rdDim, at);
        }
    }

    /// <summary>
    /// Finds the text position in the dimension plane's local XY and places P0 on the same ray from
    /// the centre. The distance along that ray is Distance, or half of it for a diameter. For
    /// example, text at (0,-3) gives r=3π/2, so P0 is (0,-10) for a radius with Distance 10 and
    /// (0,-5) for a diameter.
    /// </summary>
    private static void GetArcPoints(RadialDim e, bool isDiameter, out Point3D P0, out Point3D P3)
    {
        if (e.Vertices == null)
            e.Regen(new RegenParams(0, null));

        Transformation toXY = new Transformation();
        toXY.Rotation(e.Plane, Plane.XY);
        P3 = toXY * e.DimLinePosition;

        Point2D xCoo = toXY * e.DimLinePosition;
        double P3x = xCoo.X;
        double r = Math.Atan2(xCoo.Y, P3x);
        // Atan2 returns values in the range -π to π, so negative angles are moved into 0 to 2π.
        // The cosine and sine in the next step give the same point either way.
        if (r < 0)
            r += 2 * Math.PI;
        double distance = e.Distance;
        if (isDiameter)
            distance /= 2;
        P0 = new Point3D(distance * Math.Cos(r), distance * Math.Sin(r));
    }
    #endregion

    #region Region
    public static void ExportRegion(Region e, WriteDatabase.WriteSession at)
    {
        WriteDatabase.rx(e, e.Vertices, e.Triangles, at);
    }
    #endregion

    #region Text

    /// <summary>
    /// Writes single-line text at the origin with its width, height and alignment, moves it with
    /// the plane matrix and then mirrors it. The style is assigned last.
    /// </summary>
    public static void ExportText(Text e, WriteDatabase.WriteSession at)
    {
        using (OdDbText t = OdDbText.createObject())
        {
            at.tm().appendOdDbEntity(t);

            t.setTextString(e.TextString);
            t.setPosition(OdGePoint3d.kOrigin);

            t.setWidthFactor(GetAttributeWidthFactor(e.WidthFactor, e.StyleName, at.tx()));
            t.setHeight(e.Height);

            WriteDatabase.rq(e.Alignment, out TextHorzMode thm, out TextVertMode tvm);
            t.setHorizontalMode(thm);
            t.setVerticalMode(tvm);

            t.transformBy(EntityStyle.GetPlaneMatrix(e));

            // Mirroring is applied after the plane transform, whereas ExportAttribute mirrors
            // before transforming.
            t.mirrorInX(e.Backward);
            t.mirrorInY(e.UpsideDown);

            EntityStyle.ApplyCommonProperties(e, t, at);

            // override any of the above if there's a style
            t.setTextStyle(at.su[(string.IsNullOrEmpty(e.StyleName) ? StringPool.GetString(-578129857) : e.StyleName)]);
        }
    }
    #endregion

    #region Table
    /// <summary>
    /// Writes a table. Its size is set first, then its placement, flow direction, row and column
    /// sizes and margins, and then the text, height, style and alignment of each cell.
    /// </summary>
    public static void ExportTable(Table e, WriteDatabase.WriteSession at)
    {
        using (OdDbTable table = OdDbTable.createObject())
        {
            at.tm().appendOdDbEntity(table);
            table.setDatabaseDefaults(at.to());
            table.setNumRows((uint)e.RowsNum);
            table.setNumColumns((uint)e.ColumnsNum);

            table.setPosition(OdGePoint3d.kOrigin); // after setNumRows & setNumColumns!
            table.transformBy(EntityStyle.GetPlaneMatrix(e));

            // Down becomes top-to-bottom, and any other direction becomes bottom-to-top.
            table.setFlowDirection(e.Direction == Table.flowDirection.Down ? FlowDirection.kTtoB : FlowDirection.kBtoT);

            // RowsHeights and ColumnsWidths must have at least RowsNum and ColumnsNum entries.
            for (uint i = 0; i < e.RowsNum; i++)
                table.setRowHeight(i, e.RowsHeights[(int)i]);
            for (uint i = 0; i < e.ColumnsNum; i++)
                table.setColumnWidth(i, e.ColumnsWidths[(int)i]);

            table.setHorzCellMargin(e.HorzCellMargin);
            table.setVertCellMargin(e.VertCellMargin);

            for (int i = 0; i < e.RowsNum; i++)
            {
                for (int ii = 0; ii < e.ColumnsNum; ii++)
                {
                    table.setTextString((uint)i, (uint)ii, e.GetTextString(i, ii));
                    table.setTextHeight((uint)i, (uint)ii, e.GetTextHeight(i, ii));
                    table.setTextStyle((uint)i, (uint)ii, at.su[(string.IsNullOrEmpty(e.GetStyleName(i, ii)) ? StringPool.GetString(-578129857) : e.GetStyleName(i, ii))]);
                    table.setAlignment((uint)i, (uint)ii, WriteDatabase.rs(e.GetAlignment(i, ii)));

                    // A merged range is visited once for each of its cells but merged only once:
                    // after the first merge, the other cells report isMergedCell. For example, a
                    // 2x2 range at (0,0) is merged when (0,0) is visited and skipped at (0,1),
                    // (1,0) and (1,1).
                    if (e.IsMerged(i, ii) && !table.isMergedCell((uint)i, (uint)ii))
                    {
                        e.MergeRange(i, ii, out int minRow, out int maxRow, out int minCol, out int maxCol);
                        table.mergeCells((uint)minRow, (uint)minCol, (uint)maxRow, (uint)maxCol);
                    }
                }
            }

            EntityStyle.ApplyCommonProperties(e, table, at);
        }
    }
    #endregion

    #region Triangle

    /// <summary>
    /// Writes a triangle as a four-vertex face whose last vertex repeats the third, so the fourth
    /// edge has zero length.
    /// </summary>
    public static void ExportTriangle(Triangle e, WriteDatabase.WriteSession at)
    {
        using (OdDbFace wipeOut = OdDbFace.createObject())
        {
            wipeOut.setVertexAt(0, new OdGePoint3d(e.Vertices[0].X, e.Vertices[0].Y, e.Vertices[0].Z));
            wipeOut.setVertexAt(1, new OdGePoint3d(e.Vertices[1].X, e.Vertices[1].Y, e.Vertices[1].Z));
            wipeOut.setVertexAt(2, new OdGePoint3d(e.Vertices[2].X, e.Vertices[2].Y, e.Vertices[2].Z));
            wipeOut.setVertexAt(3, new OdGePoint3d(e.Vertices[2].X, e.Vertices[2].Y, e.Vertices[2].Z));

            if ((e.VisibleEdgeFlag & 1) != 0)
                wipeOut.makeEdgeVisibleAt(0);
            else
                wipeOut.makeEdgeInvisibleAt(0);

            if ((e.VisibleEdgeFlag & 2) != 0)
                wipeOut.makeEdgeVisibleAt(1);
            else
                wipeOut.makeEdgeInvisibleAt(1);

            if ((e.VisibleEdgeFlag & 4) != 0)
                wipeOut.makeEdgeVisibleAt(2);
            else
                wipeOut.makeEdgeInvisibleAt(2);

            if ((e.VisibleEdgeFlag & 4) != 0)
                wipeOut.makeEdgeVisibleAt(3);
            else
                wipeOut.makeEdgeInvisibleAt(3);

            at.tm().appendOdDbEntity(wipeOut);

            EntityStyle.ApplyCommonProperties(e, wipeOut, at);
        }
    }

    #endregion

    #region FemMesh
    /// <summary>
    /// Converts the FEM mesh with ConvertToMesh(false) and sends the result back through
    /// WriteEntity, so the layer filter and the Mesh branch both apply to it.
    /// </summary>
    public static void ExportFemMesh(FemMesh e, WriteDatabase.WriteSession at, BackgroundWorker worker, DoWorkEventArgs ev)
    {
        WriteEntity(e.ConvertToMesh(false), at, worker, ev);
    }
    #endregion

    #region Mesh
    public static void ExportMesh(Eyeshot.Entities.Mesh e, WriteDatabase.WriteSession at)
    {
        WriteDatabase.rx(e, e.Vertices, e.Triangles, at);
    }
    #endregion

    #region Curve

    /// <summary>
    /// Writes a NURBS curve as a spline. Eyeshot stores control points in homogeneous form, so each
    /// one is divided by its weight. For example, (2,4,6,2) becomes (1,2,3) with a weight of 2.
    /// Both tolerances are 1e-9.
    /// </summary>
    public static void ExportSpline(Eyeshot.Entities.Curve e, WriteDatabase.WriteSession at)
    {
        OdGePoint3dArray controlPoints = new OdGePoint3dArray(e.ControlPoints.Length);
        OdGeDoubleArray weights = new OdGeDoubleArray(e.ControlPoints.Length);

        for (int i = 0; i < e.ControlPoints.Length; i++)
        {
            Point4D pt = e.ControlPoints[i];

            double weight = pt.W;

            controlPoints.Add(new OdGePoint3d(pt.X / weight, pt.Y / weight, pt.Z / weight));
            weights.Add(weight);
        }

        OdGeDoubleArray knots = new OdGeDoubleArray(e.KnotVector);

        using (OdDbSpline spl = OdDbSpline.createObject())
        {
            spl.setNurbsData(e.Degree, e.IsRational, e.IsClosed, false,
                           controlPoints, knots, weights, 0.000000001, 0.000000001);

            // When at.sd is set, the spline type is changed to kFitPoints after the NURBS data has
            // been set.
            if (at.sd)
                spl.setType(OdDbSpline.SplineType.kFitPoints);

            // Here the common properties are applied before the spline is appended.
            EntityStyle.ApplyCommonProperties(e, spl, at);

            at.tm().appendOdDbEntity(spl);
        }
    }

    #endregion

    #region Brep
    /// <summary>
    /// Writes each surface from ConvertToSurfaces(0) through ExportSurface, without building a
    /// single solid; the worker and ev arguments are not used.
    /// </summary>
    public static void ExportBrepAsSurfaces(Eyeshot.Entities.Brep e, WriteDatabase.WriteSession at, BackgroundWorker worker, DoWorkEventArgs ev)
    {
        foreach (Eyeshot.Entities.Surface nurb in e.ConvertToSurfaces(0))
            ExportSurface(nurb, at);
    }

    /// <summary>
    /// Builds a B-rep body and stores it in a 3D solid. Edge curves are registered first, in the
    /// same order as e.Edges, so that each face loop can refer to an edge id by its CurveIndex. The
    /// outer shell holds e.Faces, and each entry of e.Inners becomes an extra shell.
    /// </summary>
    public static void ExportBrep(Eyeshot.Entities.Brep e, WriteDatabase.WriteSession at)
    {
        #region Create b-rep

        OdBrepBuilder brepBuilder = new OdBrepBuilder();
        OdRxObject odRxObject;
        try
        {
            OdDbHostAppServices hostApp = at.to().appServices();

            // A closed B-rep is built as a solid and an open one as an open shell.
            hostApp.brepBuilder(brepBuilder, e.IsClosed ? BrepType.kSolid : BrepType.kOpenShell);

            uint complexId = brepBuilder.addComplex();

            uint[] edgeIds = new uint[e.Edges.Length];

            for (int j = 0; j < e.Edges.Length; j++)
            {
                OdGeCurve3d odEdge2 = ToOdCurve3d(e.Edges[j].Curve);
                // The curve's managed finalizer is suppressed, so garbage collection does not run
                // it after the curve has been passed to addEdge.
                GC.SuppressFinalize(odEdge2);
                edgeIds[j] = brepBuilder.addEdge(odEdge2);
            }

            // Faces are walked only after Rebuild(0, true); the edge ids were captured before this
            // call.
            e.Rebuild(0, true);

            // assign the outer shell topology
            uint shellId = brepBuilder.addShell(complexId);
            foreach (Eyeshot.Entities.Brep.Face face in e.Faces)
                Face(e, face, brepBuilder, shellId, edgeIds);
            brepBuilder.finishShell(shellId);

            // assign the inner shell topology
            foreach (Eyeshot.Entities.Brep.Face[] shell in e.Inners)
            {
                shellId = brepBuilder.addShell(complexId);
                foreach (Eyeshot.Entities.Brep.Face face in shell)
                    Face(e, face, brepBuilder, shellId, edgeIds);
                brepBuilder.finishShell(shellId);
            }

            brepBuilder.finishComplex(complexId);

            // The builder's validator is switched off just before finish.
            brepBuilder.enableValidator(false);
            odRxObject = brepBuilder.finish();
        }
        finally
        {
            // The builder is disposed even when a step throws; in that case odRxObject is never
            // used because the exception leaves the method.
            brepBuilder.Dispose();
        }

        #endregion

        OdDb3dSolid solid = OdDb3dSolid.createObject();
        // The solid receives the body through the native pointer of the builder's result.
        solid.setBody(OdRxObject.getCPtr(odRxObject).Handle);
        solid.setDatabaseDefaults(at.to());

        at.tm().appendOdDbEntity(solid);

        #region Set the entities draw order

        OdDbObjectIdArray objIds = new OdDbObjectIdArray();
        objIds.Add(solid.objectId());

        // getSortentsTable(true) creates the sort table if it is missing, and moveToBottom draws
        // the solid beneath the other entities in the space returned by at.tm().
        at.tm().getSortentsTable(true).moveToBottom(objIds);

        EntityStyle.ApplyCommonProperties(e, solid, at);

        #endregion
    }

    // Adds the Face to the shell.
    private static void Face(Eyeshot.Entities.Brep b, Eyeshot.Entities.Brep.Face f, OdBrepBuilder brepBuilder, uint shellId, uint[] edgeIds)
    {
        // Face uses the face's first parametric surface when it has one. ToOdSurface returns null
        // for surfaces it cannot convert, and such a face is left out of the shell.
        Eyeshot.Entities.Surface surface = f.Parametric != null && f.Parametric.Length > 0 ? f.Parametric[0] : null;

        bool IsAnalyticSurface;
        OdGeSurface odSurface = ToOdSurface(f.Surface, surface, out IsAnalyticSurface);

        if (odSurface == null)
            return;

        GC.SuppressFinalize(odSurface);

        // IsAnalyticSurface is set to true by ToOdSurface only when it returns a NURBS rebuilt
        // from the parametric surface. That face always runs forward and its coedges get 2D curves
        // from the trimming contours. Other faces follow f.Sense, and their coedges have no 2D
        // curve.
        OdBrepBuilder.EntityDirection direction = OdBrepBuilder.EntityDirection.kForward;
        if (!IsAnalyticSurface)
            direction = f.Sense ? OdBrepBuilder.EntityDirection.kForward : OdBrepBuilder.EntityDirection.kReversed;

        uint faceId = brepBuilder.addFace(odSurface, direction, shellId);

        for (int ii = 0; ii < f.Loops.Length; ii++)
        {
            Eyeshot.Entities.Brep.Loop loop = f.Loops[ii];
            uint loopId = brepBuilder.addLoop(faceId);

            if (IsAnalyticSurface)
            {
                // Trimming contour ii is paired with loop ii. The loop segment that carries the
                // first trim curve's edge index becomes the starting offset, so the coedges follow
                // the order of the trim curves.
                ICurve[] curves = surface.Trimming.ContourList[ii].GetIndividualCurves();
                int edgeIndex = curves[0].EdgeIndex;
                int offset = -1;
                for (int jj = 0; jj < loop.Segments.Length; jj++)
                {
                    Eyeshot.Entities.Brep.OrientedEdge orientedEdge = loop.Segments[jj];

                    if (orientedEdge.CurveIndex == edgeIndex)
                    {
                        // Special case: edge is closed circle in a figure eight and there are two outer loops connected at a single point.
                        // The shared edge will have a positive orientation in the 1st one and a negative orientation in the 2nd.
                        var parents = b.Edges[edgeIndex].Parents;
                        // An edge whose first two parents are the same face is the figure-eight
                        // case from the comment above. A closed edge is compared by start tangent
                        // and an open edge by start point. A segment whose orientation does not
                        // match the trim curve's direction is skipped, and the search continues.
                        if (parents.Length > 1 && parents[0] == parents[1])
                        {
                            ICurve edgeCurve = b.Edges[edgeIndex].Curve;
                            ICurve trimEdge = ((TrimCurve)curves[0]).Edge;

                            bool forwardEdge;
                            if (edgeCurve.IsClosed)
                                forwardEdge = Vector3D.AreCoincident(edgeCurve.StartTangent, trimEdge.StartTangent);
                            else
                                forwardEdge = Point3D.AreEqual(edgeCurve.StartPoint, trimEdge.StartPoint, edgeCurve.Domain.Length);

                            if (forwardEdge != (loop.Sense == orientedEdge.Sense))
                                continue;
                        }
                        offset = jj;
                        break;
                    }
                }

                for (int k = 0; k < curves.Length; k++)
                {
                    TrimCurve curve = (TrimCurve)curves[k];
                    // The coedge runs forward when the loop and the segment agree in sense. The
                    // offset then moves forward for a forward loop, or backward with wrap-around
                    // otherwise. For example, with four segments and a reversed loop, an offset of
                    // 1 goes to 0 and then to 3.
                    bool sense = loop.Sense == loop.Segments[offset].Sense;

                    brepBuilder.addCoedge(loopId, edgeIds[loop.Segments[offset].CurveIndex], sense ? OdBrepBuilder.EntityDirection.kForward : OdBrepBuilder.EntityDirection.kReversed, ConvertCurve2d(curve, sense));
                    offset = (loop.Sense ? offset + 1 : loop.Segments.Length + offset - 1) % loop.Segments.Length;
                }
            }
            else
            {
                // For a reversed loop, the segments are visited last to first and each segment's
                // direction is flipped, which gives the same cycle walked the other way.
                if (loop.Sense)
                {
                    for (int jj = 0; jj < loop.Segments.Length; jj++)
                    {
                        Eyeshot.Entities.Brep.OrientedEdge orientedEdge = loop.Segments[jj];
                        brepBuilder.addCoedge(loopId, edgeIds[orientedEdge.CurveIndex], orientedEdge.Sense ? OdBrepBuilder.EntityDirection.kForward : OdBrepBuilder.EntityDirection.kReversed);
                    }
                }
                else
                {
                    for (int jj = loop.Segments.Length - 1; jj >= 0; jj--)
                    {
                        Eyeshot.Entities.Brep.OrientedEdge orientedEdge = loop.Segments[jj];
                        brepBuilder.addCoedge(loopId, edgeIds[orientedEdge.CurveIndex], orientedEdge.Sense ? OdBrepBuilder.EntityDirection.kReversed : OdBrepBuilder.EntityDirection.kForward);
                    }
                }
            }
            brepBuilder.finishLoop(loopId);
        }

        brepBuilder.finishFace(faceId);
    }

    /// <summary>
    /// Builds the 2D parameter-space curve for a coedge. A reversed coedge uses a reversed clone,
    /// so the trim curve itself is not changed. The knots are moved from the trim curve's domain
    /// onto its edge's domain. For example, trim domain [2,4] and edge domain [0,10] map knot 3 to
    /// 1, then to 5, then to 5.
    /// </summary>
    private static OdGeNurbCurve2d ConvertCurve2d(TrimCurve curve, bool sense)
    {
        if (!sense)
        {
            curve = (TrimCurve)curve.Clone();
            curve.Reverse();
        }

        OdGePoint2dArray cp = new OdGePoint2dArray();
        OdGeDoubleArray weights = new OdGeDoubleArray();
        for (int i = 0; i < curve.ControlPoints.Length; i++)
        {
            Point4D pt = curve.ControlPoints[i];
            // The control points are divided by their weights to get Cartesian values; the weights
            // are passed separately.
            cp.Add(new OdGePoint2d(pt.X / pt.W, pt.Y / pt.W));
            weights.Add(pt.W);
        }

        OdGeKnotVector knots = new OdGeKnotVector();

        double[] newKnotVector = new double[curve.KnotVector.Length];
        Array.Copy(curve.KnotVector, newKnotVector, curve.KnotVector.Length);
        KnotVectorExtender.Offset(newKnotVector, -curve.Domain.Low);
        KnotVectorExtender.Scale(newKnotVector, curve.Edge.Domain.Length / curve.Domain.Length);
        KnotVectorExtender.Offset(newKnotVector, curve.Edge.Domain.Low);

        for (int i = 0; i < newKnotVector.Length; i++)
        {
            knots.append(newKnotVector[i]);
        }

        OdGeNurbCurve2d odNurbsCurve = new OdGeNurbCurve2d(curve.Degree, knots, cp, weights, false);

        GC.SuppressFinalize(odNurbsCurve);

        return odNurbsCurve;
    }

    /// <summary>
    /// Maps an Eyeshot analytic surface to a Teigha surface. Cones, spheres, cylinders, tori and
    /// planes map directly. A tabulated surface over a circle becomes a cylinder when its direction
    /// follows the circle normal in either sense, and over a line it becomes a plane. Other
    /// tabulated, revolved and NURBS surfaces are rebuilt as NURBS from the parametric surface, and
    /// IsAnalyticSurface is set to true. Anything else returns null.
    /// </summary>
    public static OdGeSurface ToOdSurface(AnalyticSurf surface, Eyeshot.Entities.Surface nurb, out bool IsAnalyticSurface)
    {
        IsAnalyticSurface = false;
        OdGeSurface odSurface = null;

        AnalyticSurf analyticSurface = surface;
        if (analyticSurface is ConicalSurf conical)
            odSurface = new OdGeCone(Math.Cos(conical.HalfAngle),
                                     Math.Sin(conical.HalfAngle),
                                     ToOdPoint(conical.Plane.Origin),
                                     conical.Radius,
                                     ToOdVector(conical.Plane.AxisZ));
        else if (analyticSurface is SphericalSurf spherical)
            odSurface = new OdGeSphere(spherical.Radius,
                                       ToOdPoint(spherical.Plane.Origin));
        else if (analyticSurface is CylindricalSurf cylindrical)
            odSurface = new OdGeCylinder(cylindrical.Radius,
                                            ToOdPoint(cylindrical.Plane.Origin),
                                            ToOdVector(cylindrical.Plane.AxisZ));
        else if (analyticSurface is TabulatedSurf tabSurf)
        {
            // The generatrix is cloned before it is normalised, so the surface's own vector is
            // left unchanged.
            Vector3D direction = (Vector3D)tabSurf.Generatrix.Clone();
            direction.Normalize();

            if (tabSurf.Directrix is Circle circle)
            {
                if (Vector3D.AreCoincident(direction, circle.Plane.AxisZ))
                    return new OdGeCylinder(circle.Radius, ToOdPoint(circle.Center), ToOdVector(direction));
                else if (Vector3D.AreOpposite(direction, circle.Plane.AxisZ))
                {
                    // When the direction is opposite to the circle normal, the cylinder is built
                    // along that direction and marked with inward normals.
                    OdGeCylinder cy = new OdGeCylinder(circle.Radius, ToOdPoint(circle.Center), ToOdVector(direction));
                    cy.setIsOuterNormal(false);
                    return cy;
                }
            }
            if (tabSurf.Directrix is Line line)
            {
                // A line directrix gives a plane through the line's start point, spanned by its
                // tangent and the extrusion direction.
                return ToOdPlane(new Plane(line.StartPoint, line.Tangent, direction));
            }

            IsAnalyticSurface = true;
            Eyeshot.Entities.Surface asNurbs = nurb.GetGeneric();
            return ToOdNurbSurface(new NurbsSurf(asNurbs.DegreeU, asNurbs.KnotVectorU, asNurbs.DegreeV, asNurbs.KnotVectorV, asNurbs.ControlPoints, 0));
        }
        else if (analyticSurface is RevolvedSurf || analyticSurface is NurbsSurf)
        {
            // A revolved or NURBS face without a parametric surface cannot be rebuilt, so null is
            // returned and Face leaves that face out.
            if (nurb == null)
                return null;
            IsAnalyticSurface = true;
            Eyeshot.Entities.Surface asNurbs = nurb.GetGeneric();
            return ToOdNurbSurface(new NurbsSurf(asNurbs.DegreeU, asNurbs.KnotVectorU, asNurbs.DegreeV, asNurbs.KnotVectorV, asNurbs.ControlPoints, 0));
        }
        else if (analyticSurface is ToroidalSurf toroidal)
            odSurface = new OdGeTorus(toroidal.MajorRadius, toroidal.MinorRadius,
                                     ToOdPoint(toroidal.Plane.Origin),
                                     ToOdVector(toroidal.Plane.AxisZ));
        else if (analyticSurface is PlanarSurf planar)
            odSurface = ToOdPlane(planar.Plane);
        else
            return null;

        return odSurface;
    }

    /// <summary>
    /// Copies a NURBS surface's control net into Teigha form in row order: index i over
    /// GetLength(0) is the outer loop. Each point is divided by its weight, and the weights are
    /// passed separately. The two 17 arguments are passed to set as they are.
    /// </summary>
    public static OdGeNurbSurface ToOdNurbSurface(NurbsSurf e)
    {
        Point4D cp;
        int i, j, k, l;
        OdGePoint3dArray controlPoints = new OdGePoint3dArray();
        OdGeDoubleArray weights = new OdGeDoubleArray();

        int numPts_i = e.ControlPoints.GetLength(0);
        int numPts_j = e.ControlPoints.GetLength(1);

        for (i = 0; i < numPts_i; i++)
        {
            for (j = 0; j < numPts_j; j++)
            {
                cp = e.ControlPoints[i, j];
                controlPoints.Add(new OdGePoint3d(cp.X / cp.W, cp.Y / cp.W, cp.Z / cp.W));
                weights.Add(cp.W);
            }
        }

        OdGeKnotVector knotsU = new OdGeKnotVector();
        for (k = 0; k < e.KnotVectorU.Length; k++)
        {
            knotsU.append(e.KnotVectorU[k]);
        }

        OdGeKnotVector knotsV = new OdGeKnotVector();
        for (l = 0; l < e.KnotVectorV.Length; l++)
        {
            knotsV.append(e.KnotVectorV[l]);
        }

        OdGeNurbSurface odNurbsSurface = new OdGeNurbSurface();
        odNurbsSurface.set(e.DegreeU, e.DegreeV, 17, 17, numPts_i, numPts_j, controlPoints, weights, knotsU, knotsV);

        GC.SuppressFinalize(odNurbsSurface);

        return odNurbsSurface;
    }

    /// <summary>
    /// Converts an edge curve to a Teigha 3D curve. Arcs and circles become elliptical arcs with
    /// two equal radii; circles and ellipses span 0 to 2π, and arcs and elliptical arcs keep their
    /// own domain. NURBS curves have their points divided by their weights, lines become segments,
    /// and any other curve returns null.
    /// </summary>
    public static OdGeCurve3d ToOdCurve3d(ICurve curve)
    {
        ICurve iCurve = curve;
        if (iCurve is Arc)
        {
            Arc arc = (Arc)iCurve;
            return new OdGeEllipArc3d(ToOdPoint(arc.Center), ToOdVector(arc.Plane.AxisX), ToOdVector(arc.Plane.AxisY), arc.Radius, arc.Radius, arc.Domain.Low, arc.Domain.High);
        }
        else if (iCurve is Circle)
        {
            Circle cir = (Circle)iCurve;
            return new OdGeEllipArc3d(ToOdPoint(cir.Center), ToOdVector(cir.Plane.AxisX), ToOdVector(cir.Plane.AxisY), cir.Radius, cir.Radius, 0, 2.0 * Math.PI);
        }
        else if (iCurve is Eyeshot.Entities.Curve)
        {
            Eyeshot.Entities.Curve simpleCurve = (Eyeshot.Entities.Curve)iCurve;
            OdGePoint3dArray cp = new OdGePoint3dArray(simpleCurve.ControlPoints.Length);
            OdGeDoubleArray weights = new OdGeDoubleArray(simpleCurve.ControlPoints.Length);

            for (int i = 0; i < simpleCurve.ControlPoints.Length; i++)
            {
                Point4D pt = simpleCurve.ControlPoints[i];

                double weight = pt.W;

                cp.Add(new OdGePoint3d(pt.X / weight, pt.Y / weight, pt.Z / weight));
                weights.Add(weight);
            }

            OdGeKnotVector knots = new OdGeKnotVector();

            for (int i = 0; i < simpleCurve.KnotVector.Length; i++)
            {
                knots.append(simpleCurve.KnotVector[i]);
            }

            return new OdGeNurbCurve3d(simpleCurve.Degree, knots, cp, weights, false);
        }
        else if (iCurve is EllipticalArc)
        {
            EllipticalArc elArc = (EllipticalArc)iCurve;
            return new OdGeEllipArc3d(ToOdPoint(elArc.Center), ToOdVector(elArc.Plane.AxisX), ToOdVector(elArc.Plane.AxisY), elArc.RadiusX, elArc.RadiusY, elArc.Domain.Low, elArc.Domain.High);
        }
        else if (iCurve is Ellipse)
        {
            Ellipse el = (Ellipse)iCurve;
            return new OdGeEllipArc3d(ToOdPoint(el.Center), ToOdVector(el.Plane.AxisX), ToOdVector(el.Plane.AxisY), el.RadiusX, el.RadiusY, 0, 2.0 * Math.PI);
        }
        else if (iCurve is Line)
        {
            Line line = (Line)iCurve;
            return new OdGeLineSeg3d(ToOdPoint(line.StartPoint), ToOdPoint(line.EndPoint));
        }
        else
            return null;
    }

    #endregion

    #region Surface
    /// <summary>
    /// Writes a trimmed NURBS surface. The control net is converted, and each trimming contour
    /// becomes a loop whose 3D edges come from Edge.GetNurbsForm. Each edge is paired with a 2D
    /// curve whose knots are remapped onto the edge's domain, as in ConvertCurve2d. Everything is
    /// assembled as a single forward face in an open shell.
    /// </summary>
    public static void ExportSurface(Eyeshot.Entities.Surface e, WriteDatabase.WriteSession at)
    {
        OdGePoint3dArray controlPoints = new OdGePoint3dArray();
        OdGeDoubleArray weights = new OdGeDoubleArray();

        int numPts_i = e.ControlPoints.GetLength(0);
        int numPts_j = e.ControlPoints.GetLength(1);

        for (int i = 0; i < numPts_i; i++)
        {
            for (int j = 0; j < numPts_j; j++)
            {
                Point4D cp = e.ControlPoints[i, j];
                controlPoints.Add(new OdGePoint3d(cp.X / cp.W, cp.Y / cp.W, cp.Z / cp.W));
                weights.Add(cp.W);
            }
        }

        OdGeKnotVector knotsU = new OdGeKnotVector();
        for (int k = 0; k < e.KnotVectorU.Length; k++)
        {
            knotsU.append(e.KnotVectorU[k]);
        }

        OdGeKnotVector knotsV = new OdGeKnotVector();
        for (int l = 0; l < e.KnotVectorV.Length; l++)
        {
            knotsV.append(e.KnotVectorV[l]);
        }

        OdGeNurbSurface odNurbsSurface = new OdGeNurbSurface();
        odNurbsSurface.set(e.DegreeU, e.DegreeV, 17, 17, numPts_i, numPts_j, controlPoints, weights, knotsU, knotsV);

        // This flag stays false, so every curve below is constructed as not periodic.
        bool IsClosed = false;
        int contourCount = e.Trimming.ContourList.Count;
        OdGeNurbCurve3dArray2d curvesList = new OdGeNurbCurve3dArray2d();
        OdGeNurbCurve2dArray2d curves2dList = new OdGeNurbCurve2dArray2d();
        for (int i = 0; i < contourCount; i++)
        {
            ICurve[] curves = e.Trimming.ContourList[i].GetIndividualCurves();
            OdGeNurbCurve3dArrayPtr curveList = new OdGeNurbCurve3dArrayPtr();
            curvesList.Add(curveList);
            // The finalizers of the per-contour array wrappers are suppressed, and the curves
            // added to those arrays are disposed explicitly after the build.
            GC.SuppressFinalize(curveList);

            OdGeNurbCurve2dArrayPtr curve2dList = new OdGeNurbCurve2dArrayPtr();
            curves2dList.Add(curve2dList);
            GC.SuppressFinalize(curve2dList);

            for (int j = 0; j < curves.Length; j++)
            {
                TrimCurve eCurve = (TrimCurve)curves[j];
                Eyeshot.Entities.Curve curve = eCurve.Edge.GetNurbsForm();

                OdGePoint3dArray cp = new OdGePoint3dArray();
                OdGeDoubleArray weights3 = new OdGeDoubleArray();
                for (int k = 0; k < curve.ControlPoints.Length; k++)
                {
                    Point4D pt = curve.ControlPoints[k];
                    cp.Add(new OdGePoint3d(pt.X / pt.W, pt.Y / pt.W, pt.Z / pt.W));
                    weights3.Add(pt.W);
                }

                OdGeKnotVector knots = new OdGeKnotVector();
                for (int k = 0; k < curve.KnotVector.Length; k++)
                {
                    knots.append(curve.KnotVector[k]);
                }

                OdGeNurbCurve3d odNurbsCurve = new OdGeNurbCurve3d(curve.Degree, knots, cp, weights3, IsClosed);
                curvesList[i].Add(odNurbsCurve);
                GC.SuppressFinalize(odNurbsCurve);

                OdGePoint2dArray cp2d = new OdGePoint2dArray();
                OdGeDoubleArray weights2d = new OdGeDoubleArray();
                for (int k = 0; k < eCurve.ControlPoints.Length; k++)
                {
                    Point4D pt = eCurve.ControlPoints[k];
                    cp2d.Add(new OdGePoint2d(pt.X / pt.W, pt.Y / pt.W));
                    weights2d.Add(pt.W);
                }

                double[] knotVector = new double[eCurve.KnotVector.Length];
                Array.Copy(eCurve.KnotVector, knotVector, eCurve.KnotVector.Length);
                KnotVectorExtender.Offset(knotVector, -eCurve.Domain.Low);
                // For example, a trim domain of [0,1] and an edge domain of [5,15] map knot 0.5 to
                // 0.5, then to 5, then to 10.
                KnotVectorExtender.Scale(knotVector, eCurve.Edge.Domain.Length / eCurve.Domain.Length);
                KnotVectorExtender.Offset(knotVector, eCurve.Edge.Domain.Low);

                knots = new OdGeKnotVector();
                for (int k = 0; k < knotVector.Length; k++)
                {
                    knots.append(knotVector[k]);
                }

                OdGeNurbCurve2d crv2dNurb = new OdGeNurbCurve2d(eCurve.Degree, knots, cp2d, weights2d, IsClosed);
                curves2dList[i].Add(crv2dNurb);
                GC.SuppressFinalize(crv2dNurb);
            }
        }

        #region Set b-rep
        OdDbNurbSurface surface = OdDbNurbSurface.createObject();
        OdBrepBuilder brepBuilder = new OdBrepBuilder();
        try
        {
            OdDbHostAppServices hostApp = at.to().appServices();

            hostApp.brepBuilder(brepBuilder, BrepType.kOpenShell);

            uint complexId = brepBuilder.addComplex();
            uint shellId = brepBuilder.addShell(complexId);
            uint faceId = brepBuilder.addFace(odNurbsSurface, OdBrepBuilder.EntityDirection.kForward, shellId);
            // Each 3D edge list must have a matching 2D list. A difference in contour or curve
            // counts throws an OdError before any loop is added.
            if (curvesList.Count != curves2dList.Count)
                throw new OdError(StringPool.GetString(-578131734));
            for (int i = 0; i < curvesList.Count; i++)
            {
                OdGeNurbCurve3dArrayPtr curveList = curvesList[i];
                OdGeNurbCurve2dArrayPtr curve2dList = curves2dList[i];
                if (curveList.Count != curve2dList.Count)
                    throw new OdError(StringPool.GetString(-578131792));

                uint loopId = brepBuilder.addLoop(faceId);
                for (int j = 0; j < curveList.Count; j++)
                {
                    uint edgeId = brepBuilder.addEdge(curveList[j]);
                    // Every coedge is added forward and its edge gets a new id, so edges are not
                    // shared between loops here.
                    brepBuilder.addCoedge(loopId, edgeId, OdBrepBuilder.EntityDirection.kForward, curve2dList[j]);
                }
                brepBuilder.finishLoop(loopId);
            }

            brepBuilder.finishFace(faceId);

            brepBuilder.finishShell(shellId);
            brepBuilder.finishComplex(complexId);
            brepBuilder.enableValidator(false);
            OdRxObject odRxObject = brepBuilder.finish();

            surface.setBody(OdRxObject.getCPtr(odRxObject).Handle);
        }
        finally
        {
            brepBuilder.Dispose();
        }
        #endregion

        // Each 3D and 2D trim curve is disposed once the builder is finished, whether or not it
        // succeeded.
        for (int i = 0; i < curvesList.Count; i++)
        {
            for (int j = 0; j < curvesList[i].Count; j++)
            {
                curvesList[i][j].Dispose();
                curves2dList[i][j].Dispose();
            }
        }

        surface.setDatabaseDefaults(at.to());
        at.tm().appendOdDbEntity(surface);

        EntityStyle.ApplyCommonProperties(e, surface, at);
    }
    #endregion

    #region Hatch
    /// <summary>
    /// Flattens nested composite curves into a single ordered list of entities, depth first. For
    /// example, a composite holding a line and another composite with two arcs gives [line, arc,
    /// arc].
    /// </summary>
    private static IList<Entity> FlattenCurves(CompositeCurve e)
    {
        List<Entity> entities = new List<Entity>();
        foreach (ICurve curve in e.CurveList)
        {
            if (curve is CompositeCurve)
                entities.AddRange(FlattenCurves((CompositeCurve)curve));
            else
                entities.Add((Entity)curve);
        }
        return entities;
    }

    /// <summary>
    /// Adds a straight edge from the end of a contour back to its start when the contour is open.
    /// Arcs and circles count as closed when their domain spans 2π within 1e-6; other curves are
    /// compared by their start and end points.
    /// </summary>
    private static void AddClosingEdge(Transformation toXY, EdgeArray edges, ICurve curve)
    {
        bool isClosed = true;
        if (curve is Arc)
        {
            Arc arc = curve as Arc;
            isClosed = Math.Abs(arc.Domain.High - arc.Domain.Low - 2 * Math.PI) < 1e-06;
        }
        else if (curve is Circle)
        {
            Circle circle = curve as Circle;
            isClosed = Math.Abs(circle.Domain.High - circle.Domain.Low - 2 * Math.PI) < 1e-06;
        }
        else
        {
            isClosed = curve.StartPoint == curve.EndPoint;
        }

        if (!isClosed)
        {
            OdGeCurve2d closingSegment = new OdGeCurve2d(OdGeEntity2d.getCPtr(ToOdLineSeg2d(toXY, curve.EndPoint, curve.StartPoint).copy()).Handle, false);
            edges.Add(closingSegment);
        }
    }

    /// <summary>
    /// Writes a non-associative hatch. Each contour becomes a boundary loop built flat on XY, and
    /// the hatch is then moved into place with the plane matrix. Composite contours become edge
    /// loops, polyline contours become vertex-and-bulge loops, and any other curve becomes a
    /// one-edge loop.
    /// </summary>
    public static void ExportHatch(HatchRegion e, WriteDatabase.WriteSession at)
    {
        using (OdDbHatch hatch = OdDbHatch.createObject())
        {
            hatch.setDatabaseDefaults(at.to());
            hatch.setAssociative(false);

            if (string.IsNullOrEmpty(e.HatchName))
            {
                hatch.setPattern(OdDbHatch.HatchPatternType.kPreDefined, StringPool.GetString(-578127325));
            }
            else
            {
                // An empty name, or a name missing from PredefinedHatchNames, falls back to the
                // pooled default pattern. Scale and angle are set only for other patterns, with
                // the angle converted from degrees to radians.
                string patternName = HatchRegion.PredefinedHatchNames.Contains(e.HatchName) ? e.HatchName : StringPool.GetString(-578127325);
                hatch.setPattern(OdDbHatch.HatchPatternType.kPreDefined, patternName);
                if (patternName != StringPool.GetString(-578127325))
                {
                    hatch.setPatternScale(e.HatchScale);
                    hatch.setPatternAngle(devDept.Geometry.Utility.DegToRad(e.HatchAngle));
                }
            }

            hatch.setHatchStyle(OdDbHatch.HatchStyle.kNormal);

            // The colour is set directly from e.Color's RGB here; ApplyCommonProperties runs
            // afterwards and can override it.
            System.Drawing.Color color = e.Color;
            OdCmColor cmColor = new OdCmColor();
            cmColor.setRGB(color.R, color.G, color.B);
            hatch.setColor(cmColor);

            Transformation toXY = new Transformation();
            toXY.Rotation(e.Plane, Plane.XY);

            for (int i = 0; i < e.ContourList.Count; i++)
            {
                if (e.ContourList[i] is CompositeCurve)
                {
                    int loopType = 0;
                    EdgeArray edges = new EdgeArray();
                    foreach (Entity entity in FlattenCurves((CompositeCurve)e.ContourList[i]))
                    {
                        if (entity is LinearPath)
                        {
                            LinearPath path = (LinearPath)entity;
                            // Each linear path inside a composite becomes straight segments
                            // between consecutive vertices, so N vertices give N-1 edges.
                            for (int j = 0; j < path.Vertices.Length - 1; j++)
                            {
                                // copy() makes a new native curve, and its pointer is wrapped in
                                // an OdGeCurve2d created with false as the second argument.
                                HandleRef handle = OdGeEntity2d.getCPtr(ToOdLineSeg2d(toXY, path.Vertices[j], path.Vertices[j + 1]).copy());
                                edges.Add(new OdGeCurve2d(handle.Handle, false));
                            }
                        }
                        else
                        {
                            HandleRef handle = OdGeEntity2d.getCPtr(ToOdCurve2d((ICurve)entity, toXY).copy());
                            edges.Add(new OdGeCurve2d(handle.Handle, false));
                        }
                    }
                    AddClosingEdge(toXY, edges, e.ContourList[i]);
                    hatch.appendLoop(loopType, edges);
                }
                else if (e.ContourList[i] is LinearPath)
                {
                    LinearPath path = (LinearPath)e.ContourList[i];
                    int loopType = 3;
                    OdGePoint2dArray vertices = new OdGePoint2dArray();
                    OdGeDoubleArray bulges = new OdGeDoubleArray();
                    for (int j = 0; j < path.Vertices.Length; j++)
                    {
                        Point3D vertex = toXY * path.Vertices[j];
                        vertices.Add(new OdGePoint2d(vertex.X, vertex.Y));
                        bulges.Add(0);
                    }
                    // A polyline contour whose last vertex differs from its first is closed by
                    // appending the first vertex again. All bulges are 0, so every segment is
                    // straight.
                    if (path.Vertices[path.Vertices.Length - 1] != path.Vertices[0])
                    {
                        Point3D first = toXY * path.Vertices[0];
                        vertices.Add(new OdGePoint2d(first.X, first.Y));
                        bulges.Add(0);
                    }
                    hatch.appendLoop(loopType, vertices, bulges);
                }
                else
                {
                    int loopType = 0;
                    EdgeArray edges = new EdgeArray();
                    HandleRef handle = OdGeEntity2d.getCPtr(ToOdCurve2d(e.ContourList[i], toXY).copy());
                    edges.Add(new OdGeCurve2d(handle.Handle, false));
                    AddClosingEdge(toXY, edges, e.ContourList[i]);
                    hatch.appendLoop(loopType, edges);
                }
            }

            // The boundary loops were built in the plane's XY frame, so the hatch is appended and
            // then moved with the plane matrix.
            at.tm().appendOdDbEntity(hatch);
            hatch.transformBy(EntityStyle.GetPlaneMatrix(e));

            EntityStyle.ApplyCommonProperties(e, hatch, at);
        }
    }

    /// <summary>
    /// Converts a curve to its 2D form in the XY frame given by toXY. Arc is tested before Circle
    /// and Ellipse before Curve, and any other type throws an EyeshotException.
    /// </summary>
    private static OdGeCurve2d ToOdCurve2d(ICurve curve, Transformation toXY)
    {
        if (curve is Arc)
            return ToArcCurve2d((Arc)curve, toXY);
        if (curve is Circle)
            return ToCircleCurve2d((Circle)curve, toXY);
        if (curve is Line)
            return ToLineCurve2d((Line)curve, toXY);
        if (curve is Ellipse)
            return ToEllipseCurve2d((Ellipse)curve, toXY);
        if (curve is Eyeshot.Entities.Curve)
            return ToNurbCurve2d((Eyeshot.Entities.Curve)curve, toXY);

        throw new EyeshotException(StringPool.GetString(-578130112));
    }

    /// <summary>
    /// Control points are cast from Point4D to Point3D and mapped into XY. Weights are collected
    /// for every point, but they are used only when the curve is rational.
    /// </summary>
    private static OdGeCurve2d ToNurbCurve2d(Eyeshot.Entities.Curve e, Transformation toXY)
    {
        OdGeKnotVector knots = new OdGeKnotVector();
        foreach (double knot in e.KnotVector)
            knots.append(knot);

        OdGePoint2dArray controlPoints = new OdGePoint2dArray(e.ControlPoints.Length);
        OdGeDoubleArray weights = new OdGeDoubleArray(e.ControlPoints.Length);
        for (int i = 0; i < e.ControlPoints.Length; i++)
        {
            weights.Insert(i, e.ControlPoints[i].W);
            Point3D p = toXY * (Point3D)e.ControlPoints[i];
            controlPoints.Insert(i, new OdGePoint2d(p.X, p.Y));
        }

        if (e.IsRational)
            return new OdGeNurbCurve2d(e.Degree, knots, controlPoints, weights, false);

        return new OdGeNurbCurve2d(e.Degree, knots, controlPoints, false);
    }

    public static OdGeCurve2d ToLineCurve2d(Line e, Transformation toXY)
    {
        return ToOdLineSeg2d(toXY, e.StartPoint, e.EndPoint);
    }

    internal static OdGeCurve2d ToOdLineSeg2d(Transformation toXY, Point3D start, Point3D end)
    {
        Point3D p0 = toXY * start;
        Point3D p1 = toXY * end;
        return new OdGeLineSeg2d(new OdGePoint2d(p0.X, p0.Y), new OdGePoint2d(p1.X, p1.Y));
    }

    /// <summary>
    /// An arc whose domain reaches 2π within 1e-6 is written as a full circle. Any other arc is
    /// defined by three points: its start, the point at the middle of its domain and its end.
    /// </summary>
    public static OdGeCurve2d ToArcCurve2d(Arc e, Transformation toXY)
    {
        if (e.Domain.Length > 2 * Math.PI - 1e-6)
            return ToCircleCurve2d(new Circle(e.Plane, e.Center, e.Radius), toXY);

        Point3D start = toXY * e.StartPoint;
        Point3D end = toXY * e.EndPoint;
        Point3D mid = toXY * e.PointAt(e.Domain.Mid);
        return new OdGeCircArc2d(new OdGePoint2d(start.X, start.Y), new OdGePoint2d(mid.X, mid.Y), new OdGePoint2d(end.X, end.Y));
    }

    /// <summary>
    /// The centre is mapped into XY and the radius is copied; the arc always spans 0 to 2π.
    /// </summary>
    public static OdGeCurve2d ToCircleCurve2d(Circle e, Transformation toXY)
    {
        OdGeCircArc2d arc = new OdGeCircArc2d();
        Point3D center = toXY * e.Center;
        arc.setCenter(new OdGePoint2d(center.X, center.Y));
        arc.setRadius(e.Radius);
        arc.setAngles(0, 2 * Math.PI);
        return arc;
    }

    /// <summary>
    /// The ellipse's axis directions are mapped into XY with toXY, and the radii and domain are
    /// copied as they are.
    /// </summary>
    public static OdGeCurve2d ToEllipseCurve2d(Ellipse e, Transformation toXY)
    {
        Point3D center = toXY * e.Center;
        Vector3D axisX = toXY * e.Plane.AxisX;
        Vector3D axisY = toXY * e.Plane.AxisY;
        return new OdGeEllipArc2d(new OdGePoint2d(center.X, center.Y), new OdGeVector2d(axisX.X, axisX.Y), new OdGeVector2d(axisY.X, axisY.Y), e.RadiusX, e.RadiusY, e.Domain.t0, e.Domain.t1);
    }
    #endregion

    #region External references
    /// <summary>
    /// A non-empty XRefPath on the block is returned unchanged. Otherwise folder, name and
    /// extension are joined with no separator added, so folder must already end with one.
    /// </summary>
    public static string GetBlockFilePath(BlockEx block, string folder, string name, string extension)
    {
        if (!string.IsNullOrEmpty(block.XRefPath))
            return block.XRefPath;
        return folder + name + extension;
    }

    /// <summary>
    /// Writes a block whose ExportMode is ExternalReferenceOverwrite to its own file; any other
    /// block returns at once. The entities are cloned and moved by minus the block's base point, so
    /// that point becomes the file's origin and the block's own entities are not changed.
    /// </summary>
    public static void ExportExternalReferenceBlock(Block block, Dictionary<string, string> xrefPaths, string xrefPrefix, string fileName, WriteAutodesk.versionType version, string option, double value, LayerKeyedCollection layers, BlockKeyedCollection blocks, TextStyleKeyedCollection textStyles, LineTypeKeyedCollection lineTypes, attributeReferenceVisibilityType attributeVisibility, bool flag)
    {
        if (!(block is BlockEx) || ((BlockEx)block).ExportMode != WriteAutodesk.blockExportType.ExternalReferenceOverwrite)
            return;

        int prefixLength = xrefPrefix.Length;
        // The nested path is the prefix without its last character. For example, a four-character
        // prefix gives its first three characters.
        string xrefNestedPath = xrefPrefix.Substring(0, prefixLength - 1);
        Dictionary<string, string> blockNames = new Dictionary<string, string>();
        Dictionary<string, string> blockNamesRestore = new Dictionary<string, string>();
        Dictionary<string, string> layerNames;
        Dictionary<string, string> textStyleNames = new Dictionary<string, string>();
        Dictionary<string, string> textStyleNamesRestore = new Dictionary<string, string>();
        Dictionary<string, string> lineTypeNames = new Dictionary<string, string>();
        Dictionary<string, string> lineTypeNamesRestore = new Dictionary<string, string>();

        LayerKeyedCollection layerKeyedCollection = WriteDatabase.qr(xrefNestedPath, xrefPrefix, layers, blocks, block.Entities, out layerNames);
        List<Entity> list = new List<Entity>();
        for (int i = 0; i < block.Entities.Count; i++)
        {
            Entity entity = (Entity)block.Entities[i].Clone();
            entity.Translate(-block.BasePoint.X, -block.BasePoint.Y, -block.BasePoint.Z);
            list.Add(entity);
        }

        BlockKeyedCollection blockKeyedCollection = WriteDatabase.qu(block, xrefNestedPath, blocks, block.Entities);
        // Each collection gets a map from prefixed names to names with the prefix removed, and a
        // reverse map back to the prefixed names.
        BuildTranslationHashCollection<Block>(blockKeyedCollection, prefixLength, blockNames, blockNamesRestore);
        TextStyleKeyedCollection textStyleKeyedCollection = WriteDatabase.qq<TextStyleKeyedCollection, TextStyle>(xrefNestedPath, xrefPrefix, textStyles);
        BuildTranslationHashCollection<TextStyle>(textStyleKeyedCollection, prefixLength, textStyleNames, textStyleNamesRestore);
        LineTypeKeyedCollection lineTypeKeyedCollection = WriteDatabase.qq<LineTypeKeyedCollection, LinePattern>(xrefNestedPath, xrefPrefix, lineTypes);
        BuildTranslationHashCollection<LinePattern>(lineTypeKeyedCollection, prefixLength, lineTypeNames, lineTypeNamesRestore);

        // The stripped names are applied before the write. The finally block applies the reverse
        // maps, so the prefixed names come back even if the write throws.
        ReplaceXrefNestedComponents(list, ref blockKeyedCollection, layerKeyedCollection, ref textStyleKeyedCollection, ref lineTypeKeyedCollection, blockNames, layerNames, textStyleNames, lineTypeNames);

        WriteAutodesk writeAutodesk = new WriteAutodesk(fileName, version, option, value, flag, false, lineWeightUnitsType.Millimeters, false);
        writeAutodesk.qn(blocks);
        try
        {
            writeAutodesk.pz(xrefPaths, xrefNestedPath, list, layerKeyedCollection, blockKeyedCollection, textStyleKeyedCollection, lineTypeKeyedCollection, block.Units, attributeVisibility, null, null);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            // Restore the original names of the nested components.
            ReplaceXrefNestedComponents(list, ref blockKeyedCollection, layerKeyedCollection, ref textStyleKeyedCollection, ref lineTypeKeyedCollection, blockNamesRestore, layerNames, textStyleNamesRestore, lineTypeNamesRestore);
        }
    }

    /// <summary>
    /// Renames blocks, layers, text styles and line types in the cloned entities and in
    /// Entities-mode blocks through the given maps, and then renames each layer's line type through
    /// the line-type map.
    /// </summary>
    private static void ReplaceXrefNestedComponents(List<Entity> entities, ref BlockKeyedCollection blockKeyedCollection, IList<Layer> layers, ref TextStyleKeyedCollection textStyleKeyedCollection, ref LineTypeKeyedCollection lineTypeKeyedCollection,
        Dictionary<string, string> xrefBlockNameHashCollection, Dictionary<string, string> xrefLayerNameHashCollection, Dictionary<string, string> xrefTextStyleNameHashCollection, Dictionary<string, string> xrefLineTypeNameHashCollection)
    {
        EntityList.ReplaceBlockNames(xrefBlockNameHashCollection, entities, ref blockKeyedCollection);
        ReplaceComponentsNames<LayerKeyedCollection, Layer>(xrefLayerNameHashCollection, entities, blockKeyedCollection, ReadAutodesk.nv);
        ReplaceComponentsNames<TextStyleKeyedCollection, TextStyle>(xrefTextStyleNameHashCollection, entities, blockKeyedCollection, ReadAutodesk.nt, ref textStyleKeyedCollection);
        ReplaceComponentsNames<LineTypeKeyedCollection, LinePattern>(xrefLineTypeNameHashCollection, entities, blockKeyedCollection, ReadAutodesk.nu, ref lineTypeKeyedCollection);

        foreach (Layer item in layers)
        {
            if (!string.IsNullOrEmpty(item.LineTypeName))
                item.LineTypeName = xrefLineTypeNameHashCollection[item.LineTypeName];
        }
    }

    /// <summary>
    /// Maps each key longer than the prefix length to the key with that many leading characters
    /// removed, and records the reverse mapping. For example, with a length of 4, "ABCDWall" maps
    /// to "Wall". Keys no longer than the prefix are left out of both maps.
    /// </summary>
    private static void BuildTranslationHashCollection<T>(EyeshotKeyedCollection<T> valuesCollection, int xrefCountInName, Dictionary<string, string> xrefNameHashCollection, Dictionary<string, string> xrefInverseNameHashCollection)
        where T : devDept.Graphics.IKeyedCollectionItem<T>
    {
        foreach (T item in valuesCollection)
        {
            string key = item.GetKey();
            if (key.Length > xrefCountInName)
            {
                string translatedName = key.Substring(xrefCountInName);
                xrefNameHashCollection.Add(key, translatedName);
                xrefInverseNameHashCollection.Add(translatedName, key);
            }
        }
    }

    /// <summary>
    /// Replaces names for layers, text styles and line types in nested xrefs.
    /// </summary>
    private static void ReplaceComponentsNames<T, Q>(Dictionary<string, string> xrefNameHashCollection, IList<Entity> entities, BlockKeyedCollection blockKeyedCollection, RemapCallback functionalToExecute)
        where T : EyeshotKeyedCollection<Q>, new()
        where Q : devDept.Graphics.IKeyedCollectionItem<Q>
    {
        // The callback is run on the top-level entities and then on the entities of every BlockEx
        // whose ExportMode is Entities; other blocks are not renamed here.
        functionalToExecute(xrefNameHashCollection, entities);

        if (blockKeyedCollection != null)
        {
            foreach (Block currentBlock in blockKeyedCollection)
            {
                BlockEx tempB = currentBlock as BlockEx;
                if (tempB != null && tempB.ExportMode == WriteAutodesk.blockExportType.Entities)
                {
                    functionalToExecute(xrefNameHashCollection, currentBlock.Entities);
                }
            }
        }
    }

    /// <summary>
    /// As above, and renames the items of the collection too (rebuilt, as its keys change).
    /// </summary>
    private static void ReplaceComponentsNames<T, Q>(Dictionary<string, string> xrefNameHashCollection, IList<Entity> entities, BlockKeyedCollection blockKeyedCollection, RemapCallback functionalToExecute, ref T valuesCollection)
        where T : EyeshotKeyedCollection<Q>, new()
        where Q : devDept.Graphics.IKeyedCollectionItem<Q>
    {
        // Because items are keyed by name, renaming them requires a new collection. Each TextStyle
        // or LinePattern with a mapped key gets its new name, items without a mapping keep their
        // names, and all items are added to the rebuilt collection, which replaces the caller's.
        ReplaceComponentsNames<T, Q>(xrefNameHashCollection, entities, blockKeyedCollection, functionalToExecute);

        T renamed = new T();
        foreach (Q item in valuesCollection)
        {
            if (xrefNameHashCollection.TryGetValue(item.GetKey(), out string name))
            {
                if (item is TextStyle textStyle)
                    textStyle.Name = name;
                else if (item is LinePattern linePattern)
                    linePattern.Name = name;
            }
            renamed.Add(item);
        }
        valuesCollection = renamed;
    }

    /// <summary>
    /// The callback signature used by ReplaceComponentsNames to apply a name map to a list of
    /// entities.
    /// </summary>
    private delegate void RemapCallback(Dictionary<string, string> xrefNameHashCollection, IList<Entity> entities);
    #endregion
}
