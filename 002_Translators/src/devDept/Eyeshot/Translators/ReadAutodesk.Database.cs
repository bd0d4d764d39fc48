using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Teigha.Core;
using Teigha.TD;
using Teigha.Runtime;
using Point3D = devDept.Geometry.Point3D;
using Vector3D = devDept.Geometry.Vector3D;

namespace devDept.Eyeshot.Translators
{
    /// <summary>
    ///     The reading half of <see cref="ReadAutodesk"/>: opens the drawing through Teigha and turns its tables,
    ///     blocks and model space into Eyeshot layers, line types, text styles, blocks and entities.
    /// </summary>
    public partial class ReadAutodesk
    {
        /// <summary>
        /// How hatches of the drawing are imported.
        /// </summary>
        public enum hatchImportType
        {
            /// <summary>As hatch regions bounded by their straight-edged loops.</summary>
            Hatch,
            /// <summary>Not at all.</summary>
            None
        }

        /// <summary>
        /// The data shared by the readers of one drawing.
        /// </summary>
        internal sealed class ReadEntityData
        {
            internal OdDbDatabase database;
            internal List<BlockEx> importedBlocks = new List<BlockEx>();
        }

        private const string SatTranslator = "SatTranslator";

        private static OdDbHostAppServices hostApp;

        internal readonly StringBuilder errorLog = new StringBuilder();

        private readonly string password;

        private readonly bool fixErrors;

        private readonly hatchImportType hatchImport;

        /// <summary>
        /// When true, the trimming curves of B-rep faces are promoted to lines, arcs and circles where they are such.
        /// </summary>
        public bool Simplify { get; set; }

        public ReadAutodesk(string fileName, string password, bool fixErrors, hatchImportType hatchImport)
            : base(fileName)
        {
            this.password = password;
            this.fixErrors = fixErrors;
            this.hatchImport = hatchImport;
            Simplify = true;
        }

        /// <summary>
        /// Starts the DWG/DXF engine once per process and gives its host services.
        /// </summary>
        internal static OdDbHostAppServices GetHostApp()
        {
            if (hostApp == null)
            {
                Services.odInitialize();
                hostApp = new OdDbHostAppServices();
            }
            return hostApp;
        }

        /// <summary>
        /// Shuts the DWG/DXF engine down; called once when the program ends.
        /// </summary>
        public static void OnApplicationExit(object sender, EventArgs e)
        {
            if (hostApp == null)
                return;
            hostApp.Dispose();
            hostApp = null;
            Services.odUninitialize();
        }

        protected override void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            using (OdDbDatabase db = GetHostApp().readFile(FileName, fixErrors, password))
            {
                var reData = new ReadEntityData { database = db };

                ReadLayers(db);
                ReadLineTypes(db);
                ReadTextStyles(db);
                ReadBlocks(db, reData);

                var entities = new List<Entity>();
                using (var modelSpace = (OdDbBlockTableRecord)db.getModelSpaceId().openObject(OpenMode.kForRead))
                    ReadEntities(modelSpace, reData, entities);

                Blocks.AddRange(reData.importedBlocks);
                Entities = entities.ToArray();
            }
        }

        #region Tables

        private void ReadLayers(OdDbDatabase db)
        {
            using (var table = (OdDbLayerTable)db.getLayerTableId().openObject(OpenMode.kForRead))
            {
                OdDbSymbolTableIterator it = table.newIterator();
                for (it.start(true); !it.done(); it.step())
                {
                    using (var record = (OdDbLayerTableRecord)it.getRecord(OpenMode.kForRead))
                    {
                        var layer = new Layer(record.getName());
                        layer.Color = ToColor(record.color());
                        layer.Visible = !record.isOff();
                        using (var lineType = (OdDbLinetypeTableRecord)record.linetypeObjectId().openObject(OpenMode.kForRead))
                            layer.LineTypeName = lineType?.getName();
                        Layers.Add(layer);
                    }
                }
            }
        }

        private void ReadLineTypes(OdDbDatabase db)
        {
            using (var table = (OdDbLinetypeTable)db.getLinetypeTableId().openObject(OpenMode.kForRead))
            {
                OdDbSymbolTableIterator it = table.newIterator();
                for (it.start(true); !it.done(); it.step())
                {
                    using (var record = (OdDbLinetypeTableRecord)it.getRecord(OpenMode.kForRead))
                    {
                        // Continuous line types have no dashes and need no pattern.
                        if (record.numDashes() == 0)
                            continue;
                        var segments = new float[record.numDashes()];
                        for (int i = 0; i < segments.Length; i++)
                            segments[i] = (float)record.dashLengthAt(i);
                        LineTypes.Add(new LinePattern(record.getName(), segments, record.comments()));
                    }
                }
            }
        }

