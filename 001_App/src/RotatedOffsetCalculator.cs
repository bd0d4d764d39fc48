/*
 * Rotates a point about a fixed centre by an angle in radians, adds an offset, and returns how far
 * the point moved.
 */
using System;

internal sealed class RotatedOffsetCalculator
{
    private double _x;
    private double _y;
    private double _offsetX;
    private double _offsetY;
    private double _angle;

    public RotatedOffsetCalculator(double x, double y, double offsetX, double offsetY, double angle)
    {
        _x = x;
        _y = y;
        _offsetX = offsetX;
        _offsetY = offsetY;
        _angle = angle;
    }

    internal (double, double) ComputeOffset(double px, double py)
    {
        double h = Math.Sqrt((_x - px) * (_x - px) + (_y - py) * (_y - py));
        // A point within 0.1 of the centre has no stable angle, so it gets only the offset.
        if (h < 0.1) return (_offsetX, _offsetY);
        double a = Math.Atan2(py - _y, px - _x);
        double xx = _x + _offsetX + h * Math.Cos(a + _angle);
        double yy = _y + _offsetY + h * Math.Sin(a + _angle);
        // With centre (0,0), zero offset, an angle of π/2 and point (1,0), the result is (-1,1).
        return (xx - px, yy - py);
    }
}
