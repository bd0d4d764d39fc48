using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Teigha.Core;
using Teigha.TD;

namespace devDept.Eyeshot.Translators
{
    /// <summary>
    ///     Class used to write Autodesk® AutoCAD® files (dwg - dxf) through Teigha®: layers, line types, text styles,
    ///     blocks (as definitions or as external reference files) and entities.
    /// </summary>
    public class WriteAutodesk
    {
        /// <summary>
        /// The file version written.
        /// </summary>
        public enum versionType
        {
            Ac1015,
            Ac1018,
            Ac1021,
            Ac1024,
            Ac1027,
            Ac1032
        }

        /// <summary>
        /// How a block is written.
        /// </summary>
        public enum blockExportType
        {
            /// <summary>As a block definition holding its entities.</summary>
            Entities,
            /// <summary>To its own file (overwritten), referenced as an external reference.</summary>
            ExternalReferenceOverwrite
        }

        private readonly string fileName;
        private readonly versionType version;
        private readonly string xrefFolder;
        private readonly double dimensionScale;
        private readonly bool splinesAsFitPoints;
        private readonly bool explodeViews;
        private readonly lineWeightUnitsType lineWeightUnits;
        private readonly bool purge;
        private readonly WriteAutodeskParams writeParams;
        private BlockKeyedCollection outerBlocks;

        public WriteAutodesk(WriteAutodeskParams writeParams, string fileName)
            : this(fileName, writeParams.Version, writeParams.XrefFolder, writeParams.DimensionScale, writeParams.SplinesAsFitPoints, writeParams.ExplodeViews, writeParams.LineWeightUnits, writeParams.Purge)
        {
            this.writeParams = writeParams;
        }

        public WriteAutodesk(string fileName, versionType version, string xrefFolder, double dimensionScale, bool splinesAsFitPoints, bool explodeViews, lineWeightUnitsType lineWeightUnits, bool purge)
        {
            this.fileName = fileName;
            this.version = version;
            this.xrefFolder = xrefFolder;
            this.dimensionScale = dimensionScale;
            this.splinesAsFitPoints = splinesAsFitPoints;
            this.explodeViews = explodeViews;
            this.lineWeightUnits = lineWeightUnits;
            this.purge = purge;
        }

        /// <summary>
        /// Writes the model of the parameters.
        /// </summary>
        public void DoWork()
        {
            DoWork(null, null);
        }

        protected virtual void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            Model model = writeParams.Model;
            var entities = new List<Entity>(model.Entities);
            pz(new Dictionary<string, string>(), null, entities, model.Layers, model.Blocks, model.TextStyles, model.LineTypes, model.Units, default(attributeReferenceVisibilityType), worker, doWorkEventArgs);
        }

        /// <summary>
        /// The blocks of the drawing this one is an external reference of; its references to them are resolved there.
        /// </summary>
        internal void qn(BlockKeyedCollection blocks)
        {
            outerBlocks = blocks;
        }