        private void ReadTextStyles(OdDbDatabase db)
        {
            using (var table = (OdDbTextStyleTable)db.getTextStyleTableId().openObject(OpenMode.kForRead))
            {
                OdDbSymbolTableIterator it = table.newIterator();
                for (it.start(true); !it.done(); it.step())
                {
                    using (var record = (OdDbTextStyleTableRecord)it.getRecord(OpenMode.kForRead))
                    {
                        // Shape-file styles hold symbols, not text fonts.
                        if (record.isShapeFile())
                            continue;
                        string typeface = record.fileName();
                        var style = new TextStyle(record.getName(), string.IsNullOrEmpty(typeface) ? null : typeface, System.Drawing.FontStyle.Regular);
                        style.WidthFactor = record.xScale();
                        TextStyles.Add(style);
                    }
                }
            }
        }

        private void ReadBlocks(OdDbDatabase db, ReadEntityData reData)
        {
            using (var table = (OdDbBlockTable)db.getBlockTableId().openObject(OpenMode.kForRead))
            {
                OdDbSymbolTableIterator it = table.newIterator();
                for (it.start(true); !it.done(); it.step())
                {
                    using (var record = (OdDbBlockTableRecord)it.getRecord(OpenMode.kForRead))
                    {
                        // Model and paper space are read as the drawing's entities, not as blocks.
                        if (record.isLayout())
                            continue;
                        var block = new BlockEx(record.getName());
                        block.BasePoint = mk(record.origin());
                        if (record.isFromExternalReference())
                            block.XRefPath = record.pathName();
                        ReadEntities(record, reData, block.Entities);
                        reData.importedBlocks.Add(block);
                    }
                }
            }
        }

        #endregion

        #region Entities

        private void ReadEntities(OdDbBlockTableRecord record, ReadEntityData reData, IList<Entity> into)
        {
            OdDbObjectIterator it = record.newIterator();
            for (it.start(true, true); !it.done(); it.step())
            {
                using (OdDbEntity ent = it.entity())
                {
                    try
                    {
                        Entity e = ReadEntity(ent, reData);
                        if (e != null)
                            into.Add(e);
                    }
                    catch (System.Exception ex)
                    {
                        errorLog.AppendLine(string.Format("Entity {0} {1}: {2}", GetOwnerId(ent), ent.isA().name(), ex.Message));
                    }
                }
            }
        }

        /// <summary>
        /// Converts one drawing entity; kinds that are not read give null.
        /// </summary>
        private Entity ReadEntity(OdDbEntity ent, ReadEntityData reData)
        {
            Entity e = null;
            if (ent is OdDbLine line)
            {
                e = new Line(mk(line.startPoint()), mk(line.endPoint()));
            }
            else if (ent is OdDbArc arc)
            {
                Plane plane = CreatePlaneFromOcs(mi(arc.normal()));
                e = new Arc(plane, mk(arc.center()), arc.radius(), arc.startAngle(), arc.endAngle());
            }
            else if (ent is OdDbCircle circle)
            {
                Plane plane = CreatePlaneFromOcs(mi(circle.normal()));
                e = new Circle(plane, mk(circle.center()), circle.radius());
            }
            else if (ent is OdDbPoint point)
            {
                e = new Point(mk(point.position()));
            }
            else if (ent is OdDbText text)
            {
                Plane plane = CreatePlaneFromOcs(mi(text.normal()));
                Point3D position = mk(text.position());
                plane.Rotate(text.rotation(), plane.AxisZ, plane.Origin);
                var t = new Text(plane, position, CleanMText(text.textString()), text.height());
                t.WidthFactor = text.widthFactor();
                t.StyleName = StyleName(text.textStyle());
                e = t;
            }
            else if (ent is OdDbMText mText)
            {
                ParseMTextFormatting(mText.contents(), out List<string> formats, out double[] widthFactors);
                Plane plane = CreatePlaneFromOcs(mi(mText.normal()));
                plane.Rotate(mText.rotation(), plane.AxisZ, plane.Origin);
                // The drawing's line spacing factor is the distance over the height times 3/5.
                var t = new MultilineText(plane, mk(mText.location()), CleanMText(formats[0]), mText.width(), mText.textHeight(), mText.lineSpacingFactor() * mText.textHeight() * 5d / 3d);
                t.WidthFactors = widthFactors;
                t.StyleName = StyleName(mText.textStyle());
                e = t;
            }
            else if (ent is OdDbPolyline polyline)
            {
                e = ReadPolyline(polyline);
            }
            else if (ent is OdDbAlignedDimension || ent is OdDbRotatedDimension)
            {
                e = ReadLinearDimension((OdDbDimension)ent);
            }
            else if (ent is OdDbHatch hatch)
            {
                if (hatchImport == hatchImportType.None)
                    return null;
                e = ReadHatch(hatch);
            }
            else if (ent is OdDbBlockReference blockReference)
            {
                string blockName;
                using (var record = (OdDbBlockTableRecord)blockReference.blockTableRecord().openObject(OpenMode.kForRead))
                    blockName = record.getName();
                Point3D position = mk(blockReference.position());
                OdGeScale3d scale = blockReference.scaleFactors();
                e = new BlockReferenceEx(position.X, position.Y, position.Z, blockName, scale.sx, scale.sy, scale.sz, blockReference.rotation());
            }
            else if (ent is OdDbRevolvedSurface)
            {
                // ReadBrepEntity sets the common properties itself.
                return ReadBrepEntity(ent, reData);
            }
            else if (ent is OdDb3dSolid || ent is OdDbBody || ent is OdDbRegion || ent is OdDbSurface)
            {
                // The builder gives one solid; where the engine can't build it, the faces are read one by one.
                try
                {
                    return ReadBrepWithBuilder(ent, reData);
                }
                catch (OdError)
                {
                    return ReadBrepAsBlock(ent, reData);
                }
            }

            if (e != null)
                SetCommonProperties(e, ent, reData);
            return e;
        }

