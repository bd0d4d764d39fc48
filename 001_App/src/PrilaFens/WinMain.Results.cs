/*
 * Reads model data from an open cSapModel into the shared etabsData object and the displaces
 * field: story levels, load patterns, load cases, named Column entries built from database tables,
 * and joint displacement results. Most readers report failure by returning false instead of
 * throwing. ReadTable is the exception: it rethrows with the table name. XReadLoads2020 has to run
 * before Read_Displace_2020, because the latter returns false while etabsData.Columns is empty and
 * looks up each result row's case name in that dictionary. Lengths, elevations and masses are
 * multiplied by etabsData.Factor as they are stored. The BuildPass argument decides which database
 * tables feed etabsData.Braces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using devDept.Graphics;
using devDept.Geometry;

using CSiAPIv1;

namespace PrilaFens
{
    public partial class WinMain
    {
        /// <summary>
        /// Rebuilds etabsData.StoryLevels keyed by story name. Each entry holds the story's
        /// position in the API's order, its height and its elevation, both scaled by
        /// etabsData.Factor. A nonzero return from GetStories is thrown and caught locally, so that
        /// path also ends as false.
        /// </summary>
        private bool ReadStories_2020(cSapModel cSapModel)
        {
            bool rslt = true;
            // The fresh dictionary is assigned before the try, so a failed read leaves an empty or
            // partly filled map rather than the previous one.
            etabsData.StoryLevels = new Dictionary<string, (int, double, double)>();
            try
            {
                int number = 0;
                string[] names = null;
                double[] elevations = null;
                double[] heights = null;
                bool[] isMasterStory = null;
                string[] similarToStory = null;
                bool[] spliceAbove = null;
                double[] spliceHeight = null;

                int rnet = cSapModel.Story.GetStories(ref number, ref names, ref elevations, ref heights, ref isMasterStory, ref similarToStory, ref spliceAbove, ref spliceHeight);
                if (rnet != 0)
                {
                    throw new Exception(StringDecoder.GetString(994797103));
                }
                for (int i = 0; i < names.Length; i++)
                {
                    // Indexer assignment means a repeated story name keeps its last row. For
                    // example, with Factor 1000 and an elevation of 6.4, the stored elevation is
                    // 6400.
                    etabsData.StoryLevels[names[i]] = (i, heights[i] * etabsData.Factor, elevations[i] * etabsData.Factor);
                }
            }
            catch
            {
                rslt = false;
            }
            return rslt;
        }

        /// <summary>
        /// Rebuilds etabsData.Frames (LoadPattern by name), etabsData.Columns (LoadCase by name)
        /// and etabsData.Braces (Column by name), in that order, because each later stage resolves
        /// names against the earlier dictionaries. It returns false on a null model, on a nonzero
        /// API return or on any exception, and whatever was stored before that point stays in
        /// place.
        /// </summary>
        internal bool XReadLoads2020(cSapModel cSapMode, BuildPass csi)
        {
            // Both dictionaries are reset before the null check, so even a false return for a null
            // model clears their earlier contents.
            etabsData.Frames = new Dictionary<string, LoadPattern>();
            etabsData.Columns = new Dictionary<string, LoadCase>();
            if (cSapMode is null)
            {
                return false;
            }
            try
            {
                // Design flags and a factor per pattern name, filled only in the gravity pass. In
                // other passes it stays empty, and every pattern then gets all-false flags and a
                // factor of 0.
                Dictionary<string, (bool design, bool check, bool grav, bool torsn, bool vert, bool haz, double vHazFac)> designSetting = new Dictionary<string, (bool, bool, bool, bool, bool, bool, double)>();
                if (csi == BuildPass.csiInGravity)
                {
                    int icount = 0;
                    string[] fields = null;
                    int records = 0;
                    string[] tableData = null;
                    if (cSapMode.DatabaseTables.GetTableForEditingArray(StringDecoder.GetString(994799435), null, ref icount, ref fields, ref records, ref tableData) != 0)
                    {
                        return false;
                    }
                    string tempName = string.Empty;

                    // The table arrives flattened row by row, so each row spans fields.Length
                    // cells and i always points at a row's first cell. Cells 2 to 7 give booleans
                    // by comparing their upper-cased text with the same StringDecoder string, and
                    // cell 8 is parsed as the factor.
                    for (int i = 0; i < tableData.Length; i += fields.Length)
                    {
                        // Only the first row of each run of equal names in cell 0 is used;
                        // directly following rows with that name are skipped. A non-numeric factor
                        // makes double.Parse throw, which ends the method with false.
                        if (tempName != tableData[i])
                        {
                            designSetting[tableData[i]] = ((tableData[i + 2].ToUpper() == StringDecoder.GetString(994799370)), (tableData[i + 3].ToUpper() == StringDecoder.GetString(994799370)), (tableData[i + 4].ToUpper() == StringDecoder.GetString(994799370)), (tableData[i + 5].ToUpper() == StringDecoder.GetString(994799370)), (tableData[i + 6].ToUpper() == StringDecoder.GetString(994799370)), (tableData[i + 7].ToUpper() == StringDecoder.GetString(994799370)), double.Parse(tableData[i + 8]));
                            tempName = tableData[i];
                        }
                    }
                }

                int number = 0;
                string[] patternNames = null;
                if (cSapMode.LoadPatterns.GetNameList(ref number, ref patternNames) != 0)
                {
                    return false;
                }
                foreach (string s in patternNames)
                {
                    eLoadPatternType patternType = default(eLoadPatternType);
                    if (cSapMode.LoadPatterns.GetLoadType(s, ref patternType) != 0)
                    {
                        return false;
                    }
                    double sel = 0;
                    if (cSapMode.LoadPatterns.GetSelfWTMultiplier(s, ref sel) != 0)
                    {
                        return false;
                    }

                    // Patterns that have no row in designSetting keep these all-false flags and a
                    // factor of 0.
                    var design = new StatusFlags(false, false, false, false, false, false);
                    double vHazFac = 0;
                    if (designSetting.TryGetValue(s, out var outs))
                    {
                        vHazFac = outs.vHazFac;
                        design = new StatusFlags(outs.design, outs.check, outs.grav, outs.torsn, outs.vert, outs.haz);
                    }
                    etabsData.Frames[s] = new LoadPattern(s, patternType, design, vHazFac, sel);
                }
                int itCnt = 0;
                string[] lsCasAll = null;
                if (cSapMode.LoadCases.GetNameList(ref itCnt, ref lsCasAll) != 0)
                {
                    return false;
                }
                // Case types and pattern types are collected first, index-aligned with lsCasAll. A
                // case whose GetTypeOAPI_1 call fails keeps the enum default value 0 in both
                // arrays.
                eLoadCaseType[] elcats = new eLoadCaseType[lsCasAll.Length];
                eLoadPatternType[] elps = new eLoadPatternType[lsCasAll.Length];
                eLoadCaseType elt = eLoadCaseType.LinearStatic;
                int zero1 = 0;
                eLoadPatternType elt2 = eLoadPatternType.Dead;
                int designOption = 0;
                int autoCreated = 0;
                for (int i = 0; i < lsCasAll.Length; i++)
                {
                    if (cSapMode.LoadCases.GetTypeOAPI_1(lsCasAll[i], ref elt, ref zero1, ref elt2, ref designOption, ref autoCreated) == 0)
                    {
                        elcats[i] = elt;
                        elps[i] = elt2;
                    }
                }
                for (int i = 0; i < lsCasAll.Length; i++)
                {
                    string lscai = lsCasAll[i];
                    int nnum = 0;
                    string[] lsmRT = null;
                    string[] types = null;
                    double[] xcoords = null;
                    string[] funcs = null;
                    string[] csys = null;
                    double[] angles = null;
                    double sla = 0;
                    // ret starts at 1, so a case type other than the three handled below is never
                    // stored in etabsData.Columns.
                    int ret = 1;
                    switch (elcats[i])
                    {
                        case eLoadCaseType.LinearStatic:
                            ret = cSapMode.LoadCases.StaticLinear.GetLoads(lscai, ref nnum, ref lsmRT, ref types, ref xcoords);
                            break;
                        case eLoadCaseType.NonlinearStatic:
                            ret = cSapMode.LoadCases.StaticNonlinear.GetLoads(lscai, ref nnum, ref lsmRT, ref types, ref xcoords);
                            break;
                        case eLoadCaseType.ResponseSpectrum:
                            // Here ret is overwritten by the GetEccentricity call that follows, so
                            // whether a response spectrum case is stored depends on that second
                            // call's return code.
                            ret = cSapMode.LoadCases.ResponseSpectrum.GetLoads(lscai, ref nnum, ref types, ref funcs, ref xcoords, ref csys, ref angles);
                            ret = cSapMode.LoadCases.ResponseSpectrum.GetEccentricity(lscai, ref sla);
                            break;
                    }
                    if (ret == 0)
                    {
                        //加载工况
                        if (elcats[i] == eLoadCaseType.ResponseSpectrum)
                        {
                            // Response spectrum cases carry the eccentricity sla and one
                            // (upper-cased name, scale, angle) triple per load in AxisFactors. The
                            // j-th entries of types, xcoords and angles are read together.
                            var temp8 = new LoadCase(lscai, elcats[i], sla, elps[i]);
                            if (types != null)
                            {
                                for (int j = 0; j < types.Length; j++)
                                {
                                    temp8.AxisFactors.Add((types[j].ToUpper(), xcoords[j], angles[j]));
                                }
                            }
                            etabsData.Columns[lscai] = temp8;
                        }
                        else
                        {
                            // Static cases keep sla at 0. Each entry of types is resolved through
                            // etabsData.Frames and stored with its scale in PatternScales. A name
                            // missing from Frames throws KeyNotFoundException, and the whole
                            // method then returns false.
                            var temp8 = new LoadCase(lscai, elcats[i], sla, elps[i]);
                            if (types != null)
                            {
                                for (int j = 0; j < types.Length; j++)
                                {
                                    temp8.PatternScales.Add((etabsData.Frames[types[j]], xcoords[j]));
                                }
                            }
                            etabsData.Columns[lscai] = temp8;
                        }
                    }
                }
                // Runs once per stored case, only after every case's AxisFactors or PatternScales
                // list is complete.
                foreach (LoadCase ai in etabsData.Columns.Values)
                {
                    ai.ComputeDirectionFlags();
                }
                // Reset only at this point, so a return earlier in the method leaves the previous
                // Braces contents in place.
                etabsData.Braces = new Dictionary<string, Column>();

                if (csi == BuildPass.csiInGravity)
                {
                    // ReadTable returns null for a nonzero code. A null lccs throws on RowCount
                    // and ends the method with false, while the other four tables are handed on to
                    // each Column as they are.
                    var lccs = ReadTable(cSapMode, StringDecoder.GetString(994799388));
                    var joints = ReadTable(cSapMode, StringDecoder.GetString(994799417));
                    var lines = ReadTable(cSapMode, StringDecoder.GetString(994799595));
                    var secs = ReadTable(cSapMode, StringDecoder.GetString(994799514));
                    var sects = ReadTable(cSapMode, StringDecoder.GetString(994799176));
                    Column temp = null;
                    for (int j = 0; j < lccs.RowCount; j++)
                    {
                        string darshAffI = lccs.GetCell(j, StringDecoder.GetString(994820160));
                        AnnotationFlags o6;
                        string darshAffI3 = lccs.GetCell(j, StringDecoder.GetString(994810521));
                        // The type cell is mapped to an AnnotationFlags value. Text that matches
                        // none of the four compared strings falls back to LinearAdd, the same
                        // result as the fourth match.
                        if (darshAffI3 == StringDecoder.GetString(994799203))
                        {
                            o6 = AnnotationFlags.Envelope;
                        }
                        else if (darshAffI3 == StringDecoder.GetString(994799216))
                        {
                            o6 = AnnotationFlags.Srss;
                        }
                        else if (darshAffI3 == StringDecoder.GetString(994799109))
                        {
                            o6 = AnnotationFlags.AbsoluteAdd;
                        }
                        else if (darshAffI3 == StringDecoder.GetString(994799149))
                        {
                            o6 = AnnotationFlags.LinearAdd;
                        }
                        else
                        {
                            o6 = AnnotationFlags.LinearAdd;
                        }
                        // temp caches the Column from the previous row, so consecutive rows with
                        // the same name append to one entry. A name met again after other rows is
                        // fetched from Braces rather than recreated.
                        if (temp == null || temp.Name != darshAffI)
                        {
                            if (etabsData.Braces.ContainsKey(darshAffI))
                            {
                                temp = etabsData.Braces[darshAffI];
                            }
                            else
                            {
                                temp = new Column(darshAffI, o6, darshAffI3, joints, lines, secs, sects);
                                etabsData.Braces[darshAffI] = temp;
                            }
                        }
                        // A row can name one component with a scale. The name is checked against
                        // Columns first and then Braces, so a case and an entry that share a name
                        // resolve to the case (azfg). A null component cell skips the row.
                        string darshAffI2 = lccs.GetCell(j, StringDecoder.GetString(994799164));
                        if (darshAffI2 != null)
                        {
                            double dsafdsa = double.Parse(lccs.GetCell(j, StringDecoder.GetString(994799309)));
                            if (etabsData.Columns.ContainsKey(darshAffI2))
                            {
                                temp.azfg.Add((etabsData.Columns[darshAffI2], dsafdsa));
                            }
                            else if (etabsData.Braces.ContainsKey(darshAffI2))
                            {
                                temp.azfh.Add((etabsData.Braces[darshAffI2], dsafdsa));
                            }
                            else
                            {
                                // A component that is neither a case nor an existing entry is
                                // built early from the first row FindRow returns for its name. It
                                // is stored in Braces, so when its own rows arrive later they
                                // reuse it instead of creating a duplicate.
                                int vcx = lccs.FindRow(StringDecoder.GetString(994820160), darshAffI2);
                                string darshAffI4 = lccs.GetCell(vcx, StringDecoder.GetString(994810521));
                                AnnotationFlags o19;
                                if (darshAffI4 == StringDecoder.GetString(994799203))
                                {
                                    o19 = AnnotationFlags.Envelope;
                                }
                                else if (darshAffI4 == StringDecoder.GetString(994799216))
                                {
                                    o19 = AnnotationFlags.Srss;
                                }
                                else if (darshAffI4 == StringDecoder.GetString(994799109))
                                {
                                    o19 = AnnotationFlags.AbsoluteAdd;
                                }
                                else if (darshAffI4 == StringDecoder.GetString(994799149))
                                {
                                    o19 = AnnotationFlags.LinearAdd;
                                }
                                else
                                {
                                    o19 = AnnotationFlags.LinearAdd;
                                }
                                Column zzzz = new Column(darshAffI2, o19, darshAffI4, joints, lines, secs, sects);
                                etabsData.Braces[darshAffI2] = zzzz;
                                temp.azfh.Add((etabsData.Braces[darshAffI2], dsafdsa));
                            }
                        }
                    }
                }
                else if (csi == BuildPass.csiInSeismicity)
                {
                    // The seismic pass reads a single table. Its Column entries take four booleans
                    // in place of the gravity tables, and the name, type and component handling
                    // follow the gravity branch.
                    var joints = ReadTable(cSapMode, StringDecoder.GetString(994799300));
                    Column temp = null;
                    for (int j = 0; j < joints.RowCount; j++)
                    {
                        string darshAffI = joints.GetCell(j, StringDecoder.GetString(994824049));
                        AnnotationFlags o5;
                        string darshAffI2 = joints.GetCell(j, StringDecoder.GetString(994824001));
                        if (darshAffI2 == StringDecoder.GetString(994799203))
                        {
                            o5 = AnnotationFlags.Envelope;
                        }
                        else if (darshAffI2 == StringDecoder.GetString(994799216))
                        {
                            o5 = AnnotationFlags.Srss;
                        }
                        else if (darshAffI2 == StringDecoder.GetString(994799109))
                        {
                            o5 = AnnotationFlags.AbsoluteAdd;
                        }
                        else if (darshAffI2 == StringDecoder.GetString(994799149))
                        {
                            o5 = AnnotationFlags.LinearAdd;
                        }
                        else
                        {
                            o5 = AnnotationFlags.LinearAdd;
                        }
                        // Each boolean is true only when the cell is non-null and its lower-cased
                        // text equals the compared string. xg and yg read the same cell, and so do
                        // iso and rigid.
                        bool xg = joints.GetCell(j, StringDecoder.GetString(994799338)) is string s01 && s01.ToLower() == StringDecoder.GetString(994799348);
                        bool yg = joints.GetCell(j, StringDecoder.GetString(994799338)) is string s02 && s02.ToLower() == StringDecoder.GetString(994799237);
                        bool iso = joints.GetCell(j, StringDecoder.GetString(994799252)) is string s03 && s03.ToLower() == StringDecoder.GetString(994799348);
                        bool rigid = joints.GetCell(j, StringDecoder.GetString(994799252)) is string s04 && s04.ToLower() == StringDecoder.GetString(994799271);
                        if (temp == null || temp.Name != darshAffI)
                        {
                            if (etabsData.Braces.ContainsKey(darshAffI))
                            {
                                temp = etabsData.Braces[darshAffI];
                            }
                            else
                            {
                                temp = new Column(darshAffI, o5, darshAffI2, xg, yg, iso, rigid);
                                etabsData.Braces[darshAffI] = temp;
                            }
                        }
                        string darshAffI3 = joints.GetCell(j, StringDecoder.GetString(994799281));
                        if (darshAffI3 != null)
                        {
                            double zsafdsa = double.Parse(joints.GetCell(j, StringDecoder.GetString(994799942)));
                            if (etabsData.Columns.ContainsKey(darshAffI3))
                            {
                                temp.azfg.Add((etabsData.Columns[darshAffI3], zsafdsa));
                            }
                            else if (etabsData.Braces.ContainsKey(darshAffI3))
                            {
                                temp.azfh.Add((etabsData.Braces[darshAffI3], zsafdsa));
                            }
                            else
                            {
                                // An entry built ahead of its own rows takes its type and its four
                                // booleans from row vcx, not from the current row.
                                int vcx = joints.FindRow(StringDecoder.GetString(994824049), darshAffI3);
                                string darshAffI4 = joints.GetCell(vcx, StringDecoder.GetString(994824001));
                                AnnotationFlags o19;
                                if (darshAffI4 == StringDecoder.GetString(994799203))
                                {
                                    o19 = AnnotationFlags.Envelope;
                                }
                                else if (darshAffI4 == StringDecoder.GetString(994799216))
                                {
                                    o19 = AnnotationFlags.Srss;
                                }
                                else if (darshAffI4 == StringDecoder.GetString(994799109))
                                {
                                    o19 = AnnotationFlags.AbsoluteAdd;
                                }
                                else if (darshAffI4 == StringDecoder.GetString(994799149))
                                {
                                    o19 = AnnotationFlags.LinearAdd;
                                }
                                else
                                {
                                    o19 = AnnotationFlags.LinearAdd;
                                }
                                bool xg1 = joints.GetCell(vcx, StringDecoder.GetString(994799338)) is string s11 && s11.ToLower() == StringDecoder.GetString(994799348);
                                bool yg1 = joints.GetCell(vcx, StringDecoder.GetString(994799338)) is string s12 && s12.ToLower() == StringDecoder.GetString(994799237);
                                bool iso1 = joints.GetCell(vcx, StringDecoder.GetString(994799252)) is string s13 && s13.ToLower() == StringDecoder.GetString(994799348);
                                bool rigid1 = joints.GetCell(vcx, StringDecoder.GetString(994799252)) is string s14 && s14.ToLower() == StringDecoder.GetString(994799271);
                                var zzzz = new Column(darshAffI3, o19, darshAffI4, xg1, yg1, iso1, rigid1);
                                etabsData.Braces[darshAffI3] = zzzz;
                                temp.azfh.Add((etabsData.Braces[darshAffI3], zsafdsa));
                            }
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fetches a display table by name and wraps the flattened rows in TableData. An exception
        /// from the API call is rethrown with the table name and the original message added, while
        /// a nonzero return code yields null.
        /// </summary>
        internal static TableData ReadTable(cSapModel cSapModel, string name)
        {
            int a;
            string tableVersion = string.Empty;
            int fieldsKeysIncludedCount = 0;
            string[] fieldKeyList = null;
            string[] FieldsKeysIncluded = null;
            int NumberRecords = 0;
            string[] tableRows = null;

            // a starts at 1, so a TableData is produced only when the call completes and returns
            // 0.
            a = 1;
            try
            {
                a = cSapModel.DatabaseTables.GetTableForDisplayArray(name, ref fieldKeyList, tableVersion, ref fieldsKeysIncludedCount, ref FieldsKeysIncluded, ref NumberRecords, ref tableRows);
            }
            catch (Exception ex)
            {
                throw new Exception(StringDecoder.GetString(994799952) + name + StringDecoder.GetString(994830606) + ex.Message);
            }
            if (a == 0)
            {
                return new TableData(fieldsKeysIncludedCount, fieldKeyList, FieldsKeysIncluded, NumberRecords, tableRows);
            }
            return null;
        }

        /// <summary>
        /// Fills etabsData.NodeLoads from a database table and replaces the displaces field with
        /// per-joint lists of displacement results for the cases named in loads. If the model is
        /// not locked, the analysis is run first and its return code is discarded. A result row
        /// whose case name is absent from etabsData.Columns throws, and the method then returns
        /// false.
        /// </summary>
        internal bool Read_Displace_2020(cSapModel cSapModel, string[] loads)
        {
            bool result = true;
            try
            {
                if (etabsData.Columns is null || etabsData.Columns.Count == 0)
                {
                    return false;
                }
                if (!cSapModel.GetModelIsLocked())
                {
                    _ = cSapModel.Analyze.RunAnalysis();
                }
                // Output selection is cleared before the given names are selected, so the results
                // contain only those cases or combos. Return codes from SetCaseSelectedForOutput
                // are discarded.
                cSapModel.Results.Setup.DeselectAllCasesAndCombosForOutput();
                foreach (string item in loads)
                {
                    _ = cSapModel.Results.Setup.SetCaseSelectedForOutput(item, true);
                }
                etabsData.NodeLoads = new List<(string floor, string diaph, double height, double mass)>();
                string[] fieldKeyList2 = null;
                int FieldsKeysIncludedCount2 = 0;
                string[] FieldsKeysIncluded2 = null;
                int NumberRecords2 = 0;
                string[] TableData2 = null;
                if (cSapModel.DatabaseTables.GetTableForDisplayArray(StringDecoder.GetString(994799995), ref fieldKeyList2, null, ref FieldsKeysIncludedCount2, ref FieldsKeysIncluded2, ref NumberRecords2, ref TableData2) == 0)
                {
                    // The stride is FieldsKeysIncluded2.Length. Cells 0 and 1 are kept as text,
                    // and cells 4 and 5 are parsed and scaled by Factor. If the table call fails,
                    // NodeLoads stays empty.
                    for (int j = 0; j < TableData2.Length; j += FieldsKeysIncluded2.Length)
                    {
                        etabsData.NodeLoads.Add((TableData2[j], TableData2[j + 1], double.Parse(TableData2[j + 4]) * etabsData.Factor, double.Parse(TableData2[j + 5]) * etabsData.Factor));
                    }
                }
                int num = 0;
                string[] obj = null;
                string[] elm = null;
                string[] loadCase = null;
                string[] stepType = null;
                double[] stepNum = null;
                double[] u1 = null;
                double[] u2 = null;
                double[] u3 = null;
                double[] r1 = null;
                double[] r2 = null;
                double[] r3 = null;
                // Displacements for the elements of a group whose name comes from StringDecoder.
                // The returned arrays are index-aligned and hold num rows.
                int ret = cSapModel.Results.JointDispl(StringDecoder.GetString(994814032), eItemTypeElm.GroupElm, ref num, ref obj, ref elm, ref loadCase, ref stepType, ref stepNum, ref u1, ref u2, ref u3, ref r1, ref r2, ref r3);
                displaces = new Dictionary<string, List<(LoadCase lcase, int sign, double disx, double disy, double disz, double rx, double ry, double rw)>>();
                // Coordinates are fetched only for element names not yet in PointCache. Distinct
                // avoids repeated calls for a joint that appears under several cases or steps. The
                // story comes from GetStory with z as returned, before any Factor scaling.
                foreach (string item2 in elm.Distinct().Except(etabsData.PointCache.Keys).ToArray())
                {
                    double x = 0.0;
                    double y = 0.0;
                    double z = 0.0;
                    ret = cSapModel.PointElm.GetCoordCartesian(item2, ref x, ref y, ref z, StringDecoder.GetString(994798772));
                    etabsData.PointCache[item2] = (false, new Point3D(x, y, z), string.Empty, GetStory(z));
                }
                // Lower-cased step types are compared with two strings to give a sign of -1 or 1;
                // any other step type leaves it at 0. A joint's list gathers its rows across cases
                // and steps in the order the API returned them.
                for (int i = 0; i < num; i++)
                {
                    string text2 = elm[i];
                    int num2 = 0;
                    if (stepType[i].ToLower() == StringDecoder.GetString(994834549))
                    {
                        num2 = -1;
                    }
                    if (stepType[i].ToLower() == StringDecoder.GetString(994799892))
                    {
                        num2 = 1;
                    }
                    if (!displaces.ContainsKey(text2))
                    {
                        displaces[text2] = new List<(LoadCase lcase, int sign, double disx, double disy, double disz, double rx, double ry, double rw)>();
                    }
                    displaces[text2].Add((etabsData.Columns[loadCase[i]], num2, u1[i], u2[i], u3[i], r1[i], r2[i], r3[i]));
                }
                // At this point ret holds the last GetCoordCartesian return when at least one new
                // joint was cached; otherwise it holds the JointDispl return.
                if (ret != 0)
                {
                    result = false;
                }
                return result;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Needs a locked model and returns false otherwise. It calls JointDrifts and returns false
        /// when that call gives a nonzero code. The drift arrays stay local to the method.
        /// </summary>
        internal bool Drift2020(cSapModel cSapModel)
        {
            bool result = true;
            try
            {
                if (!cSapModel.GetModelIsLocked())
                {
                    return false;
                }
                int num = 0;
                string[] Story = null;
                string[] Label = null;
                string[] X = null;
                string[] Load = null;
                string[] Direction = null;
                double[] Drift = null;
                double[] Label2 = null;
                double[] X2 = null;
                double[] Y = null;
                double[] Z = null;
                if (cSapModel.Results.JointDrifts(ref num, ref Story, ref Label, ref X, ref Load, ref Direction, ref Drift, ref Label2, ref X2, ref Y, ref Z) != 0)
                {
                    result = false;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Needs a locked model and returns false otherwise. It calls ModalParticipatingMassRatios
        /// and returns false when that call gives a nonzero code. The period and mass ratio arrays
        /// stay local to the method.
        /// </summary>
        internal bool Modal2020(cSapModel cSapModel)
        {
            bool result = true;
            try
            {
                if (!cSapModel.GetModelIsLocked())
                {
                    return false;
                }
                int num = 0;
                string[] Case = null;
                string[] StepType = null;
                double[] StepNum = null;
                double[] Period = null;
                double[] UX = null;
                double[] UY = null;
                double[] UZ = null;
                double[] SumUX = null;
                double[] SumUY = null;
                double[] SumUZ = null;
                double[] RX = null;
                double[] RY = null;
                double[] RZ = null;
                double[] SumRX = null;
                double[] SumRY = null;
                double[] SumRZ = null;
                if (cSapModel.Results.ModalParticipatingMassRatios(ref num, ref Case, ref StepType, ref StepNum, ref Period, ref UX, ref UY, ref UZ, ref SumUX, ref SumUY, ref SumUZ, ref RX, ref RY, ref RZ, ref SumRX, ref SumRY, ref SumRZ) != 0)
                {
                    result = false;
                }
            }
            catch
            {
            }
            return result;
        }
    }
}
