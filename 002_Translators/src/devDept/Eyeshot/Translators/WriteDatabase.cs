using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Teigha.Core;
using Teigha.TD;

namespace devDept.Eyeshot.Translators
{
    /// <summary>
    ///     Writes Eyeshot tables and entities into a Teigha drawing database: the state of one write (<see cref="at"/>)
    ///     and the conversions <see cref="EntityExporter"/> shares.
    /// </summary>
    internal static class WriteDatabase
    {
        /// <summary>
        /// The state of one write: the drawing, the space entities are added to and the tables already written.
        /// </summary>
        internal sealed class WriteSession
        {
            private readonly OdDbDatabase database;
            private readonly HashSet<string> layerNames;
            private readonly TextStyleKeyedCollection textStyles;
            private readonly BlockKeyedCollection blocks;
            private readonly Dictionary<string, BlockRecord> blockRecords = new Dictionary<string, BlockRecord>();
            private readonly string imagePrefix;
            private Space space;
            private OdDbObjectId imageDictionary;

            /// <summary>Text style name to the drawing's style record.</summary>
            internal Dictionary<string, OdDbObjectId> su = new Dictionary<string, OdDbObjectId>();

            /// <summary>Views are written as block references rather than viewports.</summary>
            internal bool sc;

            /// <summary>Curves are written as fit-point splines.</summary>
            internal bool sd;

            /// <summary>The units of the model being written.</summary>
            internal linearUnitsType se;

            /// <summary>Counter of the picture files written beside the drawing.</summary>
            internal int sh;

            internal lineWeightUnitsType LineWeightUnits;

            internal WriteSession(OdDbDatabase database, string fileName, IEnumerable<Layer> layers, TextStyleKeyedCollection textStyles, BlockKeyedCollection blocks, linearUnitsType units)
            {
                this.database = database;
                this.textStyles = textStyles;
                this.blocks = blocks;
                se = units;
                layerNames = new HashSet<string>(layers.Select(l => l.Name), StringComparer.OrdinalIgnoreCase);
                imagePrefix = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), Path.GetFileNameWithoutExtension(fileName));
                space = new Space(database.getModelSpaceId(), units);
            }

            /// <summary>The names of the layers written; entities on other layers are left out.</summary>
            internal HashSet<string> tq() => layerNames;

            /// <summary>The space (model space or a block) entities are appended to.</summary>
            internal OdDbBlockTableRecord tm() => space.Record;

            internal OdDbDatabase to() => database;

            internal TextStyleKeyedCollection tx() => textStyles;

            /// <summary>The text style of that name, or the model's default one.</summary>
            internal TextStyle tz(string styleName)
            {
                return string.IsNullOrEmpty(styleName) ? textStyles[StringPool.GetString(-578129857)] : textStyles[styleName];
            }

            /// <summary>The path and name (without number and extension) of the picture files.</summary>
            internal string ti() => imagePrefix;

            /// <summary>The block records written for blocks not written as plain entities (external references).</summary>
            internal Dictionary<string, BlockRecord> tk() => blockRecords;

            internal BlockKeyedCollection tt() => blocks;

            /// <summary>The space being written.</summary>
            internal Space tv() => space;

            /// <summary>The image dictionary of the drawing, made on first use.</summary>
            internal OdDbObjectId td()
            {
                if (imageDictionary == null)
                    imageDictionary = OdDbRasterImageDef.createImageDictionary(database);
                return imageDictionary;
            }

            /// <summary>The color method of colors written by value.</summary>
            internal OdCmEntityColor.Items_ColorMethod sy() => OdCmEntityColor.Items_ColorMethod.kByColor;

            /// <summary>Makes the given space the one entities are appended to, until <see cref="EndSpace"/>.</summary>
            internal void BeginSpace(OdDbObjectId record, linearUnitsType units)
            {
                space = new Space(record, units) { Outer = space };
            }

