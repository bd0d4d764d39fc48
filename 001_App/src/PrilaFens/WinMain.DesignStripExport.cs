/*
 * Adds the building's profile sketches to an open CSI API model as new rows in two editable
 * database tables. Both tables are read into flat row-major string arrays, and each column is
 * found by its lower-cased header. Existing rows of the first table become coordinate-plus-label
 * tuples. Consecutive rows of the second table are regrouped into label chains keyed by their
 * joined text. Each sketch's points reuse a matching label or get a new numeric one, and each
 * sketch whose chain is not already present adds new rows to copies of both arrays, which are then
 * written back and applied.
 */
using CSiAPIv1;
using devDept.Geometry;
using Fluent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PrilaFens;

/// <summary>
/// Interaction logic for WinMain.xaml
/// </summary>
public partial class WinMain : RibbonWindow
{
    internal void ExStripsToEtabs(cSapModel cSapModel2020)
    {
        // Nothing is read or changed in the model unless a building is loaded and _points[13] is
        // neither negative, 1 nor 3; otherwise Report runs and the method returns.
        if (!MBuilding.IsLoaded || _points[13] < 0 || _points[13] == 1 || _points[13] == 3)
        {
            Report();
            return;
        }

        // The model is left unlocked after the method returns, on the error path too.
        cSapModel2020.SetModelIsLocked(false);
        new ExportDataSet();
        ArgumentPairReader.GetUnitConversionFactors(cSapModel2020, out _, out _);

        var tf = StringDecoder.GetString(994780698);
        var tfVersion = 0;
        string[] obtf = null;
        var obtb = 0;
        string[] obj = null;
        // The table comes back as field keys, a record count and one flat array in which record r,
        // field f sits at r * fieldCount + f; for example, with 5 fields, record 2 field 3 is
        // element 13.
        cSapModel2020.DatabaseTables.GetTableForEditingArray(tf, string.Empty, ref tfVersion, ref obtf, ref obtb,
            ref obj);
        // Maps each lower-cased header to its column index; null headers are skipped and a
        // repeated header keeps its last index. A header the lookups below ask for but the table
        // lacks throws KeyNotFoundException.
        var dicnf = new Dictionary<string, int>();
        for (var h = 0; h < obtf.Length; h++)
        {
            var toLower = obtf[h];
            if (toLower == null) continue;
            dicnf[toLower.ToLower()] = h;
        }

        var ampdata = new List<(double, double, double, string)>();
        for (var l = 0; l < obtb; l++)
        {
            // double.Parse uses the current culture and throws on an empty or malformed cell.
            var x = double.Parse(obj[l * obtf.Length + dicnf[StringDecoder.GetString(994823860)]]);
            var y = double.Parse(obj[l * obtf.Length + dicnf[StringDecoder.GetString(994781450)]]);
            var z = double.Parse(obj[l * obtf.Length + dicnf[StringDecoder.GetString(994781442)]]);
            var label = obj[l * obtf.Length + dicnf[StringDecoder.GetString(994781466)]];
            ampdata.Add((x, y, z, label));
        }

        var strip = StringDecoder.GetString(994781477);
        var stripVersion = 0;
        string[] stripf = null;
        var stripn = 0;
        string[] stripb = null;
        cSapModel2020.DatabaseTables.GetTableForEditingArray(strip, string.Empty, ref stripVersion, ref stripf,
            ref stripn, ref stripb);
        var dicnfs = new Dictionary<string, int>();
        for (var h = 0; h < stripf.Length; h++)
        {
            var toLower = stripf[h];
            if (toLower == null) continue;
            dicnfs[toLower.ToLower()] = h;
        }

        // Each entry holds the joined label key, the group name from the hd column, the label
        // list, one coordinate tuple per row and the last non-empty ap value seen.
        var el1 = new List<(string, string, List<string>, List<(string, string, string, string)>, string)>();
        var name1 = string.Empty;
        var current = string.Empty;
        var rel = new List<string>();
        var reamp = new List<(string, string, string, string)>();
        // Consecutive rows sharing an hd value form one group: its label list is the first row's
        // maxleft followed by every row's maxright. For example, rows A(1,2), A(2,3), B(7,8) give
        // A → 1,2,3 and B → 7,8.
        for (var j = 0; j < stripn; j++)
        {
            var hd = stripb[j * stripf.Length + dicnfs[StringDecoder.GetString(994810479)]];
            var maxleft = stripb[j * stripf.Length + dicnfs[StringDecoder.GetString(994781637)]];
            var maxright = stripb[j * stripf.Length + dicnfs[StringDecoder.GetString(994781652)]];
            var ap = stripb[j * stripf.Length + dicnfs[StringDecoder.GetString(994781669)]];
            var r1X = stripb[j * stripf.Length + dicnfs[StringDecoder.GetString(994781689)]];
            var r1Y = stripb[j * stripf.Length + dicnfs[StringDecoder.GetString(994781576)]];
            _ = stripb[j * stripf.Length + dicnfs[StringDecoder.GetString(994781594)]];
            _ = stripb[j * stripf.Length + dicnfs[StringDecoder.GetString(994781611)]];

            // The ap value carries forward, so rows with an empty ap keep the last non-empty one.
            if (ap != string.Empty) current = ap;


            if (hd != name1 && name1 != string.Empty)
            {
                var name2 = string.Join(StringDecoder.GetString(994831036), rel);
                el1.Add((name2, name1, rel, reamp, current));
                rel = new List<string>();
                reamp = new List<(string, string, string, string)>();
            }

            name1 = hd;
            if (!CollectionHelpers.HasItems(rel)) rel.Add(maxleft);
            rel.Add(maxright);
            reamp.Add((r1X, r1Y, r1X, r1Y));
        }

        // Stores the last open group; with no records, rel stays empty and nothing is added.
        if (CollectionHelpers.HasItems(rel))
        {
            var name3 = string.Join(StringDecoder.GetString(994831036), rel);
            el1.Add((name3, name1, rel, reamp, current));
        }

        // datatable holds existing and new chains so duplicates and names can be checked; combine
        // holds only the new chains that are written out.
        var datatable = new List<(string, string, List<string>, List<(string, string, string, string)>, string)>();
        var combine = new List<(string, string, List<string>, List<(string, string, string, string)>, string)>();
        datatable.AddRange(el1);
        var nodulePoints = new List<(double, double, double, string)>();
        var newPoints = new List<(double, double, double, string)>();
        nodulePoints.AddRange(ampdata);
        // Both counters start at 1 and only grow across all sketches, so each search resumes where
        // the previous one stopped.
        var count = 1;
        var index = 1;
        foreach (ProfileSketch sketch in MBuilding.GetMembers().Where(m => m is ProfileSketch))
        {
            var uppid = sketch.Origin.ToString();

            // The largest first or second component over all samples decides whether the sketch is
            // used; Max throws if Samples is empty.
            var maxi = sketch.Samples.SelectMany(v => new[] { v.Item1, v.Item2 }).Max();
            if (maxi < 5) continue;
            var end1 = sketch.Samples;
            var roundUp = Math.Round(maxi / 2);
            var round = roundUp.ToString();
            var dominion = new List<(string, string, string, string)>();
            // Samples are paired two at a time into one four-value tuple, so 5 samples give 2
            // tuples and the last one is dropped.
            for (var i = 0; i < sketch.Samples.Count / 2; i++)
                dominion.Add((sketch.Samples[i * 2].Item1.ToString(), sketch.Samples[i * 2].Item2.ToString(),
                    sketch.Samples[i * 2 + 1].Item1.ToString(), sketch.Samples[i * 2 + 1].Item2.ToString()));
            var memory = new List<string>();
            foreach (Point3D t in sketch.GetPoints())
            {
                var x1 = Math.Round(t.X, 4);
                var y1 = Math.Round(t.Y, 4);
                var z1 = Math.Round(t.Z, 4);
                // Points are rounded to 4 decimals and compared by exact equality; a default tuple
                // with a null label means no match.
                var tc = nodulePoints.FirstOrDefault(p => p.Item1 == x1 && p.Item2 == y1 && p.Item3 == z1);
                if (tc.Item4 != null)
                {
                    memory.Add(tc.Item4);
                    continue;
                }

                while (nodulePoints.Any(p => p.Item4 == index.ToString())) index++;
                newPoints.Add((x1, y1, z1, index.ToString()));
                nodulePoints.Add((x1, y1, z1, index.ToString()));
                memory.Add(index.ToString());
            }

            var key = string.Join(StringDecoder.GetString(994831036), memory);
            // FirstOrDefault yields a default tuple whose name is null when no chain has this key,
            // so only chains not already present are added.
            var check = datatable.Where(v => v.Item1 == key).FirstOrDefault().Item2;
            if (check == null)
            {
                // The name prefix depends on whether the origin direction is zero; count then
                // rises until prefix plus count is unused, so with P1 and P2 taken the sketch gets
                // P3.
                var name = (int)sketch.Origin.Direction == 0
                    ? StringDecoder.GetString(994781261)
                    : StringDecoder.GetString(994781627);
                while (datatable.Any(v => v.Item2 == name + count)) count++;
                combine.Add((key, name + count, memory, dominion, uppid));
                datatable.Add((key, name + count, memory, dominion, uppid));
            }
        }

        // hk1 and h1 start at the existing record counts and grow by one per appended row,
        // becoming the record counts passed to the writes.
        var hk1 = obtb;
        var data = new List<string>(obj);
        var h1 = stripn;
        var stripData = new List<string>(stripb);
        foreach (var point in newPoints)
        {
            hk1++;
            for (var i = 0; i < obtf.Length; i++)
            {
                var eto = "";
                switch (obtf[i]?.ToLower())
                {
                    case var name when name == StringDecoder.GetString(994781466):
                        eto = point.Item4;
                        break;

                    case var name when name == StringDecoder.GetString(994781255) ||
                                       name == StringDecoder.GetString(994781311):
                        eto = StringDecoder.GetString(994828774);
                        break;

                    case var name when name == StringDecoder.GetString(994781274) ||
                                       name == StringDecoder.GetString(994781294):
                        eto = "";
                        break;

                    case "x":
                        eto = point.Item1.ToString();
                        break;
                    case "y":
                        eto = point.Item2.ToString();
                        break;
                    case "z":
                        eto = point.Item3.ToString();
                        break;

                    case var name when name == StringDecoder.GetString(994781199):
                        eto = Guid.NewGuid().ToString();
                        break;
                }

                data.Add(eto);
            }
        }

        // A chain of n labels adds n - 1 rows, row i linking label i to label i + 1 with the i-th
        // coordinate tuple.
        foreach (var db in combine)
        {
            // Only the first row of a chain fills the count, first-label, ap and flag fields;
            // later rows leave them empty. Labels 3, 7, 9 give a row 3 → 7 with count 2, then a
            // row with an empty left label → 9.
            var endpre = true;
            for (var i = 0; i < db.Item3.Count - 1; i++)
            {
                h1++;
                for (var co = 0; co < stripf.Length; co++)
                {
                    var eto = "";
                    switch (stripf[co]?.ToLower())
                    {
                        case var name when name == StringDecoder.GetString(994810479):
                            eto = db.Item2;
                            break;
                        case var name when name == StringDecoder.GetString(994781274):
                            eto = "";
                            break;
                        case var name when name == StringDecoder.GetString(994781184):
                            eto = endpre ? (db.Item3.Count - 1).ToString() : "";
                            break;
                        case var name when name == StringDecoder.GetString(994781637):
                            eto = endpre ? db.Item3[i] : "";
                            break;
                        case var name when name == StringDecoder.GetString(994781652):
                            eto = db.Item3[i + 1];
                            break;
                        case var name when name == StringDecoder.GetString(994781689):
                            eto = db.Item4[i].Item1;
                            break;

                        case var name when name == StringDecoder.GetString(994781576):
                            eto = db.Item4[i].Item2;
                            break;

                        case var name when name == StringDecoder.GetString(994781594):
                            eto = db.Item4[i].Item3;
                            break;

                        case var name when name == StringDecoder.GetString(994781611):
                            eto = db.Item4[i].Item4;
                            break;

                        case var name when name == StringDecoder.GetString(994781206):
                            eto = endpre ? StringDecoder.GetString(994828774) : "";
                            break;

                        case var name when name == StringDecoder.GetString(994781669):
                            eto = endpre ? db.Item5 : "";
                            break;

                        case var name when name == StringDecoder.GetString(994781199):
                            eto = Guid.NewGuid().ToString();
                            break;
                    }

                    stripData.Add(eto);
                }
                endpre = false;
            }
        }

        var data1 = data.ToArray();
        // The version values read earlier are passed back with the enlarged arrays and counts.
        var setPoints = cSapModel2020.DatabaseTables.SetTableForEditingArray(tf, ref tfVersion, ref obtf, hk1, ref data1);
        var rel1 = stripData.ToArray();
        var setStrips = cSapModel2020.DatabaseTables.SetTableForEditingArray(strip, ref stripVersion, ref stripf, h1, ref rel1);
        var fatalErrors = 0;
        var errorMessages = 0;
        var warningMessages = 0;
        var infoMessages = 0;
        var importLog = string.Empty;
        // The view refresh and message run only when the table writes and the apply succeed
        // without fatal errors.
        var applied = cSapModel2020.DatabaseTables.ApplyEditedTables(true, ref fatalErrors, ref errorMessages, ref warningMessages,
            ref infoMessages, ref importLog);
        // All three calls run before this check, so the apply is attempted even when a table write
        // returned nonzero; any nonzero result or fatal error shows the import log.
        if (setPoints != 0 || setStrips != 0 || applied != 0 || fatalErrors > 0)
        {
            MessageBox.Show(importLog ?? string.Empty, StringDecoder.GetString(994801429), MessageBoxButton.OK,
                MessageBoxImage.Error);
            return;
        }

        cSapModel2020.View.RefreshView(0, false);
        MessageBox.Show(StringDecoder.GetString(994801534), StringDecoder.GetString(994801429), MessageBoxButton.OK,
            MessageBoxImage.Asterisk);
    }
}
