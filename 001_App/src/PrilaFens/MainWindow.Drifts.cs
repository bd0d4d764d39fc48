/*
 * Computes drift ratios for joints and stories from displacements read from a connected ETABS
 * model, and picks the governing joint on each story in each direction. It first builds plan
 * regions from single-elevation routes, so that joints with no story name can be given one. For
 * each joint it then measures displacement against a lower level through Find, or against the base
 * elevation when Find does not succeed. The results fill the shared drifts field and
 * etabsData.Assignments, set the ratio in naMonazzamPicheshi and the corner maximums maxDispX and
 * maxDispY, and write one governing entry per story into driftX and driftY. If there is no ETABS
 * connection or a read fails, the method returns before any of these outputs are written.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;

using devDept.Geometry;
using devDept.Eyeshot.Entities;

using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;

namespace PrilaFens
{
    public partial class WinMain
    {
        /// <summary>
        /// driftX and driftY must be created by the caller, since every story in driftStories is
        /// overwritten in them. Each value holds joint name, X, Y, Z, story height, load name, the
        /// load's second key and the drift ratio.
        /// </summary>
        internal void CalcDrift(string[] loadsX0, string[] loadsY0, RunContext driftType, ChoiceValue importanceFactor, double NumStoryTempTop, double NumStoryTempBot, double cdX, double cdY, ref double naMonazzamPicheshi, ref double maxDispX, ref double maxDispY, bool onlyDiaphragmJoints, Dictionary<string, (string, double, double, double, double, string, int, double)> driftX, Dictionary<string, (string, double, double, double, double, string, int, double)> driftY)
        {
            double minZ = etabsData.StoryLevels.Count - 1 - NumStoryTempTop;
            var isTwoD = minZ > 8 || importanceFactor.Kind == default(ChoiceKind) || importanceFactor.Kind == ChoiceKind.Second;

            // Stories whose level kind is 0 are skipped here; a joint on such a story is measured
            // against the base elevation.
            string[] driftStories = etabsData.StoryLevels.Where(b => b.Value.Item1 != 0).Select(b => b.Key).ToArray();

            // Only the first story whose level kind is 2 supplies maxElev. maxElev is the
            // reference for the 0.005 * (Z - maxElev) term stored in each drift entry.
            var groquna = etabsData.StoryLevels.Where(x => x.Value.Item1 == 2).FirstOrDefault();
            var maxElev = groquna.Value.Item3;

            var loadNames = loadsX0.Concat(loadsY0).Distinct().ToArray();
            // Only joints with a story name are kept. With onlyDiaphragmJoints set, only keys
            // ending in 'M' are kept as well. An empty result makes the Min/Max calls below throw.
            var joints = etabsData.PointCache
                .Where(j => j.Value.Item3 != string.Empty)
                .Where(j => !(onlyDiaphragmJoints && j.Key.Last() != 'M'))
                .ToArray();
            var uniquejoints = joints.Select(j => j.Key).ToArray();

            // Shape, loads and displacements are read in this order. Any failed read reports
            // through ErrRead and stops before drifts is rebuilt.
            if (IsConnectedEtabs)
            {
                XReadShape();

                if (!XReadLoads2020(etabs_cSapModel2020, default(BuildPass))) { ErrRead(); return; }

                var storyNames = etabsData.Columns.Where(b => !string.IsNullOrEmpty(b.Value.BoundDiaphragm)).Select(b => b.Value).ToArray();

                if (!Read_Displace_2020(etabs_cSapModel2020, storyNames.Select(x => x.BoundDiaphragm).Distinct().ToArray())) { ErrRead(); return; }
            }
            else return;

            var baseElev = etabsData.StoryLevels.Select(x => x.Value.Item3).Min();
            var minx = joints.Select(j => j.Value.Item2.X).Min();
            var maxx = joints.Select(j => j.Value.Item2.X).Max();
            var miny = joints.Select(j => j.Value.Item2.Y).Min();
            var maxy = joints.Select(j => j.Value.Item2.Y).Max();

            // Distinct (elevation, story name) pairs. A route's region is kept only if its pair
            // appears here.
            var storyLevels = etabsData.PointCache.Select(j => (j.Value.Item2.Z, j.Value.Item3)).Distinct().ToArray();

            var regnions = new Dictionary<(double, string), List<Region>>();
            // Only routes whose points all share one Z become plan regions. Each point must
            // resolve to a named joint, and all of those joints must share one story name, or the
            // route is dropped.
            foreach (var group in etabsData.Routes.Where(x => x.Item2.Select(p => p.Z).Distinct().Count() == 1).ToArray())
            {
                var storyName = string.Empty;
                var elev = group.Item2[0].Z;
                foreach (var point in group.Item2)
                {
                    var pointName = GetPointName(point);
                    if (pointName == string.Empty)
                    {
                        storyName = string.Empty;
                        break;
                    }
                    var groupStoryName = etabsData.PointCache[pointName].Item3;
                    if (groupStoryName == storyName || storyName == string.Empty) storyName = groupStoryName;
                    else { storyName = string.Empty; break; }
                }
                if (storyName != string.Empty)
                {
                    // A default tuple means the (elevation, story) pair was not found, so no
                    // region is added.
                    var zz = storyLevels.Where(s => s.Item1 == elev && s.Item2 == storyName).FirstOrDefault();
                    if (!zz.Equals(default((double, string))))
                    {
                        if (!regnions.ContainsKey(zz)) regnions[zz] = new List<Region>();
                        // The outline is flattened to Z = 0 and closed by repeating its first
                        // point, so the region can be tested against flattened joint positions
                        // later.
                        var list = new List<Point3D>(group.Item2.Select(b => new Point3D(b.X, b.Y, 0)));
                        list.Add(list[0]);
                        regnions[zz].Add(AnnotationToolCommand.CreateRegion(list, 0.01, false, false, false));
                    }
                }
            }

            // The base elevation always gets a rectangle covering the bounding box of the selected
            // joints. Unnamed joints at that elevation can therefore still be matched.
            regnions[(baseElev, StringDecoder.GetString(994797126))] = new List<Region>
            {
                Region.CreateRectangle(minx, miny, maxx - minx, maxy - miny, 0, false)
            };

            // Overlapping regions at one (elevation, story) key are merged, and later point tests
            // run against the merged shapes.
            foreach (var Item in regnions.ToArray())
            {
                regnions[Item.Key] = new List<Region>(AnnotationToolCommand.UnionRegions(Item.Value, 0.01, false));
            }
            // Named joints map straight to (Z, story). An unnamed joint takes the key of the first
            // region at its exact elevation that contains it, or whose contour it lies on within
            // 0.01. If no region matches, the joint is left out of the map.
            var jointStories = new Dictionary<string, (double, string)>();

            foreach (var joint in etabsData.PointCache)
            {
                var pn = new Point3D(joint.Value.Item2.X, joint.Value.Item2.Y, 0);
                if (joint.Value.Item3 != string.Empty) jointStories[joint.Key] = (joint.Value.Item2.Z, joint.Value.Item3);
                else
                {
                    var findele = false;
                    foreach (var Item in regnions)
                    {
                        if (findele) break;
                        if (Item.Key.Item1 == joint.Value.Item2.Z && Item.Value.Any())
                        {
                            foreach (var region in Item.Value)
                            {
                                if (region.IsPointInside(pn) || region.IsPointOnContour(pn, 0.01))
                                {
                                    findele = true;
                                    jointStories[joint.Key] = Item.Key;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Each joint is paired with the first NodeLoads entry that matches its two name fields
            // and lies within 0.01 of its X and Y. Joints with no match add nothing.
            etabsData.Assignments = new List<(string, string, string)>();

            foreach (var j in etabsData.PointCache)
            {
                var ddts = etabsData.NodeLoads.Where(xb => xb.Item2 == j.Value.Item3 && xb.Item1 == j.Value.Item4 && Math.Abs(xb.Item3 - j.Value.Item2.X) < 0.01 && Math.Abs(xb.Item4 - j.Value.Item2.Y) < 0.01).FirstOrDefault();
                if (!ddts.Equals(default((string, string, double, double))))
                    etabsData.Assignments.Add((ddts.Item1, ddts.Item2, j.Key));
                
            }

            // Coordinate triples from both ends of every section line and from routes with more
            // than two points. Union removes duplicates. Find receives them for the lower-level
            // search.
            var Joing = etabsData.Sections
                .Where(b => b.Item4 != null)
                .SelectMany(b => new[] { b.Item4.StartPoint(), b.Item4.EndPoint() }.Select(p => (p.X, p.Y, p.Z)))
                .ToArray()
                .Union(etabsData.Routes
                    .Where(xb => xb.Item2.Count > 2)
                    .SelectMany(xb => xb.Item2.Select(xx => (xx.X, xx.Y, xx.Z)))
                    .ToArray()
               )
                .ToArray();

            // One list of drift entries per joint: load case, the load's second key, the 0.005
            // term, X and Y displacement, story height, and the X and Y drift ratios.
            drifts = new Dictionary<string, List<(LoadCase, int, double, double, double, double, double, double)>>();
            // Drift ratios are rounded to 14 decimal places.
            var coor = 14;
            var krc = etabsData.PointCache.Where(j => uniquejoints.Contains(j.Key)).Select(j => j.Key).Distinct();
            foreach (var jointName in krc.ToArray())
            {
                var joi = etabsData.PointCache[jointName].Item4;
                var jif = etabsData.PointCache[jointName].Item2;
                var jw = new Point3D(jif.X, jif.Y, 0);
                drifts[jointName] = new List<(LoadCase, int, double, double, double, double, double, double)>();
                var fFinded = false;
                // A joint on a level-kind-0 story is measured from the base. For example, Z = 3.2,
                // base elevation 0 and X displacement 0.016 give a ratio of 0.016 / 3.2 = 0.005. A
                // zero height gives a ratio of 0, not a division by zero. displaces must hold an
                // entry for every selected joint, or the lookup throws.
                if (etabsData.StoryLevels[joi].Item1 == 0)
                {
                    var storyHeight = jif.Z - baseElev;
                    foreach (var disp in displaces[jointName].Where(d => loadNames.Contains(d.Item1.Name)))
                    {
                        drifts[jointName].Add((disp.Item1, disp.Item2, 0.005 * (jif.Z - maxElev), disp.Item3, disp.Item4, storyHeight, storyHeight > 0 ? Math.Round(Math.Abs((disp.Item3 - 0) / storyHeight), coor) : 0, storyHeight > 0 ? Math.Round(Math.Abs((disp.Item4 - 0) / storyHeight), coor) : 0));
                    }
                    fFinded = true;
                }
                else
                {
                    // Elevations one and two indices below the joint's story index. Find first
                    // tries the span between them, then the span from the lower one down to the
                    // base. Both tries share the regions, jointStories and Joing built above.
                    var qqj = etabsData.StoryLevels[joi].Item1 - 1;
                    var iop = GetElev(qqj);
                    var iip = GetElev(qqj - 1);

                    if (!fFinded) fFinded = Find(loadNames, regnions, iop, iip, maxElev, jif, jw, jointStories, jointName, coor, Joing);
                    if (!fFinded && iip > baseElev) fFinded = Find(loadNames, regnions, iip, baseElev, maxElev, jif, jw, jointStories, jointName, coor, Joing);

                    // If neither Find call succeeds, the joint falls back to the same
                    // base-measured drift used for level-kind-0 stories.
                    if (!fFinded)
                    {
                        var storyHeight = jif.Z - baseElev;
                        foreach (var disp in displaces[jointName].Where(d => loadNames.Contains(d.Item1.Name)))
                        {
                            drifts[jointName].Add((disp.Item1, disp.Item2, 0.005 * (jif.Z - maxElev), disp.Item3, disp.Item4, storyHeight, storyHeight > 0 ? Math.Round(Math.Abs((disp.Item3 - 0) / storyHeight), coor) : 0, storyHeight > 0 ? Math.Round(Math.Abs((disp.Item4 - 0) / storyHeight), coor) : 0));
                        }
                    }
                }
            }

            // The ratio starts at 1, so it can only grow. It ends as the largest max/mean found
            // over every story, load pair and elevation group.
            naMonazzamPicheshi = 1;

            foreach (var storyName in driftStories)
            {
                // Distinct (load name, second key) pairs among the displacements whose load is in
                // loadNames.
                var cssc = displaces.Values.SelectMany(b => b.Select(d => (d.Item1.Name, d.Item2))).Where(c => loadNames.Contains(c.Item1)).Distinct().ToArray();
                foreach (var aaa in cssc)
                {
                    var storyDrifts = drifts
                        .Where(b => etabsData.PointCache[b.Key].Item4 == storyName)
                        .Select(b => (b.Key, b.Value.FirstOrDefault(w => w.Item1.Name == aaa.Item1 && w.Item2 == aaa.Item2)));
                    // Joints on a story are grouped by exact Z. The Columns entry keyed by the
                    // load name decides whether the X ratio or the Y ratio is used. A joint with
                    // no entry for the pair contributes a default entry with ratio 0.
                    foreach (var level in storyDrifts.GroupBy(b => etabsData.PointCache[b.Item1].Item2.Z))
                    {
                        if (etabsData.Columns[aaa.Item1].GetDirectionFlags().AnyOfFirstThreeSet())
                        {
                            var maxCasePattern = level.Select(tt => Math.Abs(tt.Item2.Item7)).Max();
                            var minCasePattern = level.Select(tt => Math.Abs(tt.Item2.Item7)).Min();
                            // The mean is the midpoint of min and max. For example, max 0.006 and
                            // min 0.002 give mean 0.004 and a ratio of 1.5. If both are 0, the
                            // ratio is NaN, the comparison is false, and the value stays
                            // unchanged.
                            var meanCasePattern = (minCasePattern + maxCasePattern) / 2;
                            if (maxCasePattern / meanCasePattern > naMonazzamPicheshi) naMonazzamPicheshi = (maxCasePattern / meanCasePattern);
                        }
                        else if (etabsData.Columns[aaa.Item1].GetDirectionFlags().OnlyLastThreeSet())
                        {
                            var maxCasePattern = level.Select(tt => Math.Abs(tt.Item2.Item8)).Max();
                            var minCasePattern = level.Select(tt => Math.Abs(tt.Item2.Item8)).Min();
                            var meanCasePattern = (minCasePattern + maxCasePattern) / 2;
                            if (maxCasePattern / meanCasePattern > naMonazzamPicheshi) naMonazzamPicheshi = (maxCasePattern / meanCasePattern);
                        }
                    }
                }
            }
            var Infinite_Maximum_Displacement_Ratio = naMonazzamPicheshi;
            if (driftType.Origin == DriftOrigin.Center) Infinite_Maximum_Displacement_Ratio = 0;
            if (driftType.Origin == DriftOrigin.Corner) Infinite_Maximum_Displacement_Ratio = 10;

            var cornerJoints = new List<string>();
            {
                // A region is built from every joint's plan position with tolerance 1. Joints
                // lying on its contour within 1 count as corner joints.
                var ghfg = AnnotationToolCommand.CreateRegion(etabsData.PointCache.Select(b => new Point3D(b.Value.Item2.X, b.Value.Item2.Y, 0)).ToArray(), 1, true, true, false);
                foreach (var joint in etabsData.PointCache)
                {
                    if (ghfg.IsPointOnContour(new Point3D(joint.Value.Item2.X, joint.Value.Item2.Y, 0), 1))
                    {
                        cornerJoints.Add(joint.Key);
                    }
                }
            }
            // The largest signed displacement times its amplification factor, taken over all drift
            // entries of corner joints. With no corner joints, Max throws.
            maxDispX = drifts.Where(b => cornerJoints.Contains(b.Key)).SelectMany(b => b.Value).Select(b => b.Item4 * cdX).Max();
            maxDispY = drifts.Where(b => cornerJoints.Contains(b.Key)).SelectMany(b => b.Value).Select(oo => oo.Item5 * cdY).Max();

            // (load name, second key) pairs split by the load case's direction flags. Pairs with
            // any of the first three flags set feed X; pairs with only the last three set feed Y.
            var loadNamesFD = drifts.SelectMany(b => b.Value.Where(g => g.Item1.GetDirectionFlags().AnyOfFirstThreeSet())).Select(x => (x.Item1.Name, x.Item2)).Distinct().ToArray();
            var loadNamesFDB = drifts.SelectMany(b => b.Value.Where(g => g.Item1.GetDirectionFlags().OnlyLastThreeSet())).Select(x => (x.Item1.Name, x.Item2)).Distinct().ToArray();
            foreach (var storyName in driftStories)
            {
                var maxUserDisp_DriftX = 0d;
                var maxUserDisp_DriftY = 0d;

                // Every drift story is reset to an empty entry first. A story whose ratios never
                // exceed 0 keeps the empty entry.
                driftX[storyName] = (string.Empty, 0, 0, 0, 0, string.Empty, 0, 0);
                driftY[storyName] = (string.Empty, 0, 0, 0, 0, string.Empty, 0, 0);

                foreach (var jointLetter in etabsData.PointCache.Where(x => x.Value.Item4 == storyName))
                {
                    var driftList = drifts.Where(b => b.Key == jointLetter.Key).SelectMany(b => b.Value);
                    // For each joint, the entry with the largest X ratio (or Y ratio for the next
                    // line). OrderBy is stable, so LastOrDefault takes the last of equal ratios.
                    // With no matching entry, the default has a null load case.
                    var genericDriftX = driftList.Where(w => loadNamesFD.Contains((w.Item1.Name, w.Item2))).OrderBy(w => w.Item7).Select(w => (w.Item1, w.Item2, w.Item7, w.Item6)).LastOrDefault();
                    var genericDriftY = driftList.Where(w => loadNamesFDB.Contains((w.Item1.Name, w.Item2))).OrderBy(w => w.Item8).Select(w => (w.Item1, w.Item2, w.Item8, w.Item6)).LastOrDefault();
                    // The strict comparison keeps the first joint reached when two joints on a
                    // story tie for the largest ratio.
                    if (genericDriftX.Item1 != null && genericDriftX.Item3 > maxUserDisp_DriftX)
                    {
                        driftX[storyName] = (jointLetter.Key, jointLetter.Value.Item2.X, jointLetter.Value.Item2.Y, jointLetter.Value.Item2.Z, genericDriftX.Item4, genericDriftX.Item1.Name, genericDriftX.Item2, genericDriftX.Item3);
                        maxUserDisp_DriftX = genericDriftX.Item3;
                    }
                    if (genericDriftY.Item1 != null && genericDriftY.Item3 > maxUserDisp_DriftY)
                    {
                        driftY[storyName] = (jointLetter.Key, jointLetter.Value.Item2.X, jointLetter.Value.Item2.Y, jointLetter.Value.Item2.Z, genericDriftY.Item4, genericDriftY.Item1.Name, genericDriftY.Item2, genericDriftY.Item3);
                        maxUserDisp_DriftY = genericDriftY.Item3;
                    }
                }
            }
        }
    }
}