        private Entity ReadPolyline(OdDbPolyline polyline)
        {
            Plane plane = CreatePlaneFromOcs(mi(polyline.normal()));
            int count = (int)polyline.numVerts();
            var vertices = new List<Point3D>();
            for (uint i = 0; i < count; i++)
            {
                var p = new OdGePoint3d();
                polyline.getPointAt(i, p);
                vertices.Add(mk(p));
            }
            // A closed polyline repeats its first vertex at the end, as LinearPath expects.
            if (polyline.isClosed() && count > 0)
                vertices.Add(vertices[0]);
            var path = new LinearPath(vertices.ToArray());
            path.GlobalWidth = polyline.getConstantWidth();
            return path;
        }

        /// <summary>
        /// A hatch region bounded by the polyline loops of the hatch; a hatch without such loops gives null.
        /// </summary>
        private Entity ReadHatch(OdDbHatch hatch)
        {
            Plane plane = CreatePlaneFromOcs(mi(hatch.normal()));
            var contours = new List<ICurve>();
            for (int i = 0; i < hatch.numLoops(); i++)
            {
                var vertices = new OdGePoint2dArray();
                hatch.getLoopAt(i, vertices, new OdGeDoubleArray());
                if (vertices.Count < 3)
                    continue;
                var points = new List<Point3D>();
                foreach (OdGePoint2d v in vertices)
                    points.Add(plane.PointAt(v.x, v.y) + plane.AxisZ * hatch.elevation());
                // The loop is closed by repeating its first point.
                if (points[0] != points[points.Count - 1])
                    points.Add(points[0]);
                contours.Add(new LinearPath(points.ToArray()));
            }
            if (contours.Count == 0)
                return null;

            var region = new HatchRegion(contours.ToArray(), plane, hatch.patternName());
            region.HatchScale = hatch.patternScale();
            region.HatchAngle = Utility.RadToDeg(hatch.patternAngle());
            return region;
        }

        private Entity ReadLinearDimension(OdDbDimension dim)
        {
            Point3D ext1, ext2, dimLine;
            if (dim is OdDbAlignedDimension aligned)
            {
                ext1 = mk(aligned.xLine1Point());
                ext2 = mk(aligned.xLine2Point());
                dimLine = mk(aligned.dimLinePoint());
            }
            else
            {
                var rotated = (OdDbRotatedDimension)dim;
                ext1 = mk(rotated.xLine1Point());
                ext2 = mk(rotated.xLine2Point());
                dimLine = mk(rotated.dimLinePoint());
            }

            // The dimension plane runs along the measured points and is turned so that its text reads upright.
            var plane = new Plane(ext1, Vector3D.AxisX, Vector3D.AxisY);
            RotatePlaneToVector(plane, ext1, ext2, dimLine);
            var linearDim = new LinearDim(plane, ext1, ext2, dimLine, dim.dimtxt());
            ApplyDimensionText(linearDim, dim.dimensionText(), dim.dimpost());
            return linearDim;
        }

        /// <summary>
        /// Gives the entity the layer, color and line type of the drawing entity.
        /// </summary>
        private void SetCommonProperties(Entity e, OdDbEntity ent, ReadEntityData reData)
        {
            e.LayerName = ent.layer();

            OdCmColor color = ent.color();
            if (color.isByLayer())
            {
                e.ColorMethod = colorMethodType.byLayer;
            }
            else if (color.isByBlock())
            {
                e.ColorMethod = colorMethodType.byParent;
            }
            else
            {
                e.ColorMethod = colorMethodType.byEntity;
                e.Color = ToColor(color);
            }

            string lineType = ent.linetype();
            if (!string.IsNullOrEmpty(lineType) && !string.Equals(lineType, "ByLayer", StringComparison.OrdinalIgnoreCase))
            {
                e.LineTypeMethod = colorMethodType.byEntity;
                e.LineTypeName = lineType;
            }
        }

