/*
 * Reads concrete frame design results from the connected model into the shared `etabsData`
 * collections, and derives per-member values from them. The method first rebuilds the `Sectors`,
 * `Segments`, `Pieces` and `Ridges` lists. It then optionally loads a force table in batches of
 * load combinations, reads the column summary, a code-specific summary table and two beam
 * summaries. When design forces are requested, it computes per-key minimum values in
 * `MaxDisplacements` and `MinDisplacements` from the summary rows and the nearest force rows.
 * Finally it pushes the largest column ratios and shears onto matching `NodeMerger` scene objects.
 * Later steps depend on earlier ones: the displacement pass reads both `Sectors` and `Spans`, so
 * it must follow both reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSiAPIv1;
using Fluent;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        /// <summary>
        /// Fills the design result collections; `readDesignForces` controls whether the batched
        /// force table and the displacement values are read. Any failed API call after the column
        /// read returns early, leaving the later collections unfilled.
        /// </summary>
        internal void XReadFrameDesign(bool readDesignForces)
        {
            // With no connection, nothing is read and the existing collections keep their previous
            // contents.
            if (IsConnectedEtabs == false) return;
            // Unit settings must be known before reading, because lengths below go through
            // `ConvertLength`.
            if (GetUnits_2020() == false)
            {
                ErrRead();
                return;
            }
            // The four lists are replaced before the results check. An early return after this
            // point therefore leaves them empty rather than holding results from an earlier model.
            etabsData.Sectors = new List<(string, string, double, double, double, double, double, double, double)>();
            etabsData.Segments = new List<(string, int, double, string, double, double, string,
                double, string, double, string, string)>();
            etabsData.Pieces = new List<(string, double, string, double, string, double, string,
                double, string, double, string, double, string, string)>();
            etabsData.Ridges = new List<(string, double, string, double, double, double, double,
                string, double, double, double, double, string, double,
                double, double, double, string, double, string, double,
                string, string)>();
            // Without concrete design results, the method stops here with empty lists, and `Spans`
            // and the displacement dictionaries are left unchanged.
            if (etabs_cSapModel2020.DesignConcrete.GetResultsAvailable() == false) return;
            if (readDesignForces)
            {
                // Number of batches the selected combinations are split into. It starts at one (a
                // single request) and grows after each failed read.
                Int32 partCount = 1;
                String[] combos;
                List<String[]> batches;
                TableData forcesTable;
                // Keys of the `Braces` entries that pass `HasFlagG`, deduplicated. These are the
                // combinations whose forces are requested.
                var selectedCombos = etabsData.Braces
                    .Where(DelegateCache.Instance.HasFlagG)
                    .Select(b => b.Key)
                    .Distinct().ToArray();
                do
                {
                    combos = selectedCombos.ToArray();
                    List<Int32> batchSizes = new List<Int32>();
                    // The first `partCount - 1` batches get `Length / partCount` names each, using
                    // integer division. For example, 7 combos with `partCount` 3 gives batch sizes
                    // 2 and 2.
                    for (Int32 index = 0; index < partCount - 1; index++)
                    {
                        Int32 tmp = combos.Length / partCount;
                        batchSizes.Add(tmp);
                    }
                    // The last batch takes the remainder, so every combo lands in exactly one
                    // batch. In the 7-combo example, the sizes become 2, 2 and 3.
                    batchSizes.Add(combos.Length - batchSizes.Sum());
                    batches = new List<String[]>();
                    foreach (int batchSize in batchSizes)
                    {
                        List<String> batch = combos.Take(batchSize).ToList();
                        batches.Add(batch.ToArray());
                        // Drops the names just batched, so the next `Take` starts at the following
                        // combo.
                        combos = combos.Skip(batchSize).ToArray();
                    }
                    forcesTable = null;
                    try
                    {
                        // Each batch is selected for display before its table is read, so every
                        // read returns only that batch's rows. The rows are merged into the first
                        // table.
                        foreach (var strings in batches)
                        {
                            var batchCombos = strings.ToArray();
                            etabs_cSapModel2020.DatabaseTables.SetLoadCombinationsSelectedForDisplay(
                                ref batchCombos);
                            if (forcesTable == null)
                            {
                                forcesTable =
                                    ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994797278));
                            }
                            else
                            {
                                TableData nextTable = ReadTable(etabs_cSapModel2020,
                                    StringDecoder.GetString(994797278));
                                forcesTable.Merge(nextTable);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure discards the partial table and retries the whole read with
                        // one more batch, making each request smaller.
                        forcesTable = null;
                        partCount += 1;
                        // Once more than ten batches would be needed, reading gives up and throws.
                        if (partCount > 10)
                        {
                            throw new Exception(StringDecoder.GetString(994797308));
                        }
                        continue;
                    }
                    break;
                } while (true);

                // Restores the full combination selection after batched reads narrowed it.
                etabs_cSapModel2020.DatabaseTables.SetLoadCombinationsSelectedForDisplay(ref selectedCombos);
                #region SetGlobal
                if (forcesTable != null)
                {
                    // Column positions are looked up by header name in lower case. This keeps the
                    // reads below independent of column order in the returned table.
                    Int32 column1 = forcesTable.ColumnIndex[StringDecoder.GetString(994795633).ToLower()];
                    Int32 column2 = forcesTable.ColumnIndex[StringDecoder.GetString(994797241).ToLower()];
                    Int32 column3 = forcesTable.ColumnIndex[StringDecoder.GetString(994797901).ToLower()];
                    Int32 column4 = forcesTable.ColumnIndex[StringDecoder.GetString(994834397).ToLower()];
                    Int32 column5 = forcesTable.ColumnIndex[StringDecoder.GetString(994797891).ToLower()];
                    Int32 column6 = forcesTable.ColumnIndex[StringDecoder.GetString(994797914).ToLower()];
                    Int32 column7 = forcesTable.ColumnIndex[StringDecoder.GetString(994831620).ToLower()];
                    Int32 column8 = forcesTable.ColumnIndex[StringDecoder.GetString(994827310).ToLower()];
                    Int32 column9 = forcesTable.ColumnIndex[StringDecoder.GetString(994827293).ToLower()];

                    Int32 columnCount = forcesTable.ColumnCount;
                    // `Cells` is one flat array in row-major order. The cell for a row and column
                    // is at `index * columnCount + column`.
                    for (int index = 0; index < forcesTable.RowCount; index++)
                    {
                        // Each row becomes two strings, a length converted to the current units,
                        // and six parsed numbers. Parsing uses the current culture.
                        etabsData.Sectors.Add(
                            (forcesTable.Cells[index * columnCount + column1],
                            forcesTable.Cells[index * columnCount + column2],
                            etabsData.ConvertLength(Double.Parse(forcesTable.Cells[index * columnCount + column3])),
                            Double.Parse(forcesTable.Cells[index * columnCount + column4]),
                            Double.Parse(forcesTable.Cells[index * columnCount + column5]),
                            Double.Parse(forcesTable.Cells[index * columnCount + column6]),
                            Double.Parse(forcesTable.Cells[index * columnCount + column7]),
                            Double.Parse(forcesTable.Cells[index * columnCount + column8]),
                            Double.Parse(forcesTable.Cells[index * columnCount + column9])));
                    }
                }
                #endregion
            }

            #region Columns
            Int32 numberColumns = 0;
            String[] columnFrames = null;
            Int32[] columnOptions = null;
            Double[] columnLocations = null;
            String[] pmmCombos = null;
            Double[] pmmAreas = null;
            Double[] pmmRatios = null;
            String[] vMajorCombos = null;
            Double[] avMajors = null;
            String[] vMinorCombos = null;
            Double[] avMinors = null;
            String[] columnErrors = null;
            String[] columnWarnings = null;
            // Reads column design summaries for a named group. A nonzero return means failure and
            // skips everything after, including `Spans`, beams and scene updates.
            if (etabs_cSapModel2020.DesignConcrete.
                GetSummaryResultsColumn(StringDecoder.GetString(994814032),
                ref numberColumns, ref columnFrames, ref columnOptions, ref columnLocations,
                ref pmmCombos, ref pmmAreas, ref pmmRatios,
                ref vMajorCombos, ref avMajors, ref vMinorCombos, ref avMinors,
                ref columnErrors, ref columnWarnings,
                eItemType.Group) != 0)
            {
                return;
            }

            // One `Segments` entry per returned design location; only the location is
            // unit-converted.
            for (var i = 0; i < numberColumns; i++)
            {
                etabsData.Segments.Add((columnFrames[i], columnOptions[i], etabsData.ConvertLength(columnLocations[i]),
                    pmmCombos[i], pmmAreas[i], pmmRatios[i], vMajorCombos[i],
                    avMajors[i], vMinorCombos[i], avMinors[i], columnErrors[i], columnWarnings[i]));
            }
            #endregion

            #region Summary Results
            // `Spans` is rebuilt here, not at the top, so an earlier return leaves its previous
            // contents in place.
            etabsData.Spans = new List<(string, string, string, double, double, double)>();
            var code = String.Empty;
            etabs_cSapModel2020.DesignConcrete.GetCode(ref code);
            // The combinations selected for this summary are those whose value passes `IsFlagO`.
            // These may differ from the force-table set above.
            var designCombos = etabsData.Braces
                .Where(b => b.Value.IsFlagO())
                .Select(b => b.Key)
                .Distinct().ToArray();
            etabs_cSapModel2020.DatabaseTables.
                SetLoadCombinationsSelectedForDisplay(ref designCombos);
            // The table name is a fixed prefix joined with the active design code, so the table
            // read depends on that code. A null result simply leaves `Spans` empty.
            var tmp1 = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994797933) + code);
            if (tmp1 != null)
            {
                Int32 summaryColumn1 = tmp1.ColumnIndex[StringDecoder.GetString(994795633).ToLower()];
                Int32 summaryColumn2 = tmp1.ColumnIndex[StringDecoder.GetString(994797835).ToLower()];
                Int32 summaryColumn3 = tmp1.ColumnIndex[StringDecoder.GetString(994797848).ToLower()];
                Int32 summaryColumn4 = tmp1.ColumnIndex[StringDecoder.GetString(994834397).ToLower()];
                Int32 summaryColumn5 = tmp1.ColumnIndex[StringDecoder.GetString(994797865).ToLower()];
                Int32 summaryColumn6 = tmp1.ColumnIndex[StringDecoder.GetString(994797884).ToLower()];
                Int32 summaryColumnCount = tmp1.ColumnCount;
                for (int index = 0; index < tmp1.RowCount; index++)
                {
                    // Each summary row holds three strings followed by three parsed numbers. Items
                    // 4 to 6 feed the displacement calculation below.
                    etabsData.Spans.Add(
                        (tmp1.Cells[index * summaryColumnCount + summaryColumn1]
                        , tmp1.Cells[index * summaryColumnCount + summaryColumn2]
                        , tmp1.Cells[index * summaryColumnCount + summaryColumn3]
                        , Double.Parse(tmp1.Cells[index * summaryColumnCount + summaryColumn4])
                        , Double.Parse(tmp1.Cells[index * summaryColumnCount + summaryColumn5])
                        , Double.Parse(tmp1.Cells[index * summaryColumnCount + summaryColumn6])
                        ));
                }
            }

            if (readDesignForces)
            {
                // Both dictionaries are recreated on each forced read, keyed by the summary row's
                // first item.
                etabsData.MaxDisplacements = new Dictionary<String, Double>();
                etabsData.MinDisplacements = new Dictionary<string, double>();
                // Only summary rows passing `MatchesItem3` are processed. Each one is paired with
                // the `Sectors` rows its filter accepts.
                foreach (var summaryRow in etabsData.Spans
                    .Where(DelegateCache.Instance.MatchesItem3))
                {
                    var filter = new ReferencePointFilter
                    {
                        Owner = this,
                        Reference = summaryRow
                    };
                    var row1 = filter.Reference;
                    var diafCols = etabsData.Sectors.Where(filter.MatchesReference).ToArray();

                    if (CollectionHelpers.HasItems(diafCols))
                    {
                        // Projects each candidate through `MeasureDistance` and sorts by the first
                        // item. The second item of the smallest entry becomes `nearest`, whose
                        // items 2 and 3 are used as major and minor forces.
                        var nearest = diafCols
                            .Select(filter.MeasureDistance)
                            .OrderBy(DelegateCache.Instance.GetFirstItem)
                            .First().Item2;
                        // `First()` throws if no `Sections` entry matches the row's name, or if no
                        // `Joints` entry matches that assignment.
                        var selector = new MemberSelector
                        {
                            Assignment = etabsData.Sections.Where(filter.MatchesReferenceName).First()
                        };
                        var section = etabsData.Joints.Where(selector.MatchesKind).First();
                        // Limits scale the summary row's fourth item. For example, a major value
                        // of 400 and an Item4 of 1000 give (1.524 + 12) × 1000 = 13524.
                        var minorLimit = (1.524 + 0.03 * section.GetMinorValue()) * row1.Item4;
                        var majorLimit = (1.524 + 0.03 * section.GetMajorValue()) * row1.Item4;

                        var majorForce = nearest.Item2;
                        // When the limit exceeds the nearest force in magnitude, the force is
                        // raised to the limit's magnitude but keeps its own sign.
                        if (Math.Abs(majorLimit) > Math.Abs(majorForce))
                            majorForce = Math.Sign(nearest.Item2) * Math.Abs(majorLimit);
                        // The factor is the summary value divided by the force. It is raised to at
                        // least 1, so only factors above 1 produce an entry below.
                        double majorFactor = row1.Item5 / majorForce;
                        if (majorFactor < 1)
                            majorFactor = 1;

                        var minorForce = nearest.Item3;
                        if (Math.Abs(minorLimit) > Math.Abs(minorForce))
                            minorForce = Math.Sign(nearest.Item3) * Math.Abs(minorLimit);
                        double minorFactor = row1.Item6 / minorForce;
                        if (minorFactor < 1)
                            minorFactor = 1;

                        if (majorFactor > 1)
                        {
                            double axialForce = Math.Abs(row1.Item4);
                            // Worked example: a factor of 2 gives 0.75 × (1 − 0.5) = 0.375, so an
                            // axial value of 1000 yields about 2666.67.
                            var newValue2 =
                                Math.Abs(axialForce / (0.75 * (1 - (1 / majorFactor))));
                            // When several rows share a key, only the smallest computed value is
                            // kept.
                            if (etabsData.MaxDisplacements.TryGetValue(row1.Item1, out var val))
                            {
                                etabsData.MaxDisplacements[row1.Item1] = Math.Min(newValue2, val);
                            }
                            else
                                etabsData.MaxDisplacements[row1.Item1] = newValue2;
                        }
                        // The minor direction uses the same steps as the major one, writing into
                        // `MinDisplacements`.
                        if (minorFactor > 1)
                        {
                            double axialForce = Math.Abs(row1.Item4);
                            var newValue1 =
                                Math.Abs(axialForce / (0.75 * (1 - (1 / minorFactor))));
                            if (etabsData.MinDisplacements.TryGetValue(row1.Item1, out var val1))
                            {
                                etabsData.MinDisplacements[row1.Item1] = Math.Min(newValue1, val1);
                            }
                            else
                                etabsData.MinDisplacements[row1.Item1] = newValue1;
                        }
                    }
                }
            }
            #endregion

            #region Beams
            Int32 numberBeams = 0;
            String[] beamFrames = null;
            Double[] beamLocations = null;
            String[] topCombos = null;
            Double[] topAreas = null;
            Double[] topAreasRequired = null;
            Double[] topAreasMin = null;
            Double[] topAreasMax = null;
            String[] botCombos = null;
            Double[] botAreas = null;
            Double[] botAreasRequired = null;
            Double[] botAreasMin = null;
            Double[] botAreasMax = null;
            String[] shearCombos = null;
            Double[] shearAreas = null;
            Double[] shearRebars = null;
            Double[] shearRebarsMin = null;
            Double[] shearRebarsMax = null;
            String[] tlCombos = null;
            Double[] tlAreas = null;
            String[] ttCombos = null;
            Double[] ttAreas = null;
            String[] beamErrors = null;
            String[] beamWarnings = null;
            // Reads extended beam summaries, with required, minimum and maximum steel and shear
            // values, into `Ridges`. A nonzero return skips the rest of the method.
            if (etabs_cSapModel2020.DesignConcrete.
                GetSummaryResultsBeam_2(StringDecoder.GetString(994814032),
                ref numberBeams,
                ref beamFrames, ref beamLocations,
                ref topCombos, ref topAreas,
                ref topAreasRequired, ref topAreasMin, ref topAreasMax,
                ref botCombos, ref botAreas,
                ref botAreasRequired, ref botAreasMin, ref botAreasMax,
                ref shearCombos, ref shearAreas,
                ref shearRebars, ref shearRebarsMin, ref shearRebarsMax,
                ref tlCombos, ref tlAreas,
                ref ttCombos, ref ttAreas,
                ref beamErrors, ref beamWarnings,
                eItemType.Group) != 0)
            {
                return;
            }

            // One `Ridges` entry per design location; only the location is converted to the
            // current units.
            for (var i = 0; i < numberBeams; i++)
                etabsData.Ridges.Add((beamFrames[i],
                    etabsData.ConvertLength(beamLocations[i]),
                    topCombos[i], topAreas[i],
                    topAreasRequired[i], topAreasMin[i], topAreasMax[i],
                    botCombos[i], botAreas[i],
                    botAreasRequired[i], botAreasMin[i], botAreasMax[i],
                    shearCombos[i], shearAreas[i],
                    shearRebars[i], shearRebarsMin[i], shearRebarsMax[i],
                    tlCombos[i], tlAreas[i], ttCombos[i], ttAreas[i],
                    beamErrors[i], beamWarnings[i]));

            // This call reuses and overwrites the arrays and count filled above. `Pieces`
            // therefore comes from a second, shorter summary, not from the `Ridges` data.
            if (etabs_cSapModel2020.DesignConcrete.
                    GetSummaryResultsBeam(StringDecoder.GetString(994814032), ref numberBeams,
                        ref beamFrames, ref beamLocations, ref topCombos, ref topAreas,
                        ref botCombos, ref botAreas, ref shearCombos, ref shearAreas,
                        ref tlCombos, ref tlAreas, ref ttCombos, ref ttAreas,
                        ref beamErrors, ref beamWarnings,
                        eItemType.Group) != 0)
            {
                return;
            }
            for (var i = 0; i < numberBeams; i++)
                etabsData.Pieces.Add((beamFrames[i], etabsData.ConvertLength(beamLocations[i]), topCombos[i],
                    topAreas[i], botCombos[i], botAreas[i], shearCombos[i],
                    shearAreas[i], tlCombos[i], tlAreas[i], ttCombos[i], ttAreas[i], beamErrors[i], beamWarnings[i]));

            // Takes a snapshot of the scene keys so each object can be matched against the column
            // `Segments` by name.
            var frameNames =
                EtabsData.SceneObjects.Keys.ToArray();
            for (int i = 0; i < frameNames.Length; i++)
            {
                var selector = new ColumnSelector
                {
                    Name = frameNames[i]
                };
                var mP =
                    winMainThis.EtabsData.Segments
                        .Where(selector.MatchesName)
                        .ToArray();

                if (CollectionHelpers.HasItems(mP))
                {
                    // Per frame, takes the maximum ratio (Item6), the maximum from `GetRestItem1`,
                    // and the maximum Item10 across all its design locations.
                    var maxPmmRatio = mP.Select(DelegateCache.Instance.GetItem6).Max();
                    var maxMajorShear = mP.Select(DelegateCache.Instance.GetRestItem1).Max();
                    var maxMinorShear = mP.Max(b => b.Item10);
                    // Only scene objects that are `NodeMerger` instances receive the maxima; other
                    // object types are left unchanged.
                    if (EtabsData.SceneObjects.TryGetValue(selector.Name, out var sceneObject)
                        && sceneObject is NodeMerger merger)
                    {
                        merger.MaxPmmRatio = maxPmmRatio;
                        merger.MaxMajorShear = maxMajorShear;
                        merger.MaxMinorShear = maxMinorShear;
                    }
                }
            }
            #endregion
        }
    }
}
