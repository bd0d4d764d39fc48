/*
 * Designs reinforcement for the wall members in the main window's model. DoDesignWall checks that
 * wall data is loaded, collects the wall elements and design outlines, resets each outline's
 * cached wall results, and merges wall types whose spans overlap into combined groups. It runs the
 * request's group processing. When openings data exists, it then measures each group's heights,
 * story span and plan extents, and runs the design on every group in parallel. Last, it visits
 * each opening to compute required vertical and horizontal reinforcement ratios, stores them on
 * the matching report and pushes them onto nearby outlines. The merged group list `allp` is shared
 * by all later stages, so these steps must run in this order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Web.WebView2.Wpf;
using System.Linq;
using devDept.Geometry;
using System.Collections.Generic;
using System.Reflection;
using devDept.Graphics;
using System.Windows.Documents;
using Microsoft.Win32;
using Xceed.Wpf.AvalonDock.Layout;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Windows.Threading;
using Fluent;
using devDept.Graphics.WpfControl;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock;
using System.Xml.Serialization;
using System.Xml.Linq;
using OxyPlot.Wpf;
using System.Threading.Tasks;
using MathNet.Numerics;

namespace PrilaFens
{
/// <summary>
/// WinMain.xaml 的交互逻辑
/// </summary>
public partial class WinMain : Fluent.RibbonWindow
{
    /// <summary>
    /// Wall design runs as one pass on the UI thread, apart from the two Parallel.ForEach stages,
    /// which block until every item is processed.
    /// </summary>
    internal void DoDesignWall()
    {
        var request = new DesignRequest();
        request.Owner = this;
        // Without loaded brace data there are no walls to design, so the method stops before
        // touching any outline state.
        if (winMainThis.EtabsData == null || winMainThis.EtabsData.Braces == null)
        {
            MessageBox.Show("请通过CSV文件读取获得墙构件数据再设计。");
            return;
        }

        CodeFilters ssApplication = new CodeFilters(MBuilding, BuildingDB.DB.EtabsVersion.Etabs2022, string.Empty, false, false, null, false, new
        ArcSegmentValue(LengthUnit.Millimeter));


        // Only cells that have property groups count as wall types; Distinct relies on the default
        // equality of SectionCalcReport.
        SectionCalcReport[] walltypes = ssApplication.GetSecondaryCells().Where(b => b.GetPropertyGroups() != null).Distinct().ToArray();
        request.Elements = winMainThis.EtabsData.Braces.Where(b => b.Value.IsWall()).Select(b => b.Value).ToArray();
        request.Names = request.Elements.Select(DelegateCache.Instance.GetColumnLabel).Distinct().ToArray();
        request.PriorityGroups = new List<string>();
        foreach (var odm in request.Elements)
        {
            var kl = new List<(LoadCase, double)>();
            odm.CollectLoadCases(kl, 1d);
            // An element is put in PriorityGroups once if any of its collected load cases is
            // LinearDynamic, however many such cases it has.
            if (kl.Any(b => b.Item1.GetLoadCaseType() == CSiAPIv1.eLoadCaseType.LinearDynamic))
            {
                request.PriorityGroups.Add(odm.Name);
            }
        }
        request.Outlines = MBuilding.GetMembers().Where(DelegateCache.Instance.IsDesignMember).Cast<DynamicValue>().ToArray();
        foreach (var km in request.Outlines)
        {
            // The wall's cached results as the ETABS pier read resets them (readAndModStirrupDesigns): the required vertical
            // area is RequiredArea (CachedStart), which the rebar-area check divides by ProvidedArea as computed below; the
            // pier ratio, report and primary flag (Ratio, Report, IsEnabled) are cleared as that read clears them.
            (km.GetPrimaryKey() as ArcEntity).Ratio = -1;
            (km.GetPrimaryKey() as ArcEntity).CachedStart = -1;
            (km.GetPrimaryKey() as ArcEntity).ProvidedArea = -1;
            (km.GetPrimaryKey() as ArcEntity).HorizontalSteel = -1;
            (km.GetPrimaryKey() as ArcEntity).Report = null;
            (km.GetPrimaryKey() as ArcEntity).IsEnabled = true;
        }
        var allp = new List<ModelData>();

        // Each wall type absorbs every group already in `allp` that overlaps its spans, so chains
        // of overlapping types end up in one ModelData. For example, if A and C are disjoint but B
        // overlaps both, then when B is visited, A and C are both removed and merged into B's
        // group.
        foreach (var f in walltypes)
        {
            var connection = new ConnectionGroup();
            connection.Filter = f;
            var grouped = new GroupedMembers();
            grouped.Points = request.Outlines.Where(connection.MatchesFilter).SelectMany(connection.GetSpans).ToArray();
            var ppp = new ModelData(new[] { connection.Filter }, grouped.Points);
            var pnmn = allp.Where(grouped.Overlaps).ToArray();
            if (CollectionHelpers.HasAny(pnmn))
            {
                foreach (var efp in pnmn)
                {
                    allp.Remove(efp);
                    ppp.Merge(efp);
                }
            }
            allp.Add(ppp);
        }

        // After merging, each group receives as layers the outlines that its PierAssignment
        // matches.
        foreach (var f in allp)
        {
            var assignment = new PierAssignment();
            assignment.Data = f;
            assignment.Data.SetLayers(request.Outlines.Where(assignment.Matches).ToList());
        }

        request.LoadFactor = 0d;
        request.AnalysisFlag = true;
        request.UseShear = true;
        request.DesignFlag = false;
        // Wall types are grouped by the key ComputeCapacity returns, and each group is handed to
        // ProcessGroup concurrently, so ProcessGroup shares the request across threads.
        Parallel.ForEach(walltypes.GroupBy(request.ComputeCapacity), request.ProcessGroup);

        // With no openings, the geometry, the per-group design and the reinforcement steps below
        // are all skipped.
        if (etabsData.Openings == null)
        {
            return;
        }

        foreach (var wall in allp)
        {
            var holder = new ItemHolder();
            holder.Owner = wall;
            double[] elevations = holder.Owner.GetLayers().SelectMany(b => b.GetPointList()).Select(b => b.Z).ToArray();
            // When a group has no layer points, bottom and top both fall back to 0, which makes
            // the heights below 0.
            double bottom = CollectionHelpers.HasAny(elevations) ? elevations.Min() : 0d;
            double top = CollectionHelpers.HasAny(elevations) ? elevations.Max() : 0d;
            double baseStory = 0d;
            double baseElevation = bottom;
            // The narrowest element is the default root. The loop then replaces it with the first
            // element, in width order, that has a base support, and takes the base story and base
            // elevation from that element instead.
            var ordered = holder.Owner.GetElements().OrderBy(b => b.Width);
            holder.Owner.root = ordered.First();
            baseStory = ordered.First().Entries.First().GetOwnerModel().Ordinal - 1;
            foreach (SectionCalcReport candidate in ordered)
            {
                if (candidate.Entries.Any(DelegateCache.Instance.HasBaseSupport))
                {
                    holder.Owner.root = candidate;
                    baseStory = candidate.Entries.First().GetOwnerModel().Ordinal - 1;
                    baseElevation = candidate.Entries.SelectMany(b => b.GetPointList()).Select(b => b.Z).ToArray().Min();
                    break;
                }
            }

            // Direction from root.Height taken as degrees; the along axis is (cos, sin), the
            // across axis below is its normal (-sin, cos). Length 100 is multiplied back after
            // Project to get plan distances.
            var along = new Segment2D(0d, 0d, 100d * Math.Cos(holder.Owner.root.Height * Math.PI / 180d), 100d * Math.Sin(holder.Owner.root.Height * Math.PI / 180d));
            IEnumerable<double> alongEnds = etabsData.Openings.Where(holder.MatchesAlong).SelectMany(b => new double[]
            {
                along.Project((Point2D)b.Item6.GetStart()) * along.Length,
                along.Project((Point2D)b.Item6.GetEnd()) * along.Length
            });
            // With no wall section matching, the extent is 0, as for the elevations above.
            holder.Owner.originY = CollectionHelpers.HasAny(alongEnds) ? alongEnds.Max() - alongEnds.Min() : 0d;

            var mapper = new ProjectionMapper();
            // The across axis is the along axis turned by 90 degrees, so originX measures how far
            // the matching openings spread across the wall, and originY measures how far they
            // spread along it.
            mapper.Segment = new Segment2D(0d, 0d, -100d * Math.Sin(holder.Owner.root.Height * Math.PI / 180d), 100d * Math.Cos(holder.Owner.root.Height * Math.PI / 180d));
            IEnumerable<double> acrossEnds = etabsData.Openings.Where(holder.MatchesAcross).SelectMany(mapper.ProjectEnds);
            holder.Owner.originX = CollectionHelpers.HasAny(acrossEnds) ? acrossEnds.Max() - acrossEnds.Min() : 0d;
            // sizeX is the height above the supported base, originZ is the full height and sizeZ
            // keeps the base elevation itself.
            holder.Owner.sizeX = top - baseElevation;
            holder.Owner.originZ = top - bottom;
            holder.Owner.sizeZ = baseElevation;
            holder.Owner.sizeY = holder.Owner.GetLayers().Select(DelegateCache.Instance.GetStoryIndex).Max() - baseStory;
            // sizeY is at least 0.0028 times sizeX; for sizeX = 30000 the floor is 84, which
            // replaces any smaller story count.
            holder.Owner.sizeY = Math.Max(holder.Owner.sizeY, 0.00028 * holder.Owner.sizeX * 10d);
        }

        request.CheckType = MBuilding.GetPropertyValue(Building.Selected_DesignCode_ShearWall, new PropertyKey[] { DesignParameterCalcer.ZeroIndex });
        request.SectionProperties = MBuilding.GetPropertyValue(Building.Selected_DesignCode_ShearWall, new PropertyKey[] { DesignParameterCalcer.OneIndex });
        // The design code's two property values must be set on the request before ProcessDesign
        // runs on each group concurrently.
        Parallel.ForEach(allp, request.ProcessDesign);

        foreach (var wallSection in etabsData.Openings)
        {
            var item = new ItemMatchFilter();
            item.Owner = request;
            item.Key = wallSection;
            var bounds = new BoundsFilter();
            var start = (Point2D)item.Key.Item6.GetStart();
            var end = (Point2D)item.Key.Item6.GetEnd();
            // The opening's plan box is padded by 1 on every side, so outlines lying exactly on
            // its edges still count as within bounds.
            bounds.MinX = Math.Min(start.X, end.X) - 1d;
            bounds.MaxX = Math.Max(start.X, end.X) + 1d;
            bounds.MinY = Math.Min(start.Y, end.Y) - 1d;
            bounds.MaxY = Math.Max(start.Y, end.Y) + 1d;
            bounds.Members = item.Owner.Outlines.Where(item.MatchesMember).Where(bounds.IsWithinBounds).ToArray();
            // Only the first intersecting group and its first matching record are used; an opening
            // with neither is skipped.
            bounds.Data = allp.Where(bounds.IntersectsSelection).FirstOrDefault();
            if (bounds.Data == null)
            {
                continue;
            }
            SectionCalcReport report = bounds.Data.GetElements().Where(item.MatchesRecord).FirstOrDefault();
            if (report == null)
            {
                continue;
            }

            double fy = etabsData.SelectedDampingRatio;
            double fc = MBuilding.GetPropertyValue(report.GetElement(), new PropertyKey[] { SectionProperty.Material, CalculatedColumn.CalculatedColumnInfo });
            double wallSize = bounds.Data.sizeX;
            double wallHeight = bounds.Data.originZ;
            double wallLength = item.Key.Rest.Item1;
            double wallThickness = item.Key.Rest.Item2;

            double aadfofhorizontallyreinforcepercentage = 0.17;
            // The ratio of height to length sets the factor: 0.17 at a ratio of 2 or more, 0.25 at
            // 1.5 or less, and a straight line between. At a ratio of 1.75 this gives 0.17 +
            // (-0.25)(0.08)/(-0.5) = 0.21.
            if (wallHeight / wallLength >= 2d)
            {
                aadfofhorizontallyreinforcepercentage = 0.17;
            }
            else if (wallHeight / wallLength <= 1.5)
            {
                aadfofhorizontallyreinforcepercentage = 0.25;
            }
            else
            {
                aadfofhorizontallyreinforcepercentage = 0.17 + (wallHeight / wallLength - 2d) * (0.25 - 0.17) / -0.5;
            }
            double g1 = 1d;
            double Veticallyreinforcepercentage = 0;
            double Horizontallyreinforcepercentage = 0;
            // Length times thickness cancels, so this equals sqrt(fc)(2.1212 - 3.1933a)/fy. With
            // fc = 25, fy = 400 and a = 0.25, it gives 5 × 1.322875 / 400 ≈ 0.0165.
            double needhoritall = (2.1212 * Math.Sqrt(fc) * wallThickness * wallLength - wallLength * wallThickness * aadfofhorizontallyreinforcepercentage * g1 * 3.1933 * Math.Sqrt(fc)) / (wallLength * wallThickness * fy);

            foreach (var nd in etabsData.Curves.Where(item.MatchesItem))
            {
                double joitntshorhorirequry = Math.Min(3d, Math.Min(bounds.Data.notesByName[nd.Item2], bounds.Data.labelsByName[nd.Item2]));//在墙身钢筋下配筋率会最小3
                // At the Global calculation level, the per-name minimum is replaced by the largest
                // MinScale over all names, still capped at 3.
                if (item.Owner.SectionProperties.CalculationLevel == DesignCode.EnumCWALLJOINTTYPECALCULATIONLEVEL.Global)
                {
                    joitntshorhorirequry = Math.Min(3d, bounds.Data.notesByName.Keys.Select(bounds.MinScale).Max());
                }

                // Each value in the curve gives a demand. The vertical ratio keeps the largest hh1
                // × thickness, and the horizontal value records the demand that last raised that
                // maximum. Both running values carry over between curves of the same opening.
                foreach (double dn in nd.Item3)
                {
                    double alpha = 0.6;
                    double aa = Math.Max(wallLength, bounds.Data.originY);
                    // alpha rises from 0.6 to 0.75 when the height above the base is more than
                    // twice the larger of the wall length and the along-wall opening extent.
                    if (bounds.Data.sizeX / aa > 2) { alpha = 0.75; }
                    report.InertiaMinor = alpha;
                    double hh1u = Math.Abs(joitntshorhorirequry * dn);
                    // The demand divided by alpha, less the same concrete term as above, gives the
                    // ratio, with a floor of 0.0025.
                    double hh1 = Math.Max(0.0025, ((hh1u / alpha) - (wallLength * wallThickness * aadfofhorizontallyreinforcepercentage * g1 * 3.1933 * Math.Sqrt(fc))) / (wallLength * wallThickness * fy));
                    if (hh1 * wallThickness > Veticallyreinforcepercentage)
                    {
                        Horizontallyreinforcepercentage = hh1u;
                    }
                    Veticallyreinforcepercentage = Math.Max(Veticallyreinforcepercentage, hh1 * wallThickness);
                }

                var resultKey = (nd.Item2, item.Key.Item5.ToString());
                // Across openings, a report entry for the same curve name and opening key is
                // replaced only when the new vertical value is larger, so the largest one is kept.
                if (!report.DimensionsByPair.ContainsKey(resultKey) || report.DimensionsByPair[resultKey].Item5 < Veticallyreinforcepercentage)
                {
                    report.DimensionsByPair[resultKey] = (wallLength, wallThickness, aadfofhorizontallyreinforcepercentage, joitntshorhorirequry, Veticallyreinforcepercentage, needhoritall * wallThickness, Horizontallyreinforcepercentage);
                }

                // These four report values receive the group's sizeX, originZ, originX and
                // originY, but only when at least one curve matches this opening.
                report.TorsionConstant = wallSize;
                report.WarpingConstant = wallHeight;
                report.Weight = bounds.Data.originX;
                report.Perimeter = bounds.Data.originY;
            }

            if (CollectionHelpers.HasAny(bounds.Members))
            {
                // Because the outlines were reset to -1, the first opening sets CachedStart and
                // HorizontalSteel outright, and later openings can only raise them.
                foreach (var n in bounds.Members.Where(b => b.GetPrimaryKey() is ArcEntity))
                {
                    (n.GetPrimaryKey() as ArcEntity).CachedStart =
                        Math.Max(Veticallyreinforcepercentage, (n.GetPrimaryKey() as ArcEntity).CachedStart);
                    (n.GetPrimaryKey() as ArcEntity).HorizontalSteel =
                        Math.Max(needhoritall * wallThickness, (n.GetPrimaryKey() as ArcEntity).HorizontalSteel);
                    Rebar typ = (n.GetPrimaryKey() as ArcEntity).GetValue(ArcEntity.MaterialKey);


                    // ProvidedArea is two bar areas per spacing, pi × d² / 4 × 2 / fi; for d = 10
                    // and fi = 200 it is 78.54 × 2 / 200 ≈ 0.785. It is overwritten, not
                    // maximised, so the last matching opening sets it.
                    double fi = (n.GetPrimaryKey() as ArcEntity).GetValue(ArcEntity.SpacingKey);
                    (n.GetPrimaryKey() as ArcEntity).ProvidedArea = (Math.PI * typ.GetDiameter()
                        * typ.GetDiameter() / 4) * 2 / fi;
                }
            }
        }
    }
}
}
