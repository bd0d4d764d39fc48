using System;
using System.Collections.Generic;
using devDept.Geometry;

internal sealed class Bucket : IEquatable<Bucket>
{
    internal Point3D Point;

    public Bucket(Point3D p)
    {
        this.Point = p;
    }

    // ---------- equality ----------
    public override bool Equals(object obj) => Equals(obj as Bucket);

    public bool Equals(Bucket other)
    {
        if (other == null) return false;
        return AnnotationToolCommand.AreEqual3D(Point, other.Point, 1e-07);
    }

    // Points equal within the tolerance must hash alike, so every bucket hashes the same.
    public override int GetHashCode() => 0;

    // ---------- operators ----------
    public static bool operator ==(Bucket a, Bucket b) => EqualityComparer<Bucket>.Default.Equals(a, b);
    public static bool operator !=(Bucket a, Bucket b) => !(a == b);
}
