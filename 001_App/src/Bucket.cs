using System;
using System.Collections.Generic;
using devDept.Geometry;

internal sealed class Bucket : IEquatable<Bucket>
{
    private int hash;

    internal Point3D Point;

    public Bucket(Point3D p)
    {
        this.Point = p;

        // Hash is fixed from the constructor's point, so reassigning Point afterwards leaves it
        // stale; do not change Point while the bucket sits in a hash-based collection.
        this.hash = 17;
        this.hash = this.hash * 23 + p.X.GetHashCode();
        this.hash = this.hash * 23 + p.Y.GetHashCode();
        this.hash = this.hash * 23 + p.Z.GetHashCode();
    }

    // ---------- equality ----------
    public override bool Equals(object obj) => Equals(obj as Bucket);

    public bool Equals(Bucket other)
    {
        if (other == null) return false;
        return AnnotationToolCommand.AreEqual3D(Point, other.Point, 1e-07);
    }

    public override int GetHashCode() => hash;

    // ---------- operators ----------
    public static bool operator ==(Bucket a, Bucket b) => EqualityComparer<Bucket>.Default.Equals(a, b);
    public static bool operator !=(Bucket a, Bucket b) => !(a == b);
}
