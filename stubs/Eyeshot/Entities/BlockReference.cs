// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// block references (an insertion of a named block through a transformation) and drawing views.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using devDept.Geometry;

    [Serializable]
    public class BlockReference : Entity
    {
        public BlockReference(string blockName) : this(G.Identity(), blockName) { }
        public BlockReference(Transformation transformation, string blockName) { Transformation = transformation; BlockName = blockName; }
        public BlockReference(Point3D insertionPoint, string blockName, double rotationInRadians) : this(0, 0, 0, blockName, 1, 1, 1, rotationInRadians) { Translate(insertionPoint.X, insertionPoint.Y, insertionPoint.Z); }
        public BlockReference(Point3D insertionPoint, string blockName, double scaleX, double scaleY, double scaleZ, double rotationInRadians)
            : this(0, 0, 0, blockName, scaleX, scaleY, scaleZ, rotationInRadians) { Translate(insertionPoint.X, insertionPoint.Y, insertionPoint.Z); }

        /// <summary>Insertion at (x, y, z), scaled and then turned about Z (radians).</summary>
        public BlockReference(double x, double y, double z, string blockName, double scaleX, double scaleY, double scaleZ, double rotationInRadians)
        {
            BlockName = blockName;
            Transformation = G.Move(x, y, z) * G.Turn(rotationInRadians, new Vector3D(0, 0, 1), new Point3D(0, 0, 0)) * G.Stretch(new Point3D(0, 0, 0), scaleX, scaleY, scaleZ);
        }

        public string BlockName { get; set; }
        /// <summary>Maps block coordinates to model coordinates.</summary>
        public Transformation Transformation { get; set; }
        public Dictionary<string, AttributeReference> Attributes { get; set; } = new Dictionary<string, AttributeReference>();

        public Point3D InsertionPoint
        {
            get => new Point3D(Transformation[0, 3], Transformation[1, 3], Transformation[2, 3]);
            set { var t = (Transformation)Transformation.Clone(); t[0, 3] = value.X; t[1, 3] = value.Y; t[2, 3] = value.Z; Transformation = t; }
        }
        /// <summary>Turn about Z (radians) read off the transformation.</summary>
        public double Rotation => Math.Atan2(Transformation[1, 0], Transformation[0, 0]);

        public double GetScaleFactorX() => G.Len(G.TrV(Transformation, new Vector3D(1, 0, 0)));
        public double GetScaleFactorY() => G.Len(G.TrV(Transformation, new Vector3D(0, 1, 0)));
        public double GetScaleFactorZ() => G.Len(G.TrV(Transformation, new Vector3D(0, 0, 1)));

        /// <summary>The transformation including the block's base point offset.</summary>
        public Transformation GetFullTransformation(BlockKeyedCollection blocks)
        {
            var bp = blocks != null && BlockName != null && blocks.Contains(BlockName) ? blocks[BlockName].BasePoint : null;
            return bp == null ? (Transformation)Transformation.Clone() : Transformation * G.Move(-bp.X, -bp.Y, -bp.Z);
        }

        /// <summary>The block's entities placed in the model (copies).</summary>
        public Entity[] Explode(BlockKeyedCollection blocks)
        {
            if (blocks == null || BlockName == null || !blocks.Contains(BlockName)) return new Entity[0];
            var t = GetFullTransformation(blocks);
            return blocks[BlockName].Entities.Select(e => { var c = (Entity)e.Clone(); c.TransformBy(t); return c; }).ToArray();
        }

        public override Point3D[] Vertices { get => new[] { InsertionPoint }; set { } }

        public override void TransformBy(Transformation xform)
        {
            Transformation = xform * Transformation;
            foreach (var a in Attributes.Values) a?.TransformBy(xform);
        }

        protected override void CopyGeometryFrom(Entity source)
        {
            Transformation = (Transformation)Transformation.Clone();
            Attributes = Attributes.ToDictionary(k => k.Key, k => (AttributeReference)k.Value?.Clone());
        }
    }

    /// <summary>A view of the model placed on a sheet.</summary>
    [Serializable]
    public class View : BlockReference
    {
        public View(double x, double y, string blockName, double scale, Camera camera) : base(x, y, 0, blockName, 1, 1, 1, 0) { X = x; Y = y; Scale = scale; Camera = camera; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Scale { get; set; }
        [NonSerialized] private Camera camera;
        public Camera Camera { get => camera; set => camera = value; }
        public Point3D WindowCenter { get; set; }
    }

    [Serializable]
    public class VectorView : View
    {
        public VectorView(double x, double y, string blockName, double scale, Camera camera) : base(x, y, blockName, scale, camera) { }
    }

    [Serializable]
    public class RasterView : View
    {
        public RasterView(double x, double y, string blockName, double scale, Camera camera) : base(x, y, blockName, scale, camera) { }
        public displayType DisplayMode { get; set; } = displayType.Shaded;
    }
}
