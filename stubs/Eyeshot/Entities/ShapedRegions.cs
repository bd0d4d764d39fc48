// Stand-in for the Eyeshot CAD library (devDept.Eyeshot.Entities), which no registry serves: the two
// shaped regions 001_App builds (rectangle and circle), as plain regions over a closed outline.

namespace devDept.Eyeshot.Entities
{
    using devDept.Geometry;

    /// <summary>A rectangle in the XY plane: from (x, y) as its corner, or as its centre when centered.</summary>
    public class RectangularRegion : Region
    {
        public RectangularRegion(double width, double height, bool centered) : this(0, 0, width, height, 0, centered) { }

        /// <summary>rotation: radians about (x, y).</summary>
        public RectangularRegion(double x, double y, double width, double height, double rotation, bool centered)
            : base(CompositeCurve.CreateRectangle(x, y, width, height, rotation, centered)) { }
    }

    /// <summary>A disc in a plane parallel to XY, centred on (x, y, z).</summary>
    public class CircularRegion : Region
    {
        public CircularRegion(double x, double y, double z, double radius)
            : base(new Circle(Plane.XY, new Point3D(x, y, z), radius)) { }
    }
}
