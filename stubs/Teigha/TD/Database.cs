// Stand-in for the Teigha (Open Design Alliance) DWG/DXF engine, a paid native library that no registry serves.
// The drawing database of Teigha.TD kept in memory: tables, records, ids and dictionaries. Writing a file saves the
// database in the stand-in's own format (a mark, then the database's objects through BinaryFormatter); reading such a
// file gives that database back. Any other file (a real DWG or DXF) reads as an empty drawing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Teigha.Core;

namespace Teigha.TD
{
    public enum OpenMode
    {
        kForRead,
        kForWrite
    }

    public enum MeasurementValue
    {
        kMetric
    }

    public enum SaveType
    {
        kDwg,
        kDxf
    }

    public enum DwgVersion
    {
        vAC15,
        vAC18,
        vAC21,
        vAC24,
        vAC27,
        vAC32
    }

    public class OdDbHandle
    {
        private readonly ulong value;
        public OdDbHandle(ulong value) { this.value = value; }
        public string ascii() => value.ToString("X");
        public override string ToString() => ascii();
    }

    /// <summary>The id of an object of the database; opening it gives the object.</summary>
    [Serializable]
    public class OdDbObjectId
    {
        private static ulong lastHandle;
        internal readonly OdDbObject Target;
        private readonly ulong handle;

        internal OdDbObjectId(OdDbObject target)
        {
            Target = target;
            handle = ++lastHandle;
        }

        public OdDbObject openObject() => Target;
        public OdDbObject openObject(OpenMode mode) => Target;
        public OdDbHandle getHandle() => new OdDbHandle(handle);
    }

    [Serializable]
    public class OdDbHardPointerId : OdDbObjectId
    {
        internal OdDbHardPointerId(OdDbObject target) : base(target) { }
    }

    public class OdDbObjectIdArray : List<OdDbObjectId> { }

    [Serializable]
    public class OdDbObject : OdRxObject
    {
        private OdDbObjectId id;
        public OdDbObjectId objectId() => id ?? (id = new OdDbObjectId(this));
    }

    [Serializable]
    public class OdDbDictionary : OdDbObject
    {
        private readonly Dictionary<string, OdDbObjectId> entries = new Dictionary<string, OdDbObjectId>(StringComparer.OrdinalIgnoreCase);
        public OdDbObjectId getAt(string name) => entries.TryGetValue(name, out OdDbObjectId id) ? id : null;
        public OdDbObjectId setAt(string name, OdDbObject value) => entries[name] = value.objectId();
    }

    [Serializable]
    public class OdDbSortentsTable : OdDbObject
    {
        public void moveToBottom(OdDbObjectIdArray ids) { }
    }

    public class OdDbHostAppServices : OdRxObject
    {
        /// <summary>A file the stand-in wrote gives back its database; any other file reads as an empty drawing.</summary>
        public OdDbDatabase readFile(string fileName, bool allowCPConversion, string password) => OdDbDatabase.Read(fileName, this) ?? new OdDbDatabase(this);

        public OdDbDatabase createDatabase(bool defaultData, MeasurementValue measurement) => new OdDbDatabase(this);

        public void brepBuilder(OdBrepBuilder builder, BrepType type) { }
    }

    [Serializable]
    public class OdDbDatabase : OdRxObject
    {
        /// <summary>The mark a file of the stand-in begins with.</summary>
        private static readonly byte[] FileMark = Encoding.ASCII.GetBytes("Teigha stand-in drawing\n");

        [NonSerialized]
        private OdDbHostAppServices services;
        private readonly OdDbObjectId layers = new OdDbLayerTable().objectId();
        private readonly OdDbObjectId linetypes = new OdDbLinetypeTable().objectId();
        private readonly OdDbObjectId textStyles = new OdDbTextStyleTable().objectId();
        private readonly OdDbObjectId blocks = new OdDbBlockTable().objectId();
        private readonly OdDbObjectId modelSpace = new OdDbBlockTableRecord().objectId();
        private readonly OdDbObjectId visualStyles = new OdDbDictionary().objectId();

        internal OdDbDatabase(OdDbHostAppServices services) { this.services = services; }

