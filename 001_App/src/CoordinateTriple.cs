/*
 * Stores a 3D point as three doubles, converts to and from devDept Point3D, and treats two points
 * as equal when every coordinate differs by less than 0.01.
 */
using System;
using System.Collections.Generic;

internal sealed class CoordinateTriple : IEquatable<CoordinateTriple> {
    internal double X, Y, Z;
    internal CoordinateTriple(double X, double Y, double Z) {
        this.X = X;
        this.Y = Y;
        this.Z = Z;
    }
    internal CoordinateTriple(devDept.Geometry.Point3D p) : this(p.X, p.Y, p.Z) { }
    internal devDept.Geometry.Point3D ToPoint3D() {
        return new devDept.Geometry.Point3D(X, Y, Z);
    }
    public override bool Equals(object obj) {
        return Equals(obj as CoordinateTriple);
    }
    /// <summary>
    /// Tolerance equality is not transitive: X values 0 and 0.006 match, as do 0.006 and 0.012, but
    /// 0 and 0.012 do not.
    /// </summary>
    public bool Equals(CoordinateTriple other) {
        return other != null &&
               IsWithinTolerance(X, other.X, 0.01) &&
               IsWithinTolerance(Y, other.Y, 0.01) &&
               IsWithinTolerance(Z, other.Z, 0.01);
    }
    internal bool IsWithinTolerance(double a, double b, double tolerance) {
        return Math.Abs(a - b) < tolerance;
    }
    public override int GetHashCode() {
        // Equality uses a tolerance, so points that compare equal can have any coordinates
        // within it; only a constant hash agrees with Equals for every such pair.
        return 1478668504;
    }
    /// <summary>
    /// The default comparer handles nulls first, so two nulls are equal and null against an
    /// instance is not, before the typed Equals runs.
    /// </summary>
    public static bool operator ==(CoordinateTriple left, CoordinateTriple right) {
        return EqualityComparer<CoordinateTriple>.Default.Equals(left, right);
    }
    public static bool operator !=(CoordinateTriple left, CoordinateTriple right) {
        return !(left == right);
    }
}