        /// <summary>
        /// Writes the file.
        /// </summary>
        /// <param name="xrefPaths">Block name to file of the external references written so far.</param>
        /// <param name="xrefNestedPath">The name of the external reference being written, null for the main drawing.</param>
        internal void pz(Dictionary<string, string> xrefPaths, string xrefNestedPath, IList<Entity> entities, LayerKeyedCollection layers, BlockKeyedCollection blocks, TextStyleKeyedCollection textStyles, LineTypeKeyedCollection lineTypes, linearUnitsType units, attributeReferenceVisibilityType attributeVisibility, BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            var lookup = new BlockKeyedCollection();
            foreach (Block b in blocks)
                lookup.Add(b);
            if (outerBlocks != null)
            {
                foreach (Block b in outerBlocks)
                {
                    if (!lookup.Contains(b.Name))
                        lookup.Add(b);
                }
            }

            HashSet<string> used = purge ? UsedNames(entities, lookup) : null;

            using (OdDbDatabase db = ReadAutodesk.GetHostApp().createDatabase(true, MeasurementValue.kMetric))
            {
                var at = new WriteDatabase.WriteSession(db, fileName, layers, textStyles, lookup, units)
                {
                    sc = explodeViews,
                    sd = splinesAsFitPoints,
                    LineWeightUnits = lineWeightUnits
                };
                db.setDimscale(dimensionScale);
                db.setAttmode((short)attributeVisibility);

                WriteLineTypes(db, lineTypes, used);
                WriteLayers(db, layers, used);
                WriteTextStyles(db, textStyles, used, at);
                WriteBlocks(db, lookup, used, at, xrefPaths, layers, textStyles, lineTypes, attributeVisibility, worker, doWorkEventArgs);

                foreach (Entity e in entities)
                    EntityExporter.WriteEntity(e, at, worker, doWorkEventArgs);

                at.EndSpace();
                db.writeFile(fileName, string.Equals(Path.GetExtension(fileName), ".dxf", StringComparison.OrdinalIgnoreCase) ? SaveType.kDxf : SaveType.kDwg, ToDwgVersion(version));
            }
        }

        private static DwgVersion ToDwgVersion(versionType version)
        {
            switch (version)
            {
                case versionType.Ac1015: return DwgVersion.vAC15;
                case versionType.Ac1018: return DwgVersion.vAC18;
                case versionType.Ac1021: return DwgVersion.vAC21;
                case versionType.Ac1024: return DwgVersion.vAC24;
                case versionType.Ac1032: return DwgVersion.vAC32;
                default: return DwgVersion.vAC27;
            }
        }

