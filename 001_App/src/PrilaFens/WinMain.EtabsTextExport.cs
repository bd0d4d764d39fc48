/*
 * Exports the open ETABS model through its text (.tki) form and merges in sections generated from
 * the building database. The model's rebar and material data are read into a size catalog, the
 * model is saved, and the .tki beside it is parsed for its units and merge tolerance. The selected
 * building entry is then built and turned into generated sections. Those generated rows replace
 * matching rows in several named sections of the parsed file. Finally the file is rewritten and
 * reopened, captured database tables are reapplied, and the result is saved as an .EDB file.
 * etabsData is swapped for a fresh EtabsData2 for the whole run and restored on every exit path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using App.Views;
using BuildingDB;
using CSiAPIv1;
using Fluent;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
        /// <summary>
        /// Needs a live etabs_cSapModel2020 and a selected building entry, and it reads and writes
        /// files next to the model file.
        /// </summary>
        internal void ExportRebarSchedule()
        {
            // The current data is swapped out for the export and put back before each return.
            var data = etabsData;
            etabsData = new EtabsData2();

            // Placeholder catalog with unit factors and no arrays; it stays in use if the rebar
            // query fails.
            var n = new SizeCatalog(1d, 1d, null, null);


            // Fills Factor and Ratio on the fresh EtabsData2, so every later scaling uses this
            // model's current units.
            ArgumentPairReader.GetUnitConversionFactors(etabs_cSapModel2020, out etabsData.Factor, out etabsData.Ratio);

            string[] rebarNames = null;
            double[] rebarAreas = null;
            double[] cover = null;
            string[] __ = null;
            int number = 0;
            // The API returns 0 on success; only then are the name, area and cover arrays read.
            var res = etabs_cSapModel2020.PropRebar.GetNameListWithData(ref number, ref rebarNames, ref rebarAreas, ref cover,
                ref __);
            if (res == 0)
                for (int i = 0; i < rebarNames.Length; i++)
                {
                    var force = etabsData.Factor;
                    var bars = new List<(double, string)>();
                    var strengths = new List<(double, string)>();
                    // Each bar pairs its cover scaled by Factor with its name; for example cover 4
                    // with Factor 10 gives (40, name).
                    for (int j = 0; j < rebarNames.Length; j++)
                        bars.Add((cover[j] * force, rebarNames[j]));

                    string[] concreteMatNames = null;
                    int n2 = 0;
                    // Material names of type Rebar; a failed call or a null list leaves strengths
                    // empty.
                    res = etabs_cSapModel2020.PropMaterial.GetNameList(ref n2, ref concreteMatNames, eMatType.Rebar);
                    if (res == 0 && concreteMatNames != null)
                    {
                        foreach (var data1 in concreteMatNames)
                        {
                            var fc = 0d;
                            var color = 0d;
                            var notion = 0d;
                            var time = 0d;
                            var modeling = 0;
                            var pattern = 0;
                            var cnStrain = 0d;
                            var hogTreatmentFactor = 0d;
                            var lt = false;
                            var cracking = 0d;
                            var res2 = etabs_cSapModel2020.PropMaterial.GetORebar_1
                            (data1, ref fc, ref color, ref notion, ref time, ref modeling, ref pattern, ref cnStrain,
                                ref hogTreatmentFactor, ref cracking, ref lt);
                            // The first out value is scaled by Ratio over Factor squared; for
                            // example 30 with Ratio 1 and Factor 10 gives 0.3.
                            if (res2 == 0)
                                strengths.Add((fc * etabsData.Ratio / (etabsData.Factor * etabsData.Factor), data1));
                        }
                    }

                    // The catalog is replaced on each outer pass, and the one left after the loop
                    // is used for the rest of the export.
                    n = new SizeCatalog(etabsData.Factor, etabsData.Ratio,
                        bars.ToArray(), strengths.ToArray());
                }


            // A null file name skips the export and falls through to the error at the end.
            string etabModelPath = etabs_cSapModel2020.GetModelFilename(true);
            if (etabModelPath != null)
            {
                if (!File.Exists(etabModelPath))
                {
                    MessageBox.Show(StringDecoder.GetString(994793153), StringDecoder.GetString(994807438),
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    etabsData = data;
                    return;
                }

                // The model must save to its current file before the .tki beside it is read.
                if (etabs_cSapModel2020.File.Save(string.Empty) != 0)
                {
                    MessageBox.Show(StringDecoder.GetString(994793104), StringDecoder.GetString(994807438),
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    etabsData = data;
                    return;
                }

                // The same .tki path is read here, overwritten later and then opened in ETABS.
                string path = Path.ChangeExtension(etabModelPath, ".tki");
                var parser = new TextSectionParser(File.ReadAllLines(path));
                TextSectionParser parametrik = null;

                // The first matching row of the unit section holds the force unit in parts[0] and
                // the length unit in parts[1].
                var unitSection = parser.Sections.Where(DelegateCache.Instance.IsFirstCategory).FirstOrDefault();
                var unitRow = unitSection.rows.SelectMany(DelegateCache.Instance.GetObjectRows)
                    .Where(DelegateCache.Instance.IsRowTypeA).FirstOrDefault();
                string forceUnit = (string)unitRow.parts[0];
                string lengthUnit = (string)unitRow.parts[1];

                var unit = 1d;
                var inverseForceUnit = 1d;
                double g = 980.665;
                // A force unit that matches none of the names leaves the factor at 1.
                if (forceUnit != null)
                {
                    if (forceUnit == StringDecoder.GetString(994793793) ||
                        forceUnit == StringDecoder.GetString(994832257))
                        unit = 1;
                    else if (forceUnit == StringDecoder.GetString(994793831))
                        unit = 0.45359;
                    else if (forceUnit == StringDecoder.GetString(994793819))
                        unit = 453.59;
                    else if (forceUnit == StringDecoder.GetString(994793854))
                        unit = 100000 / g;
                    else if (forceUnit == StringDecoder.GetString(994833625))
                        unit = 100 / g;
                    else if (forceUnit == StringDecoder.GetString(994793841) ||
                             forceUnit == StringDecoder.GetString(994793837))
                        unit = 1000;
                }

                // Lower-casing lets names such as "M" or "CM" match. The factors scale a length to
                // centimetres, for example ft gives 30.48, and an unknown unit leaves 1.
                var lengthinverse = lengthUnit.ToLower();
                switch (lengthinverse)
                {
                    case "inch":
                        inverseForceUnit = 2.54;
                        break;
                    case "ft":
                        inverseForceUnit = 30.48;
                        break;
                    case "m":
                        inverseForceUnit = 100;
                        break;
                    case "cm":
                        inverseForceUnit = 1;
                        break;
                    case "mm":
                        inverseForceUnit = 0.1;
                        break;
                }

                double tol = 0.001;
                var tolRow = unitSection.rows.SelectMany(DelegateCache.Instance.GetRowsForTypeB)
                    .Where(DelegateCache.Instance.IsRowTypeB).FirstOrDefault();
                // The file's tolerance is kept scaled for SetMergeTol, and the row is rewritten in
                // file units. For example, with unit m and a stored 0.005, tol becomes 0.5 and the
                // row becomes 0.00001.
                if (tolRow != null)
                {
                    tol = Convert.ToDouble(tolRow.parts[0]) * inverseForceUnit;
                    tolRow.parts[0] = 0.001 / inverseForceUnit;
                }


                CodeFilters codeFilters = null;

                // The undo count and a snapshot are taken so that changes made by the build can be
                // rolled back after the sections are generated.
                var b1 = building.GetUndoManager().GetCount();
                var p = building.GetUndoManager().CreateSnapshot();
                try
                {
                    var t1 = new RegionBuilder2(building, building.GetSelectedEntry(), true, new BuildOptions());
                    t1.Build(true, true, true, null, null, false, false, false, false);
                    // The export goes on only if the build is stable and the entry at index 13 of
                    // _points is non-negative and neither 1 nor 3. Otherwise Report runs and the
                    // data is restored.
                    if (!t1.IsStable || _points[13] < 0 || _points[13] == 1 || _points[13] == 3)
                    {
                        Report();
                        etabsData = data;
                        return;
                    }

                    // The catalog gets the force and length factors before CodeFilters uses it.
                    n.SetMaxSize(unit);
                    n.SetMinSize(inverseForceUnit);

                    ArcSegmentValue daywind = (ArcSegmentValue)building.GetPenSet().GetValue(ContextKey.ArcSegment);

                    codeFilters = new CodeFilters(t1, BuildingDB.DB.EtabsVersion.Etabs2016, string.Empty, false, false, n, true, daywind);
                    // The generated sections come from this object and are read below as
                    // parametrik.
                    parametrik = new DynamicOperations(t1, codeFilters, BuildingDB.DB.EtabsVersion.Etabs2016, false);
                }
                catch (Exception ex)
                {
                    // ToString puts the full exception, including the stack trace, into the
                    // dialog.
                    Activation.ErrorDialog.ShowError(ex.ToString(), "Export ETABS model");
                    etabsData = data;
                    return;
                }

                // The snapshot is restored only if the build added undo entries.
                if (building.GetUndoManager().GetCount() > b1) building.GetUndoManager().RestoreSnapshot(p);


                ScriptSection rArray = parametrik.Sections.Where(DelegateCache.Instance.IsSeventhCategory).FirstOrDefault();
                ScriptSection dArray = parser.Sections.Where(b => b.name == "پاسخ").FirstOrDefault();
                if (rArray != null && dArray != null)
                {
                    // Destination rows matched by the filter built from the catalog's custom
                    // section names are dropped, and the generated rows picked by its companion
                    // predicate are appended.
                    var h = new TypeNameFilter();
                    h.TypeNames = n.CustomSections.Select(DelegateCache.Instance.SelectStringItem)
                        .Distinct().ToArray();
                    dArray.rows.RemoveAll(h.MatchesTypeName);
                    dArray.rows.AddRange(rArray.rows.Where(h.MatchesTypeNameAlt).ToArray());
                }


                ScriptSection rJoin = parametrik.Sections.Where(DelegateCache.Instance.IsSecondCategory).FirstOrDefault();
                ScriptSection dJoin = parser.Sections.Where(b => b.name == "اتصال").FirstOrDefault();
                if (rJoin != null && dJoin != null)
                {
                    // The same remove-then-append merge is applied, this time keyed on the
                    // catalog's custom size labels.
                    var h1 = new ColumnFilter2();
                    h1.Names = n.CustomSizes.Select(DelegateCache.Instance.SelectLabel).Distinct().ToArray();

                    dJoin.rows.RemoveAll(h1.Matches);
                    dJoin.rows.AddRange(rJoin.rows.Where(h1.MatchesAlt).ToArray());
                }


                ScriptSection rTool = parametrik.Sections.Where(b => b.name == "ابزار").FirstOrDefault();
                ScriptSection dTool = parser.Sections.Where(b => b.name == "ابزار").FirstOrDefault();
                ScriptSection args = parser.Sections.Where(b => b.name == "تنظیمات").FirstOrDefault();
                // This stays 0 when no "محاسبات" section exists. For example, a match at index 4
                // gives 5, and a new tool section is then created with position 6.
                int managemduleIndex = 0;
                for (int i = 0; i < parser.Sections.Count; i++)
                {
                    if (parser.Sections[i].name == "محاسبات")
                    {
                        managemduleIndex = i + 1;
                        break;
                    }
                }

                if (dTool == null)
                {
                    dTool = new ScriptSection("ابزار", parser, managemduleIndex + 1);
                }

                // This is set the same way from the "مهندسی ارزش" section and gives the positions
                // for the transformation and input sections created below.
                int selectedTab = 0;
                for (int i = 0; i < parser.Sections.Count; i++)
                {
                    if (parser.Sections[i].name == "مهندسی ارزش")
                    {
                        selectedTab = i + 1;
                        break;
                    }
                }

                if (rTool != null && dTool != null)
                {
                    var h = new AllowedNameFilter();

                    // A tool row is kept only if the first part of its first line also appears as
                    // a first value in the settings section "تنظیمات".
                    var toolNames = rTool.rows.Select(b => b.Lines.First().parts.First<object>().ToString())
                        .Distinct().ToArray();
                    var settingNames = args.rows.Select(DelegateCache.Instance.GetFirstRowValue)
                        .Distinct().ToArray();
                    h.AllowedNames = toolNames.Intersect(settingNames).ToArray();
                    dTool.rows.RemoveAll(h.MatchesAllowedFirst);
                    dTool.rows.AddRange(rTool.rows.Where(h.MatchesAllowedFirstAlt).ToArray());
                    var rTransformation =
                        parametrik.Sections.Where(b => b.name == "تبدیل").FirstOrDefault();
                    var dTransformation =
                        parser.Sections.Where(b => b.name == "تبدیل").FirstOrDefault();
                    var dMesh = parser.Sections.Where(b => b.name == "mesh").FirstOrDefault();
                    // Existing mesh rows are cleared so that none are written back.
                    if (dMesh != null) dMesh.rows.Clear();
                    if (dTransformation == null)
                    {
                        dTransformation = new ScriptSection("تبدیل", parser, selectedTab);
                    }

                    if (rTransformation != null && dTransformation != null)
                    {
                        var h2 = new FirstItemFilter();

                        // These names are reused below, through other predicates, for the
                        // input-information section.
                        h2.Names = rTransformation.rows.Select(DelegateCache.Instance.GetFirstRowLabel).Distinct().ToArray();
                        dTransformation.rows.RemoveAll(h2.NameInList);

                        dTransformation.rows.AddRange(
                            rTransformation.rows.Where(h2.NameInListB).ToArray());

                        var rInformationInput =
                            parametrik.Sections.Where(b => b.name == "اطلاعات ورودی").FirstOrDefault();
                        var dInformationInput =
                            parser.Sections.Where(b => b.name == "اطلاعات ورودی").FirstOrDefault();
                        if (dInformationInput == null)
                        {
                            dInformationInput = new ScriptSection("اطلاعات ورودی", parser, selectedTab + 1);
                        }


                        if (rInformationInput != null && dInformationInput != null)
                        {
                            dInformationInput.rows.RemoveAll(h2.NameInListC);
                            dInformationInput.rows.AddRange(
                                rInformationInput.rows.Where(h2.NameInListD).ToArray());

                            // The using block closes the rewritten .tki before OpenFile reads it.
                            using (StreamWriter tkiFile = new StreamWriter(path))
                            {
                                foreach (var v in parser.FlattenLines())
                                {
                                    tkiFile.WriteLine(v);
                                }
                            }

                            // The tables are read from the model still open, before OpenFile
                            // replaces it, so their values survive the reload.
                            var zone = GetTableData(StringDecoder.GetString(994793970), etabs_cSapModel2020);
                            var grid = GetTableData(StringDecoder.GetString(994793919), etabs_cSapModel2020);
                            var slabSize = GetTableData(StringDecoder.GetString(994793570), etabs_cSapModel2020);
                            var typeOverWrite = GetTableData(StringDecoder.GetString(994793510), etabs_cSapModel2020);
                            var sectionType = GetTableData(StringDecoder.GetString(994793724), etabs_cSapModel2020);
                            var diaphragm =
                                GetTableData(StringDecoder.GetString(994793641), etabs_cSapModel2020);
                            var lengthSize = GetTableData(StringDecoder.GetString(994794351),
                                etabs_cSapModel2020);
                            var hingeSize = GetTableData(StringDecoder.GetString(994794246),
                                etabs_cSapModel2020);
                            var punchingvals = GetTableData(StringDecoder.GetString(994794276),
                                etabs_cSapModel2020);
                            var jointConstraint =
                                GetTableData(StringDecoder.GetString(994794443), etabs_cSapModel2020);
                            var groups = GetTableData(StringDecoder.GetString(994794479), etabs_cSapModel2020);
                            var temprature =
                                GetTableData(StringDecoder.GetString(994794382), etabs_cSapModel2020);
                            var openResult = etabs_cSapModel2020.File.OpenFile(path);
                            // The merge tolerance comes from the scaled value taken from the
                            // original file.
                            etabs_cSapModel2020.SetMergeTol(tol);
                            SetTableData(zone, etabs_cSapModel2020);
                            SetTableData(grid, etabs_cSapModel2020);
                            SetTableData(slabSize, etabs_cSapModel2020);
                            SetTableData(typeOverWrite, etabs_cSapModel2020);
                            SetTableData(sectionType, etabs_cSapModel2020);
                            SetTableData(diaphragm, etabs_cSapModel2020);
                            SetTableData(lengthSize, etabs_cSapModel2020);
                            SetTableData(hingeSize, etabs_cSapModel2020);
                            SetTableData(punchingvals, etabs_cSapModel2020);
                            SetTableData(jointConstraint, etabs_cSapModel2020);
                            SetTableData(groups, etabs_cSapModel2020);
                            SetTableData(temprature, etabs_cSapModel2020);
                            int FatalNum = 0, ErrorNum = 0, WarnningNum = 0, InfoNum = 0;
                            string FileName = string.Empty;
                            // The edited tables are committed in one call; the returned counts are
                            // not checked here.
                            etabs_cSapModel2020.DatabaseTables.ApplyEditedTables(true, ref FatalNum,
                                ref ErrorNum, ref WarnningNum, ref InfoNum, ref FileName);
                            etabs_cSapModel2020.View.RefreshView(0, false);
                            // The model is saved as an .EDB next to the .tki, and success is shown
                            // only if both the open and the save returned 0.
                            var saveResult = etabs_cSapModel2020.File.Save(Path.ChangeExtension(path, ".EDB"));
                            if (openResult == 0 && saveResult == 0) MessageBox.Show("با موفقیت ایجاد شد", "موفقیت", MessageBoxButton.OK, MessageBoxImage.Information);


                            etabsData = data;
                            return;


                        }
                    }
                }
            }

            // Reached when the model path is null or a needed section is missing from the
            // generated or parsed file.
            etabsData = data;
            Activation.ErrorDialog.ShowError("ماژول محاسبات برای خروجی مدل اتبس نیاز هست ", "خطا");
        }
    }
}
