// Stand-in for devDept.Geometry.Plane of the Eyeshot CAD library, which no registry serves.
// Written from how the program calls it (called members only); the geometry is real.
// A plane is an origin with a right-handed orthonormal frame; AxisZ is its normal.
using System;

namespace devDept.Geometry
{
    [Serializable]
    public class Plane : ICloneable
    {
        private Point3D origin;
        private Vector3D axisX;
        private Vector3D axisY;
        private Vector3D axisZ;

        /// <summary>Through a point, square to a normal; the in-plane axes follow the DXF arbitrary axis rule.</summary>
        public Plane(Point3D origin, Vector3D normal)
        {
            Transformation.AutocadOCS(normal, out Vector3D x, out Vector3D y);
            Set(origin, x, y);
        }

        /// <summary>Through a point with a given X direction and a direction in the plane (made square to X).</summary>
        public Plane(Point3D origin, Vector3D axisX, Vector3D axisY)
        {
            Set(origin, axisX, axisY);
        }

        /// <summary>Through three points: origin at the first, X towards the second, the third on the positive Y side.</summary>
        public Plane(Point3D first, Point3D second, Point3D third)
        {
            Set(first, new Vector3D(first, second), new Vector3D(first, third));
        }

        private void Set(Point3D o, Vector3D x, Vector3D inPlane)
        {
            origin = (Point3D)o.Clone();
            axisX = (Vector3D)x.Clone();
            axisX.Normalize();
            axisZ = Vector3D.Cross(axisX, inPlane);
            axisZ.Normalize();
            axisY = Vector3D.Cross(axisZ, axisX);
            axisY.Normalize();
        }

        /// <summary>New planes on every call, so callers may change them.</summary>
        public static Plane XY => new Plane(Point3D.Origin, Vector3D.AxisX, Vector3D.AxisY);
        public static Plane XZ => new Plane(Point3D.Origin, Vector3D.AxisX, Vector3D.AxisZ);
        public static Plane YZ => new Plane(Point3D.Origin, Vector3D.AxisY, Vector3D.AxisZ);

        public Point3D Origin { get => origin; set => origin = value; }
        public Vector3D AxisX => axisX;
        public Vector3D AxisY => axisY;
        public Vector3D AxisZ => axisZ;

        /// <summary>a x + b y + c z + d = 0 with (a, b, c) the unit normal.</summary>
        public PlaneEquation Equation => new PlaneEquation(origin, axisZ);

        /// <summary>Coordinates of a point in the plane's frame (the point is first dropped onto the plane).</summary>
        public Point2D Project(Point3D point)
        {
            var d = new Vector3D(origin, point);
            return new Point2D(Vector3D.Dot(d, axisX), Vector3D.Dot(d, axisY));
        }

        /// <summary>The point of space at the given plane coordinates.</summary>
        public Point3D PointAt(Point2D point) => PointAt(point.X, point.Y);

        public Point3D PointAt(double u, double v)
        {
            return origin + axisX * u + axisY * v;
        }

        /// <summary>Signed distance of a point from the plane, positive on the side AxisZ points to.</summary>
        public double DistanceTo(Point3D point)
        {
            return Vector3D.Dot(new Vector3D(origin, point), axisZ);
        }

        public void TransformBy(Transformation transformation)
        {
            var o = transformation * origin;
            var x = transformation * axisX;
            var y = transformation * axisY;
            Set(o, x, y);
        }

        /// <summary>Turns the plane by an angle in radians about an axis through a center.</summary>
        public void Rotate(double angle, Vector3D axis, Point3D center)
        {
            TransformBy(new Rotation(angle, axis, center));
        }

        public object Clone()
        {
            var p = (Plane)MemberwiseClone();
            p.origin = (Point3D)origin.Clone();
            p.axisX = (Vector3D)axisX.Clone();
            p.axisY = (Vector3D)axisY.Clone();
            p.axisZ = (Vector3D)axisZ.Clone();
            return p;
        }
    }
}
