/*
 * Wraps a Point2D as a hash key, comparing points within 0.0000001 through
 * AnnotationToolCommand.AreEqual2D and hashing the exact X and Y values.
 */
using devDept.Geometry;
using System;
using System.Collections.Generic;

internal sealed class Point2DKey : IEquatable<Point2DKey> {
    public Point2DKey(Point2D v) {
        Point = v;
        // The hash is computed once; unchecked lets the multiply-add wrap on overflow instead of
        // throwing.
        _combinedHash = unchecked((17 * 23 + v.X.GetHashCode()) * 23 + v.Y.GetHashCode());
    }
    public override bool Equals(object obj) {
        return Equals(obj as Point2DKey);
    }
    public bool Equals(Point2DKey other) {
        return other != null &&
            AnnotationToolCommand.AreEqual2D(Point, other.Point, 0.0000001);
    }
    public override int GetHashCode() {
        return _combinedHash;
    }
    public static bool operator ==(Point2DKey left, Point2DKey right) {
        // The default comparer handles null on either side before calling Equals.
        return EqualityComparer<Point2DKey>.Default.Equals(left, right);
    }
    public static bool operator !=(Point2DKey left, Point2DKey right) {
        return !(left == right);
    }
    internal Point2D Point;
    int _combinedHash;
}
