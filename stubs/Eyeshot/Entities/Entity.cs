// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves:
// the entity base class, written from how the project's code uses it. Attributes are kept,
// transformations are applied to each entity's own geometry, bounding boxes are computed.

namespace devDept.Eyeshot.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using devDept.Geometry;

    /// <summary>How an entity takes its colour, line weight or line type.</summary>
    public enum colorMethodType { byLayer, byEntity, byParent }

    /// <summary>Base of every drawable entity.</summary>
    [Serializable]
    public abstract class Entity : ICloneable
    {
        public Color Color { get; set; } = Color.Black;
        public colorMethodType ColorMethod { get; set; } = colorMethodType.byLayer;
        public string LayerName { get; set; } = string.Empty;
        public float LineWeight { get; set; } = 1f;
        public colorMethodType LineWeightMethod { get; set; } = colorMethodType.byLayer;
        public string LineTypeName { get; set; }
        public colorMethodType LineTypeMethod { get; set; } = colorMethodType.byLayer;
        public float LineTypeScale { get; set; } = 1f;
        public object EntityData { get; set; }
        public object XData { get; set; }
        public bool Visible { get; set; } = true;
        public bool Selectable { get; set; } = true;
        public bool Selected { get; set; }

        /// <summary>The points that describe the entity (for curves, its tessellation).</summary>
        public virtual Point3D[] Vertices { get; set; }

        public Point3D BoxMin => Bounds(true);
        public Point3D BoxMax => Bounds(false);
        public Vector3D BoxSize
        {
            get
            {
                var a = BoxMin; var b = BoxMax;
                return a == null ? new Vector3D(0, 0, 0) : new Vector3D(b.X - a.X, b.Y - a.Y, b.Z - a.Z);
            }
        }

        private Point3D Bounds(bool min)
        {
            var pts = GetPointsForBb();
            if (pts == null || pts.Length == 0) return null;
            return min ? new Point3D(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z))
                       : new Point3D(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z));
        }

        /// <summary>The points the bounding box is computed from.</summary>
        public virtual Point3D[] GetPointsForBb() => Vertices ?? new Point3D[0];

        /// <summary>Applies the transformation to the entity's geometry.</summary>
        public virtual void TransformBy(Transformation xform)
        {
            if (Vertices != null)
                Vertices = Vertices.Select(p => G.Tr(xform, p)).ToArray();
        }

        public void Translate(double dx, double dy, double dz = 0) => TransformBy(G.Move(dx, dy, dz));
        public void Translate(Vector3D v) => TransformBy(G.Move(v.X, v.Y, v.Z));
        public void Rotate(double angleInRadians, Vector3D axis) => TransformBy(G.Turn(angleInRadians, axis, new Point3D(0, 0, 0)));
        public void Rotate(double angleInRadians, Vector3D axis, Point3D center) => TransformBy(G.Turn(angleInRadians, axis, center));
        public void Scale(double factor) => TransformBy(G.Stretch(new Point3D(0, 0, 0), factor, factor, factor));
        public void Scale(double sx, double sy, double sz) => TransformBy(G.Stretch(new Point3D(0, 0, 0), sx, sy, sz));
        public void Scale(Point3D center, double factor) => TransformBy(G.Stretch(center, factor, factor, factor));
        public void Scale(Point3D center, double sx, double sy, double sz) => TransformBy(G.Stretch(center, sx, sy, sz));

        /// <summary>Rebuilds the drawing data; geometry here is always current.</summary>
        public virtual void Regen(double chordalErr) { }
        public void Regen(RegenParams data) => Regen(data?.ChordalErr ?? 0);
        public void Regen() => Regen(0);

        public void CopyAttributes(Entity other)
        {
            Color = other.Color; ColorMethod = other.ColorMethod; LayerName = other.LayerName;
            LineWeight = other.LineWeight; LineWeightMethod = other.LineWeightMethod;
            LineTypeName = other.LineTypeName; LineTypeMethod = other.LineTypeMethod;
            LineTypeScale = other.LineTypeScale; EntityData = other.EntityData; XData = other.XData;
            Visible = other.Visible; Selectable = other.Selectable;
        }

        /// <summary>A deep copy: the geometry is copied, EntityData is shared.</summary>
        public virtual object Clone()
        {
            var copy = (Entity)MemberwiseClone();
            copy.CopyGeometryFrom(this);
            return copy;
        }

        /// <summary>Replaces shared geometry references of a fresh MemberwiseClone by copies.</summary>
        protected virtual void CopyGeometryFrom(Entity source)
        {
            if (source.Vertices != null) Vertices = source.Vertices.Select(G.Copy).ToArray();
        }
    }

    /// <summary>Parameters of a regeneration.</summary>
    public class RegenParams
    {
        public RegenParams(double chordalErr, object owner) { ChordalErr = chordalErr; Owner = owner; }
        public double ChordalErr { get; set; }
        public object Owner { get; set; }
    }
}
