/*
 * Holds a linear dimension as three points (start, end and an offset point) plus a style, an
 * optional tag and a reversed flag, and exposes them through the IBeamSpec interface. Each
 * explicit interface member forwards to an internal Read or Measure method, so internal callers
 * and interface callers get the same values. Offset and span are not stored; they are measured
 * from the points on each call. Transforming returns a new instance and leaves this one unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using devDept.Geometry;

[Serializable] internal sealed class SegmentDimension : CalcerInterop.IBeamSpec {
    private bool reversed;
    private devDept.Geometry.Point2D startPoint;
    private devDept.Geometry.Point2D endPoint;
    private devDept.Geometry.Point2D offsetPoint;
    private readonly OperatorKind style;
    private readonly object tag;
    internal SegmentDimension(devDept.Geometry.Point2D start, devDept.Geometry.Point2D end, devDept.Geometry.Point2D offset, OperatorKind style, object tag = null, bool reversed = false) {
        this.reversed = reversed;
        startPoint = start;
        endPoint = end;
        offsetPoint = offset;
        this.style = style;
        this.tag = tag;
    }
    /// <summary>
    /// Builds the offset point from a signed distance instead of taking it directly.
    /// </summary>
    internal SegmentDimension(devDept.Geometry.Point2D start, devDept.Geometry.Point2D end, double offset, OperatorKind style, object tag = null, bool reversed = false) {
        devDept.Geometry.Vector2D normal = new devDept.Geometry.Segment2D(start, end).Normal;
        // Normalizing makes the offset point lie exactly |offset| away from start, so
        // MeasureOffset returns |offset| and a negative sign is not recovered.
        normal.Normalize();
        this.reversed = reversed;
        startPoint = start;
        endPoint = end;
        // Moves start by the normalized normal rotated a quarter turn clockwise, scaled by offset:
        // with normal (0, 1), offset 5 and start (2, 3), the offset point is (7, 3).
        offsetPoint = new devDept.Geometry.Point2D(start.X + normal.Y * offset, start.Y - normal.X * offset);
        this.style = style;
        this.tag = tag;
    }
    bool CalcerInterop.IBeamSpec.GetReversed() {
        return ReadReversed();
    }
    internal bool ReadReversed() {
        return reversed;
    }
    devDept.Geometry.Point2D CalcerInterop.IBeamSpec.GetStartPoint() {
        return ReadStartPoint();
    }
    internal devDept.Geometry.Point2D ReadStartPoint() {
        return startPoint;
    }
    devDept.Geometry.Point2D CalcerInterop.IBeamSpec.GetEndPoint() {
        return ReadEndPoint();
    }
    internal devDept.Geometry.Point2D ReadEndPoint() {
        return endPoint;
    }
    devDept.Geometry.Point2D CalcerInterop.IBeamSpec.GetOffsetPoint() {
        return ReadOffsetPoint();
    }
    internal devDept.Geometry.Point2D ReadOffsetPoint() {
        return offsetPoint;
    }
    OperatorKind CalcerInterop.IBeamSpec.GetStyle() {
        return ReadStyle();
    }
    internal OperatorKind ReadStyle() {
        return style;
    }
    object CalcerInterop.IBeamSpec.GetTag() {
        return ReadTag();
    }
    internal object ReadTag() {
        return tag;
    }
    double CalcerInterop.IBeamSpec.GetOffset() {
        return MeasureOffset();
    }
    /// <summary>
    /// Distance from start to the offset point, so it is never negative.
    /// </summary>
    internal double MeasureOffset() {
        return ReadOffsetPoint().DistanceTo(ReadStartPoint());
    }
    double CalcerInterop.IBeamSpec.GetSpan() {
        return MeasureSpan();
    }
    /// <summary>
    /// Straight-line length from start to end, for example 5 for (0, 0) to (3, 4).
    /// </summary>
    internal double MeasureSpan() {
        return ReadEndPoint().DistanceTo(ReadStartPoint());
    }
    CalcerInterop.IBeamSpec CalcerInterop.IBeamSpec.Rotate2(devDept.Geometry.Transformation transformation) {
        return CreateTransformed(transformation);
    }
    internal CalcerInterop.IBeamSpec CreateTransformed(devDept.Geometry.Transformation transformation) {
        // TransformBy changes the point it is called on, so each point is cloned first to keep
        // this instance's points intact.
        devDept.Geometry.Point2D start = startPoint.Clone() as devDept.Geometry.Point2D;
        devDept.Geometry.Point2D end = endPoint.Clone() as devDept.Geometry.Point2D;
        devDept.Geometry.Point2D offset = offsetPoint.Clone() as devDept.Geometry.Point2D;
        start.TransformBy(transformation);
        end.TransformBy(transformation);
        offset.TransformBy(transformation);
        // The copy keeps the style, but the tag becomes null and reversed becomes false whatever
        // this instance held.
        return new SegmentDimension(start, end, offset, style, (object)null, false);
    }
}
