/*
 * Reads concrete pier design results from the connected ETABS model into the etabsData lists
 * through the CSi database tables. When shear forces are requested, it also defines leg groups and
 * section cuts in the model, applies them, and reads the cut forces back. The steps run in a fixed
 * order: units and a damping ratio, then two design tables read in load-combination chunks, then
 * section geometry matched against arc-based wall members of MBuilding, then the optional
 * horizontal part. Every table comes from ReadTable, with cells stored row by row, so a cell sits
 * at row * column count + column index. A single ReadContext is shared with the helper filter
 * objects and carries combination names and the leg prefix between stages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using CSiAPIv1;
using devDept.Geometry;

namespace PrilaFens
{
    public partial class WinMain : Fluent.RibbonWindow, IComponentConnector
    {
        /// <summary>
        /// When isEtabs22 is false, the model is unlocked before the editable table is read, and
        /// analysis and concrete design are rerun after the edits are applied. When it is true,
        /// both steps are skipped and the model is unlocked only at the very end. readShearForces
        /// gates everything from the horizontal force table onward. When IsConnectedEtabs is false,
        /// the method does nothing and etabsData is left untouched.
        /// </summary>
        internal void XReadPierDesign(bool isEtabs22, bool readShearForces)
        {
            // The same context instance is handed to GroupNameFilter2 and GroupMatcher below and
            // later receives CombinationNames and LegPrefix, so those filters see values set by
            // earlier stages.
            var context = new ReadContext();
            context.Owner = this;

            if (IsConnectedEtabs)
            {
                // A failed unit read reports through ErrRead and returns before any etabsData list
                // is replaced, so the lists keep whatever an earlier read left in them.
                if (!GetUnits_2020())
                {
                    ErrRead();
                    return;
                }

                try
                {
                    // No row offset is added to keyIndex, so the key is taken from the first row
                    // of the settings table. The first Properties entry whose key the filter
                    // accepts supplies SelectedDampingRatio. First throws when nothing matches,
                    // and that case lands in the catch below like any other failure.
                    var keyFilter = new LayerStyleKeyFilter();
                    TableData settingsTable = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994797875));
                    int keyIndex = settingsTable.ColumnIndex[StringDecoder.GetString(994798050).ToLower()];
                    keyFilter.Key = settingsTable.Cells[keyIndex];
                    etabsData.SelectedDampingRatio = etabsData.Properties.Where(keyFilter.MatchesKey).First().Value.DampingRatio;
                }
                catch (Exception exc0)
                {
                    // Any failure here is rethrown as a plain Exception whose message is a decoded
                    // prefix followed by the original message, and this ends the whole read.
                    throw new Exception(StringDecoder.GetString(994797964) + exc0.Message);
                }

                // All five result lists are replaced before checking whether design results exist,
                // so a model without results returns with empty lists rather than stale ones.
                etabsData.Corners = new List<(string, string, string, string, string, double, double, double, double, double, double)>();
                etabsData.Lanes = new List<(string, string, string, string, string, string, double, double, double, double, double, double)>();
                etabsData.Slabs = new List<(string, string, string, string, string, double, double, string, double, double, double, double, double, double)>();
                etabsData.Bands = new List<(string, string, string, string, string, double, double, double)>();
                etabsData.Strips = new List<(string, string, string, string, string, string, string, string, string, double, double, double, double, double, double)>();

                if (!etabs_cSapModel2020.DesignConcrete.GetResultsAvailable())
                    return;

                // numberOfTables is the number of chunks the combination keys are split into. It
                // starts at one, so the first attempt displays every combination at once, and it
                // grows by one after each failed attempt.
                int numberOfTables = 1;

                // Distinct keys of the Braces entries accepted by HasFlagO. These are the
                // combinations whose design rows are read from both tables.
                string[] combinationKeys = etabsData.Braces.Where(DelegateCache.Instance.HasFlagO).Select(b => b.Key).Distinct().ToArray();

                TableData designTable = null, legTable = null;

                // Each pass splits the keys into numberOfTables chunks and reads both tables once
                // per chunk, merging the pieces. A failure anywhere throws away both partial
                // tables and retries with one more chunk.
                while (true)
                {
                    #region read vertical

                    var tableKeys = combinationKeys.ToArray();

                    var segments = new List<int>();

                    // The first numberOfTables - 1 chunks each get the integer quotient, and the
                    // last chunk gets the remainder. Example: 23 keys in 3 chunks gives 7, 7 and
                    // 23 - 14 = 9. With one chunk the loop does not run and the single chunk holds
                    // all keys. With 2 keys in 3 chunks the sizes are 0, 0 and 2.
                    for (int seg = 0; seg < numberOfTables - 1; seg++)
                    {
                        int chunk_size = tableKeys.Length / numberOfTables;
                        segments.Add(chunk_size);
                    }

                    segments.Add(tableKeys.Length - segments.Sum());

                    var loadCombinations = new List<string[]>();

                    // Take then Skip on the shrinking tableKeys array makes the chunks consecutive
                    // and disjoint, and together they cover every key exactly once.
                    foreach (int k in segments)
                    {
                        var loadsForTable = tableKeys.Take(k).ToList();
                        loadCombinations.Add(loadsForTable.ToArray());
                        tableKeys = tableKeys.Skip(k).ToArray();
                    }

                    // Both tables are cleared at the start of every attempt, so rows read before a
                    // failed chunk never mix into the next attempt's merge.
                    designTable = null;
                    legTable = null;

                    try
                    {
                        foreach (var key in loadCombinations)
                        {
                            // The selection call takes its array by ref, so a fresh copy of the
                            // chunk is passed each time.
                            string[] loadsToDisplay = key.ToArray();

                            // The display selection decides which combination rows ReadTable
                            // returns, so each chunk's rows are read right after its own selection
                            // is set.
                            etabs_cSapModel2020.DatabaseTables.SetLoadCombinationsSelectedForDisplay(ref loadsToDisplay);

                            // The first chunk creates each table. Later chunks are read into a
                            // temporary table and merged into it, so the final table holds rows
                            // for all chunks.
                            if (designTable == null)
                            {
                                designTable = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994797683));
                            }
                            else
                            {
                                var table_00 = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994797683));
                                designTable.Merge(table_00);
                            }

                            if (legTable == null)
                            {
                                legTable = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994797591));
                            }
                            else
                            {
                                var table_01 = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994797591));
                                legTable.Merge(table_01);
                            }
                        }
                    }
                    catch
                    {
                        // Any exception in any chunk drops both tables, not just the one that
                        // failed, because the two must cover the same combinations.
                        designTable = null;
                        legTable = null;
                        numberOfTables++;

                        // The check follows the increment, so attempts are made with 1 through 10
                        // chunks. The tenth failure raises the count to 11 and throws instead of
                        // retrying.
                        if (numberOfTables > 10)
                            throw new Exception(StringDecoder.GetString(994797308));

                        continue;
                    }

                    // Reached only after every chunk has been read and merged into both tables.
                    break;
                }

                // Column positions are looked up once by lower-cased decoded names before the rows
                // are walked. The same decoded ids are used again for the matching columns of
                // legTable below.
                int designStoryIndex = designTable.ColumnIndex[StringDecoder.GetString(994818957).ToLower()];
                int designPierIndex = designTable.ColumnIndex[StringDecoder.GetString(994797601).ToLower()];
                int designLabelIndex = designTable.ColumnIndex[StringDecoder.GetString(994797241).ToLower()];
                int designComboIndex = designTable.ColumnIndex[StringDecoder.GetString(994797848).ToLower()];
                int designValue1Index = designTable.ColumnIndex[StringDecoder.GetString(994834397).ToLower()];
                int designValue2Index = designTable.ColumnIndex[StringDecoder.GetString(994797891).ToLower()];
                int designValue3Index = designTable.ColumnIndex[StringDecoder.GetString(994797914).ToLower()];
                int designValue4Index = designTable.ColumnIndex[StringDecoder.GetString(994831620).ToLower()];
                int designValue5Index = designTable.ColumnIndex[StringDecoder.GetString(994827310).ToLower()];
                int designValue6Index = designTable.ColumnIndex[StringDecoder.GetString(994827293).ToLower()];

                // The number of columns is the row stride into the flat Cells array.
                int fieldsCount = designTable.ColumnNames.Length;

                // Each row becomes one Corners tuple: story, pier, label, suffix, combination, and
                // six parsed numbers. double.Parse has no guard here, so a non-numeric cell throws
                // out of the method.
                for (int t = 0; t < designTable.RowCount; t++)
                {
                    // suffix stays empty unless the label splits into a prefix that Braces
                    // recognises.
                    string suffix = string.Empty;
                    string label = designTable.Cells[t * fieldsCount + designLabelIndex];
                    string[] labelParts = label.Split('-');

                    // Labels with a '-' are rejoined without their last part, using the decoded
                    // separator. If any Braces entry matches that prefix, the prefix becomes the
                    // label and the last part becomes the suffix. Example: a label with parts A,
                    // B, C gives key A + separator + B; on a match, the suffix is C. Labels with
                    // no '-', or whose prefix matches nothing, keep the full text and an empty
                    // suffix.
                    if (labelParts.Length > 1)
                    {
                        var splitter = new LabelSplitter();
                        splitter.Key = string.Join(StringDecoder.GetString(994836406), labelParts.Take(labelParts.Length - 1));

                        if (etabsData.Braces.Any(splitter.MatchesKey))
                        {
                            label = splitter.Key;
                            suffix = labelParts.Last();
                        }
                    }

                    etabsData.Corners.Add((
                                designTable.Cells[t * fieldsCount + designStoryIndex],
                                designTable.Cells[t * fieldsCount + designPierIndex],
                                label,
                                suffix,
                                designTable.Cells[t * fieldsCount + designComboIndex],
                                double.Parse(designTable.Cells[t * fieldsCount + designValue1Index]),
                                double.Parse(designTable.Cells[t * fieldsCount + designValue2Index]),
                                double.Parse(designTable.Cells[t * fieldsCount + designValue3Index]),
                                double.Parse(designTable.Cells[t * fieldsCount + designValue4Index]),
                                double.Parse(designTable.Cells[t * fieldsCount + designValue5Index]),
                                double.Parse(designTable.Cells[t * fieldsCount + designValue6Index])));
                }

                int legStoryIndex = legTable.ColumnIndex[StringDecoder.GetString(994818957).ToLower()];
                int legPierIndex = legTable.ColumnIndex[StringDecoder.GetString(994797601).ToLower()];
                int legStationIndex = legTable.ColumnIndex[StringDecoder.GetString(994813973).ToLower()];
                int legLocationIndex = legTable.ColumnIndex[StringDecoder.GetString(994795865).ToLower()];

                // The optional column is read only when some column name passes IsTokenMatch1.
                // Otherwise the index stays -1 and every Lanes row gets an empty string in that
                // slot.
                int legOptionalIndex = -1;
                if (legTable.ColumnNames.Any(DelegateCache.Instance.IsTokenMatch1))
                    legOptionalIndex = legTable.ColumnIndex[StringDecoder.GetString(994810628).ToLower()];

                int legComboIndex = legTable.ColumnIndex[StringDecoder.GetString(994797848).ToLower()];
                int legValue1Index = legTable.ColumnIndex[StringDecoder.GetString(994834397).ToLower()];
                int legValue2Index = legTable.ColumnIndex[StringDecoder.GetString(994797891).ToLower()];
                int legValue3Index = legTable.ColumnIndex[StringDecoder.GetString(994797914).ToLower()];
                int legValue4Index = legTable.ColumnIndex[StringDecoder.GetString(994831620).ToLower()];
                int legValue5Index = legTable.ColumnIndex[StringDecoder.GetString(994827310).ToLower()];
                int legValue6Index = legTable.ColumnIndex[StringDecoder.GetString(994827293).ToLower()];

                int legFieldsCount = legTable.ColumnNames.Length;

                // Each row becomes one Lanes tuple. Item3 is the cell from the column looked up as
                // legStationIndex, and it is the key the Zones step groups by later.
                for (int i = 0; i < legTable.RowCount; i++)
                {
                    etabsData.Lanes.Add((
                        legTable.Cells[i * legFieldsCount + legStoryIndex],
                        legTable.Cells[i * legFieldsCount + legPierIndex],
                        legTable.Cells[i * legFieldsCount + legStationIndex],
                        legTable.Cells[i * legFieldsCount + legLocationIndex],
                        legOptionalIndex >= 0 ? legTable.Cells[i * legFieldsCount + legOptionalIndex] : string.Empty,
                        legTable.Cells[i * legFieldsCount + legComboIndex],
                        double.Parse(legTable.Cells[i * legFieldsCount + legValue1Index]),
                        double.Parse(legTable.Cells[i * legFieldsCount + legValue2Index]),
                        double.Parse(legTable.Cells[i * legFieldsCount + legValue3Index]),
                        double.Parse(legTable.Cells[i * legFieldsCount + legValue4Index]),
                        double.Parse(legTable.Cells[i * legFieldsCount + legValue5Index]),
                        double.Parse(legTable.Cells[i * legFieldsCount + legValue6Index])));
                }

                // When this table comes back null, the section rows and wall-member matching are
                // skipped, but the shear-force part below still runs.
                TableData sectionTable = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994797626));

                if (sectionTable != null)
                {
                    // Returns the position of the decoded column id when any column name passes
                    // the given predicate, and -1 otherwise. The predicate only decides whether to
                    // look the column up at all.
                    Func<Func<string, bool>, int, int> optionalIndex = (hasColumn, id) =>
                        sectionTable.ColumnNames.Any(hasColumn) ? sectionTable.ColumnIndex[StringDecoder.GetString(id).ToLower()] : -1;

                    int sectionStoryIndex = sectionTable.ColumnIndex[StringDecoder.GetString(994818957).ToLower()];
                    int sectionPierIndex = sectionTable.ColumnIndex[StringDecoder.GetString(994797601).ToLower()];
                    int sectionNameIndex = sectionTable.ColumnIndex[StringDecoder.GetString(994797901).ToLower()];
                    int sectionLocationIndex = sectionTable.ColumnIndex[StringDecoder.GetString(994797796).ToLower()];

                    int optLabelIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch2, 994810645);
                    int optFirstIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch3, 994810667);
                    int optTextIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch4, 994810681);
                    int startXIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch5, 994810831);
                    int startYIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch6, 994810819);
                    int endXIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch7, 994810839);
                    int endYIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch8, 994810859);
                    int optThirdIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch9, 994810879);
                    int optFourthIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch10, 994810866);
                    int optSecondIndex = optionalIndex(DelegateCache.Instance.IsTokenMatch11, 994810754);

                    // These lookups are made only for the lookup itself. Their results are
                    // discarded, so their one effect is whatever ColumnIndex does when a decoded
                    // name is absent, before any row is read.
                    foreach (int requiredId in new[] { 994797815, 994797702, 994797718, 994797728, 994797747, 994798402, 994798445, 994798463, 994798345, 994798364, 994798355, 994798369 })
                        _ = sectionTable.ColumnIndex[StringDecoder.GetString(requiredId).ToLower()];

                    int sectionFieldsCount = sectionTable.ColumnNames.Length;

                    // Parses the cell at the given column for the given row, or yields 0 when the
                    // index is not positive. Absent optional columns therefore contribute zeros,
                    // not errors.
                    Func<int, int, double> optionalDouble = (row, index) =>
                        index > 0 ? double.Parse(sectionTable.Cells[row * sectionFieldsCount + index]) : 0d;

                    for (int t = 0; t < sectionTable.RowCount; t++)
                    {
                        // Any failure while building a row, such as a parse error, is replaced by
                        // an exception with a decoded message, and reading stops there.
                        try
                        {
                            // Slabs layout used later: Item6 and Item7 feed the arc maxima, Item9
                            // and Item10 go into Openings, and Item11 to Item14 are the start X,
                            // start Y, end X and end Y of the segment.
                            etabsData.Slabs.Add((
                                sectionTable.Cells[t * sectionFieldsCount + sectionStoryIndex],
                                sectionTable.Cells[t * sectionFieldsCount + sectionPierIndex],
                                sectionTable.Cells[t * sectionFieldsCount + sectionNameIndex],
                                sectionTable.Cells[t * sectionFieldsCount + sectionLocationIndex],
                                optLabelIndex > 0 ? sectionTable.Cells[t * sectionFieldsCount + optLabelIndex] : string.Empty,
                                optionalDouble(t, optFirstIndex),
                                optionalDouble(t, optSecondIndex),
                                optTextIndex > 0 ? sectionTable.Cells[t * sectionFieldsCount + optTextIndex] : string.Empty,
                                optionalDouble(t, optThirdIndex),
                                optionalDouble(t, optFourthIndex),
                                optionalDouble(t, startXIndex),
                                optionalDouble(t, startYIndex),
                                optionalDouble(t, endXIndex),
                                optionalDouble(t, endYIndex)));
                        }
                        catch
                        {
                            throw new Exception(StringDecoder.GetString(994798388));
                        }
                    }

                    // The candidates are members that are DynamicValue, capped, with an active
                    // finish, whose primary key is an ArcEntity and whose InitialState is set.
                    // Only these can receive values from the section rows.
                    StructuralMember[] wallMembers = MBuilding.GetMembers().Where(b =>
                        b is DynamicValue value && value.IsCapped() && value.GetFinish().IsActive() &&
                        b.GetPrimaryKey() is ArcEntity && b.InitialState != null).ToArray();

                    // Every candidate arc is reset first. The -1 sentinels let the first Math.Max
                    // with a section value replace them, and IsEnabled starts true so arcs that no
                    // section matches stay enabled.
                    foreach (StructuralMember member in wallMembers)
                    {
                        var arc = member.GetPrimaryKey() as ArcEntity;
                        arc.CachedStart = -1d;
                        arc.Ratio = -1d;
                        arc.CachedEnd = -1d;
                        arc.Limit = -1d;
                        arc.Report = null;
                        arc.IsEnabled = true;
                    }

                    foreach (var section in etabsData.Slabs)
                    {
                        // The record wraps the row so its MatchesSegment method can serve as the
                        // member filter below.
                        var record = new SegmentRecord();
                        record.Record = section;

                        // The search box is the segment's bounding rectangle padded by one unit on
                        // each side. Example: start (10, 5) and end (14, 5) give X in [9, 15] and
                        // Y in [4, 6].
                        double minX = Math.Min(record.Record.Item11, record.Record.Item13) - 1d;
                        double maxX = Math.Max(record.Record.Item11, record.Record.Item13) + 1d;
                        double minY = Math.Min(record.Record.Item12, record.Record.Item14) - 1d;
                        double maxY = Math.Max(record.Record.Item12, record.Record.Item14) + 1d;

                        (DynamicValue, double)[] candidates = wallMembers.Where(record.MatchesSegment).Cast<DynamicValue>()
                            .Where(b =>
                            {
                                // Both of a member's first two points must fall inside the padded
                                // box. A member with only one end inside is not a candidate.
                                Point2D start = (Point2D)b.GetPointList()[0];
                                Point2D end = (Point2D)b.GetPointList()[1];
                                return start.X >= minX && start.X <= maxX && start.Y >= minY && start.Y <= maxY &&
                                       end.X >= minX && end.X <= maxX && end.Y >= minY && end.Y <= maxY;
                            })
                            .Select(DelegateCache.Instance.ToScoredElement)
                            .OrderBy(b => b.Item2)
                            .ToArray();

                        if (CollectionHelpers.HasAny(candidates))
                        {
                            var first = candidates.First();

                            // Every candidate arc takes the larger of its stored value and the
                            // row's Item6 and Item7, and its Report is cleared. Only the
                            // lowest-scored candidate is enabled. The maxima build up across all
                            // matching sections, but IsEnabled is overwritten each time, so the
                            // last matching section decides it. Example: CachedStart -1, then rows
                            // 3.2 and 2.5 leave 3.2.
                            foreach (var candidate in candidates)
                            {
                                var arc = candidate.Item1.GetPrimaryKey() as ArcEntity;
                                arc.CachedStart = Math.Max(record.Record.Item6, arc.CachedStart);
                                arc.Ratio = Math.Max(record.Record.Item7, arc.Ratio);
                                arc.Report = null;
                                arc.IsEnabled = ReferenceEquals(candidate.Item1, first.Item1);
                            }
                        }
                    }
                }

                #endregion read vertical

                #region read shearForces
                if (readShearForces)
                {
                    #region read horizontal

                    // Reads the horizontal force rows into Bands. Any exception ends this table
                    // quietly, rows added before it stay, and the method continues with the next
                    // table.
                    try
                    {
                        TableData forceTable = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994798503));

                        int forceStoryIndex = forceTable.ColumnIndex[StringDecoder.GetString(994818957).ToLower()];
                        int forceText1Index = forceTable.ColumnIndex[StringDecoder.GetString(994798147).ToLower()];
                        int forceText2Index = forceTable.ColumnIndex[StringDecoder.GetString(994798161).ToLower()];
                        int forceText3Index = forceTable.ColumnIndex[StringDecoder.GetString(994798183).ToLower()];
                        int forceText4Index = forceTable.ColumnIndex[StringDecoder.GetString(994798196).ToLower()];
                        int forceValue1Index = forceTable.ColumnIndex[StringDecoder.GetString(994814065).ToLower()];
                        int forceValue2Index = forceTable.ColumnIndex[StringDecoder.GetString(994813959).ToLower()];
                        int forceValue3Index = forceTable.ColumnIndex[StringDecoder.GetString(994798090).ToLower()];

                        // ColumnCount serves as the row stride for this table and the later ones
                        // read in this branch.
                        int forceStride = forceTable.ColumnCount;

                        for (int t = 0; t < forceTable.RowCount; t++)
                        {
                            etabsData.Bands.Add((
                                    forceTable.Cells[t * forceStride + forceStoryIndex],
                                    forceTable.Cells[t * forceStride + forceText1Index],
                                    forceTable.Cells[t * forceStride + forceText2Index],
                                    forceTable.Cells[t * forceStride + forceText3Index],
                                    forceTable.Cells[t * forceStride + forceText4Index],
                                    double.Parse(forceTable.Cells[t * forceStride + forceValue1Index]),
                                    double.Parse(forceTable.Cells[t * forceStride + forceValue2Index]),
                                    double.Parse(forceTable.Cells[t * forceStride + forceValue3Index])));
                        }
                    }
                    catch { }

                    #endregion read horizontal

                    #region read area assignments

                    // Load cases are cleared and only the first distinct key accepted by
                    // HasFlagOAlt is selected, so the area table is read under that single
                    // combination. Any failure here is swallowed like the previous table's.
                    try
                    {
                        string[] noLoadCases = new string[0];
                        string[] firstCombination = etabsData.Braces.Where(DelegateCache.Instance.HasFlagOAlt).Select(b => b.Key).Distinct().Take(1).ToArray();

                        etabs_cSapModel2020.DatabaseTables.SetLoadCasesSelectedForDisplay(ref noLoadCases);
                        etabs_cSapModel2020.DatabaseTables.SetLoadCombinationsSelectedForDisplay(ref firstCombination);

                        TableData areaTable = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994798104));

                        int areaStoryIndex = areaTable.ColumnIndex[StringDecoder.GetString(994818957).ToLower()];
                        int areaText1Index = areaTable.ColumnIndex[StringDecoder.GetString(994798132).ToLower()];
                        int areaText2Index = areaTable.ColumnIndex[StringDecoder.GetString(994795633).ToLower()];
                        int areaText3Index = areaTable.ColumnIndex[StringDecoder.GetString(994798279).ToLower()];
                        int areaText4Index = areaTable.ColumnIndex[StringDecoder.GetString(994795645).ToLower()];
                        int areaStationIndex = areaTable.ColumnIndex[StringDecoder.GetString(994813973).ToLower()];
                        int areaLocationIndex = areaTable.ColumnIndex[StringDecoder.GetString(994795865).ToLower()];

                        // Both optional columns start at -1 and are looked up only when a column
                        // name passes the matching predicate. Their cells are read only for a
                        // positive index, otherwise an empty string is stored.
                        int areaOptional1Index = -1;
                        if (areaTable.ColumnNames.Any(DelegateCache.Instance.IsTokenMatch12))
                            areaOptional1Index = areaTable.ColumnIndex[StringDecoder.GetString(994810628).ToLower()];

                        int areaOptional2Index = -1;
                        if (areaTable.ColumnNames.Any(DelegateCache.Instance.IsTokenMatch13))
                            areaOptional2Index = areaTable.ColumnIndex[StringDecoder.GetString(994810768).ToLower()];

                        int areaValue1Index = areaTable.ColumnIndex[StringDecoder.GetString(994805085).ToLower()];
                        int areaValue2Index = areaTable.ColumnIndex[StringDecoder.GetString(994805076).ToLower()];
                        int areaValue3Index = areaTable.ColumnIndex[StringDecoder.GetString(994824605).ToLower()];
                        int areaValue4Index = areaTable.ColumnIndex[StringDecoder.GetString(994795557).ToLower()];
                        int areaValue5Index = areaTable.ColumnIndex[StringDecoder.GetString(994827310).ToLower()];
                        int areaValue6Index = areaTable.ColumnIndex[StringDecoder.GetString(994827293).ToLower()];

                        int areaStride = areaTable.ColumnCount;

                        for (int i = 0; i < areaTable.RowCount; i++)
                        {
                            // Strips rows keep Item3 and Item5, which the leg groups later pair up
                            // as (Item5, Item3).
                            etabsData.Strips.Add((
                                areaTable.Cells[i * areaStride + areaStoryIndex],
                                areaTable.Cells[i * areaStride + areaText1Index],
                                areaTable.Cells[i * areaStride + areaText2Index],
                                areaTable.Cells[i * areaStride + areaText3Index],
                                areaTable.Cells[i * areaStride + areaText4Index],
                                areaTable.Cells[i * areaStride + areaStationIndex],
                                areaTable.Cells[i * areaStride + areaLocationIndex],
                                areaOptional1Index > 0 ? areaTable.Cells[i * areaStride + areaOptional1Index] : string.Empty,
                                areaOptional2Index > 0 ? areaTable.Cells[i * areaStride + areaOptional2Index] : string.Empty,
                                double.Parse(areaTable.Cells[i * areaStride + areaValue1Index]),
                                double.Parse(areaTable.Cells[i * areaStride + areaValue2Index]),
                                double.Parse(areaTable.Cells[i * areaStride + areaValue3Index]),
                                double.Parse(areaTable.Cells[i * areaStride + areaValue4Index]),
                                double.Parse(areaTable.Cells[i * areaStride + areaValue5Index]),
                                double.Parse(areaTable.Cells[i * areaStride + areaValue6Index])));
                        }
                    }
                    catch { }

                    #endregion read area assignments

                    #region read wall groups and sections

                    // Openings and Markers are created only in this branch, so without
                    // readShearForces they keep their earlier contents.
                    etabsData.Openings = new List<(string, string, string, string, int, FrameLine, double, double, double, List<(string, string)>)>();
                    etabsData.Markers = new List<(string, string, string, string)>();

                    // No try surrounds this table or the next, so a missing table or column here
                    // throws out of the method. The column positions are looked up again for every
                    // row.
                    TableData groupTable = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994798292));
                    int groupStride = groupTable.ColumnCount;

                    for (int i = 0; i < groupTable.RowCount; i++)
                    {
                        etabsData.Markers.Add((
                            groupTable.Cells[i * groupStride + groupTable.ColumnIndex[StringDecoder.GetString(994818957).ToLower()]],
                            groupTable.Cells[i * groupStride + groupTable.ColumnIndex[StringDecoder.GetString(994798323).ToLower()]],
                            groupTable.Cells[i * groupStride + groupTable.ColumnIndex[StringDecoder.GetString(994795633).ToLower()]],
                            groupTable.Cells[i * groupStride + groupTable.ColumnIndex[StringDecoder.GetString(994798215).ToLower()]]));
                    }

                    etabsData.Notes = new List<(string, string, string, string, string, List<string>)>();

                    TableData wallSectionTable = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994798228));
                    int wallSectionStride = wallSectionTable.ColumnCount;

                    for (int i = 0; i < wallSectionTable.RowCount; i++)
                    {
                        // Item6 collects up to four cells from the row, with entries that
                        // IsNonEmpty rejects filtered out, so its length varies from zero to four.
                        etabsData.Notes.Add((
                            wallSectionTable.Cells[i * wallSectionStride + wallSectionTable.ColumnIndex[StringDecoder.GetString(994818957).ToLower()]],
                            wallSectionTable.Cells[i * wallSectionStride + wallSectionTable.ColumnIndex[StringDecoder.GetString(994798147).ToLower()]],
                            wallSectionTable.Cells[i * wallSectionStride + wallSectionTable.ColumnIndex[StringDecoder.GetString(994798161).ToLower()]],
                            wallSectionTable.Cells[i * wallSectionStride + wallSectionTable.ColumnIndex[StringDecoder.GetString(994798183).ToLower()]],
                            wallSectionTable.Cells[i * wallSectionStride + wallSectionTable.ColumnIndex[StringDecoder.GetString(994798196).ToLower()]],
                            new List<string>(new string[]
                            {
                                wallSectionTable.Cells[i * wallSectionStride + wallSectionTable.ColumnIndex[StringDecoder.GetString(994798257).ToLower()]],
                                wallSectionTable.Cells[i * wallSectionStride + wallSectionTable.ColumnIndex[StringDecoder.GetString(994798916).ToLower()]],
                                wallSectionTable.Cells[i * wallSectionStride + wallSectionTable.ColumnIndex[StringDecoder.GetString(994798939).ToLower()]],
                                wallSectionTable.Cells[i * wallSectionStride + wallSectionTable.ColumnIndex[StringDecoder.GetString(994798958).ToLower()]]
                            }.Where(DelegateCache.Instance.IsNonEmpty))));
                    }

                    // Markers are grouped by Item4, which becomes each group's label. Notes are
                    // kept only when the lower-cased Item3 equals the decoded text, and are then
                    // grouped by Item1.
                    var wallGroupsByName = etabsData.Markers.GroupBy(b => b.Item4).ToArray();
                    var wallSectionsByStory = etabsData.Notes.Where(b => b.Item3.ToLower() == StringDecoder.GetString(994810787)).GroupBy(b => b.Item1).ToArray();

                    // Every marker group is paired with every Notes grouping, so the number of leg
                    // groups tried is their product. Pairs that no force row matches are skipped
                    // by the check below.
                    for (int groupNumber = 0; groupNumber < wallGroupsByName.Length; groupNumber++)
                    {
                        var groupFilter = new GroupNameFilter2();
                        groupFilter.Help = context;
                        groupFilter.Group = wallGroupsByName[groupNumber];
                        groupFilter.Label = groupFilter.Group.Key;

                        foreach (var sectionGroup in wallSectionsByStory)
                        {
                            var legGroup = new LegGroup();
                            legGroup.Parent = groupFilter;
                            legGroup.Code = sectionGroup.Key;

                            // The leg's sections are the Notes rows that its parent filter
                            // accepts, mapped through ToItem5Item6.
                            legGroup.Sections = sectionGroup.Where(legGroup.Parent.HasMatchingGroup).Select(DelegateCache.Instance.ToItem5Item6).ToArray();

                            // Distinct (Item5, Item3) pairs from the Strips rows this leg group
                            // accepts. HasPair uses them to select force rows.
                            legGroup.Pairs = etabsData.Strips.Where(legGroup.MatchesRecord).Select(b => (b.Item5, b.Item3)).Distinct().ToArray();

                            // This is a deferred LINQ query, so the Bands filter runs again each
                            // time it is enumerated: for Any, Max and Min below, and once per
                            // section group in the loop.
                            var legForces = etabsData.Bands.Where(legGroup.HasPair).Select(legGroup.BuildRecord);

                            // A leg group that no force row matches has no elevation and is
                            // skipped.
                            var elevations = legForces.Select(DelegateCache.Instance.GetItem5Value).Distinct();
                            if (!elevations.Any())
                                continue;
                            // The highest and lowest distinct elevations of the leg's force rows.
                            // One of the two is chosen for each section group below.
                            double maxElevation = elevations.Max();
                            double minElevation = elevations.Min();

                            // Slabs rows the leg group accepts are grouped by GetRestItem1Text.
                            // Each group yields one PierSegment built from its first row only.
                            foreach (var sectionGrouping in etabsData.Slabs.Where(legGroup.MatchesLayer).GroupBy(DelegateCache.Instance.GetRestItem1Text).ToArray())
                            {
                                var segment = new PierSegment();
                                segment.Leg = legGroup;

                                var firstSection = sectionGrouping.First();
                                string location = firstSection.Item3;

                                // A first-row Item3 equal to the decoded text places the segment
                                // at the leg's highest elevation; any other value places it at the
                                // lowest.
                                segment.Elevation = location == StringDecoder.GetString(994798973) ? maxElevation : minElevation;
                                segment.Segment = new Segment2D(firstSection.Item11, firstSection.Item12, firstSection.Item13, firstSection.Item14);

                                // The 2D segment is lifted to a horizontal 3D line at the chosen
                                // elevation. That line gives the FrameLine and the angle stored
                                // with the leg.
                                var line = new Segment3D(segment.Segment.P0.X, segment.Segment.P0.Y, segment.Elevation,
                                    segment.Segment.P1.X, segment.Segment.P1.Y, segment.Elevation);

                                // Force rows on this segment are swapped and expanded into pairs,
                                // de-duplicated, and grouped by their first text. Only groups
                                // accepted by HasDuplicateGroup are kept and flattened. The first
                                // element of each resulting pair is the area name later assigned
                                // to the leg's group.
                                var areaPairs = legForces.Where(segment.IsOnSegment)
                                    .Select(DelegateCache.Instance.SwapItems).ToList()
                                    .SelectMany(DelegateCache.Instance.ExpandItems)
                                    .Distinct()
                                    .GroupBy(DelegateCache.Instance.GetFirstText)
                                    .Where(DelegateCache.Instance.HasDuplicateGroup)
                                    .SelectMany(DelegateCache.Instance.SelectGroupItems)
                                    .ToList();

                                // Openings layout used later: Item1 leg code, Item2 group label,
                                // Item3 location, Item4 section group key, Item5 its id, Item6 the
                                // line, Item7 its angle, Item8 and Item9 from the slab row, Item10
                                // the area pairs.
                                etabsData.Openings.Add((segment.Leg.Code, segment.Leg.Parent.Label, location, sectionGrouping.Key,
                                    GetID(sectionGrouping.Key), new FrameLine(line.P0, line.P1), Angle(line),
                                    firstSection.Item9, firstSection.Item10, areaPairs));
                            }
                        }
                    }

                    #endregion read wall groups and sections

                    #region read design values per leg

                    // Zones and Curves are rebuilt from scratch on each read, like the other
                    // result lists.
                    etabsData.Zones = new List<((string, string, string), string, List<(double, double, double, double, double, double)>)>();
                    etabsData.Curves = new List<((string, string, string, string, int), string, List<double>)>();

                    // The names stored here are the filter for section cut rows further down, so a
                    // combination left out here never reaches Curves.
                    context.CombinationNames = etabsData.Braces.Where(DelegateCache.Instance.HasFlagOB).Select(DelegateCache.Instance.GetKeyNi).ToArray();

                    // For each Openings group from ToTripleA, the matching Lanes rows are grouped
                    // by Item3. Each group adds one Zones entry holding its six numbers per row.
                    foreach (var legsByPier in etabsData.Openings.GroupBy(DelegateCache.Instance.ToTripleA))
                    {
                        var matcher = new GroupMatcher();
                        matcher.Owner = context;
                        matcher.Group = legsByPier;

                        foreach (var shearGroup in etabsData.Lanes.Where(matcher.MatchesGroup).ToArray().GroupBy(b => b.Item3))
                        {
                            etabsData.Zones.Add((matcher.Group.Key, shearGroup.Key,
                                shearGroup.Select(b => (b.Item7, b.Item8, b.Item9, b.Item10, b.Item11, b.Item12)).ToList()));
                        }
                    }

                    #endregion read design values per leg

                    #region define leg groups and section cuts

                    // The prefix is used three ways: to filter the editable table, to pick old
                    // groups to delete, and to build each leg name through GetLegName.
                    context.LegPrefix = StringDecoder.GetString(994798967);

                    string groupName = string.Empty;
                    int tableVersion = 0;

                    // Before ETABS 22, the model is unlocked here, before the table edits. In the
                    // other case it is unlocked only after the final display selections.
                    if (!isEtabs22)
                        etabs_cSapModel2020.SetModelIsLocked(false);

                    string[] fieldKeys = null;
                    int recordCount = 0;
                    string[] tableCells = null;

                    // groupName is empty and tableVersion, fieldKeys, recordCount and tableCells
                    // are all filled by the call. They are reused when the edited table is written
                    // back.
                    etabs_cSapModel2020.DatabaseTables.GetTableForEditingArray(StringDecoder.GetString(994798856), groupName, ref tableVersion, ref fieldKeys, ref recordCount, ref tableCells);

                    var editTable = new TableData(tableVersion, null, fieldKeys, recordCount, tableCells);
                    // Rows are expanded, then filtered on the decoded column against LegPrefix,
                    // before the new leg rows are appended.
                    editTable.ExpandRows();
                    editTable.FilterByColumn(StringDecoder.GetString(994820160), context.LegPrefix);

                    int groupCount = 0;
                    string[] groupNames = null;
                    etabs_oAPI2020.SapModel.GroupDef.GetNameList(ref groupCount, ref groupNames);

                    // groupNames may come back null when the call fills nothing. Otherwise the
                    // groups that context.IsLegGroup accepts are deleted before the leg groups are
                    // set again below.
                    if (groupNames != null)
                    {
                        foreach (string oldGroup in groupNames.Where(context.IsLegGroup))
                            etabs_oAPI2020.SapModel.GroupDef.Delete(oldGroup);
                    }

                    // The twenty field keys define the column order of every row added below.
                    // toRow pairs key n with values[n], so each value array must have twenty
                    // entries or the indexer throws.
                    string[] editKeys = new[]
                    {
                        994820160, 994798894, 994820307, 994798898, 994799058, 994798991, 994798976, 994798997, 994799022, 994799038,
                        994798670, 994798686, 994798702, 994798618, 994798635, 994798649, 994798798, 994798786, 994798806, 994798826
                    }.Select(id => StringDecoder.GetString(id)).ToArray();

                    Func<string[], (string, string)[]> toRow = values => editKeys.Select((fieldKey, n) => (fieldKey, values[n])).ToArray();

                    string empty = string.Empty;

                    foreach (var legsByPier in etabsData.Openings.GroupBy(DelegateCache.Instance.ToTripleB))
                    {
                        foreach (var leg in legsByPier)
                        {
                            string legName = GetLegName(leg, context.LegPrefix);

                            // Defines the leg's group under its generated name, using the colour
                            // and flag arguments shown.
                            etabs_oAPI2020.SapModel.GroupDef.SetGroup(legName, -1, true, true, true, true, true, true, true, true, false, false, true);

                            // Each distinct area name from the leg's pairs is assigned to the leg
                            // group. A leg with no pairs gets an empty group.
                            foreach (string areaName in leg.Item10.Select(b => b.Item1).Distinct().ToArray())
                                etabs_oAPI2020.SapModel.AreaObj.SetGroupAssign(areaName, legName, false, eItemType.Objects);

                            // The offset of 7 both shifts the cut's elevation and sets the lateral
                            // half-width of its outline. Example: start (0, 0, 30) and end (10, 0,
                            // 30) give mid point (5, 0). The elevation becomes 23 for the decoded
                            // location and 37 otherwise.
                            double offset = 7d;

                            var start = leg.Item6.GetStart();
                            var end = leg.Item6.GetEnd();

                            double midX = (start.X + end.X) / 2d;
                            double midY = (start.Y + end.Y) / 2d;
                            double elevation = (start.Z + end.Z) / 2d;

                            if (leg.Item3 == StringDecoder.GetString(994798973))
                                elevation -= offset;
                            else
                                elevation += offset;

                            // The base line is lengthened by 0.2 at both ends and offset to both
                            // sides. The rows go outer P0, outer P1, inner P1, inner P0, which
                            // walks the outline between the two offset lines without crossing it.
                            var baseLine = new Segment2D(start.X, start.Y, end.X, end.Y);
                            baseLine.ExtendBy(0.2, 0.2);
                            var outerLine = baseLine.Offset(offset);
                            var innerLine = baseLine.Offset(-offset);

                            // Only the first row of a cut carries the header values, the centre
                            // point and a fresh Guid. The next three rows fill just the leg name,
                            // the two decoded point fields and the coordinates.
                            editTable.AddRow(toRow(new[]
                            {
                                legName, StringDecoder.GetString(994798910), legName, StringDecoder.GetString(994799069), StringDecoder.GetString(994799074),
                                midX.ToString(), midY.ToString(), elevation.ToString(),
                                StringDecoder.GetString(994828982), StringDecoder.GetString(994828982), StringDecoder.GetString(994828982),
                                empty, StringDecoder.GetString(994798712),
                                StringDecoder.GetString(994829646), StringDecoder.GetString(994829646), StringDecoder.GetString(994829646),
                                outerLine.P0.X.ToString(), outerLine.P0.Y.ToString(), elevation.ToString(), Guid.NewGuid().ToString()
                            }));

                            editTable.AddRow(toRow(new[]
                            {
                                legName, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty,
                                StringDecoder.GetString(994829646), StringDecoder.GetString(994832160),
                                outerLine.P1.X.ToString(), outerLine.P1.Y.ToString(), elevation.ToString(), empty
                            }));

                            editTable.AddRow(toRow(new[]
                            {
                                legName, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty,
                                StringDecoder.GetString(994829646), StringDecoder.GetString(994821719),
                                innerLine.P1.X.ToString(), innerLine.P1.Y.ToString(), elevation.ToString(), empty
                            }));

                            editTable.AddRow(toRow(new[]
                            {
                                legName, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty, empty,
                                StringDecoder.GetString(994829646), StringDecoder.GetString(994804397),
                                innerLine.P0.X.ToString(), innerLine.P0.Y.ToString(), elevation.ToString(), empty
                            }));
                        }
                    }

                    // The whole edited table, with its kept and appended rows, is written back and
                    // applied. The error counts and import log are received into local variables.
                    tableCells = editTable.GetAllCells();
                    etabs_cSapModel2020.DatabaseTables.SetTableForEditingArray(StringDecoder.GetString(994798856), ref tableVersion, ref fieldKeys, editTable.GetRowCount(), ref tableCells);

                    int numFatalErrors = 0, numErrorMsgs = 0, numWarnMsgs = 0, numInfoMsgs = 0;
                    string importLog = string.Empty;
                    etabs_cSapModel2020.DatabaseTables.ApplyEditedTables(true, ref numFatalErrors, ref numErrorMsgs, ref numWarnMsgs, ref numInfoMsgs, ref importLog);

                    // Before ETABS 22, analysis and design are rerun here, after the edits are
                    // applied and before the cut table is read.
                    if (!isEtabs22)
                    {
                        etabs_cSapModel2020.Analyze.RunAnalysis();
                        etabs_cSapModel2020.DesignConcrete.StartDesign();
                    }

                    #endregion define leg groups and section cuts

                    #region read section cut forces

                    // Only the first distinct load case key and the combinations accepted by
                    // HasFlagOC are selected before the cut table is read.
                    string[] firstLoadCase = etabsData.Columns.Select(DelegateCache.Instance.GetKeyNo).Distinct().Take(1).ToArray();
                    string[] designCombinations = etabsData.Braces.Where(DelegateCache.Instance.HasFlagOC).Select(b => b.Key).Distinct().ToArray();

                    etabs_cSapModel2020.DatabaseTables.SetLoadCasesSelectedForDisplay(ref firstLoadCase);
                    etabs_cSapModel2020.DatabaseTables.SetLoadCombinationsSelectedForDisplay(ref designCombinations);

                    var sectionForces = new List<(string, string, string, double, double, double, double, double, double)>();

                    TableData cutTable = ReadTable(etabs_cSapModel2020, StringDecoder.GetString(994798847));

                    int cutNameIndex = cutTable.ColumnIndex[StringDecoder.GetString(994798747).ToLower()];
                    int cutComboIndex = cutTable.ColumnIndex[StringDecoder.GetString(994813973).ToLower()];
                    int cutLocationIndex = cutTable.ColumnIndex[StringDecoder.GetString(994795865).ToLower()];
                    int cutValue1Index = cutTable.ColumnIndex[StringDecoder.GetString(994805085).ToLower()];
                    int cutValue2Index = cutTable.ColumnIndex[StringDecoder.GetString(994805076).ToLower()];
                    int cutValue3Index = cutTable.ColumnIndex[StringDecoder.GetString(994824605).ToLower()];
                    int cutValue4Index = cutTable.ColumnIndex[StringDecoder.GetString(994795557).ToLower()];
                    int cutValue5Index = cutTable.ColumnIndex[StringDecoder.GetString(994827310).ToLower()];
                    int cutValue6Index = cutTable.ColumnIndex[StringDecoder.GetString(994827293).ToLower()];

                    int cutStride = cutTable.ColumnNames.Length;

                    // Every row is parsed first. Rows are kept only when their location equals the
                    // decoded text and their combination is in context.CombinationNames.
                    for (int i = 0; i < cutTable.RowCount; i++)
                    {
                        string cutName = cutTable.Cells[i * cutStride + cutNameIndex];
                        string cutCombo = cutTable.Cells[i * cutStride + cutComboIndex];
                        string cutLocation = cutTable.Cells[i * cutStride + cutLocationIndex];
                        double value1 = double.Parse(cutTable.Cells[i * cutStride + cutValue1Index]);
                        double value2 = double.Parse(cutTable.Cells[i * cutStride + cutValue2Index]);
                        double value3 = double.Parse(cutTable.Cells[i * cutStride + cutValue3Index]);
                        double value4 = double.Parse(cutTable.Cells[i * cutStride + cutValue4Index]);
                        double value5 = double.Parse(cutTable.Cells[i * cutStride + cutValue5Index]);
                        double value6 = double.Parse(cutTable.Cells[i * cutStride + cutValue6Index]);

                        if (cutLocation == StringDecoder.GetString(994798762) && context.CombinationNames.Contains(cutCombo))
                            sectionForces.Add((cutName, cutCombo, cutLocation, value1, value2, value3, value4, value5, value6));
                    }

                    // GetLegName is called with the same prefix used when the cuts were defined,
                    // so each leg finds its own cut rows by exact name match. The rows are grouped
                    // by combination, and each group adds one Curves entry.
                    foreach (var legsByPier in etabsData.Openings.GroupBy(b => (b.Item1, b.Item2, b.Item3)))
                    {
                        foreach (var leg in legsByPier)
                        {
                            var legKey = new LegKeyRecord();
                            legKey.Leg = leg;

                            string legName = GetLegName(legKey.Leg, context.LegPrefix);

                            foreach (var forceGroup in sectionForces.Where(b => b.Item1 == legName).GroupBy(b => b.Item2))
                            {
                                etabsData.Curves.Add((
                                    (legKey.Leg.Item1, legKey.Leg.Item2, legKey.Leg.Item3, legKey.Leg.Item4, legKey.Leg.Item5),
                                    forceGroup.Key,
                                    forceGroup.Select(legKey.SelectValue).ToList()));
                            }
                        }
                    }

                    // Every distinct load case key and the combinations accepted by HasFlagOD are
                    // selected for display after the cut forces are read.
                    string[] allLoadCases = etabsData.Columns.Select(DelegateCache.Instance.GetKeyNt).Distinct().ToArray();
                    string[] allCombinations = etabsData.Braces.Where(DelegateCache.Instance.HasFlagOD).Select(b => b.Key).Distinct().ToArray();

                    etabs_cSapModel2020.DatabaseTables.SetLoadCasesSelectedForDisplay(ref allLoadCases);
                    etabs_cSapModel2020.DatabaseTables.SetLoadCombinationsSelectedForDisplay(ref allCombinations);

                    // With ETABS 22 the model stays locked through the edits and is unlocked only
                    // here. Otherwise it was already unlocked before the edits.
                    if (isEtabs22)
                        etabs_oAPI2020.SapModel.SetModelIsLocked(false);

                    #endregion read section cut forces
                }
                #endregion read shearForces
            }
        }
    }
}
