/*
 * Reads structural model data from a CSi analysis model through its API and derives story-drift
 * records from stored joint displacements. Find takes a point, chooses a base point below it and
 * appends one drift record per linear static load case to the drifts collection, using values from
 * displaces. It picks the base from the highest matching level region, or else from a point
 * straight below. ReadSectionsData2020 runs the project's ArgumentPairReader to fill
 * readEtabsData, then rebuilds the section list from frame or wall properties depending on the
 * pass. XReadMaterialsAndSections rebuilds materials, rebar sizes and classified frame sections,
 * scaling lengths by EtabsData.Factor; both readers replace EtabsData.Joints, so the last one
 * called decides its contents.
 */
using devDept.Eyeshot;
using CSiAPIv1;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using Fluent;
using Xceed.Wpf.Toolkit;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Eyeshot.Translators;
using devDept.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Triangulation;
using OxyPlot;
using System.Windows.Interop;
using devDept.Graphics;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using MathNet.Symbolics;
using static MathNet.Symbolics.SymbolicExpression;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.LinearAlgebra.Double.Solvers;
using MathNet.Numerics.Optimization.LineSearch;
using System.Diagnostics.Eventing.Reader;
using MathNet.Numerics.LinearAlgebra.Solvers;

namespace PrilaFens
    {
    ///<summary>
    /// Interaction logic for WinMain.xaml
    ///</summary>
    public partial class WinMain : Fluent.RibbonWindow
	{
        /// <summary>
        /// Returns Item3 of the first StoryLevels entry whose Item1 equals indexBot; a negative
        /// index is clamped to 0, so -1 reads the same entry as 0.
        /// </summary>
        double GetElev(int indexBot)
                    {
                        if (indexBot < 0)
                            indexBot = 0;

            return etabsData.StoryLevels.Where(b => b.Value.Item1 == indexBot).FirstOrDefault().Value.Item3;
                    }

        /// <summary>
        /// Returns true once a base point has been found and drift records appended for pointName,
        /// either from a region or from the fallback below; this holds even if no load case
        /// matched. Returns false, adding nothing, when neither kind of base point exists.
        /// </summary>
        bool Find(string[] allLoads, Dictionary<(double, string), List<Region>> regions, double zBot, double zBot2, double zBaseTop, Point3D p, Point3D p0, Dictionary<string, (double, string)> pointFlats, string pointName, int dgt,
                       ValueTuple<double, double, double>[] bottomReferencePoints)
                    {
            bool rtn = false;
            double s, x, dx, dy, df, dd;
            double v1, theta1, v2, theta2, rot;

            // Keys are (elevation, name) pairs; only elevations in the closed range zBot to zBot2
            // are tried, highest first, and the break below stops at the first one whose regions
            // contain p, so lower levels are never used once a higher one matches.
            foreach(var ff in regions.Keys.Where(f => f.Item1 >= zBot && f.Item1 <= zBot2).OrderBy(f => -f.Item1).ToArray())
                        {
                // s is the height of p above the level; when it is zero or negative both drift
                // ratios are written as 0 rather than divided.
                s = p.Z - ff.Item1;
                if (regions[ff].Any(r => r.Contains((Point2D)p) == RegionContainment.Inside))
                            {
                    // The base point is the pointFlats entry tagged with this level's name that
                    // lies nearest to p in plan, using PointCache coordinates; First throws if no
                    // point carries that name.
                    var pbot = pointFlats.Where(pp => pp.Value.Item2 == ff.Item2)
                        .Select(pp => (pp.Key, etabsData.PointCache[pp.Key].Item2)).ToArray()
                        .Select(pp => (pp.Key, pp.Item2, ((Point2D)p).DistanceTo((Point2D)pp.Item2)))
                        .OrderBy(pp => pp.Item3).First();
                    var puntopwr = pbot.Item2;

                    // Only linear static cases named in allLoads are used; each is matched by case
                    // name on the base point, and FirstOrDefault yields a default tuple if the
                    // base point lacks that case.
                    foreach (var y in displaces[pointName].Where(ss => ss.Item1.GetLoadCaseType() == CSiAPIv1.eLoadCaseType.LinearStatic &&
                        allLoads.Contains(ss.Item1.Name)))
                                {
                        var u1 = displaces[pbot.Key].Where(c => c.Item1.Name == y.Item1.Name).FirstOrDefault();

                        v1 = y.Item3; theta1 = y.Item4;
                        v2 = u1.Item3; theta2 = u1.Item4; rot = u1.Item8;

                        // dx and df are measured from p0, not p, to the base point rebuilt from
                        // its X and Y only.
                        dx = p0.DistanceTo(new Point3D(puntopwr.X, puntopwr.Y));
                        df = Math.Atan2(p0.Y - puntopwr.Y, p0.X - puntopwr.X);
                        dy = v2; dd = theta2;
                        // Beyond a distance of 1 the base displacements get the in-plane shift of
                        // rotating the offset by rot degrees: with dx=10, df=0 and rot=0.5, dy
                        // changes by about -0.00038 and dd by about +0.0873.
                        if (dx > 1)
                                    {
                            dy = dy + dx * (Math.Cos(df + rot * Math.PI / 180) - Math.Cos(df));
                            dd = dd + dx * (Math.Sin(df + rot * Math.PI / 180) - Math.Sin(df));
                                    }
                        // Each record holds the case, y.Item2, 0.005 times the height above
                        // zBaseTop, p's two displacements, s and the two ratios rounded to dgt
                        // digits; for example p.Z=12 and zBaseTop=0 give 0.06, and v1=0.03,
                        // dy=0.01, s=3, dgt=4 give 0.0067.
                        drifts[pointName].Add((y.Item1, y.Item2, 0.005*(p.Z - zBaseTop),
                            v1, theta1, s, s > 0 ? Math.Round(Math.Abs(v1 - dy)/s, dgt) : 0, (s > 0) ? Math.Round(Math.Abs(theta1 - dd) / s, dgt) : 0));

                            }

                    rtn = true;
                    break;

                            }
                        }

            // Fallback when no region contains p: the base is an existing point straight below p.
            if (!rtn)
                    {
                // Only reference levels strictly below p qualify.
                var thePoints = bottomReferencePoints.Where(b => b.Item1 < p.Z).ToArray();

                // X, Y and Z are compared with exact floating equality, so a coordinate that
                // differs by rounding is not matched; the highest qualifying point wins.
                var p3 = etabsData.PointCache.Where(pp => pp.Value.Item2 != null && pp.Value.Item2.X == p.X && pp.Value.Item2.Y == p.Y &&
                    thePoints.Any(t => t.Item1 == pp.Value.Item2.Z))
                .OrderBy(pp => -pp.Value.Item2.Z).FirstOrDefault();

                // With no match the default entry has a null point, and the method returns false.
                if(p3.Value.Item2 != null)
                    {
                    var csi = p3.Value.Item2;

                    var yy = displaces[p3.Key];

                    x = p.Z - csi.Z;
                    foreach (var y in displaces[pointName].Where(ss => ss.Item1.GetLoadCaseType() == CSiAPIv1.eLoadCaseType.LinearStatic &&
                        allLoads.Contains(ss.Item1.Name)))
                    {
                        // Unlike the region branch, no rotation correction is applied here; the
                        // difference is divided by the plain vertical distance x.
                        var y2 = yy.Where(ff => ff.Item1.Name == y.Item1.Name).FirstOrDefault();

                        v1 = y.Item3; theta1 = y.Item4;
                        v2 = y2.Item3; theta2 = y2.Item4;

                        drifts[pointName].Add((y.Item1, y.Item2, 0.005*(p.Z - zBaseTop),
                             v1, theta1, x, x > 0 ? Math.Round(Math.Abs(v1 - v2) / x, dgt) : 0, (x > 0) ? Math.Round(Math.Abs(theta1 - theta2) / x, dgt) : 0));
                    }

                    rtn = true;
                    }
            }
            return rtn;
                }

        /// <summary>
        /// Counts distinct plan positions, e.g. (0,0,0), (0,0,3) and (5,0,3) give 2.
        /// </summary>
        int NumPlanPoints(params Point3D[] pp) => pp.Select(ppp => (ppp.X, ppp.Y)).Distinct().Count();

        /// <summary>
        /// Exposes the field that ProcessModelResults fills through its out parameter.
        /// </summary>
        internal ExportDataSet ReadEtabsData
        {
            get { return readEtabsData; }
            set { readEtabsData = value; }
        }

        /// <summary>
        /// Find and the readers use the etabsData field directly as well as through this property.
        /// </summary>
        internal EtabsData2 EtabsData
        {
            get { return etabsData; }
            set { etabsData = value; }
        }

        /// <summary>
        /// Returns false for a null model or on any exception, including First throwing when the
        /// project has no ArgumentPairReader command.
        /// </summary>
        internal bool ReadSectionsData2020(cSapModel cSapModel, BuildPass csi)
        {
            if (cSapModel == null) { return false; }
            bool ff = true;
            try
            {

                (MBuilding.GetProject().CM.GetCommands().Where( dd => dd is ArgumentPairReader).First() as ArgumentPairReader).ProcessModelResults(cSapModel, out readEtabsData, false, false, false, csi);

                // Joints is replaced only after ProcessModelResults succeeds; an exception after
                // this point leaves a partly filled list.
                EtabsData.Joints = new List<FrameSectionData>();
                if (csi == BuildPass.Elements)
                    {
                    int NumberNames = 0;
                    string[] MyName = null;  eFramePropType[] PropType = null;  double[] t3 = null;  double[] t2 = null;  double[] tf = null;  double[] tw = null;  double[] t2b = null;  double[] tfb = null;
                    // A return value of 0 is success in the CSi API; otherwise Joints stays empty
                    // for this pass.
                    if (cSapModel.PropFrame.GetAllFrameProperties(ref NumberNames, ref MyName, ref PropType,
                                                        ref t3, ref t2, ref tf, ref tw, ref t2b, ref tfb) == 0)
                                    {

                        for(int i=0;i< NumberNames;i++)
                                        {
                            EtabsData.Joints.Add(new FrameSectionData(EtabsData, MyName[i], PropType[i], t3[i], t2[i], tf[i], tw[i], t2b[i], tfb[i]));
                        }

                                    }
                }
                else if (csi == BuildPass.Walls)
                    {
                    // Double.Parse throws on a non-numeric AMod or JMod cell, which makes the
                    // method return false; each row becomes a Rectangular section with JMod as its
                    // first dimension and AMod as its second.
                    var dt = ReadTable(cSapModel, "Wall Property Definitions - Summary");
                    for (int i = 0; i < dt.RowCount; i++)
                    {
                        var sec = dt.GetCell(i, "Name");
                        var thick = dt.GetCell(i, "Type");
                        var L = Double.Parse(dt.GetCell(i, "AMod"));
                        var t = Double.Parse(dt.GetCell(i, "JMod"));
                        EtabsData.Joints.Add(new FrameSectionData(EtabsData, sec, eFramePropType.Rectangular, t, L, 0, 0, 0, 0));
                    }

                    }

            }
            catch
            { return false; }
            // ff is never changed, so every pass that completes without an exception returns true.
            return ff;
        }


        /// <summary>
        /// Resets Joints, Properties and Stories before reading, so earlier contents are discarded
        /// even if reading fails.
        /// </summary>
        internal bool XReadMaterialsAndSections()
        {
            EtabsData.Joints = new List<FrameSectionData>();
            EtabsData.Properties = new Dictionary<string, IEtabsMaterial>();
            EtabsData.Stories = new List<(string, double, double)>();

            // The factor multiplies every section dimension read below and each rebar area once.
            var l = EtabsData.Factor;

            try
            {
                var materialSet = new HashSet<string>();


                int NumberNames0 = 0; string[] MyName0 = null;
                int NumberNames2 = 0; string[] MyName2 = null;


                // Materials are read in the order Steel, Rebar, Concrete, NoDesign and keyed by
                // GetName, so a later type with the same name replaces an earlier entry; null
                // results from BuildMaterial are skipped.
                if (etabs_cSapModel2020.PropMaterial.GetNameList(ref NumberNames0, ref MyName0, eMatType.Steel) == 0 && MyName0 != null)
                                {
                    materialSet.UnionWith(MyName0);
                    foreach (var matname in MyName0)
                                        {
                        var mat = BuildMaterial(EtabsData, eMatType.Steel, matname);
                        if (mat != null)
                                                EtabsData.Properties[mat.GetName()] = mat;
                    }
                    
                }


                {
                    int NumberNames1 = 0;
                    string[] MyName1 = null;
                    if (etabs_cSapModel2020.PropMaterial.GetNameList(ref NumberNames1, ref MyName1, eMatType.Rebar) == 0 && MyName1 != null)
                    {
                        materialSet.UnionWith(MyName1);
                        foreach (var matname in MyName1)
                                                {
                            var mat = BuildMaterial(EtabsData, eMatType.Rebar, matname);
                            if (mat != null)
                                                        EtabsData.Properties[mat.GetName()] = mat;
                        }
                        
                    }
                }


                {
                    int NumberNames1 = 0;
                    string[] MyName1 = null;
                    if (etabs_cSapModel2020.PropMaterial.GetNameList(ref NumberNames1, ref MyName1, eMatType.Concrete) == 0 && MyName1 != null)
                    {
                        materialSet.UnionWith(MyName1);
                        foreach (var matname in MyName1)
                        {
                            var mat = BuildMaterial(EtabsData, eMatType.Concrete, matname);
                            if (mat != null)
                                                        EtabsData.Properties[mat.GetName()] = mat;
                        }
                    }
                }

                if (etabs_cSapModel2020.PropMaterial.GetNameList(ref NumberNames2, ref MyName2, eMatType.NoDesign) == 0 &&
                                MyName2 != null)
                                {
                    materialSet.UnionWith(MyName2);
                    foreach (var matname in MyName2)
                                        {
                        var mat = BuildMaterial(EtabsData, eMatType.NoDesign, matname);
                        if (mat != null)
                                                EtabsData.Properties[mat.GetName()] = mat;
                    }
                                }


                double[] bar_size_number = null;
                double[] bar_size_area = null;
                string[] notused = null;

                int barnamecount = 0;

                string[] barname = null;
                // Each bar size is stored in Stories as (name, size number, area times the
                // factor).
                if (etabs_cSapModel2020.PropRebar.GetNameListWithData(ref barnamecount, ref barname, ref bar_size_number, ref bar_size_area, ref notused) == 0)
                                {
                                    for (int i = 0; i < barname.Length; i++)
                                    {
                        EtabsData.Stories.Add((barname[i], bar_size_number[i], bar_size_area[i] * l));
                    }
                                }


                int NumberNames = 0;
                string[] MyName = null;
                eFramePropType[] PropType = null;
                double[] t3 = null; double[] t2 = null; double[] tf = null; double[] tw = null; double[] t2b = null; double[] tfb = null;
                if (etabs_cSapModel2020.PropFrame.GetAllFrameProperties(ref NumberNames, ref MyName, ref PropType,
                                        ref t3, ref t2, ref tf, ref tw, ref t2b, ref tfb) == 0)
                                {

                    // Dimensions are scaled and rounded to 3 decimals, e.g. t3=0.6 with a factor
                    // of 1000 becomes 600.
                    for (int i = 0; i < MyName.Length; i++)
                                        {
                        
                        t3[i] = Math.Round(t3[i]*l, 3); tw[i] = Math.Round(tw[i] * l, 3);
                        t2[i] = Math.Round(t2[i]*l, 3); t2b[i] = Math.Round(t2b[i] * l, 3);
                        tf[i] = Math.Round(tf[i]*l, 3); tfb[i] = Math.Round(tfb[i] * l, 3);

                        string matprop = null;
                        var ret = etabs_cSapModel2020.PropFrame.GetMaterial(MyName[i], ref matprop);

                        if (ret == 0)
                                                {
                            // A frame whose material is not in Properties is skipped and adds no
                            // section.
                            var ee = EtabsData.Properties.Where(b => b.Key == matprop).FirstOrDefault();
                            if (ee.Value != null)
                                                        {
                                int reinf = 0;

                                // In the CSi API, GetTypeRebar reports 1 for column and 2 for beam
                                // reinforcement; return codes are not checked, so a failed call
                                // leaves reinf at 0 and the file names empty.
                                etabs_cSapModel2020.PropFrame.GetTypeRebar(MyName[i], ref reinf);
                                string st10 = string.Empty, st11 = string.Empty, st12 = string.Empty;
                                eFramePropType vs = eFramePropType.SD;
                                etabs_cSapModel2020.PropFrame.GetNameInPropFile(MyName[i], ref st10, ref st11, ref st12, ref vs);

                                // Concrete rectangles with column reinforcement become
                                // ColumnSection with false, with beam reinforcement
                                // RebarBeamSection, concrete circles with column reinforcement
                                // ColumnSection with true; every other frame becomes a plain
                                // FrameSectionData.
                                if (PropType[i] == eFramePropType.Rectangular && reinf == 1 &&
                                        ee.Value.MaterialType == eMatType.Concrete)
                                {
                                    EtabsData.Joints.Add(new ColumnSection(
                                        EtabsData, etabs_cSapModel2020, MyName[i], PropType[i], t3[i], t2[i], tf[i], tw[i], t2b[i], tfb[i], matprop, reinf, st10, st11, st12, vs, false));
                                }
                                else if (PropType[i] == eFramePropType.Rectangular && reinf == 2 &&
                                        ee.Value.MaterialType == eMatType.Concrete)
                                {
                                    EtabsData.Joints.Add(new RebarBeamSection(
                                        EtabsData, etabs_cSapModel2020, MyName[i], PropType[i], t3[i], t2[i], tf[i], tw[i], t2b[i], tfb[i], matprop, reinf, st10, st11, st12, vs));
                                }
                                else if (PropType[i] == eFramePropType.Circle && reinf == 1 &&
                                        ee.Value.MaterialType == eMatType.Concrete)
                                                {
                                    EtabsData.Joints.Add(new ColumnSection(
                                        EtabsData, etabs_cSapModel2020, MyName[i], PropType[i], t3[i], t2[i], tf[i], tw[i], t2b[i], tfb[i], matprop, reinf, st10, st11, st12, vs, true));
                                }
                                else
                                {
                                    EtabsData.Joints.Add(new FrameSectionData(
                                        EtabsData, MyName[i], PropType[i], t3[i], t2[i], tf[i], tw[i], t2b[i], tfb[i], matprop,
                                        reinf, st10, st11, st12, vs));
                                }

                                }

                    }
                                }

                            }

            }
            catch {   }

            // Returns true on every path, including after a swallowed exception, leaving whatever
            // was collected before it.
            return true;

        }
    }
}