        public OdDbHostAppServices appServices() => services;
        public OdDbObjectId getLayerTableId() => layers;
        public OdDbObjectId getLinetypeTableId() => linetypes;
        public OdDbObjectId getTextStyleTableId() => textStyles;
        public OdDbObjectId getBlockTableId() => blocks;
        public OdDbObjectId getModelSpaceId() => modelSpace;
        public OdDbObjectId getVisualStyleDictionaryId() => visualStyles;
        public void setDimscale(double value) { }
        public void setAttmode(short value) { }

        /// <summary>Saves the database in the stand-in's own format, whatever the type and version asked for.</summary>
        public void writeFile(string fileName, SaveType type, DwgVersion version)
        {
            using (FileStream stream = File.Create(fileName))
            {
                stream.Write(FileMark, 0, FileMark.Length);
                new BinaryFormatter().Serialize(stream, this);
            }
        }

        /// <summary>The database saved in the file, or null when the file is not one the stand-in wrote.</summary>
        internal static OdDbDatabase Read(string fileName, OdDbHostAppServices services)
        {
            if (!File.Exists(fileName))
                return null;
            using (FileStream stream = File.OpenRead(fileName))
            {
                var mark = new byte[FileMark.Length];
                if (stream.Read(mark, 0, mark.Length) != mark.Length || !mark.SequenceEqual(FileMark))
                    return null;
                var db = (OdDbDatabase)new BinaryFormatter { Binder = new OwnTypesBinder() }.Deserialize(stream);
                db.services = services;
                return db;
            }
        }

