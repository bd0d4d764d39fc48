// Stand-in for devDept.Geometry.Utility of the Eyeshot CAD library, which no registry serves.
// Written from the callers (static helpers: angles, units, number parsing, line/plane crossing).
using System;
using System.Globalization;

namespace devDept.Geometry
{
    public static class Utility
    {
        public static double DegToRad(double degrees) => degrees * Math.PI / 180.0;

        public static double RadToDeg(double radians) => radians * 180.0 / Math.PI;

        /// <summary>Length of one unit of each linear unit, in meters (Unitless counts as 1).</summary>
        private static double MetersPerUnit(linearUnitsType units)
        {
            switch (units)
            {
                case linearUnitsType.Inches: return 0.0254;
                case linearUnitsType.Feet: return 0.3048;
                case linearUnitsType.Miles: return 1609.344;
                case linearUnitsType.Millimeters: return 1e-3;
                case linearUnitsType.Centimeters: return 1e-2;
                case linearUnitsType.Meters: return 1;
                case linearUnitsType.Kilometers: return 1e3;
                case linearUnitsType.Microinches: return 0.0254e-6;
                case linearUnitsType.Mils: return 0.0254e-3;
                case linearUnitsType.Yards: return 0.9144;
                case linearUnitsType.Angstroms: return 1e-10;
                case linearUnitsType.Nanometers: return 1e-9;
                case linearUnitsType.Microns: return 1e-6;
                case linearUnitsType.Decimeters: return 1e-1;
                case linearUnitsType.Decameters: return 1e1;
                case linearUnitsType.Hectometers: return 1e2;
                case linearUnitsType.Gigameters: return 1e9;
                case linearUnitsType.AstronomicalUnits: return 149597870700.0;
                case linearUnitsType.LightYears: return 9460730472580800.0;
                case linearUnitsType.Parsecs: return 3.0856775814913673e16;
                default: return 1;
            }
        }

        /// <summary>
        /// The factor that turns a length in one unit into the other: 1 mm to meters gives 0.001.
        /// When either side is Unitless the factor is 1.
        /// </summary>
        public static double GetLinearUnitsConversionFactor(linearUnitsType from, linearUnitsType to)
        {
            if (from == linearUnitsType.Unitless || to == linearUnitsType.Unitless || from == to)
                return 1;
            return MetersPerUnit(from) / MetersPerUnit(to);
        }

        /// <summary>Reads a number written with '.' as the decimal separator, whatever the machine's culture.</summary>
        public static double DoubleParse(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Crossing of the line through two points with a plane. False, with no point, when the
        /// line is parallel to the plane.
        /// </summary>
        public static bool LinePlaneIntersection(Point3D first, Point3D second, PlaneEquation plane, out Point3D point)
        {
            double f0 = plane.Evaluate(first), f1 = plane.Evaluate(second);
            if (f0 == f1)
            {
                point = null;
                return false;
            }
            double t = f0 / (f0 - f1);
            point = new Point3D(first.X + (second.X - first.X) * t, first.Y + (second.Y - first.Y) * t, first.Z + (second.Z - first.Z) * t);
            return true;
        }
    }
}
