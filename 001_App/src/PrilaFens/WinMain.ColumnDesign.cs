/*
 * Runs a design pass over the building model. It first requires imported data with columns, then
 * gathers distinct member pairs from the building model and maps each imported layer entry onto a
 * model element so that results can be written back. If joint shear is requested, members are
 * grouped by a start point, and a bottom and a top record are chosen from each group.
 * CalcJointShear then sums the projected shears below and above, and the rounded totals and a
 * report table are stored on the matching NodeMerger. If column design is requested, UpdateScales
 * runs in parallel over the grouped sections.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using MathNet.Numerics;

namespace PrilaFens
{
    public partial class WinMain : Fluent.RibbonWindow
    {

        /// <summary>
        /// AE_Analyze only sets the request's IsFiltered flag. The two bools switch independent
        /// stages, so a call with both false still refreshes the layer mapping and clears old
        /// results.
        /// </summary>
        internal void DoDesign(bool doJointShear, bool doConcColDesign, bool AE_Analyze = false)
        {
            var request = new AnalysisRequest();
            request.Owner = this;
            request.IsFiltered = AE_Analyze;
            // Without EtabsData or its Columns, a message is shown and nothing is computed or
            // reset.
            if (winMainThis.EtabsData == null || winMainThis.EtabsData.Columns == null)
            {
                System.Windows.MessageBox.Show(StringDecoder.GetString(994780610));
                return;
            }
            try
            {
                var designState = new ColumnDesignState();
                designState.Request = request;
                designState.Results = MBuilding.GetMembers()
                                             .Where(DelegateCache.Instance.IsLineWithBeamKindAlt)
                                             .Select(DelegateCache.Instance.PairLineWithBeamKindAlt)
                                             .Distinct()
                                             .ToArray();

                // Each group built here becomes one unit of work for the parallel column design at
                // the end.
                var pp = winMainThis.EtabsData.Sections
                    .Where(request.IsCoincidentPair)
                    .GroupBy(DelegateCache.Instance.SelectPlacementPoint)
                    .Select(DelegateCache.Instance.OrderPlacementsByZ)
                    .ToList();

                var selectedCrossSections = MBuilding.GetMembers()
                                             .Where(DelegateCache.Instance.IsLineWithSupportKind)
                                             .Select(DelegateCache.Instance.PairLineWithBeamKindBeta)
                                             .Distinct()
                                             .ToArray();
                // Each selected pair enters the grouping twice: once through BuildLineStartTuple,
                // and once below with a false flag and the axis start point P1.
                var startTuples = selectedCrossSections.Select(DelegateCache.Instance.BuildLineStartTuple);
                var flatTuples = selectedCrossSections
                    .Select(b => (b, false, (b.Item1.Axis.P1.X, b.Item1.Axis.P1.Y, b.Item1.Axis.P1.Z)));
                var selectedCrossSectionsAndIsCover = startTuples
                    .Concat(flatTuples)
                    .GroupBy(DelegateCache.Instance.SelectStartPoint).ToArray();

                var complexSecHash = MBuilding.GetSource().GetElements().ToHashSet();

                foreach (var e in winMainThis.EtabsData.Layers)
                {
                    // The first element whose key equals the layer value is used. With no match,
                    // rc is null and neither scene map changes for that layer.
                    var rc = complexSecHash.Where(b => b.GetKey() == e.Value).FirstOrDefault();
                    if (rc != null)
                    {
                        winMainThis.EtabsData.SceneObjects[e.Key] = rc;
                        winMainThis.EtabsData.SceneNames[rc] = e.Key;
                    }
                    // Before any design runs, each matched NodeMerger is reset: its report slot is
                    // set to null and all seven values to -1. A joint that gets no new result
                    // therefore shows -1 instead of an old figure.
                    if (rc is NodeMerger wallSect)
                    {
                        if (wallSect.Reports == null)
                        {
                            wallSect.Reports = new Dictionary<string, ReportExportBase>();
                        }
                        wallSect.Reports[StringDecoder.GetString(994815720)] = null;
                        wallSect.ResultValue1 = -1;
                        wallSect.ResultValue2 = -1;
                        wallSect.ResultValue3 = -1;
                        wallSect.ResultValue4 = -1;
                        wallSect.ResultValue5 = -1;
                        wallSect.ResultValue6 = -1;
                        wallSect.ResultValue7 = -1;
                    }
                }

                if (doJointShear)
                {
                    var jointShearContext = new JointShearContext();
                    jointShearContext.State = designState;
                    jointShearContext.ShearsBySection = new Dictionary<SectionProperty, (double, double, double)>();
                    jointShearContext.IsSupported = (bool)MBuilding.SupportsDesign(Building.Selected_DesignCode_ConcreteFrame,
                        new DesignParameterKey[] { DesignCodeKind.JointShear });

                    foreach (var wallLine in selectedCrossSectionsAndIsCover)
                    {
                        var workItem = new JointWorkItem();
                        workItem.Owner = jointShearContext;
                        var args = wallLine.Where(request.HasMatchingEtabsEntry);

                        var bottomTop = args.Select(request.AttachFcInfo)
                            .Select(DelegateCache.Instance.BuildSegmentRecord).ToArray();

                        if (CollectionHelpers.HasItems(bottomTop))
                        {
                            // A bottom or top record that is not found is a default tuple with a
                            // null Item3. The work is only done when the bottom record exists.
                            var botWall = bottomTop.FirstOrDefault(b => !b.Item1);
                            var topWall = bottomTop.Where(DelegateCache.Instance.SelectSegmentFlag).FirstOrDefault();
                            if (botWall.Item3 != null)
                            {
                                // The length is the bottom segment's length alone, or its average
                                // with the top segment's length. For example, 3.0 and 4.0 give
                                // 3.5.
                                var maxLength = botWall.Item3.Length;
                                if (topWall.Item3 != null) maxLength = (maxLength + topWall.Item3.Length) / 2;
                                //Get Angle

                                workItem.AngleA = botWall.Item5;
                                // The second direction is a quarter turn from the bottom angle, so
                                // 0 gives π/2.
                                workItem.AngleB = botWall.Item5 + Math.PI / 2;

                                var allBotShears = wallLine.Where(request.HasLinkedEntry)
                                    .Select(jointShearContext.MeasureLower)
                                    .Where(b => b.Item2.Item1 is BeamSection)
                                    .Select(workItem.ProjectSegmentA).ToArray();

                                var allTopShears = wallLine.Where(request.HasPendingEntry)
                                    .Select(jointShearContext.MeasureUpper)
                                    .Where(DelegateCache.Instance.IsBeamInPair)
                                    .Select(workItem.ProjectSegmentB).ToArray();

                                // A side with no projected shears keeps a total of 0.
                                var V_e3_Bot = 0.0;
                                var V_e2_Top = 0.0;

                                var p = new ReportTableBuilder();

                                if (CollectionHelpers.HasItems(allBotShears))
                                {
                                    // The bottom call passes Item4.Item3 before Item4.Item2 with
                                    // the range 0 to π/2. The top call swaps them and uses π/2 to
                                    // π. Both calls append to the same builder p.
                                    V_e3_Bot = CalcJointShear(p, botWall.Item4.Item3, botWall.Item4.Item2, 0.0, Math.PI / 2,
                                        allBotShears, botWall, topWall, maxLength);
                                }

                                if (CollectionHelpers.HasItems(allTopShears))
                                {
                                    V_e2_Top = CalcJointShear(p, botWall.Item4.Item2, botWall.Item4.Item3, Math.PI / 2, Math.PI,
                                        allTopShears, botWall, topWall, maxLength);
                                }

                                // Totals are rounded to four decimals, so 12.345678 is stored as
                                // 12.3457.
                                if (botWall.Item2.GetPrimaryKey() is NodeMerger c)
                                {
                                    c.ResultValue1 = Math.Round(V_e3_Bot, 4);
                                    c.ResultValue2 = Math.Round(V_e2_Top, 4);

                                    c.Reports[StringDecoder.GetString(994815720)] = p;
                                }
                            }
                        }
                    }
                }

                var designs = winMainThis.EtabsData.Braces.Where(DelegateCache.Instance.HasEntryValue).ToArray();

                if (doConcColDesign)
                {
                    // UpdateScales may run on several threads at once, all sharing the same
                    // designState.
                    System.Threading.Tasks.Parallel.ForEach(pp, designState.UpdateScales);
                }
            }
            catch
            {
                // Any exception from either stage ends here, and results already written before
                // the failure stay as they are.
                System.Windows.MessageBox.Show(StringDecoder.GetString(994779683));
            }
        }
    }
}
