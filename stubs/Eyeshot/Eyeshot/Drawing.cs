// Stand-in for the Eyeshot CAD library (devDept.Eyeshot), which no registry serves: the
// drawing's tables (layers, text styles, line patterns, blocks) and their keyed collections.
// They hold what is added; the items travel between processes, so they are [Serializable].

namespace devDept.Eyeshot
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;
    using devDept.Eyeshot.Entities;
    using devDept.Geometry;
    using devDept.Graphics;

    /// <summary>Error raised by the library.</summary>
    [Serializable]
    public class EyeshotException : Exception
    {
        public EyeshotException(string message) : base(message) { }
    }

    [Serializable]
    public class Layer : IKeyedCollectionItem<Layer>, ICloneable
    {
        public Layer(string name) { Name = name; }
        public Layer(string name, Color color) : this(name) { Color = color; }
        public Layer(string name, Color color, string lineTypeName) : this(name, color) { LineTypeName = lineTypeName; }
        public Layer(string name, Color color, string lineTypeName, float lineWeight, bool visible = true) : this(name, color, lineTypeName) { LineWeight = lineWeight; Visible = visible; }

        public string Name { get; set; }
        public Color Color { get; set; } = Color.Black;
        public string LineTypeName { get; set; }
        public float LineWeight { get; set; } = 1f;
        public bool Visible { get; set; } = true;
        public bool Locked { get; set; }
        public object MaterialName { get; set; }
        public string GetKey() => Name;
        public object Clone() => MemberwiseClone();
        public override string ToString() => Name;
    }

    [Serializable]
    public class TextStyle : IKeyedCollectionItem<TextStyle>, ICloneable
    {
        public TextStyle(string name, string fontFamilyName, FontStyle style = FontStyle.Regular, double widthFactor = 1)
        { Name = name; FontFamilyName = fontFamilyName; Style = style; WidthFactor = widthFactor; }

        public string Name { get; set; }
        public string FontFamilyName { get; set; }
        /// <summary>A font file the style reads its values from, when it has one.</summary>
        public string FileName { get; set; }
        public FontStyle Style { get; set; }
        public double WidthFactor { get; set; }
        public double Height { get; set; }
        /// <summary>Takes the family name from the font file, when one is set and readable.</summary>
        public void ReadStyleValues()
        {
            if (string.IsNullOrEmpty(FileName) || !System.IO.File.Exists(FileName)) return;
            try
            {
                using (var pfc = new System.Drawing.Text.PrivateFontCollection())
                {
                    pfc.AddFontFile(FileName);
                    if (pfc.Families.Length > 0) FontFamilyName = pfc.Families[0].Name;
                }
            }
            catch (Exception) { }
        }
        public string GetKey() => Name;
        public object Clone() => MemberwiseClone();
        public override string ToString() => Name;
    }

    /// <summary>A dash pattern: positive lengths are dashes, negative ones gaps, zero a dot.</summary>
    [Serializable]
    public class LinePattern : IKeyedCollectionItem<LinePattern>, ICloneable
    {
        public LinePattern(string name, float[] segments, string description = null) { Name = name; Segments = segments; Description = description; }
        public LinePattern(string name, float[] segments, float scale, string description = null) : this(name, segments, description) { Scale = scale; }

        public string Name { get; set; }
        public string Description { get; set; }
        public float[] Segments { get; set; }
        public float Scale { get; set; } = 1;
        public float Length => Segments == null ? 0 : Segments.Sum(s => Math.Abs(s));
        public string GetKey() => Name;
        public object Clone() { var c = (LinePattern)MemberwiseClone(); c.Segments = (float[])Segments?.Clone(); return c; }
        public override string ToString() => Name;
    }

    /// <summary>A named group of entities inserted by block references.</summary>
    [Serializable]
    public class Block : IKeyedCollectionItem<Block>, ICloneable
    {
        public Block(string name) : this(name, new Point3D(0, 0, 0)) { }
        public Block(string name, Point3D basePoint) { Name = name; BasePoint = basePoint; Entities = new EntityList(); }

        public string Name { get; set; }
        public Point3D BasePoint { get; set; }
        public EntityList Entities { get; set; }
        public linearUnitsType Units { get; set; }
        public string GetKey() => Name;
        public virtual object Clone()
        {
            var c = (Block)MemberwiseClone(); c.Entities = new EntityList(); c.Entities.AddRange(Entities.Select(e => (Entity)e.Clone())); return c;
        }
        public override string ToString() => Name;
    }

    /// <summary>Items kept in insertion order and found by name (case-insensitive).</summary>
    [Serializable]
    public class EyeshotKeyedCollection<T> : KeyedCollection<string, T> where T : IKeyedCollectionItem<T>
    {
        public EyeshotKeyedCollection() : base(StringComparer.OrdinalIgnoreCase) { }
        protected override string GetKeyForItem(T item) => item.GetKey();

        /// <summary>Adds the item, replacing one with the same name.</summary>
        public new void Add(T item)
        {
            var key = item.GetKey();
            if (key != null && Contains(key)) Remove(key);
            base.Add(item);
        }
        public void AddRange(IEnumerable<T> items) { foreach (var i in items) Add(i); }
        public bool TryGetValue(string key, out T item)
        {
            if (key != null && Contains(key)) { item = this[key]; return true; }
            item = default(T); return false;
        }
        public T[] ToArray() => this.ToList().ToArray();
    }

    [Serializable] public class LayerKeyedCollection : EyeshotKeyedCollection<Layer> { }
    [Serializable] public class TextStyleKeyedCollection : EyeshotKeyedCollection<TextStyle> { }
    [Serializable]
    public class LineTypeKeyedCollection : EyeshotKeyedCollection<LinePattern>
    {
        /// <summary>Adds (or replaces) a line type made of the given dash lengths.</summary>
        public void Add(string name, float[] segments) => Add(new LinePattern(name, segments));
    }

    [Serializable]
    public class BlockKeyedCollection : EyeshotKeyedCollection<Block>
    {
        /// <summary>Removes the block with the item's name.</summary>
        public bool RemoveItem(Block block) => block != null && Remove(block.Name);
    }

    /// <summary>A list of entities (of the model or of a block).</summary>
    [Serializable]
    public class EntityList : List<Entity>
    {
        public EntityList() { }
        public EntityList(IEnumerable<Entity> entities) : base(entities) { }

        /// <summary>The blocks of the model that holds the list (block references are exploded against them).</summary>
        internal BlockKeyedCollection Blocks { get; set; }

        /// <summary>The entities with each block reference replaced by the block's entities placed in the model.</summary>
        public Entity[] Explode(bool selectedOnly)
        {
            return this.Where(e => !selectedOnly || e.Selected)
                       .SelectMany(e => e is BlockReference r && Blocks != null ? r.Explode(Blocks) : new[] { e }).ToArray();
        }

        /// <summary>Smallest corner of the box of all entities (null when empty).</summary>
        public Point3D BoxMin { get; private set; }
        public Point3D BoxMax { get; private set; }

        /// <summary>Draw only faces turned to the viewer (kept; nothing is drawn).</summary>
        public bool FrontFacingOnly { get; set; }

        public void UpdateBoundingBox()
        {
            var pts = this.Where(e => e.Visible).SelectMany(e => e.GetPointsForBb()).Where(p => p != null).ToList();
            if (pts.Count == 0) { BoxMin = BoxMax = null; return; }
            BoxMin = new Point3D(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z));
            BoxMax = new Point3D(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z));
        }

        public void Regen(RegenParams data = null) { foreach (var e in this) e.Regen(data); }

        /// <summary>Renames the blocks referenced by the entities and in the block table.</summary>
        public static void ReplaceBlockNames(Dictionary<string, string> names, IList<Entity> entities, ref BlockKeyedCollection blocks)
        {
            foreach (var br in entities.OfType<BlockReference>())
                if (br.BlockName != null && names.TryGetValue(br.BlockName, out var n)) br.BlockName = n;
            var renamed = new BlockKeyedCollection();
            foreach (var b in blocks)
            {
                if (names.TryGetValue(b.Name, out var n)) b.Name = n;
                foreach (var br in b.Entities.OfType<BlockReference>())
                    if (br.BlockName != null && names.TryGetValue(br.BlockName, out var m)) br.BlockName = m;
                renamed.Add(b);
            }
            blocks = renamed;
        }
    }
}