            internal void EndSpace()
            {
                space.Record.Dispose();
                space = space.Outer ?? space;
            }
        }

        /// <summary>
        /// A space of the drawing: its record and its units.
        /// </summary>
        internal sealed class Space
        {
            internal readonly OdDbBlockTableRecord Record;
            internal readonly linearUnitsType Units;
            internal Space Outer;

            internal Space(OdDbObjectId record, linearUnitsType units)
            {
                Record = (OdDbBlockTableRecord)record.openObject(OpenMode.kForWrite);
                Units = units;
            }
        }

        /// <summary>
        /// A block record written for a block (its id in <see cref="ui"/>).
        /// </summary>
        internal sealed class BlockRecord
        {
            internal OdDbObjectId ui;
        }

        /// <summary>
        /// The drawing's horizontal and vertical text modes and the multiline-text attachment of an Eyeshot alignment.
        /// </summary>
        internal static OdDbMText.AttachmentPoint rq(Text.alignmentType alignment, out TextHorzMode horizontal, out TextVertMode vertical)
        {
            switch (alignment)
            {
                case Text.alignmentType.TopLeft:
                    horizontal = TextHorzMode.kTextLeft; vertical = TextVertMode.kTextTop;
                    return OdDbMText.AttachmentPoint.kTopLeft;
                case Text.alignmentType.TopCenter:
                    horizontal = TextHorzMode.kTextCenter; vertical = TextVertMode.kTextTop;
                    return OdDbMText.AttachmentPoint.kTopCenter;
                case Text.alignmentType.TopRight:
                    horizontal = TextHorzMode.kTextRight; vertical = TextVertMode.kTextTop;
                    return OdDbMText.AttachmentPoint.kTopRight;
                case Text.alignmentType.MiddleLeft:
                    horizontal = TextHorzMode.kTextLeft; vertical = TextVertMode.kTextVertMid;
                    return OdDbMText.AttachmentPoint.kMiddleLeft;
                case Text.alignmentType.MiddleCenter:
                    horizontal = TextHorzMode.kTextCenter; vertical = TextVertMode.kTextVertMid;
                    return OdDbMText.AttachmentPoint.kMiddleCenter;
                case Text.alignmentType.MiddleRight:
                    horizontal = TextHorzMode.kTextRight; vertical = TextVertMode.kTextVertMid;
                    return OdDbMText.AttachmentPoint.kMiddleRight;
                // Multiline texts have no base line: a base-line text is attached at its bottom.
                case Text.alignmentType.BaselineCenter:
                    horizontal = TextHorzMode.kTextCenter; vertical = TextVertMode.kTextBase;
                    return OdDbMText.AttachmentPoint.kBottomCenter;
                case Text.alignmentType.BaselineRight:
                    horizontal = TextHorzMode.kTextRight; vertical = TextVertMode.kTextBase;
                    return OdDbMText.AttachmentPoint.kBottomRight;
                case Text.alignmentType.BottomLeft:
                    horizontal = TextHorzMode.kTextLeft; vertical = TextVertMode.kTextBottom;
                    return OdDbMText.AttachmentPoint.kBottomLeft;
                case Text.alignmentType.BottomCenter:
                    horizontal = TextHorzMode.kTextCenter; vertical = TextVertMode.kTextBottom;
                    return OdDbMText.AttachmentPoint.kBottomCenter;
                case Text.alignmentType.BottomRight:
                    horizontal = TextHorzMode.kTextRight; vertical = TextVertMode.kTextBottom;
                    return OdDbMText.AttachmentPoint.kBottomRight;
                default:
                    horizontal = TextHorzMode.kTextLeft; vertical = TextVertMode.kTextBase;
                    return OdDbMText.AttachmentPoint.kBottomLeft;
            }
        }

        /// <summary>
        /// The table-cell alignment of an Eyeshot alignment (base line counts as bottom).
        /// </summary>
        internal static CellAlignment rs(Text.alignmentType alignment)
        {
            rq(alignment, out TextHorzMode horizontal, out TextVertMode vertical);
            int column = horizontal == TextHorzMode.kTextLeft ? 0 : horizontal == TextHorzMode.kTextCenter ? 1 : 2;
            int row = vertical == TextVertMode.kTextTop ? 0 : vertical == TextVertMode.kTextVertMid ? 1 : 2;
            return (CellAlignment)(row * 3 + column + 1);
        }

        /// <summary>
        /// The record of the block of that name in the drawing.
        /// </summary>
        internal static OdDbObjectId ru(OdDbDatabase db, string blockName)
        {
            using (var table = (OdDbBlockTable)db.getBlockTableId().openObject(OpenMode.kForRead))
                return table.getAt(blockName);
        }

        /// <summary>
        /// Writes a triangle mesh as a polyface mesh.
        /// </summary>
        internal static void rx(Entity e, IList<Point3D> vertices, IList<IndexTriangle> triangles, WriteSession at)
        {
            using (OdDbPolyFaceMesh mesh = OdDbPolyFaceMesh.createObject())
            {
                mesh.setDatabaseDefaults(at.to());
                at.tm().appendOdDbEntity(mesh);

                foreach (Point3D p in vertices)
                {
                    using (OdDbPolyFaceMeshVertex v = OdDbPolyFaceMeshVertex.createObject())
                    {
                        v.setPosition(new OdGePoint3d(p.X, p.Y, p.Z));
                        mesh.appendVertex(v);
                    }
                }

                // Face records number the vertices from 1.
                foreach (IndexTriangle t in triangles)
                {
                    using (OdDbFaceRecord f = OdDbFaceRecord.createObject())
                    {
                        f.setVertexAt(0, (short)(t.V1 + 1));
                        f.setVertexAt(1, (short)(t.V2 + 1));
                        f.setVertexAt(2, (short)(t.V3 + 1));
                        f.setVertexAt(3, 0);
                        mesh.appendFaceRecord(f);
                    }
                }

                EntityStyle.ApplyCommonProperties(e, mesh, at);
            }
        }

        /// <summary>
        /// The items nested in an external reference (named with its prefix).
        /// </summary>
        internal static TCollection qq<TCollection, TItem>(string xrefNestedPath, string xrefPrefix, TCollection items)
            where TCollection : EyeshotKeyedCollection<TItem>, new()
            where TItem : devDept.Graphics.IKeyedCollectionItem<TItem>
        {
            var nested = new TCollection();
            foreach (TItem item in items)
            {
                if (item.GetKey().StartsWith(xrefPrefix, StringComparison.OrdinalIgnoreCase))
                    nested.Add(item);
            }
            return nested;
        }

        /// <summary>
        /// The layers of an external reference: those nested in it, renamed without its prefix, and those its
        /// entities are on. layerNames maps the names of the drawing to those of the external reference.
        /// </summary>
        internal static LayerKeyedCollection qr(string xrefNestedPath, string xrefPrefix, LayerKeyedCollection layers, BlockKeyedCollection blocks, IList<Entity> entities, out Dictionary<string, string> layerNames)
        {
            layerNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var nested = new LayerKeyedCollection();
            foreach (Layer layer in layers)
            {
                if (!layer.Name.StartsWith(xrefPrefix, StringComparison.OrdinalIgnoreCase))
                    continue;
                var copy = (Layer)layer.Clone();
                copy.Name = layer.Name.Substring(xrefPrefix.Length);
                nested.Add(copy);
                layerNames[layer.Name] = copy.Name;
            }

            foreach (Entity e in AllEntities(entities, blocks))
            {
                if (e.LayerName == null || layerNames.ContainsKey(e.LayerName) || !layers.Contains(e.LayerName))
                    continue;
                nested.Add((Layer)layers[e.LayerName].Clone());
                layerNames[e.LayerName] = e.LayerName;
            }
            return nested;
        }

        /// <summary>
        /// The blocks an external reference block uses, directly or through other blocks.
        /// </summary>
        internal static BlockKeyedCollection qu(Block block, string xrefNestedPath, BlockKeyedCollection blocks, IList<Entity> entities)
        {
            var nested = new BlockKeyedCollection();
            foreach (Entity e in AllEntities(entities, blocks))
            {
                if (e is BlockReference br && blocks.Contains(br.BlockName) && !nested.Contains(br.BlockName) && br.BlockName != block.Name)
                    nested.Add(blocks[br.BlockName]);
            }
            return nested;
        }

        /// <summary>
        /// The entities and, once each, those of the blocks they reference, at any depth.
        /// </summary>
        private static IEnumerable<Entity> AllEntities(IList<Entity> entities, BlockKeyedCollection blocks)
        {
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var pending = new Stack<IList<Entity>>();
            pending.Push(entities);
            while (pending.Count > 0)
            {
                foreach (Entity e in pending.Pop())
                {
                    yield return e;
                    if (e is BlockReference br && blocks != null && blocks.Contains(br.BlockName) && seen.Add(br.BlockName))
                        pending.Push(blocks[br.BlockName].Entities);
                }
            }
        }
    }
}
