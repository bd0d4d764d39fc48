using System.Collections.Generic;
using devDept.Geometry;

/// <summary>
/// The properties of a plane section bounded by a polygon (its outline in the XY plane), from its
/// vertices by Green's theorem. The signs follow the winding: a counter-clockwise outline gives a
/// positive area and moments, a clockwise one negative values (callers flip them for holes).
/// </summary>
internal static class SectionProperties
{
    /// <summary>
    /// Area, first moments (Qx = integral of y dA, Qy = integral of x dA), second moments about the
    /// X and Y axes through the origin (Ix = integral of y^2 dA, Iy = integral of x^2 dA), the
    /// product of inertia Ixy and the polar moment J = Ix + Iy of the polygon given by its vertices
    /// in order (the last vertex joins the first; a repeated closing vertex adds nothing).
    /// </summary>
    internal static void Compute(IList<Point3D> polygon, out double area, out double qx, out double qy, ref double ix, ref double iy, ref double ixy, ref double j)
    {
        double a = 0d, sx = 0d, sy = 0d, xx = 0d, yy = 0d, xy = 0d;
        int count = polygon?.Count ?? 0;
        for (int index = 0; index < count; index++)
        {
            Point3D p = polygon[index];
            Point3D q = polygon[(index + 1) % count];
            double cross = p.X * q.Y - q.X * p.Y;
            a += cross;
            sx += (p.Y + q.Y) * cross;
            sy += (p.X + q.X) * cross;
            xx += (p.Y * p.Y + p.Y * q.Y + q.Y * q.Y) * cross;
            yy += (p.X * p.X + p.X * q.X + q.X * q.X) * cross;
            xy += (p.X * q.Y + 2d * p.X * p.Y + 2d * q.X * q.Y + q.X * p.Y) * cross;
        }
        area = a / 2d;
        qx = sx / 6d;
        qy = sy / 6d;
        ix = xx / 12d;
        iy = yy / 12d;
        ixy = xy / 24d;
        j = ix + iy;
    }
}
