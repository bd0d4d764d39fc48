using System;

using devDept.Geometry;

namespace PrilaFens
{
    public partial class WinMain
    {
        /// <summary>
        /// One section cut of a pier leg: the leg, the cut's plan line and the elevation it is
        /// read at. IsOnSegment picks the pier force rows (areas, name, three values, elevation,
        /// plan point) taken at that elevation at a point of the cut line.
        /// </summary>
        private sealed class PierSegment
        {
            private const double Tolerance = 1e-3;

            public LegGroup Leg;

            public double Elevation;

            public Segment2D Segment;

            internal bool IsOnSegment((string[], string, double, double, double, Point2D) record)
            {
                if (Math.Abs(record.Item5 - Elevation) > Tolerance || record.Item6 == null || Segment == null)
                {
                    return false;
                }
                double dx = Segment.P1.X - Segment.P0.X;
                double dy = Segment.P1.Y - Segment.P0.Y;
                double lengthSquared = dx * dx + dy * dy;
                double t = lengthSquared == 0 ? 0 : ((record.Item6.X - Segment.P0.X) * dx + (record.Item6.Y - Segment.P0.Y) * dy) / lengthSquared;
                t = Math.Max(0, Math.Min(1, t));
                double px = Segment.P0.X + t * dx - record.Item6.X;
                double py = Segment.P0.Y + t * dy - record.Item6.Y;
                return Math.Sqrt(px * px + py * py) <= Tolerance;
            }
        }
    }
}
