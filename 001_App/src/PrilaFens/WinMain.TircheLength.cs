/*
 * Computes the length of a segment in the XY plane, less trims at each end taken from the offsets
 * of beams that cross it.
 */
using devDept.Geometry;
using Fluent;
using System;
using System.Collections.Generic;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        private double CalcTircheLength(Segment3D tirche, List<(Segment2D, double)> beamsOffset)
        {
            var segment = new Segment2D(tirche.P0.X, tirche.P0.Y, tirche.P1.X, tirche.P1.Y);
            double startTrim = 0;
            double endTrim = 0;
            foreach (var beam in beamsOffset)
            {
                var intersection = BuildingModel.IntersectLines(segment.P0, segment.P1, beam.Item1.P0, beam.Item1.P1, true, true, 0, 0);
                if (intersection.HasValue)
                {
                    double tircheAngle = segment.Tan().Angle;
                    double beamAngle = beam.Item1.Tan().Angle;
                    // The offset is divided by the sine of the crossing angle: an offset of 0.1 at
                    // 90 degrees trims 0.1, and at 30 degrees it trims 0.2.
                    double trim = Math.Abs(beam.Item2 / Math.Sin(Math.Abs(tircheAngle - beamAngle)));
                    // Item1 near 0 is a crossing at the start and near 1 a crossing at the end;
                    // crossings in between are ignored, and each end keeps its largest trim.
                    if (intersection.Value.Item1 < 1e-05)
                    {
                        startTrim = Math.Max(startTrim, trim);
                    }
                    else if (intersection.Value.Item1 > 0.99999)
                    {
                        endTrim = Math.Max(endTrim, trim);
                    }
                }
            }
            // A length of 5 with trims of 0.2 and 0.1 gives 4.7; trims longer than the segment
            // give 0.
            return Math.Max(0, segment.Length - startTrim - endTrim);
        }
    }
}
