/*
 * Reads frames, points, shells and frame forces from a CSi API model into the shared etabsData
 * store, scaling every coordinate by the length factor that GetUnits_2020 sets, and matches the
 * read frames against frame plan items in the building. GetUnits_2020 has to run before the read
 * methods, because ReadPoint_2020, ReadFrame_2020 and ReadShell_2020 multiply by etabsData.Factor.
 * ReadPoint_2020 has to run before ReadShell_2020, because the shell pass rewrites the diaphragm
 * names of cached points. Small helpers parse element names and segment indices, compare combo
 * names and rounded values, fold angles, expand plus/minus load combinations and split a summed
 * moment among wall legs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSiAPIv1;
using devDept.Geometry;

//**
namespace PrilaFens
{
    public partial class WinMain
    {
        //=====****
        #region Feli

        private int GetID(string leg)
        {
            // Takes the last space-separated token as the id, so "Level 3" gives 3, while "Level"
            // or "Level A" falls back to 1 because the parse fails.
            var parts = leg.Split(' ');
            return !CollectionHelpers.HasItems(parts) ||
                   !int.TryParse(parts.Last(), out var ret)
                ? 1
                : ret;
        }

        private string GetLegName((string, string, string, string, int, SChord, double,
            double, double, List<(string, string)>) leg, string pishvand)
        {
            // Item3 and the remaining tuple fields play no part in the name, so pishvand "P" with
            // items "A", "1", "B" gives "PA1B".
            return pishvand + leg.Item1 + leg.Item2 + leg.Item4;
        }

        private double Angle(Segment3D seg3)
        {
            // Atan2 gives (-π, π], and the loops fold it into [0, π) so a segment and its reverse
            // get the same angle, for example (0,0)->(-1,-1) gives -3π/4, which becomes π/4.
            var ret = Math.Atan2(seg3.P1.Y - seg3.P0.Y, seg3.P1.X - seg3.P0.X);
            while (ret >= Math.PI) ret -= Math.PI;
            while (ret < 0) ret += Math.PI;
            return ret;
        }

        private double CalcSpectrumForce(double angWallSD, List<(string, string, string, string, string,
                string, double, (double, double, double, double, double))> pierForces,
            (string, string, string, string, Segment3D, double, double, (double, List<(string,
                string)>)) leg, List<(string, string, string, string, Segment3D, double, double,
                (double, List<(string, string)>))> allLegs)
        {
            // Item6 of a leg is used as its in-plan angle, compared below with angM and angWallSD.
            var angLeg = leg.Item6;

            // Get seg - Which pierForces contribute to leg 
            var segs =
                allLegs.Where(lg => lg.Item4 == leg.Item4 && lg.Item8.Item2.Any(stpr =>
                    pierForces.Any(op => op.Item4 == stpr.Item1 && op.Item5 == stpr.Item2))).ToArray();

            double Mc = pierForces.Sum(pr => pr.Item8.Item1);
            double Mw = pierForces.Sum(pr => pr.Item8.Item4);
            double angM = Math.Atan2(Mw, Mc);
            // Because angM comes from Atan2(Mw, Mc), this sum equals the resultant length, for
            // example Mc=3 and Mw=4 give cos 0.6 and sin 0.8, so Mz = 1.8 + 3.2 = 5.
            double Mz = Math.Abs(Mc * Math.Cos(angM)) + Math.Abs(Mw * Math.Sin(angM));

            // When the matching legs carry next to no Item7 weight, the whole resultant is
            // returned and no split is made, which also avoids dividing by a near-zero sum below.
            if (segs.Sum(sg => sg.Item7) < 1E-2) return Mz;

            var sum = segs.Sum(sg => sg.Item7 * sg.Item8.Item1);
            // The leg's share is its Item7*Item8.Item1 over the sum for all matching legs, scaled
            // by the cosine of the moment direction relative to the leg. For example, weights 2
            // and 6 give this leg 2/8 = 0.25, so with Mz = 5 and a zero angle the result is 1.25.
            return Math.Abs(Mz * Math.Cos(angM + angWallSD - angLeg) * (leg.Item7 * leg.Item8.Item1 / sum));
        }

        #endregion

        //=====

        private bool IsOn(Point2D p, Segment2D seg, double tol = 1)
        {
            var d = seg.Project(p);
            // The code takes d as a position along the segment, with 0 and 1 at the ends, and
            // allows 0.01 of slack past either end. It then requires the perpendicular distance to
            // be under tol.
            return d > -0.01 && d < 1.01 && seg.PointAt(d).DistanceTo(p) < tol;
        }

        private bool IsSameCombo(string comboName1, string comboName2) // combo1 = combo2 + "-number"
        {
            // A combo name equal to the base or shorter than it can never match, and neither can
            // one that starts differently.
            if (comboName1.Length < comboName2.Length ||
                comboName1.Substring(0, comboName2.Length) != comboName2)
                return false;

            var remain = comboName1.Substring(comboName2.Length, comboName1.Length - comboName2.Length);
            // The suffix needs a dash plus at least one more character, so "DL+LL-3" matches
            // "DL+LL" while "DL+LL-" and "DL+LL" do not.
            if (remain.Length <= 1 || remain[0] != '-') return false;

            // int.TryParse also accepts a leading sign, so "DL+LL--2" matches too, but "DL+LL-x"
            // does not.
            return int.TryParse(remain.Substring(1, remain.Length - 1), out var _);
        }

        private double Dist(double m3, double m2, double M3, double M2)
        {
            // Manhattan distance between the (m3, m2) and (M3, M2) pairs.
            return Math.Abs(m3 - M3) + Math.Abs(m2 - M2);
        }

        private bool EQ(double p1, double p2, int digits = 1)
        {
            // Compares after rounding rather than within a tolerance, so 1.04 and 1.01 are equal
            // (both 1.0) but 1.04 and 1.06 are not (1.0 and 1.1). Math.Round also rounds midpoints
            // to even.
            return Math.Round(p1, digits) == Math.Round(p2, digits);
        }

        //====
        internal void XReadFrameAnalyze()
        {
            // With no connection the method does nothing, and etabsData.Arcs keeps its old
            // contents.
            if (IsConnectedEtabs)
            {
                // Select output cases and combos

                etabs_cSapModel2020.Results.Setup.DeselectAllCasesAndCombosForOutput();
                // Only the case keys held in etabsData.Columns and the combos in etabsData.Braces
                // of type cSimultaneous are selected, so FrameForce returns rows for these alone.
                foreach (var loadCase in etabsData.Columns) etabs_cSapModel2020.Results.Setup.SetCaseSelectedForOutput(loadCase.Key, true);
                foreach (var loadCombo in etabsData.Braces
                    .Where(loadCombo => loadCombo.Value.type == eType.cSimultaneous))
                    etabs_cSapModel2020.Results.Setup.SetCaseSelectedForOutput(loadCombo.Key, true);

                // Units are read after the output selection and before any forces are stored.
                if (!GetUnits_2020())
                {
                    ErrRead();
                    return;
                }

                // Read forces
                etabsData.Arcs = new List<(string, int, double, string, string, double, double, double, double, double, double, double)>();

                // Arcs has already been reset here, so when no concrete design results exist it
                // stays empty.
                if (!etabs_cSapModel2020.DesignConcrete.GetResultsAvailable()) return;

                // GroupElm means the name passed to FrameForce is taken as a group, and results
                // come back per element of that group.
                const eItemTypeElm itemType = eItemTypeElm.GroupElm;
                int NumberResults = 0;
                string[] objName = null;
                double[] objSta = null;
                string[] elmName = null;
                double[] elmSta = null;
                string[] loadCaseName = null;
                string[] stepType = null;
                double[] stepNum = null;
                double[] P = null;
                double[] V2 = null;
                double[] V3 = null;
                double[] T = null;
                double[] M2 = null;
                double[] M3 = null;

                // FrameForce fills the parallel arrays by reference, and index i in each one
                // refers to the same result row.
                int ret = etabs_cSapModel2020.Results.FrameForce(StringDecoder.GetString(994814032),
                    itemType,
                    ref NumberResults,
                    ref objName,
                    ref objSta,
                    ref elmName,
                    ref elmSta,
                    ref loadCaseName,
                    ref stepType,
                    ref stepNum,
                    ref P,
                    ref V2,
                    ref V3,
                    ref T,
                    ref M2,
                    ref M3);

                // A non-zero return leaves Arcs empty, and Cells is not reset.
                if (ret != 0) return;

                // Element names are split into a base name and a segment number, and stations are
                // rounded through etabsData.RoundToDigits. Forces are stored in the model's
                // present units, since no Ratio is applied.
                for (int i = 0; i < NumberResults; i++)
                    etabsData.Arcs.Add((SimpleName(elmName[i]), GetSegment(elmName[i]),
                        etabsData.RoundToDigits(objSta[i]), loadCaseName[i], stepType[i],
                        stepNum[i], P[i], V2[i], V3[i], T[i], M2[i], M3[i]));

                // Cells is replaced with an empty dictionary after a successful read.
                winMainThis.EtabsData.Cells = new Dictionary<string, Dictionary<((int, double), (string, int)), (double, double, double, double, double, double)>>();
            }
        }

        private void BuildPlusMinusCombos(int iLC, (LoadCase, double, bool)[] loadCases,
            List<List<(LoadCase, double)>> combos)
        {
            // Recursion ends once every load case has been appended, and the combos then stay in
            // the list that was passed in.
            if (iLC == loadCases.Length) return;

            // A null list is replaced by a new one, which is the list carried through the rest of
            // this recursion.
            if (combos == null) combos = new List<List<(LoadCase, double)>>();
            // Seeds a single empty combo so that the first load case has something to extend.
            if (!CollectionHelpers.HasAny(combos)) combos.Add(new List<(LoadCase, double)>());

            // A case flagged in Item3 doubles the number of combos, so k flagged cases give 2^k
            // combos. For example, A(1.2, unflagged) then B(1.0, flagged) turns [[]] into [[A 1.2,
            // B 1.0], [A 1.2, B -1.0]].
            if (loadCases[iLC].Item3)
            {
                var negatives = new List<List<(LoadCase, double)>>();
                // The copies are taken before the positive entry is added, otherwise the negative
                // combos would hold both signs.
                foreach (var combo in combos) negatives.Add(combo.ToList());
                foreach (var combo in negatives) combo.Add((loadCases[iLC].Item1, -1.0 * loadCases[iLC].Item2));
                foreach (var combo in combos) combo.Add((loadCases[iLC].Item1, loadCases[iLC].Item2));
                combos.AddRange(negatives);
            }
            else
            {
                foreach (var combo in combos) combo.Add((loadCases[iLC].Item1, loadCases[iLC].Item2));
            }

            BuildPlusMinusCombos(iLC + 1, loadCases, combos);
        }

        private string SimpleName(string name)
        {
            // Only the first dash counts, so "B12-3" gives "B12" and a name with no dash is
            // returned unchanged.
            var index = name.IndexOf('-');
            return index >= 0 ? name.Substring(0, index) : name;
        }

        private int GetSegment(string name)
        {
            var index = name.IndexOf('-');
            // Everything after the first dash is parsed as an int, so "B12-3" gives 3 and no dash
            // gives 0. A remainder such as "a" or "3-4" makes int.Parse throw.
            return index >= 0 ? int.Parse(name.Substring(index + 1, name.Length - (index + 1))) : 0;
        }

        //===
        internal bool GetUnits_2020()
        {
            var ret = true;
            // Both multipliers are reset to 1.0 first, so an error or an unlisted unit leaves them
            // as identities.
            etabsData.Factor = 1.0;
            etabsData.Ratio = 1.0;

            try
            {
                eForce fUnits = eForce.kgf; // As default
                eLength lUnits = eLength.cm; // As default
                eTemperature temperatureUnits = eTemperature.C; // As default

                // The model is asked for kgf_cm_C, and the switches below still map whatever unit
                // pair GetPresentUnits_2 reports.
                etabs_cSapModel2020.SetPresentUnits(eUnits.kgf_cm_C);
                if (etabs_cSapModel2020.GetPresentUnits_2(ref fUnits, ref lUnits, ref temperatureUnits) != 0)
                {
                    ErrRead();
                    return false;
                }
                // Standard gravity in cm/s², used to turn newtons into kgf.
                var g = 980.665;

                switch (fUnits)
                {
                    case eForce.kgf:
                        etabsData.Ratio = 1.0;
                        break;
                    case eForce.lb:
                        etabsData.Ratio = 0.45359;
                        break;
                    case eForce.kip:
                        etabsData.Ratio = 453.59;
                        break;
                    case eForce.kN:
                        // Ratio is kgf per force unit, so 1 kN = 100000/980.665 ≈ 101.97 kgf.
                        etabsData.Ratio = 100000.0 / g;
                        break;
                    case eForce.N:
                        // 1 N = 100/980.665 ≈ 0.102 kgf.
                        etabsData.Ratio = 100.0 / g;
                        break;
                    case eForce.tonf:
                        etabsData.Ratio = 1000.0;
                        break;
                }

                switch (lUnits)
                {
                    case eLength.cm:
                        // Factor is centimetres per length unit, and the read methods multiply
                        // coordinates by it.
                        etabsData.Factor = 1.0;
                        break;
                    case eLength.inch:
                        etabsData.Factor = 2.54;
                        break;
                    case eLength.ft:
                        etabsData.Factor = 30.48;
                        break;
                    case eLength.mm:
                        etabsData.Factor = 0.1;
                        break;
                    case eLength.m:
                        etabsData.Factor = 100.0;
                        break;
                    case eLength.micron:
                        etabsData.Factor = 1e-4;
                        break;
                }
            }
            catch
            {
                // ignored
            }

            // Exceptions are swallowed, so true is returned unless GetPresentUnits_2 reports an
            // error.
            return ret;
        }

        //--
        //------
        #region Read point
        //-----
        private bool ReadPoint_2020(cSapModel cSapModel)
        {
            var ret = true;
            // The cache is rebuilt from scratch, and a point name seen twice keeps its last entry.
            etabsData.PointCache = new Dictionary<string, (bool, Point3D, string, string)>();

            try
            {
                var numberNames = 0;
                string[] names = null;
                double[] x = null;
                double[] y = null;
                double[] z = null;

                if (cSapModel.PointObj.GetAllPoints(ref numberNames, ref names, ref x, ref y, ref z,
                        StringDecoder.GetString(994798772)) != 0)
                {
                    ErrRead();
                    return false;
                }

                for (int i = 0; i < numberNames; i++)
                {
                    // Coordinates are scaled to centimetres, but GetStory below receives the
                    // unscaled z.
                    var point = new Point3D(x[i] * etabsData.Factor,
                        y[i] * etabsData.Factor, z[i] * etabsData.Factor);
                    var diaphSD = string.Empty;
                    var dummy1 = eDiaphragmOption.Disconnect;
                    // The return code of GetDiaphragm is not checked, so when the read fails
                    // diaphSD stays empty.
                    cSapModel.PointObj.GetDiaphragm(names[i], ref dummy1, ref diaphSD);

                    // Item1 is set to true for every point read here, and ReadShell_2020 filters
                    // on that flag together with a non-null Item4.
                    etabsData.PointCache[names[i]] = (true, point, diaphSD, GetStory(z[i]));
                }
            }
            catch
            {
                ErrRead();
                return false;
            }

            return ret;
        }

        #endregion
        //-----
        private bool ReadFrame_2020(cSapModel cSapModel)
        {
            var ret = true;
            etabsData.Sections = new List<(string, string, int, SChord, string, double, string, string)>();

            try
            {
                int n = 0;
                string[] names = null;
                string[] prop = null;
                string[] sstory = null;
                string[] pointName1 = null;
                string[] pointName2 = null;
                double[] p1 = null;
                double[] p2 = null;
                double[] p3 = null;
                double[] p4 = null;
                double[] p5 = null;
                double[] p6 = null;
                double[] p7 = null;
                double[] p8 = null;
                double[] p9 = null;
                double[] p10 = null;
                double[] p11 = null;
                double[] p12 = null;
                double[] p13 = null;
                int[] p14 = null;

                // GetAllFrames returns parallel arrays, where p1..p3 and p4..p6 are the two end
                // coordinates used below.
                if (cSapModel.FrameObj.GetAllFrames(ref n, ref names, ref prop, ref sstory, ref pointName1,
                        ref pointName2, ref p1, ref p2, ref p3, ref p4, ref p5, ref p6, ref p7, ref p8, ref p9,
                        ref p10, ref p11, ref p12, ref p13, ref p14, StringDecoder.GetString(994798772)) != 0)
                {
                    ErrRead();
                    return false;
                }

                // Design sections are queried only while the model is locked, meaning analysis
                // results exist.
                var modelIsLocked = cSapModel.GetModelIsLocked();
                for (int i = 0; i < n; i++)
                {
                    var p01 = new Point3D(p1[i] * etabsData.Factor, p2[i] * etabsData.Factor,
                        p3[i] * etabsData.Factor);
                    var p02 = new Point3D(p4[i] * etabsData.Factor, p5[i] * etabsData.Factor,
                        p6[i] * etabsData.Factor);

                    string sctn = prop[i];
                    if (modelIsLocked)
                    {
                        var dsctn = string.Empty;
                        // tell me the design section, if there was no concrete autodesign (e.g. for steel beams) return "" as a designsection
                        var retValII = cSapModel.DesignConcrete.GetDesignSection(names[i], ref dsctn);
                        // The assigned property is kept when the design section lookup fails or
                        // returns an empty name.
                        if (retValII == 0)
                            if (dsctn != string.Empty)
                                sctn = dsctn;
                    }

                    string pier = string.Empty;
                    // Return codes of the pier and spandrel lookups are not checked, so either
                    // label may stay empty.
                    cSapModel.FrameObj.GetPier(names[i], ref pier);
                    string spandrel = string.Empty;
                    cSapModel.FrameObj.GetSpandrel(names[i], ref spandrel);

                    // The story level comes from a case-insensitive lookup in StoryLevels, and
                    // First throws when no story matches. The catch below then turns that into
                    // ErrRead and false.
                    etabsData.Sections.Add((names[i], sstory[i],
                        etabsData.StoryLevels.First(y1 => y1.Key.ToLower() == sstory[i].ToLower()).Value.Item1,
                        new SChord(p01, p02), sctn, p7[i],
                        pier, spandrel));
                }
            }
            catch
            {
                ErrRead();
                return false;
            }

            return ret;
        }

        #region
        //-----
        private bool ReadShell_2020(cSapModel cSapModel)
        {
            var ret = true;
            etabsData.Routes = new List<(string, List<Point3D>, string, double, string, string)>();

            try
            {
                int n = 0;
                string[] aNames = null;
                eAreaDesignOrientation[] dum1 = null;
                int dum2 = 0;
                int[] delimiter = null;
                string[] dum3 = null;
                double[] dum4 = null;
                double[] dum5 = null;
                double[] dum6 = null;

                if (cSapModel.AreaObj.GetAllAreas(ref n, ref aNames, ref dum1, ref dum2, ref delimiter, ref dum3,
                        ref dum4, ref dum5, ref dum6) != 0)
                {
                    ErrRead();
                    return false;
                }
                // With no areas the method returns early, leaving Routes as the empty list created
                // above.
                if (n==0) return ret;

                var first = 0;
                etabsData.Routes = new List<(string, List<Point3D>, string, double, string, string)>();
                for (int i = 0; i < n; i++)
                {
                    // delimiter[i] is the last index of area i in the flat coordinate arrays, so
                    // delimiter [3, 7] puts area 0 at 0..3 and area 1 at 4..7.
                    var last = delimiter[i];
                    var points = new List<Point3D>();
                    for (int j = first; j <= last; j++)
                        points.Add(new Point3D(dum4[j] * etabsData.Factor, dum5[j] * etabsData.Factor,
                            dum6[j] * etabsData.Factor));
                    first = last + 1;

                    string iname = string.Empty;
                    var ret1 = cSapModel.AreaObj.GetProperty(aNames[i], ref iname);
                    double ibeta = 0;
                    bool advanced = false;
                    cSapModel.AreaObj.GetLocalAxes(aNames[i], ref ibeta, ref advanced);
                    string soffset1 = string.Empty;
                    cSapModel.AreaObj.GetDiaphragm(aNames[i], ref soffset1);
                    // An area whose property lookup fails is skipped, but its points still advance
                    // the first index above.
                    if (ret1 == 0)
                    {
                        string pier = string.Empty;
                        cSapModel.AreaObj.GetPier(aNames[i], ref pier);
                        string spandrel = string.Empty;
                        cSapModel.AreaObj.GetSpandrel(aNames[i], ref spandrel);

                        etabsData.Routes.Add((aNames[i], points, iname, ibeta, pier, spandrel));

                        // When the area has a diaphragm, every cached point with Item1 true and a
                        // non-null Item4 that equals one of its vertices (by Point3D equality)
                        // takes that diaphragm name. Later areas overwrite earlier ones.
                        if (soffset1 != string.Empty)
                            foreach (var pnt in etabsData.PointCache.Where(x => x.Value.Item1 &&
                                                                            x.Value.Item4 != null).ToArray())
                                if (points.Contains(pnt.Value.Item2))
                                    etabsData.PointCache[pnt.Key] = (pnt.Value.Item1, pnt.Value.Item2, soffset1,
                                        pnt.Value.Item4);
                    }
                }
            }
            catch
            {
                // Unlike the other readers, an exception here does not call ErrRead. It only makes
                // the method return false.
                ret = false;
            }

            return ret;
        }

        #endregion

        private void Find_EQ_Elements()
        {
            // Scene objects are rebuilt from scratch on each call, while Layers entries are only
            // added or overwritten.
            winMainThis.EtabsData.SceneObjects = new Dictionary<string, SceneObject>();

            // Each tuple keeps the plan item's label, its axis segment and the object whose
            // display name and design info are updated below.
            var sChords = MBuilding.GetAllItemsFiltered().Where(member => member is FramePlanItem)
                .Cast<FramePlanItem>()
                .Select(item => (item.GetLabel(), item.Axis, item.GetPrimaryKey())).ToArray();

            var tol = 1.0;

            // Each frame from Sections is tested against every plan item, and a later matching
            // item overwrites the entries stored for the same frame name.
            foreach (var spier in EtabsData.Sections)
                foreach (var sChrd in sChords)
                    if (AnnotationToolCommand.PointOnLine(spier.Item4.ToSegment().MidPoint, sChrd.Item2, 1E-7, tol))
                    {
                        var v0 = new Vector3D(spier.Item4.StartPoint(), spier.Item4.EndPoint());
                        var v1 = new Vector3D(sChrd.Item2.P0, sChrd.Item2.P1);
                        v0.Normalize();
                        v1.Normalize();

                        // A direction match in either sense counts, so a frame drawn opposite to
                        // the axis is still linked.
                        if (Vector3D.AreParallel(v0, v1, 0.1) ||
                            Vector3D.AreOpposite(v0, v1, 0.1))
                        {
                            sChrd.Item3.DisplayName = spier.Item1;
                            winMainThis.EtabsData.SceneObjects[spier.Item1] = sChrd.Item3;
                            winMainThis.EtabsData.Layers[spier.Item1] = sChrd.Item3.Get4DesignInfo();
                        }
                    }
        }
    }
}
//**
