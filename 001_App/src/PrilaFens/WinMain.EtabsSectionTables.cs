/*
 * Imports section design data into the structural model through the CSi API. It reads rebar sizes
 * and rebar material grades into a size catalog and collects the model's section names from a
 * database table. A region build then feeds code filters, which yield per-table property records
 * for those sections. Each table in a fixed list is rewritten: rows for replaced section names are
 * dropped, the new records are appended, and changed tables are committed in one apply step. The
 * ribbon handlers open a code-entry dialog, guard section imports with a section-id rollback, and
 * trigger a full section export.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using CSiAPIv1;
using System.Windows.Markup;
using Fluent;
using BuildingDB;
using App.Views;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow, IComponentConnector
    {
        /// <summary>
        /// Order matters: unit factors and the size catalog must exist before the code filters are
        /// built, and the filters must exist before any table is edited.
        /// </summary>
        internal void ImportModelData()
        {
            this.etabsData = new EtabsData2();
            // Fallback catalog with unit factors of 1 and no bars or grades, kept if the rebar
            // list cannot be read.
            SizeCatalog sizeCatalog = new SizeCatalog(1.0, 1.0, null, null);
            // Factor scales lengths and Ratio scales force, so later steps convert diameters with
            // Factor and stresses with Ratio divided by Factor squared.
            ArgumentPairReader.GetUnitConversionFactors(etabs_cSapModel2020, out this.etabsData.Factor, out this.etabsData.Ratio);
            int rebarCount = 0;
            string[] rebarNames = null;
            double[] rebarAreas = null;
            double[] rebarDiameters = null;
            string[] rebarInfo = null;
            // A return of zero means success in the CSi API, so the arrays are filled only on this
            // branch.
            if (etabs_cSapModel2020.PropRebar.GetNameListWithData(ref rebarCount, ref rebarNames, ref rebarAreas, ref rebarDiameters, ref rebarInfo) == 0)
            {
                // Each pass rebuilds the full size and grade lists, so the catalog kept afterwards
                // comes from the last pass; with no rebar names the fallback catalog stays.
                for (int i = 0; i < rebarNames.Length; i++)
                {
                    var barSizes = new List<(double msBarD, string msBar)>();
                    var barGrades = new List<(double concreteFY, string fYBar)>();
                    for (int j = 0; j < rebarNames.Length; j++)
                    {
                        // Diameter converted to catalog length units, e.g. 0.5 with Factor 25.4
                        // gives 12.7.
                        barSizes.Add((rebarDiameters[j] * etabsData.Factor, rebarNames[j]));
                    }
                    int materialCount = 0;
                    string[] materialNames = null;
                    // Only rebar-type materials are listed, and a null name array skips grades
                    // entirely.
                    if (etabs_cSapModel2020.PropMaterial.GetNameList(ref materialCount, ref materialNames, eMatType.Rebar) == 0 && materialNames != null)
                    {
                        foreach (string materialName in materialNames)
                        {
                            double fy = 0.0;
                            double fu = 0.0;
                            double expectedFy = 0.0;
                            double expectedFu = 0.0;
                            int ssType = 0;
                            int ssHysType = 0;
                            double strainAtHardening = 0.0;
                            double strainUltimate = 0.0;
                            bool useCaltransDefaults = false;
                            double finalSlope = 0.0;
                            // Of the many outputs only the yield stress fy is used; materials
                            // whose query fails add no grade.
                            if (etabs_cSapModel2020.PropMaterial.GetORebar_1(materialName, ref fy, ref fu, ref expectedFy, ref expectedFu, ref ssType, ref ssHysType, ref strainAtHardening, ref strainUltimate, ref finalSlope, ref useCaltransDefaults, 0.0) == 0)
                            {
                                // Stress conversion, e.g. fy 500 with Ratio 1000 and Factor 10
                                // gives 500 × 1000 / 100 = 5000.
                                barGrades.Add((fy * etabsData.Ratio / (etabsData.Factor * etabsData.Factor), materialName));
                            }
                        }
                    }
                    sizeCatalog = new SizeCatalog(etabsData.Factor, etabsData.Ratio, barSizes.ToArray(), barGrades.ToArray());
                }
            }
            List<string> sectionNames = new List<string>();
            string groupName = string.Empty;
            int tableVersion = 0;
            string[] fieldKeys = null;
            int recordCount = 0;
            string[] tableData = null;
            // The table comes back row-major and flat, so record k's first field sits at k × field
            // count, e.g. record 2 of a 3-field table at index 6.
            etabs_cSapModel2020.DatabaseTables.GetTableForEditingArray(StringDecoder.GetString(994794068), groupName, ref tableVersion, ref fieldKeys, ref recordCount, ref tableData);
            for (int k = 0; k < recordCount; k++)
            {
                sectionNames.Add(tableData[k * fieldKeys.Length]);
            }
            CodeFilters codeFilters = null;
            // The last section id and a snapshot are taken so sections created by the build can be
            // rolled back afterwards.
            int lastSectionId = building.GetSections().GetLastSectionId();
            Snapshot snapshot = building.GetSections().CreateSnapshot();
            try
            {
                RegionBuilder2 builder = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
                builder.Build(true, true, true, null, null, false, false, false, false);
                bool notSafe = !builder.IsSafe;
                // The dynamic comparisons reject the run when the build is not safe or the flag
                // value is negative, 1 or 3; the method then reports and returns at once.
                dynamic rejected = notSafe || (dynamic)_points[13] < 0;
                dynamic rejectedOrOne = rejected || (dynamic)_points[13] == 1;
                if (rejectedOrOne || (dynamic)_points[13] == 3)
                {
                    Report();
                    return;
                }
                ArcSegmentValue segment = (ArcSegmentValue)building.GetPenSet().GetValue(ContextKey.ArcSegment);
                // The code filters receive the size catalog, so bar sizes and grades read above
                // reach the generated records.
                codeFilters = new CodeFilters(builder, BuildingDB.DB.EtabsVersion.Etabs2016, string.Empty, false, false, sizeCatalog, true, segment);
            }
            catch (Exception ex)
            {
                Activation.ErrorDialog.ShowError(ex.ToString(), StringDecoder.GetString(994794403));
            }
            // The snapshot is restored only when the build created new sections.
            if (building.GetSections().GetLastSectionId() > lastSectionId)
            {
                building.GetSections().RestoreSnapshot(snapshot);
            }
            if (codeFilters == null)
            {
                return;
            }
            // A list is seeded for every distinct lookup key so the AddRange below appends to an
            // existing entry.
            string[] lookupKeys = codeFilters.GetSecondaryCells().Where(HasLookupTable).SelectMany(GetLookupKeys).Distinct().ToArray();
            var records = new Dictionary<string, List<Dictionary<string, string>>>();
            foreach (string key in lookupKeys)
            {
                records[key] = new List<Dictionary<string, string>>();
            }
            foreach (SectionCalcReport report in codeFilters.GetSecondaryCells())
            {
                // Only reports for sections that exist in the model contribute records.
                if (sectionNames.Contains(report.GetElementLabel()) && report.GetPropertyGroups() != null)
                {
                    foreach (KeyValuePair<string, List<Dictionary<string, string>>> group in report.GetPropertyGroups())
                    {
                        records[group.Key].AddRange(group.Value);
                    }
                }
            }
            // Fixed list of table keys, edited in this order.
            string[] tableKeys = new string[]
            {
                StringDecoder.GetString(994793994),
                StringDecoder.GetString(994794041),
                StringDecoder.GetString(994794217),
                StringDecoder.GetString(994794142),
                StringDecoder.GetString(994794821),
                StringDecoder.GetString(994794867),
                StringDecoder.GetString(994794788),
                StringDecoder.GetString(994794971),
                StringDecoder.GetString(994794890),
                StringDecoder.GetString(994794936),
                StringDecoder.GetString(994794603),
                StringDecoder.GetString(994794516),
                StringDecoder.GetString(994794717),
                StringDecoder.GetString(994794736),
                StringDecoder.GetString(994794659),
                StringDecoder.GetString(994795344),
                StringDecoder.GetString(994795264),
                StringDecoder.GetString(994795465),
                StringDecoder.GetString(994795504),
                StringDecoder.GetString(994795441),
                StringDecoder.GetString(994795134),
                StringDecoder.GetString(994795041),
                StringDecoder.GetString(994795239),
                StringDecoder.GetString(994795178),
                StringDecoder.GetString(994779477),
                StringDecoder.GetString(994779401),
                StringDecoder.GetString(994779427),
                StringDecoder.GetString(994779601),
                StringDecoder.GetString(994779521),
                StringDecoder.GetString(994779578),
                StringDecoder.GetString(994779246),
                StringDecoder.GetString(994779136),
                StringDecoder.GetString(994779194)
            };
            // Section names carried by any non-empty record group; existing rows with these names
            // are dropped from every table so the new records replace them.
            string[] replacedNames = records.Where(HasAnyEntries).SelectMany(SelectRecordNames).Distinct().ToArray();
            for (int i = 0; i < tableKeys.Length; i++)
            {
                string tableKey = tableKeys[i];
                // With no non-empty group for this key, the default pair has a null Value, which
                // the check below relies on.
                KeyValuePair<string, List<Dictionary<string, string>>> newRecords = records.FirstOrDefault((KeyValuePair<string, List<Dictionary<string, string>>> b) => b.Key == tableKey && b.Value.Any());
                string tableGroup = string.Empty;
                int editVersion = 0;
                string[] headers = null;
                int rowCount = 0;
                string[] rows = null;
                bool changed = false;
                // A failed table read ends the whole import, so ApplyEditedTables is not reached.
                if (etabs_cSapModel2020.DatabaseTables.GetTableForEditingArray(tableKey, tableGroup, ref editVersion, ref headers, ref rowCount, ref rows) != 0)
                {
                    return;
                }
                // The name column defaults to index 1 unless a header matches case-insensitively.
                int nameColumn = 1;
                for (int x = 0; x < headers.Length; x++)
                {
                    if (headers[x].ToLower() == StringDecoder.GetString(994795855).ToLower())
                    {
                        nameColumn = x;
                        break;
                    }
                }
                var tableRows = new List<List<string>>();
                int columnCount = headers.Length;
                for (int y = 0; y < rowCount; y++)
                {
                    // Flat indexing, e.g. with 4 columns and name column 1, row 2's name is at
                    // index 9.
                    if (replacedNames.Contains(rows[y * columnCount + nameColumn]))
                    {
                        // Dropping a row counts as a change even when no new records follow.
                        changed = true;
                    }
                    else
                    {
                        var row = new List<string>();
                        for (int c = 0; c < columnCount; c++)
                        {
                            row.Add(rows[y * columnCount + c]);
                        }
                        tableRows.Add(row);
                    }
                }
                if (newRecords.Value != null)
                {
                    foreach (Dictionary<string, string> record in newRecords.Value)
                    {
                        var row = new List<string>();
                        int column = 0;
                        foreach (string header in headers)
                        {
                            // A null header takes the record's value at the same position, relying
                            // on the dictionary's enumeration order.
                            if (header == null)
                            {
                                row.Add(record.Values.ToArray()[column]);
                            }
                            else if (record.ContainsKey(header))
                            {
                                row.Add(record[header]);
                            }
                            else
                            {
                                // Headers missing from a record get an empty cell, so each row
                                // keeps the table's column count.
                                row.Add(string.Empty);
                            }
                            column++;
                        }
                        changed = true;
                        tableRows.Add(row);
                    }
                }
                // Rows are flattened back to the row-major layout the set call expects.
                string[] flatRows = tableRows.SelectMany(AsStringEnumerable).ToArray();
                int newRowCount = tableRows.Count;
                // Unchanged tables are not written back.
                if (changed)
                {
                    etabs_cSapModel2020.DatabaseTables.SetTableForEditingArray(tableKey, ref editVersion, ref headers, newRowCount, ref flatRows);
                }
            }
            int fatalErrors = 0;
            int errorCount = 0;
            int warningCount = 0;
            int infoCount = 0;
            string importLog = string.Empty;
            // All edited tables are committed together; a zero return shows the success message,
            // otherwise the error dialog is shown.
            if (etabs_cSapModel2020.DatabaseTables.ApplyEditedTables(true, ref fatalErrors, ref errorCount, ref warningCount, ref infoCount, ref importLog) == 0)
            {
                MessageBox.Show(StringDecoder.GetString(994801534), StringDecoder.GetString(994801429), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            Activation.ErrorDialog.ShowError(StringDecoder.GetString(994794403), StringDecoder.GetString(994805244));
        }
        /// <summary>
        /// Opens the code-entry window modally, centred and owned by the main window.
        /// </summary>
        private void btn_SpecialItems_Click(object sender, RoutedEventArgs e)
        {
            new CodeEntryWindow
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Owner = this
            }.ShowDialog();
        }
        private void Button_IID_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// If ImportSections added sections, those above the stored id are deleted and a message is
        /// logged; the last section id is reset in every case.
        /// </summary>
        private void Button_ImportSections(object sender, RoutedEventArgs e)
        {
            int num = building.GetSections().GetLastSectionId();
            building.GetSections().CreateSnapshot();
            ImportSections();
            if (building.GetSections().GetLastSectionId() > num)
            {
                building.GetSections().Delete(num);
                building.GetSections().AddMessage(StringDecoder.GetString(994779937));
            }
            building.GetSections().SetLastSectionId(num);
        }
        private void ImportSections()
        {
        }
        /// <summary>
        /// Forwards the ribbon click to ExportAllSections.
        /// </summary>
        private void Button_ExportAllSections(object sender, RoutedEventArgs e)
        {
            ExportAllSections();
        }
    }
}