        /// <summary>Resolves only the types such a file carries (the stand-in's own, value types, strings, the framework's
        /// generic collections and string comparers); a file holding any other type is refused.</summary>
        private sealed class OwnTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsOwn(type))
                    throw new SerializationException("The drawing holds the type " + typeName + ", which it may not hold.");
                return type;
            }

            private static bool IsOwn(Type type) => type.HasElementType ? IsOwn(type.GetElementType())
                : type.IsConstructedGenericType ? IsOwn(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsOwn)
                : type.Assembly == typeof(OdDbDatabase).Assembly || type.IsValueType || type == typeof(string)
                    || type.Namespace == "System.Collections.Generic" || typeof(StringComparer).IsAssignableFrom(type);
        }
    }

    [Serializable]
    public class OdDbSymbolTableRecord : OdDbObject
    {
        private string name = string.Empty;
        public string getName() => name;
        public void setName(string value) => name = value;
    }

    [Serializable]
    public class OdDbSymbolTable : OdDbObject
    {
        private readonly List<OdDbSymbolTableRecord> records = new List<OdDbSymbolTableRecord>();

        public OdDbSymbolTableIterator newIterator() => new OdDbSymbolTableIterator(records);
        public bool has(string name) => getAt(name) != null;
        public OdDbObjectId getAt(string name) => records.Find(r => string.Equals(r.getName(), name, StringComparison.OrdinalIgnoreCase))?.objectId();

        public OdDbObjectId add(OdDbSymbolTableRecord record)
        {
            records.Add(record);
            return record.objectId();
        }
    }

    public class OdDbSymbolTableIterator
    {
        private readonly List<OdDbSymbolTableRecord> records;
        private int index;
        internal OdDbSymbolTableIterator(List<OdDbSymbolTableRecord> records) { this.records = records; }
        public void start(bool atBeginning) => index = atBeginning ? 0 : records.Count - 1;
        public bool done() => index < 0 || index >= records.Count;
        public void step() => index++;
        public OdDbSymbolTableRecord getRecord(OpenMode mode) => records[index];
    }

    [Serializable]
    public class OdDbLayerTable : OdDbSymbolTable { }

    [Serializable]
    public class OdDbLinetypeTable : OdDbSymbolTable { }

    [Serializable]
    public class OdDbTextStyleTable : OdDbSymbolTable { }

    [Serializable]
    public class OdDbBlockTable : OdDbSymbolTable { }

    [Serializable]
    public class OdDbLayerTableRecord : OdDbSymbolTableRecord
    {
        private OdCmColor layerColor = new OdCmColor(OdCmEntityColor.Items_ColorMethod.kByColor);
        private bool off;
        private OdDbObjectId linetype;
        public static OdDbLayerTableRecord createObject() => new OdDbLayerTableRecord();
        public OdCmColor color() => layerColor;
        public void setColor(OdCmColor value) => layerColor = value;
        public bool isOff() => off;
        public void setIsOff(bool value) => off = value;
        public OdDbObjectId linetypeObjectId() => linetype ?? new OdDbObjectId(null);
        public void setLinetypeObjectId(OdDbObjectId id) => linetype = id;
    }

    [Serializable]
    public class OdDbLinetypeTableRecord : OdDbSymbolTableRecord
    {
        private readonly List<double> dashes = new List<double>();
        private string comment = string.Empty;
        public static OdDbLinetypeTableRecord createObject() => new OdDbLinetypeTableRecord();
        public int numDashes() => dashes.Count;
        public void setNumDashes(int count)
        {
            while (dashes.Count < count) dashes.Add(0);
            if (dashes.Count > count) dashes.RemoveRange(count, dashes.Count - count);
        }
        public double dashLengthAt(int index) => dashes[index];
        public void setDashLengthAt(int index, double length) => dashes[index] = length;
        public string comments() => comment;
        public void setComments(string value) => comment = value;
        public void setPatternLength(double length) { }
    }

    [Serializable]
    public class OdDbTextStyleTableRecord : OdDbSymbolTableRecord
    {
        private string file = string.Empty;
        private double xscale = 1;
        public static OdDbTextStyleTableRecord createObject() => new OdDbTextStyleTableRecord();
        public bool isShapeFile() => false;
        public string fileName() => file;
        public void setFileName(string value) => file = value;
        public double xScale() => xscale;
        public void setXScale(double value) => xscale = value;
    }

    [Serializable]
    public class OdDbDimStyleTableRecord : OdDbSymbolTableRecord
    {
        private OdDbHardPointerId arrow1;
        public OdDbHardPointerId dimblk1() => arrow1 ?? (arrow1 = new OdDbHardPointerId(null));
        public void setDimblk1(string arrowName) => arrow1 = new OdDbHardPointerId(null);
        public void setDimblk1(OdDbHardPointerId id) => arrow1 = id;
    }

    [Serializable]
    public class OdDbBlockTableRecord : OdDbSymbolTableRecord
    {
        private readonly List<OdDbEntity> entities = new List<OdDbEntity>();
        private readonly OdDbSortentsTable sortents = new OdDbSortentsTable();
        private OdGePoint3d origin0 = new OdGePoint3d();
        internal string XrefPath;

        public static OdDbBlockTableRecord createObject() => new OdDbBlockTableRecord();
        public bool isLayout() => false;
        public bool isFromExternalReference() => XrefPath != null;
        public string pathName() => XrefPath;
        public OdGePoint3d origin() => origin0;
        public void setOrigin(OdGePoint3d value) => origin0 = value;
        public OdDbObjectIterator newIterator() => new OdDbObjectIterator(entities);
        public OdDbSortentsTable getSortentsTable(bool createIfNotFound) => sortents;

        public OdDbObjectId appendOdDbEntity(OdDbEntity entity)
        {
            entities.Add(entity);
            return entity.objectId();
        }
    }

    public class OdDbObjectIterator
    {
        private readonly List<OdDbEntity> entities;
        private int index;
        internal OdDbObjectIterator(List<OdDbEntity> entities) { this.entities = entities; }
        public void start(bool atBeginning, bool skipErased) => index = atBeginning ? 0 : entities.Count - 1;
        public bool done() => index < 0 || index >= entities.Count;
        public void step() => index++;
        public OdDbEntity entity() => entities[index];
    }

    public static class OdDbXRefManExt
    {
        /// <summary>A block record that refers to the drawing file at path.</summary>
        public static OdDbBlockTableRecord addNewXRefDefBlock(OdDbDatabase db, string path, string blockName, bool overlaid)
        {
            var record = new OdDbBlockTableRecord { XrefPath = path };
            record.setName(blockName);
            using (var table = (OdDbBlockTable)db.getBlockTableId().openObject(OpenMode.kForWrite))
                table.add(record);
            return record;
        }
    }
}