        private static System.Drawing.Color ToColor(OdCmColor color)
        {
            return System.Drawing.Color.FromArgb(color.red(), color.green(), color.blue());
        }

        private static string StyleName(OdDbObjectId styleId)
        {
            using (var record = (OdDbTextStyleTableRecord)styleId.openObject(OpenMode.kForRead))
                return record?.getName();
        }

        /// <summary>
        /// Adds one curve a loop of the face (a composite curve where a loop has several edges). A loop whose
        /// edges can't be converted is logged and left out.
        /// </summary>
        private static void AddProfile(OdBrFace face, List<ICurve> profiles, bool simplify, StringBuilder log, string ownerId)
        {
            var loops = new OdBrFaceLoopTraverser();
            loops.setFace(face);
            int numLoop = 0;
            while (!loops.done())
            {
                var edges = new OdBrLoopEdgeTraverser();
                edges.setLoop(loops.getLoop());
                var curves = new List<ICurve>();
                bool complete = true;
                while (!edges.done())
                {
                    OdGeCurve3d curve = edges.getEdge().getCurve();
                    ICurve converted = curve == null ? null : ConvertCurve(curve, simplify);
                    if (converted == null)
                        complete = false;
                    else
                        curves.Add(converted);
                    edges.next();
                }

                if (!complete || curves.Count == 0)
                    log.AppendLine(string.Format("DBMesh {0} loop {1} : Curve type not implemented", ownerId, numLoop));
                else
                    profiles.Add(curves.Count == 1 ? curves[0] : new CompositeCurve(curves));

                numLoop++;
                loops.next();
            }
        }

        private static string GetOwnerId(OdDbEntity ent)
        {
            return ent.objectId().getHandle().ascii();
        }

        #endregion

        #region Conversions

        private static Plane GetPlane(OdGePlane plane)
        {
            var origin = new OdGePoint3d();
            var axis1 = new OdGeVector3d();
            var axis2 = new OdGeVector3d();
            plane.getCoordSystem(origin, axis1, axis2);
            return new Plane(mk(origin), mj(axis1), mj(axis2));
        }

        private static Point3D GetGeometrySpecializationPoint3D(OdGePoint3d p)
        {
            return new Point3D(p.x, p.y, p.z);
        }

        private static double[] GetControlPointCoords(OdGePoint3d p)
        {
            return new[] { p.x, p.y, p.z };
        }

        private static double[] mh(OdGePoint3d p)
        {
            return new[] { p.x, p.y, p.z };
        }

        private static double[] mi(OdGeVector3d v)
        {
            return new[] { v.x, v.y, v.z };
        }

        private static Vector3D mj(OdGeVector3d v)
        {
            return new Vector3D(v.x, v.y, v.z);
        }

        private static Point3D mk(OdGePoint3d p)
        {
            return new Point3D(p.x, p.y, p.z);
        }

        /// <summary>
        /// The name of the drawing's arrow block for an Eyeshot arrowhead; the filled arrow is the drawing's default
        /// and has an empty name.
        /// </summary>
        internal static string mn(arrowheadType arrowhead)
        {
            switch (arrowhead)
            {
                case arrowheadType.ArrowFilled:
                    return string.Empty;
                case arrowheadType.None:
                    return "_NONE";
                default:
                    return "_" + arrowhead.ToString().ToUpperInvariant();
            }
        }

        #endregion

        #region Name remapping

        /// <summary>
        /// Renames the layers the entities are on after the map.
        /// </summary>
        internal static void nv(Dictionary<string, string> names, IList<Entity> entities)
        {
            foreach (Entity e in entities)
            {
                if (e.LayerName != null && names.TryGetValue(e.LayerName, out string name))
                    e.LayerName = name;
            }
        }

        /// <summary>
        /// Renames the text styles of the texts after the map.
        /// </summary>
        internal static void nt(Dictionary<string, string> names, IList<Entity> entities)
        {
            foreach (Entity e in entities)
            {
                if (e is Text t && t.StyleName != null && names.TryGetValue(t.StyleName, out string name))
                    t.StyleName = name;
            }
        }

        /// <summary>
        /// Renames the line types of the entities after the map.
        /// </summary>
        internal static void nu(Dictionary<string, string> names, IList<Entity> entities)
        {
            foreach (Entity e in entities)
            {
                if (e.LineTypeName != null && names.TryGetValue(e.LineTypeName, out string name))
                    e.LineTypeName = name;
            }
        }

        #endregion
    }
}