        /// <summary>
        /// The names of the layers, line types, text styles and blocks the entities use, those of the blocks included.
        /// </summary>
        private static HashSet<string> UsedNames(IList<Entity> entities, BlockKeyedCollection blocks)
        {
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "0" };
            var pending = new Stack<IList<Entity>>();
            pending.Push(entities);
            while (pending.Count > 0)
            {
                foreach (Entity e in pending.Pop())
                {
                    if (e.LayerName != null)
                        used.Add(e.LayerName);
                    if (e.LineTypeName != null)
                        used.Add(e.LineTypeName);
                    if (e is Text t && t.StyleName != null)
                        used.Add(t.StyleName);
                    if (e is BlockReference br && blocks.Contains(br.BlockName) && used.Add(br.BlockName))
                        pending.Push(blocks[br.BlockName].Entities);
                }
            }
            return used;
        }

        private static void WriteLineTypes(OdDbDatabase db, LineTypeKeyedCollection lineTypes, HashSet<string> used)
        {
            using (var table = (OdDbLinetypeTable)db.getLinetypeTableId().openObject(OpenMode.kForWrite))
            {
                foreach (LinePattern pattern in lineTypes)
                {
                    if (used != null && !used.Contains(pattern.Name) || table.has(pattern.Name))
                        continue;
                    using (OdDbLinetypeTableRecord record = OdDbLinetypeTableRecord.createObject())
                    {
                        record.setName(pattern.Name);
                        record.setComments(pattern.Description ?? string.Empty);
                        float[] segments = pattern.Segments ?? new float[0];
                        record.setNumDashes(segments.Length);
                        double length = 0;
                        for (int i = 0; i < segments.Length; i++)
                        {
                            record.setDashLengthAt(i, segments[i]);
                            length += Math.Abs(segments[i]);
                        }
                        record.setPatternLength(length);
                        table.add(record);
                    }
                }
            }
        }

        private static void WriteLayers(OdDbDatabase db, LayerKeyedCollection layers, HashSet<string> used)
        {
            using (var table = (OdDbLayerTable)db.getLayerTableId().openObject(OpenMode.kForWrite))
            using (var lineTypes = (OdDbLinetypeTable)db.getLinetypeTableId().openObject(OpenMode.kForRead))
            {
                foreach (Layer layer in layers)
                {
                    if (used != null && !used.Contains(layer.Name) || table.has(layer.Name))
                        continue;
                    using (OdDbLayerTableRecord record = OdDbLayerTableRecord.createObject())
                    {
                        record.setName(layer.Name);
                        record.setColor(EntityStyle.MakeColor(layer.Color.R, layer.Color.G, layer.Color.B, OdCmEntityColor.Items_ColorMethod.kByColor));
                        record.setIsOff(!layer.Visible);
                        if (!string.IsNullOrEmpty(layer.LineTypeName) && lineTypes.has(layer.LineTypeName))
                            record.setLinetypeObjectId(lineTypes.getAt(layer.LineTypeName));
                        table.add(record);
                    }
                }
            }
        }

        private static void WriteTextStyles(OdDbDatabase db, TextStyleKeyedCollection textStyles, HashSet<string> used, WriteDatabase.WriteSession at)
        {
            using (var table = (OdDbTextStyleTable)db.getTextStyleTableId().openObject(OpenMode.kForWrite))
            {
                foreach (TextStyle style in textStyles)
                {
                    if (used != null && !used.Contains(style.Name))
                        continue;
                    if (table.has(style.Name))
                    {
                        at.su[style.Name] = table.getAt(style.Name);
                        continue;
                    }
                    using (OdDbTextStyleTableRecord record = OdDbTextStyleTableRecord.createObject())
                    {
                        record.setName(style.Name);
                        record.setFileName(style.FontFamilyName ?? string.Empty);
                        record.setXScale(style.WidthFactor);
                        at.su[style.Name] = table.add(record);
                    }
                }
            }
        }

        private void WriteBlocks(OdDbDatabase db, BlockKeyedCollection blocks, HashSet<string> used, WriteDatabase.WriteSession at, Dictionary<string, string> xrefPaths,
            LayerKeyedCollection layers, TextStyleKeyedCollection textStyles, LineTypeKeyedCollection lineTypes, attributeReferenceVisibilityType attributeVisibility, BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            string folder = string.IsNullOrEmpty(xrefFolder) ? Path.GetDirectoryName(Path.GetFullPath(fileName)) + Path.DirectorySeparatorChar : xrefFolder;
            string extension = Path.GetExtension(fileName);

            foreach (Block block in blocks)
            {
                if (used != null && !used.Contains(block.Name))
                    continue;

                if (block is BlockEx blockEx && blockEx.ExportMode == blockExportType.ExternalReferenceOverwrite)
                {
                    // Each external reference is written to its own file once.
                    if (!xrefPaths.TryGetValue(block.Name, out string path))
                    {
                        path = EntityExporter.GetBlockFilePath(blockEx, folder, block.Name, extension);
                        xrefPaths[block.Name] = path;
                        EntityExporter.ExportExternalReferenceBlock(block, xrefPaths, block.Name + "|", path, version, xrefFolder, dimensionScale, layers, blocks, textStyles, lineTypes, attributeVisibility, splinesAsFitPoints);
                    }
                    using (OdDbBlockTableRecord xref = OdDbXRefManExt.addNewXRefDefBlock(db, path, block.Name, false))
                        at.tk()[block.Name] = new WriteDatabase.BlockRecord { ui = xref.objectId() };
                    continue;
                }

                OdDbObjectId recordId;
                using (var table = (OdDbBlockTable)db.getBlockTableId().openObject(OpenMode.kForWrite))
                using (OdDbBlockTableRecord record = OdDbBlockTableRecord.createObject())
                {
                    record.setName(block.Name);
                    record.setOrigin(new OdGePoint3d(block.BasePoint.X, block.BasePoint.Y, block.BasePoint.Z));
                    recordId = table.add(record);
                }

                at.BeginSpace(recordId, block.Units);
                try
                {
                    foreach (Entity e in block.Entities)
                        EntityExporter.WriteEntity(e, at, worker, doWorkEventArgs);
                }
                finally
                {
                    at.EndSpace();
                }
            }
        }
    }
}
