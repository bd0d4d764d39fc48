/*
 * Computes a shear ratio for one joint in one direction and records each intermediate value on a
 * ReportTableBuilder. CalcJointShear reads design settings for the selected concrete frame design
 * code from MBuilding and sorts the incoming beams into direction groups through a
 * DirectionFilter. From those groups it derives an effective joint width and area, then picks a
 * coefficient e from which sides are framed and from the shear zone. It sums beam tension and
 * moment terms from GetArea2 and Get_Mn and returns the demand divided by lambda times capacity.
 * Whether angDirX is zero decides which of two sets of report properties receives the values.
 */
namespace PrilaFens;

using devDept.Eyeshot.Translators;

#region Using Directives
using SD = System.Drawing;
using SW = System.Windows;
using SWC = System.Windows.Controls;
using SWI = System.Windows.Input;
using SWM = System.Windows.Media;
using static ETABSv1.cPropFrame;
using static ETABSv1.cFrameObj;
using Microsoft.Win32;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Symbolics;
using MathNet.Numerics.LinearAlgebra.Complex;
using System;
using System.Linq;
using devDept.Geometry;

#endregion

public partial class WinMain : Fluent.RibbonWindow, System.Windows.Markup.IComponentConnector
{

        #region Joint Shear

        /// <summary>
        /// Returns fm / (lambda * capacity), or 0 when neither side yields an effective width. The
        /// beam tuples carry an added flag, a Type whose null marks a default entry, the geometry,
        /// section data whose Material.Item2 scales tension, and the angles AngX and AngY. bC and
        /// hC only reach the calculation through the filter, and hColumn divides the summed
        /// moments.
        /// </summary>
        private double CalcJointShear(ReportTableBuilder xx, double bC, double hC, double angDirX, double angDirY,
            (bool added, FramePlanItem Type, Segment3D segment, (SectionProperty Section, double Height, double Width, (double, double, double) Material) bm, double AngX, double AngY, (double, double, double, double) Factors)[] beams,
            (bool added, FramePlanItem Type, Segment3D segment, (SectionProperty Section, double Height, double Width, double Fc) col, double Angle) colBot,
            (bool added, FramePlanItem Type, Segment3D segment, (SectionProperty Section, double Height, double Width, double Fc) col, double Angle) colTop,
            double hColumn)
        {
            // The filter must be set up before the Where calls below, because its predicates and
            // every later width and area read MinSpan (hC) and MaxSpan (bC) rather than the
            // parameters.
            var filter = new DirectionFilter();
            filter.Owner = this;
            filter.MinSpan = hC;
            filter.MaxSpan = bC;
            xx.Margin = filter.MaxSpan;
            xx.Weight = filter.MinSpan;
            xx.Ratio = hColumn;

            // DirX is true only when angDirX is exactly zero; any other value, however small,
            // sends every report value to the Y-side properties.
            var DirX = angDirX == 0;

            FrameDesignType designType = MBuilding.GetDesignValue(Building.Selected_DesignCode_ConcreteFrame, new DesignParameterKey[] { DesignCodeKind.DesignTypeKey });
            InteractionType designOptions = MBuilding.GetDesignValue(Building.Selected_DesignCode_ConcreteFrame, new DesignParameterKey[] { DesignCodeKind.InteractionTypeKey });
            // The stored setting is converted from degrees to radians, so a value of 5 gives about
            // 0.0873, and it must be set before the filter predicates run.
            filter.AngleTolerance = Math.PI / 180 * MBuilding.GetDesignValue(Building.Selected_DesignCode_ConcreteFrame, new DesignParameterKey[] { DesignCodeKind.RatioKey });
            ColumnSection2 columnSection = MBuilding.GetDesignValue(Building.Selected_DesignCode_ConcreteFrame, new DesignParameterKey[] { DesignCodeKind.ColumnSectionKey });
            BeamReinforcement beamSection = MBuilding.GetDesignValue(Building.Selected_DesignCode_ConcreteFrame, new DesignParameterKey[] { DesignCodeKind.BeamSectionKey });
            _ = (ResultWriter)MBuilding.GetDesignValue(Building.Selected_DesignCode_ConcreteFrame, new DesignParameterKey[] { DesignCodeKind.ResultKey });
            bool checkTransverse = MBuilding.GetDesignValue(Building.Selected_DesignCode_ConcreteFrame, new DesignParameterKey[] { DesignCodeKind.CheckFlagAKey });
            bool strongColumn = MBuilding.GetDesignValue(Building.Selected_DesignCode_ConcreteFrame, new DesignParameterKey[] { DesignCodeKind.CheckFlagBKey });

            // A default Shape changes two factors together: lambda becomes 0.85 instead of 0.75,
            // and ym becomes 1.25 instead of 1.
            bool isDefaultShape = columnSection.Shape == default(ColumnShape);

            xx.SecondaryLabel = designType;
            xx.TertiaryLabel = designOptions;
            xx.PrimaryLabel = columnSection;
            xx.DesignSection = beamSection;
            xx.ShowFirstFlag = checkTransverse;
            xx.ShowSecondFlag = strongColumn;

            // This constant appears only in unit scaling: inside the capacity square root and its
            // divisor, and in the divisor of every Get_Mn result.
            double gravity = 980.665;
            double lambda = isDefaultShape ? 0.85 : 0.75;
            xx.Rate = lambda;

            // Separate the beams framing into the joint by direction
            var csi = beams.Where(filter.IsHorizontalPrimary).ToArray();
            // ans and crossBeams use the tolerant predicates and drive the framing tests. csi uses
            // the primary predicate and is used only for the beam widths further down.
            var ans = beams.Where(filter.IsHorizontalTolerant).ToArray();
            var crossBeams = beams.Where(filter.IsVerticalTolerant).ToArray();

            // Each projection is signed length·cos(AngY)/Height. For example, length 600 and
            // height 60 give 10 at AngY 0 and -10 at AngY π. spanWiseHasBeams needs a maximum of
            // at least 1 and a minimum from the cached delegate of at most -1. Both are 0 when ans
            // is empty.
            double hLeft = CollectionHelpers.HasAny(ans) ? ans.Max(b => b.segment.Length * Math.Cos(b.AngY) / b.bm.Height) : 0;
            double hRight = CollectionHelpers.HasAny(ans) ? ans.Min(DelegateCache.Instance.ComputeProjectedLength) : 0;
            var spanWiseHasBeams = hLeft >= 1 && hRight <= -1;

            // A null segment short-circuits to false, and an upper column shorter than hC also
            // counts as absent.
            bool hasColTop = colTop.segment is not null && colTop.segment.Length >= filter.MinSpan;

            var alongBeams = ans.Select(b => (b, b.bm.Width, b.segment.Length * Math.Cos(b.AngY) / b.bm.Height)).ToArray();
            // Adding π/2 turns the cosine into -sin(AngY), so a cross beam at AngY π/2 projects to
            // -length/height, landing on the negative side.
            var acrossBeams = crossBeams.Select(b => (b, b.bm.Width, b.segment.Length * Math.Cos(b.AngY + Math.PI / 2) / b.bm.Height)).ToArray();

            // On each side the projection is taken from the widest matching beam, found by
            // ordering on Item2 and taking the last. A side with no match stays 0, which fails
            // both the ≥1 and ≤-1 tests.
            double acrossPositive = acrossBeams.Any(filter.IsPositiveLongX) ? acrossBeams.Where(filter.IsPositiveLongXAlt).OrderBy(b => b.Item2).Last().Item3 : 0;
            double acrossNegative = acrossBeams.Any(filter.IsNegativeLongX) ? acrossBeams.Where(filter.IsNegativeLongXAlt).OrderBy(DelegateCache.Instance.SelectLineObjectAlt).Last().Item3 : 0;
            double alongPositive = alongBeams.Any(filter.IsPositiveLongY) ? alongBeams.Where(filter.IsPositiveLongYAlt).OrderBy(b => b.Item2).Last().Item3 : 0;
            double alongNegative = alongBeams.Any(filter.IsNegativeLongY) ? alongBeams.Where(filter.IsNegativeLongYAlt).OrderBy(b => b.Item2).Last().Item3 : 0;

            // A direction counts as framed only when beams reach at least one beam depth on both
            // the positive and the negative side.
            var alongFramed = alongPositive >= 1 && alongNegative <= -1;
            var acrossFramed = acrossPositive >= 1 && acrossNegative <= -1;

            // These flags only choose which report groups are shown; the calculation below does
            // not read them back.
            if (DirX)
            {
                xx.ShowGroupA = spanWiseHasBeams;
            }
            else
            {
                xx.ShowGroupB = spanWiseHasBeams;
            }

            if (DirX)
            {
                xx.ShowSummary = hasColTop;
            }

            if (DirX)
            {
                xx.ShowGroupC = alongNegative <= -1;
                xx.ShowGroupD = alongPositive >= 1;
            }
            else
            {
                xx.ShowGroupE = acrossNegative <= -1;
                xx.ShowGroupF = acrossPositive >= 1;
            }

            // Widths of the widest beams on the positive and negative sides
            double widthPositive = csi.Any(b => Math.Cos(b.AngY) > 0)
                ? csi.Where(DelegateCache.Instance.IsCosinePositive).Select(b => (b, b.bm.Width)).OrderBy(b => b.Item2).LastOrDefault().Item2
                : 0;
            // LastOrDefault on an empty sequence gives a default tuple whose width is 0, so either
            // branch yields 0 when no beam qualifies.
            double widthNegative = !csi.Any(DelegateCache.Instance.IsCosineNegative)
                ? 0
                : csi.Where(DelegateCache.Instance.IsCosineNegativeAlt).Select(b => (b, b.bm.Width)).OrderBy(DelegateCache.Instance.SelectLineObjectBeta).LastOrDefault().Item2;

            double bPositive = widthPositive;
            double sidePositive1 = (filter.MaxSpan - bPositive) / 2;
            double sidePositive2 = (filter.MaxSpan - bPositive) / 2;
            // Because side = (bC - b)/2, both inner terms equal bC, so bj = min(b + hC, bC). For
            // example, b=30, hC=50 and bC=40 give min(80, 40) = 40. A zero width keeps bj at 0.
            double bjPositive = widthPositive == 0 ? 0 : Math.Min(bPositive + filter.MinSpan, Math.Min(bPositive + 2 * sidePositive1, bPositive + 2 * sidePositive2));

            double bNegative = widthNegative;
            double sideNegative1 = (filter.MaxSpan - bNegative) / 2;
            double sideNegative2 = (filter.MaxSpan - bNegative) / 2;
            double bjNegative = widthNegative == 0 ? 0 : Math.Min(bNegative + filter.MinSpan, Math.Min(bNegative + 2 * sideNegative1, bNegative + 2 * sideNegative2));

            // A side without beams borrows the other side's width; only when both are 0 does bj
            // stay 0.
            if (bjNegative == 0) bjNegative = bjPositive;
            if (bjPositive == 0) bjPositive = bjNegative;

            // A default Kind takes the smaller width and any other kind takes the mean: with 40
            // and 30 this gives 30 versus 35.
            double bj = designOptions.Kind == default
                ? Math.Min(bjNegative, bjPositive)
                : (bjNegative + bjPositive) / 2;

            if (DirX)
            {
                xx.Minimum = bPositive;
                xx.Maximum = bjPositive;
                xx.Spread = bNegative;
                xx.Midpoint = bjNegative;
                xx.Lower = bj;
            }
            else
            {
                xx.Upper = bPositive;
                xx.Span = bjPositive;
                xx.Offset = bNegative;
                xx.Step = bjNegative;
                xx.Tolerance = bj;
            }

            // Returning here keeps jointArea and the capacity from becoming zero and the final
            // ratio from dividing by zero.
            if (bj == 0) return 0;

            double jointArea = bj * filter.MinSpan;

            // Joint shear coefficient by confinement of the joint
            double e = 1;
            // e keeps its initial value of 1 if the zone matches none of the cases. The nested
            // choice goes from an upper column present, to along beams on both sides, to cross
            // beams on both sides, and more framing gives a larger value. Special and Intermediate
            // share each value, while Ordinary uses its own.
            if (hasColTop)
            {
                if (spanWiseHasBeams)
                {
                    if (acrossFramed)
                    {
                        switch (designType.Zone)
                        {
                            case ShearZone.Special:
                                e = 1.6606932;
                                break;
                            case ShearZone.Intermediate:
                                e = 1.6606932;
                                break;
                            case ShearZone.Ordinary:
                                e = 1.7;
                                break;
                        }
                    }
                    else
                    {
                        switch (designType.Zone)
                        {
                            case ShearZone.Special:
                                e = 1.2455199;
                                break;
                            case ShearZone.Intermediate:
                                e = 1.2455199;
                                break;
                            case ShearZone.Ordinary:
                                e = 1.2;
                                break;
                        }
                    }
                }
                else if (acrossFramed)
                {
                    switch (designType.Zone)
                    {
                        case ShearZone.Special:
                            e = 1.2455199;
                            break;
                        case ShearZone.Intermediate:
                            e = 1.2455199;
                            break;
                        case ShearZone.Ordinary:
                            e = 1.2;
                            break;
                    }
                }
                else
                {
                    switch (designType.Zone)
                    {
                        case ShearZone.Special:
                            e = 0.99641592;
                            break;
                        case ShearZone.Intermediate:
                            e = 0.99641592;
                            break;
                        case ShearZone.Ordinary:
                            e = 1.0;
                            break;
                    }
                }
            }
            else if (spanWiseHasBeams)
            {
                if (acrossFramed)
                {
                    switch (designType.Zone)
                    {
                        case ShearZone.Special:
                            e = 1.2455199;
                            break;
                        case ShearZone.Intermediate:
                            e = 1.2455199;
                            break;
                        case ShearZone.Ordinary:
                            e = 1.2;
                            break;
                    }
                }
                else
                {
                    switch (designType.Zone)
                    {
                        case ShearZone.Special:
                            e = 0.99641592;
                            break;
                        case ShearZone.Intermediate:
                            e = 0.99641592;
                            break;
                        case ShearZone.Ordinary:
                            e = 1.0;
                            break;
                    }
                }
            }
            else if (acrossFramed)
            {
                switch (designType.Zone)
                {
                    case ShearZone.Special:
                        e = 0.99641592;
                        break;
                    case ShearZone.Intermediate:
                        e = 0.99641592;
                        break;
                    case ShearZone.Ordinary:
                        e = 1.0;
                        break;
                }
            }
            else
            {
                switch (designType.Zone)
                {
                    case ShearZone.Special:
                        e = 0.66427728;
                        break;
                    case ShearZone.Intermediate:
                        e = 0.66427728;
                        break;
                    case ShearZone.Ordinary:
                        e = 0.7;
                        break;
                }
            }

            // For the Special zone, the value chosen above is replaced. With four framed sides, e
            // takes the largest value; with three, the middle value. In the X direction, a fully
            // framed along direction also gives the middle value, and everything else gets
            // 0.99641592.
            if (designType.Zone == ShearZone.Special)
            {
                var ratios = 0;
                if (alongPositive >= 1) ratios++;
                if (alongNegative <= -1) ratios++;
                if (acrossPositive >= 1) ratios++;
                if (acrossNegative <= -1) ratios++;

                if (alongFramed && acrossFramed)
                    e = 1.6606932;
                else if (ratios >= 3)
                    e = 1.2455199;
                else if (DirX && alongFramed)
                    e = 1.2455199;
                else
                    e = 0.99641592;
            }

            // ym scales the reinforcement in both the moment and the tension terms of the beam
            // loops.
            double ym = isDefaultShape ? 1.25 : 1;

            // Joint shear capacity in ton units
            double baseshearcapacity = e * Math.Sqrt(colBot.col.Fc * gravity * 0.0001) * jointArea * 10000 / gravity;

            // The capacity uses only the bottom column's Fc. For example, e=1, Fc=280 and
            // jointArea=2000 give sqrt(27.4586)≈5.2401, times 2000·10000/980.665, which is about
            // 106,870. Fc of 0 gives a capacity of 0, and the final double division then yields
            // infinity or NaN rather than throwing.
            double tensionTop = 0;
            double momentTop = 0;
            double tensionBottom = 0;
            double momentBottom = 0;

            xx.Baseline = ym;
            xx.Average = colBot.col.Fc;

            if (DirX)
            {
                xx.Scale = jointArea;
                xx.Factor = e;
                xx.Deviation = baseshearcapacity;
            }
            else
            {
                xx.Variance = jointArea;
                xx.Slope = e;
                xx.Intercept = baseshearcapacity;
            }

            // Beams passing the cached right-limit angle test add GetArea2(true) to the top sums
            // and GetArea2(false) to the bottom sums. The second loop swaps the two flags.
            foreach (var beam in beams.Where(DelegateCache.Instance.IsAngleWithinRightLimit))
            {
                // The CosineFilter pairs the current beam with the shared filter, so its
                // predicates can pick a restraining beam relative to this one.
                var cosine = new CosineFilter();
                cosine.Owner = filter;
                cosine.Reference = beam;

                var cosangle = Math.Abs(Math.Cos(beam.AngY));
                var area2 = GetArea2(true, beamSection.Reinforcement, beam);
                var area3 = GetArea2(false, beamSection.Reinforcement, beam);
                if (checkTransverse)
                {
                    // The nearest beam within the angle is taken by AngleDelta. When none matches,
                    // FirstOrDefault gives a default tuple with a null Type and the beam keeps its
                    // own areas. Otherwise each area becomes the larger of the two beams' areas.
                    var restrained = beams.Where(cosine.WithinAngle).OrderBy(cosine.AngleDelta).FirstOrDefault();
                    if (restrained.Type != null)
                    {
                        var area4 = GetArea2(true, beamSection.Reinforcement, restrained);
                        var area5 = GetArea2(false, beamSection.Reinforcement, restrained);
                        area2 = Math.Max(area2, area4);
                        area3 = Math.Max(area3, area5);
                    }
                }

                // Every term is weighted by |cos(AngY)|, so a beam at 60° contributes half and one
                // at 90° contributes nothing. Moments are divided by gravity·0.1, and tension is
                // area·ym·Material.Item2.
                var n = Get_Mn(beam.bm, area2, ym) / (gravity * 0.1);
                var o = area2 * ym * beam.bm.Material.Item2;
                var n2 = Get_Mn(beam.bm, area3, ym) / (gravity * 0.1);
                var o2 = area3 * ym * beam.bm.Material.Item2;
                momentTop += n * cosangle;
                tensionTop += o * cosangle;
                momentBottom += n2 * cosangle;
                tensionBottom += o2 * cosangle;

                // Samples feed only the report; the sums above still include beams with a
                // near-zero cosine.
                if (Math.Abs(cosangle) > 0.01)
                {
                    if (DirX)
                        xx.PrimarySamples.Add((cosangle, area2, area3, n, n2, o, o2));
                    else
                        xx.SecondarySamples.Add((cosangle, area2, area3, n, n2, o, o2));
                }
            }

            // This loop covers beams facing the opposite way (|AngY| > π/2). It reads the flags
            // reversed, so its false-flag area adds to the same top sums as the first loop's
            // true-flag area.
            foreach (var beam in beams.Where(b => Math.Abs(b.AngY) > Math.PI / 2))
            {
                var range = new AngleRangeFilter();
                range.Direction = filter;
                range.Reference = beam;

                var cosangle = Math.Abs(Math.Cos(beam.AngY));
                var area2 = GetArea2(false, beamSection.Reinforcement, beam);
                var area3 = GetArea2(true, beamSection.Reinforcement, beam);
                if (checkTransverse)
                {
                    // Restraint lookup follows the same rule as the first loop, using
                    // AngleRangeFilter's angle test and ordering.
                    var restrained = beams.Where(range.IsWithinAngle).OrderBy(range.AngleDelta).FirstOrDefault();
                    if (restrained.Type != null)
                    {
                        var area4 = GetArea2(false, beamSection.Reinforcement, restrained);
                        var area5 = GetArea2(true, beamSection.Reinforcement, restrained);
                        area2 = Math.Max(area2, area4);
                        area3 = Math.Max(area3, area5);
                    }
                }

                // The weighting and units match the first loop, so the contributions of both loops
                // add directly.
                var n = Get_Mn(beam.bm, area2, ym) / (gravity * 0.1);
                var o = area2 * ym * beam.bm.Material.Item2;
                var n2 = Get_Mn(beam.bm, area3, ym) / (gravity * 0.1);
                var o2 = area3 * ym * beam.bm.Material.Item2;
                momentTop += n * cosangle;
                tensionTop += o * cosangle;
                momentBottom += n2 * cosangle;
                tensionBottom += o2 * cosangle;

                if (Math.Abs(cosangle) > 0.01)
                {
                    if (DirX)
                        xx.PrimarySamples.Add((cosangle, area2, area3, n, n2, o, o2));
                    else
                        xx.SecondarySamples.Add((cosangle, area2, area3, n, n2, o, o2));
                }
            }

            // Column shear from the beam moments
            var colShear = momentTop / hColumn;
            // A null colTop.Type zeroes both column shears. This checks Type, while hasColTop
            // checked the segment length.
            var colShear2 = momentBottom / hColumn;
            if (colTop.Type == null)
            {
                colShear = 0;
                colShear2 = 0;
            }

            // For example, tensionTop 100 with colShear 20 gives 80, and tensionBottom 60 with
            // colShear2 10 gives 50, so fm is 80. With a capacity of 100 and lambda 0.85, the
            // ratio is 80/85 ≈ 0.94.
            var fm = Math.Max(Math.Abs(tensionTop - colShear), Math.Abs(tensionBottom - colShear2));
            var ratio = fm / (lambda * baseshearcapacity);

            // The X and Y directions write to separate report properties, so running both
            // directions on one builder keeps both results.
            if (DirX)
            {
                xx.Reserve = tensionTop;
                xx.Gain = tensionBottom;
                xx.Loss = momentTop;
                xx.Yield = momentBottom;
                xx.Cost = colShear;
                xx.Profit = colShear2;
                xx.Budget = fm;
                xx.Rebate = ratio;
            }
            else
            {
                xx.Bonus = tensionTop;
                xx.Fee = tensionBottom;
                xx.Tax = momentTop;
                xx.Discount = momentBottom;
                xx.Premium = colShear;
                xx.Charge = colShear2;
                xx.Credit = fm;
                xx.Balance = ratio;
            }

            // A ratio above 1 means fm exceeds lambda times the capacity.
            return ratio;
        }

        #endregion

}
