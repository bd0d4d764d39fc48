/*
 * Reads a connected SAFE model's database tables and its load case definitions into one
 * ModelData2, then opens a modal uplift report on that data. Points are read first, because area
 * and wall rows look up their boundary points by ID in PointsByKey. Load cases are read into
 * Stories before the "Area Thickness" rows, because each row's reference is checked against load
 * case names first, then against Column entries in Grids. If the load case name list cannot be
 * read, the method returns without showing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSiAPIv1;
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using System.Windows;
using MathNet.Symbolics;
using App.Views;

namespace PrilaFens
{
    public partial class WinMain
    {
        private void Do_SoilPressure()
        {
            var npRo = new ModelData2();
            if (IsConnectedSafe)
            {
                // Units are set before any table is read, so the coordinates and multipliers
                // parsed below are taken in kgf and cm.
                safe_cSapModel2020.SetPresentUnits_2(eForce.kgf, eLength.cm, eTemperature.C);

                npRo.PointsByKey = new Dictionary<string, (bool isMag, bool DoShow, Point3D rt)>();
                npRo.Polylines = new List<(string idName, bool isMag, List<Point3D> rt, string DoExtrude, double shellThick)>();

                //Points 
                var pointsData = ReadTable(safe_cSapModel2020, "Point Object Connectivity");
                // Each row is keyed by CSiXMLElementID, and a repeated ID overwrites the earlier
                // entry. The two flags are true only for a case-insensitive "yes". double.Parse
                // throws on an empty or non-numeric cell and uses the current culture.
                for (int i = 0; i < pointsData.RowCount; i++)
                {
                    var isMagnify = pointsData.GetCell(i, "SpecialJt").ToLower() == "yes";
                    var doshow = pointsData.GetCell(i, "MultiValued").ToLower() == "yes";
                    var t1 = double.Parse(pointsData.GetCell(i, "GlobalX"));
                    var t2 = double.Parse(pointsData.GetCell(i, "GlobalY"));
                    var t3 = double.Parse(pointsData.GetCell(i, "GlobalZ"));
                    npRo.PointsByKey[pointsData.GetCell(i, "CSiXMLElementID")] = (isMagnify, doshow, new Point3D(t1, t2, t3));
                }

                //Edges
                var colorPers = string.Empty;
                var areaObjectEdge = ReadTable(safe_cSapModel2020, "Area Object Connectivity");
                // Consecutive rows with the same element ID are joined into one polyline. For
                // example, rows A (4 points), A (2 points), B give A with 6 points, then B. The
                // same ID appearing again after another ID starts a new polyline. Empty boundary
                // cells are skipped, and an ID missing from PointsByKey throws
                // KeyNotFoundException.
                for (int i = 0; i < areaObjectEdge.RowCount; i++)
                {
                    var id = areaObjectEdge.GetCell(i, "CSiXMLElementID");

                    var onePolyly = new List<Point3D>();

                    //Point 1
                    var p1 = areaObjectEdge.GetCell(i, "CSiXMLBndryPt1ID");
                    if (p1 != null && p1 != string.Empty) onePolyly.Add(npRo.PointsByKey[p1].Item3);

                    //Point 2
                    var p2 = areaObjectEdge.GetCell(i, "CSiXMLBndryPt2ID");
                    if (p2 != null && p2 != string.Empty) onePolyly.Add(npRo.PointsByKey[p2].Item3);

                    //Point 3
                    var p3 = areaObjectEdge.GetCell(i, "CSiXMLBndryPt3ID");
                    if (p3 != null && p3 != string.Empty) onePolyly.Add(npRo.PointsByKey[p3].Item3);

                    //Point 4
                    var p4 = areaObjectEdge.GetCell(i, "CSiXMLBndryPt4ID");
                    if (p4 != null && p4 != string.Empty) onePolyly.Add(npRo.PointsByKey[p4].Item3);

                    //New columns
                    if (id == colorPers) npRo.Polylines.Last().Item3.AddRange(onePolyly);
                    else
                    {
                        colorPers = id;
                        // Area polylines get false in the second field, no extrude value and zero
                        // thickness.
                        npRo.Polylines.Add((colorPers, false, onePolyly, null, 0));
                    }
                }

                //Wall
                var colorPers2 = string.Empty;
                var areaObjectEdge2 = ReadTable(safe_cSapModel2020, "Wall Object Connectivity");
                // The wall table may be absent, and then only areas are drawn.
                if (areaObjectEdge2 != null)
                {
                    for (int i = 0; i < areaObjectEdge2.RowCount; i++)
                    {
                        var id = areaObjectEdge2.GetCell(i, "CSiXMLElementID");

                        var onePolyly = new List<Point3D>();

                        //Point 1
                        var p1 = areaObjectEdge2.GetCell(i, "CSiXMLBndryPt1ID");
                        if (p1 != null && p1 != string.Empty) onePolyly.Add(npRo.PointsByKey[p1].Item3);

                        //Point 2
                        var p2 = areaObjectEdge2.GetCell(i, "CSiXMLBndryPt2ID");
                        if (p2 != null && p2 != string.Empty) onePolyly.Add(npRo.PointsByKey[p2].Item3);

                        //Point 3
                        var p3 = areaObjectEdge2.GetCell(i, "CSiXMLBndryPt3ID");
                        if (p3 != null && p3 != string.Empty) onePolyly.Add(npRo.PointsByKey[p3].Item3);

                        //Point 4
                        var p4 = areaObjectEdge2.GetCell(i, "CSiXMLBndryPt4ID");
                        if (p4 != null && p4 != string.Empty) onePolyly.Add(npRo.PointsByKey[p4].Item3);

                        //New columns
                        if (id == colorPers2) npRo.Polylines.Last().Item3.AddRange(onePolyly);
                        else
                        {
                            colorPers2 = id;
                            // Wall polylines are marked true in the second field.
                            npRo.Polylines.Add((colorPers2, true, onePolyly, null, 0));
                        }
                    }
                }


                // Stories holds load cases by name, Sections holds load patterns by name, and
                // Grids holds Column entries by UniqueName.
                npRo.Stories = new Dictionary<string, LoadCase>();
                npRo.Sections = new Dictionary<string, LoadPattern>();
                npRo.Grids = new Dictionary<string, Column>();

                //Join with shell object
                var shellObject = ReadTable(safe_cSapModel2020, "Area Thickness");

                //Joint pattern
                var jointResp = ReadTable(safe_cSapModel2020, "Joint Response");

                //LoadCase
                int nr = 0;
                string[] stt = null;
                if (safe_cSapModel2020.LoadCases.GetNameList(ref nr, ref stt) != 0) return;

                // These arrays are parallel to stt. A case whose type query fails keeps the enums'
                // default values in its slot.
                var rmns = new eLoadCaseType[stt.Length];
                var rtns = new eLoadPatternType[stt.Length];
                eLoadCaseType gtay = default(eLoadCaseType);
                eLoadPatternType UkLP = eLoadPatternType.Dead;

                // These ref outputs are overwritten on each call, and only the case type and
                // pattern type are kept.
                int ccnt = 0; int imty = 0; int irty = 0;
                for (int i = 0; i < stt.Length; i++)
                    if (safe_cSapModel2020.LoadCases.GetTypeOAPI_1(stt[i], ref gtay, ref ccnt, ref UkLP, ref irty, ref imty) == 0)
                    {
                        rmns[i] = gtay; rtns[i] = UkLP;
                    }

                for (int i = 0; i < stt.Length; i++)
                {
                    var  ghcm = stt[i];

                    int beDim = 0;
                    string[] eSrc = null;
                    string[] npq = null;

                    double[] vCoo = null;
                    string[] int_fc = null;
                    string[] xBox = null;
                    double[] ay_ac = null;
                    double ArDy = 0;

                    // complete starts at 1, so any case type not handled by the switch is never
                    // added to Stories.
                    var complete = 1;
                    var thisLdCas = rmns[i];
                    switch (thisLdCas)
                    {
                        case eLoadCaseType.LinearStatic:
                            
                            complete = safe_cSapModel2020.LoadCases.StaticLinear.GetLoads(ghcm, ref beDim, ref eSrc, ref npq, ref vCoo); break;
                        case eLoadCaseType.NonlinearStatic:
                            complete = safe_cSapModel2020.LoadCases.StaticNonlinear.GetLoads(ghcm, ref beDim, ref eSrc, ref npq, ref vCoo);break;
                        case eLoadCaseType.ResponseSpectrum:
                            
                            // Direction names land in npq, scale factors in vCoo and angles in
                            // ay_ac. Only the eccentricity call's return code decides whether the
                            // case is kept.
                            safe_cSapModel2020.LoadCases.ResponseSpectrum.GetLoads(ghcm, ref beDim, ref npq, ref int_fc, ref vCoo, ref xBox, ref ay_ac);
                            complete = safe_cSapModel2020.LoadCases.ResponseSpectrum.GetEccentricity(ghcm, ref ArDy); break;
                    }
                    if (complete == 0)
                    {
                        var dataOut = new LoadCase(ghcm, rmns[i], ArDy, rtns[i]);

                        // ArDy stays 0 for static cases, because only the response spectrum branch
                        // sets it.
                        if (thisLdCas == eLoadCaseType.ResponseSpectrum)
                        {
                            if (npq != null)
                                for (int l = 0; l < npq.Length; l++)
                                    dataOut.AxisFactors.Add((npq[l].ToUpper(), vCoo[l], ay_ac[l]));
                        }
                        else
                        {
                            if (npq != null)
                                for (int l = 0; l < npq.Length; l++)
                                {
                                    // A pattern is created the first time any case names it, with
                                    // type Other and default flags. Later cases reuse that same
                                    // instance.
                                    if (!npRo.Sections.ContainsKey(npq[l]))
                                        npRo.Sections[npq[l]] = new LoadPattern(npq[l], eLoadPatternType.Other, default(StatusFlags), 0, 0);
                                    dataOut.PatternScales.Add((npRo.Sections[npq[l]], vCoo[l]));
                                }
                        }
                        npRo.Stories[ghcm] = dataOut;
                    }
                }

                //Joint Object Connectivity

                var dataJointObjectConnectivity = ReadTable(safe_cSapModel2020, "Joint Object Connectivity");
                Column _pll = null;
                // Rows for one UniqueName are expected to be adjacent, so _pll is reused while the
                // ID repeats. An ID seen earlier but not adjacent is fetched from Grids instead of
                // being rebuilt. A JointPattern string not listed in the switch leaves the default
                // flag.
                for (int i = 0; i < shellObject.RowCount; i++)
                {
                    var id = shellObject.GetCell(i, "UniqueName");
                    
                    var pllType = shellObject.GetCell(i, "JointPattern");
                    var patternType = default(AnnotationFlags);
                    switch (pllType)
                    {
                        case "PLL_4_4x8":
                            patternType = AnnotationFlags.pullOut_4_a_x8; break;
                        case "EXTRUDE_N":
                            patternType = AnnotationFlags.selfDefined; break;
                        case "EXTRUDE_I":
                            patternType = AnnotationFlags.I; break;
                    }

                    if (_pll == null || _pll.Name != id)
                    {
                        if (npRo.Grids.ContainsKey(id))
                            _pll = npRo.Grids[id];
                        else
                        {
                            // Each new Column receives the whole joint response and joint
                            // connectivity tables.
                            _pll = new Column(id, patternType, pllType, jointResp, dataJointObjectConnectivity, null, null);
                            npRo.Grids[id] = _pll;
                        }

                    }

                    var referP = shellObject.GetCell(i, "Point");
                    // A row with a Point reference adds a weighted source, and a load case name
                    // wins over a Column of the same name. For example, Point "DL" with
                    // BaseMultiplier 1.2 adds (case DL, 1.2) to fromLoadCase.
                    if (referP != null)
                    {
                        var _factor = double.Parse(shellObject.GetCell(i, "BaseMultiplier"));
                        if (npRo.Stories.ContainsKey(referP))
                            _pll.fromLoadCase.Add((npRo.Stories[referP], _factor));
                        else if (npRo.Grids.ContainsKey(referP))
                            _pll.fromPulloutCase.Add((npRo.Grids[referP], _factor));
                        else
                        {
                            // A reference to a Column not yet built is created here from its own
                            // row, so forward references work. When that name's rows come up
                            // later, they find it in Grids and add to it.
                            var indexRow = shellObject.FindRow("UniqueName", referP);
                            var referType = shellObject.GetCell(indexRow, "JointPattern");
                            var patternRola = default(AnnotationFlags);
                            switch (referType)
                            {
                                case "PLL_4_4x8":
                                    patternRola = AnnotationFlags.pullOut_4_a_x8; break;
                                case "EXTRUDE_N":
                                    patternRola = AnnotationFlags.selfDefined; break;
                                case "EXTRUDE_I":
                                    patternRola = AnnotationFlags.I; break;
                            }
                            var pullOutType = new Column(referP, patternRola, referType, jointResp, dataJointObjectConnectivity, null, null);
                            npRo.Grids[referP] = pullOutType;
                            _pll.fromPulloutCase.Add((npRo.Grids[referP], _factor));
                        }
                    }
                }

                // ShowDialog blocks until the report is closed. Setting Owner keeps the report
                // above this window.
                UpliftReportWindow winCheck = new UpliftReportWindow(building, npRo, safe_cSapModel2020);
                winCheck.Owner = this;
                winCheck.ShowDialog();
            }
            else MessageBox.Show("Vui lòng kết nối SAFE");
        }
    }
}
