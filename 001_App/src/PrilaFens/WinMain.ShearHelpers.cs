/*
 * Computes reinforcement areas, a flexural capacity value and segment directions for this window's
 * wall and beam design. GetArea2 returns the added top or bottom rebar area at a joint: it starts
 * from the matching edge value in the wall rebar tuple. When barsAsType is zero and the long
 * segment's key converts to a bar array with no null entries, it replaces that value with the sum
 * of two GetArea results. Get_Mn turns a rebar area and section values into a moment. The angle
 * helpers give a segment's plan direction relative to a reference angle, in the range (-π, π].
 */
using System;
using System.Linq;
using System.Windows;
using devDept.Geometry;
using DaDB.UI;

namespace PrilaFens
{
    public partial class WinMain
    {
        private double GetArea2(bool isTop, BarsAsType barsAsType, (bool wallToLeft,
             FramePlanItem longSeg, Segment3D transSeg,
             (SectionProperty sec, double b, double h,
             (double topReinA, double botReinA, double topReinB) mats) sec,
             double wallHeight, double wallMoveY,
             (double edgeTopLeft, double edgeBotLeft, double edgeTopRight, double edgeBotRight) wallRebars) lj)
        {
            if (isTop)
            {
                // The side of the wall picks the default: left uses the left edge value, right
                // uses the right edge value.
                double topAddRebar = lj.wallToLeft ? lj.wallRebars.edgeTopLeft : lj.wallRebars.edgeTopRight;

                if (barsAsType == 0)
                {
                    if (lj.longSeg.GetPrimaryKey() is NodeMerger longName)
                    {
                        ArrayValue similarTransWalls = MBuilding.ApplyConversions(longName, new ConversionKey[] { NodeMerger.BarArray });
                        if (similarTransWalls != null)
                        {
                            // A single null entry keeps the edge default, so a partly filled array
                            // never mixes sources.
                            if (!similarTransWalls.GetValues().Any(q => q == null))
                            {
                                if (lj.wallToLeft)
                                {
                                    // Index 0 is common to both sides; the side only chooses the
                                    // second group (4 left, 8 right). The bottom branch uses 2
                                    // with 6 or 10.
                                    topAddRebar = GetArea(0, similarTransWalls.GetValues()) + GetArea(4, similarTransWalls.GetValues());
                                }
                                else
                                {
                                    topAddRebar = GetArea(0, similarTransWalls.GetValues()) + GetArea(8, similarTransWalls.GetValues());
                                }
                            }
                        }
                    }
                }

                return topAddRebar;
            }
            else
            {
                double botAddRebar = lj.wallToLeft ? lj.wallRebars.edgeBotLeft : lj.wallRebars.edgeBotRight;

                if (barsAsType == 0)
                {
                    if (lj.longSeg.GetPrimaryKey() is NodeMerger longName)
                    {
                        ArrayValue similarTransWalls = MBuilding.ApplyConversions(longName, new ConversionKey[] { NodeMerger.BarArray });
                        if (similarTransWalls != null)
                        {
                            if (!similarTransWalls.GetValues().Any(q => q == null))
                            {
                                if (lj.wallToLeft)
                                {
                                    botAddRebar = GetArea(2, similarTransWalls.GetValues()) + GetArea(6, similarTransWalls.GetValues());
                                }
                                else
                                {
                                    botAddRebar = GetArea(2, similarTransWalls.GetValues()) + GetArea(10, similarTransWalls.GetValues());
                                }
                            }
                        }
                    }
                }

                return botAddRebar;
            }
        }
        private double Get_Mn(
            (SectionProperty sec, double b, double h,
            (double topReinA, double botReinA, double topReinB) mats) sec,
            double botRebar,
            double coeffFy = 1)
        {
            // botRebar arrives in cm2, so the result is in N·mm once fy is in MPa and depths are
            // in mm.
            botRebar *= 100; // cm2 to mm2
            double k5 = 0.0980665;  // kg/cm2 to MPa
            double fc = k5 * sec.mats.topReinA;
            double fy = k5 * sec.mats.botReinA * coeffFy;
            double beta1_fc_28 = 0.85;
            // At or below 28 the factor also stays 0.85. Above 55 it drops 0.022 per 7 MPa with a
            // floor of 0.7, e.g. fc = 62 gives 0.85 - 0.022 = 0.828.
            if (fc > 28 && fc <= 55)
            {
                beta1_fc_28 = 0.85;
            }
            else if (fc > 55)
            {
                beta1_fc_28 = Math.Max(0.7, 0.85 - 0.022 * (fc - 55) / 7);
            }

            double d = 10 * sec.b; // cm to mm
            double dt = 10 * sec.mats.topReinB; // cm to mm

            double a = ((fc * beta1_fc_28 * d));
            // This is the compression block depth. The returned moment is force times the lever
            // arm dt - As/2.
            double As = (botRebar * fy) / a;
            double ret = botRebar * fy * ((dt / 1) - As / 2);
            return ret;
        }
        private double GetArea(int i, object[] array)
        {
            try
            {
                // Element i is multiplied by π and by element i+1 squared, then divided by 400,
                // e.g. 4 and 16 give 4·π·256/400 ≈ 8.04. A bad cast or an index past the end lands
                // in the catch.
                return (int)(array[i]) * Math.PI * (int)(array[i + 1])
                * (int)(array[i + 1]) / 400;
            }
            catch
            {
                return 0;
            }
        }
        private double GetAngHoriz(double angX,
            MemberSegment seg, bool isStart)
        {
            // The direction runs from start to end in plan. For the end of the segment, π is added
            // so the angle points back along it, e.g. (0,0)→(0,1) with angX = 0 gives π/2 at the
            // start and -π/2 at the end.
            double ret =
             Math.Atan2(((Point2D)(seg.GetEnd())).Y - ((Point2D)(seg.GetStart())).Y,
                ((Point2D)(seg.GetEnd())).X - ((Point2D)(seg.GetStart())).X) - angX;
            if (!isStart)
                ret += Math.PI; // +180 degree
            // These loops bring any sum back into (-π, π], however many turns it is off.
            while (ret > Math.PI)
                ret -= 2 * Math.PI; //-360 deg
            while (ret <= -Math.PI)
                ret += 2 * Math.PI; //+360
            return ret;
        }
        private double GetAngHorizX(double angX,
            Segment3D seg, bool isStart)
        {
            double ret =
                Math.Atan2(seg.P1.Y - seg.P0.Y, seg.P1.X - seg.P0.X) - angX;
            if (!isStart)
                ret += Math.PI; // +180 degree
            while (ret > Math.PI)
                ret -= 2 * Math.PI; //-360 deg
            while (ret <= -Math.PI)
                ret += 2 * Math.PI; //+360
            return ret;
        }
        private bool IsDirection(double ang1, double ang2, bool isStart, double inclinationAngle = Math.PI / 4)
        {
            // The absolute cosine treats parallel and opposite directions alike. With the default
            // of π/4, a 30° difference (0.866 > 0.707) passes and a 60° difference fails.
            return Math.Abs(Math.Cos(ang1 - ang2)) > Math.Cos(inclinationAngle);
        }
        private bool IsBeam(MemberSegment seg)
        {
            // Exact equality, so a beam must have identical Z values at both ends.
            return seg.GetStart().Z == seg.GetEnd().Z;
        }
        private bool IsCol(MemberSegment seg)
        {
            return ((Point2D)(seg.GetStart())).X == ((Point2D)(seg.GetEnd())).X &&
                ((Point2D)(seg.GetStart())).Y == ((Point2D)(seg.GetEnd())).Y;
        }

        private void Button_Click_DoDesignWall(object sender, RoutedEventArgs e)
        {
            // Design runs first so that the view refresh shows its results.
            DoDesignWall();
            btn_ChangeViewOptions(null, null);
        }
    }
}
