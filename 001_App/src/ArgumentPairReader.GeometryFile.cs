/*
 * Lets the user pick a text file and turns it into the ExportDataSet of level labels, 3D segments
 * and placed polylines. Each line is split into words, with quoted runs joined into one word, and
 * grouped into ParsedCommand sections whose items hold a name and arguments. Named points, lines
 * and polylines are then looked up by their names, and lengths are scaled by a factor chosen from
 * a unit word. Finally, every frame and area is lifted to its level's cumulative elevation, taken
 * from the level table built earlier.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using System.Text;
using PrilaFens;
using Microsoft.Win32;
using System.Windows.Media.Effects;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
    /// <summary>
    /// Always assigns a new ExportDataSet to info. If the dialog is cancelled, nothing is parsed
    /// and the list fields stay unassigned. A file missing either required header item raises an
    /// exception after a message box.
    /// </summary>
    private void ImportGeometry(out ExportDataSet info)
    {
        info = new ExportDataSet();

        OpenFileDialog openFileDialog1 = new OpenFileDialog
        {
            Filter = StringDecoder.GetString(994758779),
            Multiselect = false,
            AddExtension = true,
            CheckFileExists = true,
            CheckPathExists = true
        };

        if (openFileDialog1.ShowDialog() == true)
        {
            // Records the chosen file's full path before any parsing, so the path is recorded even
            // when parsing later throws.
            WinMain.AddImports(new FileInfo(openFileDialog1.FileName).FullName);

            EntryCollection entries = new EntryCollection();
            // The section that later item lines are added to. Lines before the first section
            // header are dropped because this is still null.
            ParsedCommand current = null;
            string[] fileLines = File.ReadAllLines(openFileDialog1.FileName);

            bool foundJTS = false, foundUNITS = false;
            var factor = 1.0;
            string units = String.Empty;
            char[] delimiterChars = { ' ', '\t', '\n' };

            // Builds sections line by line: a header word starts a new section, and any other line
            // with at least two words becomes an item of the current section.
            foreach (string wordssin2 in fileLines)
            {
                List<string> wordss = new List<string>();
                string[] words2 = wordssin2.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                string fullWord = string.Empty;
                bool combinedWord = false;

                foreach (string word in words2)
                {
                    // A word that opens with a quote but does not close with one, or is a lone
                    // quote, starts a joined word. A word like "abc" that is quoted at both ends
                    // is kept as it is, quotes included.
                    if (!combinedWord && word.First() == '\"')
                    {
                        if (word.Length == 1 || word.Last() != '\"')
                        {
                            combinedWord = true;
                            if (word.Length == 1) continue;
                            fullWord = word.Substring(1);
                            continue;
                        }
                    }

                    // Joined words end at a word that ends with a quote but does not start with
                    // one. For the words "a, b, c" (each in its own token) the result is a, b and
                    // c joined by the decoded separator, without quotes.
                    if (combinedWord && word.First() != '\"' && word.Last() == '\"')
                    {
                        combinedWord = false;
                        fullWord = fullWord + StringDecoder.GetString(994829768) + word.Remove(word.Length - 1);
                        wordss.Add(fullWord);
                        fullWord = string.Empty;
                    }
                    else if (combinedWord)
                    {
                        if (fullWord == string.Empty) fullWord = word;
                        else fullWord = fullWord + StringDecoder.GetString(994829768) + word;
                    }
                    else
                        wordss.Add(word);
                }

                string[] words = wordss.ToArray();
                // Blank lines, and lines made only of a lone quote, produce no words and are
                // skipped.
                if (words.Length == 0)
                    continue;

                // A header needs at least one word after the marker. Those words, joined, become
                // the section name, so a bare marker starts nothing.
                if (words[0] == StringDecoder.GetString(994758662) && words.Length > 1)
                {
                    current = new ParsedCommand(string.Join(StringDecoder.GetString(994829768), words.Skip(1).ToArray()));
                    entries.Entries.Add(current);
                }
                else if (current != null && words.Length > 1)
                    current.AddCommand(words[0], words.Skip(1).ToArray());
            }

            bool alternateGroups = false;
            // First throws InvalidOperationException if no section has this name. Only the first
            // matching item is read: a third argument starting with '9' selects the alternate
            // group source used further down.
            foreach (InvocationText unitsRow in entries.Entries.Where(x => x.Name == StringDecoder.GetString(994758018)).First().Items.Where(DelegateCache.Instance.MatchesStateC))
            {
                if ((unitsRow.arguments[2] as string)[0] == '9') alternateGroups = true;

                foundUNITS = true;
                break;
            }

            // The first matching item's second argument picks the length factor. A unit word that
            // matches none of the five cases leaves factor at 1.0, so coordinates are taken
            // unscaled.
            foreach (InvocationText unitsItem in entries.Entries.Where(DelegateCache.Instance.MatchesModeE).First().Items.Where(item => item.name == StringDecoder.GetString(994811405)))
            {
                units = (string)unitsItem.arguments[1];

                string lengthUnit = units.ToLower();
                if (lengthUnit == StringDecoder.GetString(994821724))
                    factor = 1;
                else if (lengthUnit == StringDecoder.GetString(994793738))
                    factor = 2.54;
                else if (lengthUnit == StringDecoder.GetString(994793757))
                    factor = 30.48;
                else if (lengthUnit == StringDecoder.GetString(994793748))
                    factor = 0.1;
                else if (lengthUnit == StringDecoder.GetString(994832168))
                    factor = 100;

                foundJTS = true;
                break;
            }

            // Both header items are required. The same decoded text is shown to the user and then
            // thrown, which ends the import.
            if (!foundUNITS || !foundJTS)
            {
                MessageBox.Show(StringDecoder.GetString(994758686), StringDecoder.GetString(994805244), MessageBoxButton.OK);
                throw new Exception(StringDecoder.GetString(994758686));
            }

            info.intLabels = new List<(string, int, double, double)>();

            ParsedCommand levels = entries.Entries.Where(DelegateCache.Instance.MatchesModeF).First();
            double elevation = levels.Items.Last().arguments[2] * factor;

            var para = true;
            var indlev = -1;
            // Walks the level items from last to first, so the last item gets index 0 and indices
            // grow upward. Each label is (name, index, scaled height, cumulative elevation). For
            // items A(3), B(3), C(10) with factor 1, this gives (C,0,0,10), (B,1,3,13) and
            // (A,2,3,16).
            foreach (InvocationText level in Enumerable.Reverse(levels.Items))
            {
                indlev = indlev + 1;
                // The first visited level has no height of its own. Its value is used directly as
                // the base elevation.
                if (para)
                {
                    para = false;
                    elevation = level.arguments[2] * factor;
                    info.intLabels.Add(((string)level.arguments[0], indlev, 0, elevation));
                }
                else
                {
                    elevation += level.arguments[2] * factor;
                    info.intLabels.Add(((string)level.arguments[0], indlev, (double)(level.arguments[2] * factor), elevation));
                }
            }

            List<string> props = new List<string>();

            // Only the first matching section is read. If it is absent, props stays empty.
            var defaults = entries.Entries.Where(DelegateCache.Instance.MatchesModeG).FirstOrDefault();
            if (defaults != null)
                foreach (var dx in defaults.Items.Where(DelegateCache.Instance.MatchesStateD))
                    props.Add(dx.arguments[0]);

            List<string> groupNames = new List<string>();
            // The flag set from the header item decides whether group names come from one section
            // or from three sections read in order.
            if (alternateGroups)
            {
                var win = entries.Entries.Where(DelegateCache.Instance.MatchesModeH).FirstOrDefault();
                if (win != null)
                    foreach (var dx in win.Items)
                        groupNames.Add(dx.arguments[0]);
            }
            else
            {
                var open = entries.Entries.Where(x => x.Name == StringDecoder.GetString(994758479)).FirstOrDefault();
                if (open != null)
                    foreach (var dx in open.Items)
                        groupNames.Add(dx.arguments[0]);

                var restrain = entries.Entries.Where(x => x.Name == StringDecoder.GetString(994758485)).FirstOrDefault();
                if (restrain != null)
                    foreach (var dx in restrain.Items)
                        groupNames.Add(dx.arguments[0]);

                var secondBeam = entries.Entries.Where(x => x.Name == StringDecoder.GetString(994758499)).FirstOrDefault();
                if (secondBeam != null)
                    foreach (var dx in secondBeam.Items)
                        groupNames.Add(dx.arguments[0]);
            }

            List<(string Name, Point3D Point)> points = new List<(string Name, Point3D Point)>();

            var pointSection = entries.Entries.Where(x => x.Name == StringDecoder.GetString(994758409)).FirstOrDefault();
            if (pointSection != null)
                foreach (InvocationText data in pointSection.Items.Where(item => item.name == StringDecoder.GetString(994758417)))
                {
                    // Items with more than three arguments give a full 3D point. Shorter items
                    // (name, x, y) use the two-coordinate Point3D constructor. Every coordinate is
                    // multiplied by the unit factor.
                    if (data.arguments.Count > 3)
                        points.Add(((string)data.arguments[0], new Point3D(
                            data.arguments[1] * factor,
                            data.arguments[2] * factor,
                            data.arguments[3] * factor)));
                    else
                        points.Add(((string)data.arguments[0], new Point3D(
                            data.arguments[1] * factor,
                            data.arguments[2] * factor)));
                }

            List<(string name, Point3D Pt1, Point3D Pt2, int level)> pointList = new List<(string name, Point3D Pt1, Point3D Pt2, int level)>();

            var lines = entries.Entries.Where(x => x.Name == StringDecoder.GetString(994758437)).FirstOrDefault();
            if (lines != null)
                foreach (InvocationText data in lines.Items)
                {
                    var reader = new ObjectRecordReader { source = data };

                    // Both endpoints must already exist in points, because First throws when a
                    // name is not found. The fifth argument is the line's level index.
                    if (reader.source.arguments.Count > 3)
                        pointList.Add(((string)reader.source.arguments[0],
                            points.Where(reader.MatchesSecondaryKey).First().Point,
                            points.Where(reader.MatchesTertiaryKey).First().Point,
                            (int)reader.source.arguments[4]));
                }

            List<(string name, List<Point3D> Points, List<int> Levels)> polylineList = new List<(string name, List<Point3D> Points, List<int> Levels)>();

            var polylines = entries.Entries.Where(DelegateCache.Instance.MatchesModeI).FirstOrDefault();
            if (polylines != null)
                foreach (InvocationText data in polylines.Items)
                {
                    var filter = new IndexedValueFilter { valueSource = data };
                    // The third argument n is the vertex count. Each vertex point is found through
                    // filter.offset, which advances from 0 to n-1, and the vertex levels sit at
                    // arguments 3+n to 3+2n-1. With n = 4, the levels are read from indices 7 to
                    // 10.
                    if (filter.valueSource.arguments.Count > 3)
                    {
                        int n = (int)filter.valueSource.arguments[2];
                        var polyPoints = new List<Point3D>();
                        for (filter.offset = 0; filter.offset < n; filter.offset++)
                            polyPoints.Add(points.Where(filter.MatchesIndexedValue).First().Point);

                        var pointLevels = new List<int>();
                        for (int j = 0; j < n; j++)
                            pointLevels.Add((int)filter.valueSource.arguments[3 + n + j]);

                        polylineList.Add(((string)filter.valueSource.arguments[0], polyPoints, pointLevels));
                    }
                }

            var members = new List<(string, Point3D, Point3D, int, (string, int, double, double), string, string, string, double)>();

            var frames = entries.Entries.Where(x => x.Name == StringDecoder.GetString(994758609)).FirstOrDefault();
            if (frames != null)
                foreach (InvocationText data in frames.Items)
                {
                    // The matching line is looked up before the argument count is checked. Every
                    // frame item therefore needs a matching line, even one that is then skipped.
                    var matcher = new PartPairMatcher { Group = data };
                    var line = pointList.Where(matcher.MatchesFirstPart).First();

                    if (matcher.Group.arguments.Count > 3)
                    {
                        double angle = 0;
                        // Scans all arguments for the angle keyword, compared in lower case, and
                        // takes the argument after it. If the keyword appears more than once, the
                        // last occurrence wins; if it is absent, the angle stays 0.
                        for (int la = 0; la < matcher.Group.arguments.Count; la++)
                        {
                            string str = matcher.Group.arguments[la] as string;
                            if (str != null && str.ToLower() == StringDecoder.GetString(994759210))
                                angle = matcher.Group.arguments[la + 1];
                        }

                        string section = string.Empty;
                        for (int i = 0; i < matcher.Group.arguments.Count; i++)
                        {
                            string str = matcher.Group.arguments[i] as string;
                            if (str != null && str.ToLower() == StringDecoder.GetString(994759228))
                                section = (string)matcher.Group.arguments[i + 1];
                        }

                        // Frames without a section keyword are left out. The two empty strings
                        // fill tuple slots that are carried through to segmentLabels unchanged.
                        if (section != string.Empty)
                            members.Add((line.name, line.Pt1, line.Pt2, line.level,
                                info.intLabels.Where(matcher.MatchesSecondPart).First(),
                                section, string.Empty, string.Empty, angle));
                    }
                }

            var areas = new List<(string, List<Point3D>, List<int>, (string, int, double, double), string, string, string, double)>();

            var areaSection = entries.Entries.Where(x => x.Name == StringDecoder.GetString(994758626)).FirstOrDefault();
            if (areaSection != null)
                foreach (InvocationText data in areaSection.Items)
                {
                    var reader = new PolylineRecordReader { lookup = data };
                    // As with frames, the polyline must exist for every area item, whatever its
                    // argument count.
                    var polyline = polylineList.Where(reader.MatchesFirstColumn).First();

                    if (reader.lookup.arguments.Count > 3)
                    {
                        double angle = 0;
                        for (int level = 0; level < reader.lookup.arguments.Count; level = level + 1)
                        {
                            string rect = reader.lookup.arguments[level] as string;
                            if (rect != null && rect.ToLower() == StringDecoder.GetString(994759210))
                                angle = reader.lookup.arguments[level + 1];
                        }

                        string names = string.Empty;
                        for (int sec_in = 0; sec_in < reader.lookup.arguments.Count; sec_in = sec_in + 1)
                        {
                            string sec = reader.lookup.arguments[sec_in] as string;
                            if (sec != null && sec.ToLower() == StringDecoder.GetString(994759228))
                                names = (string)reader.lookup.arguments[sec_in + 1];
                        }
                        // Unlike frames, an area without the section keyword is kept and given a
                        // default decoded name.
                        if (names == string.Empty)
                            names = StringDecoder.GetString(994825215);

                        areas.Add((polyline.name, polyline.Points, polyline.Levels,
                            info.intLabels.Where(reader.MatchesSecondColumn).First(),
                            names, string.Empty, string.Empty, angle));
                    }
                }

            info.segmentLabels = new List<(string, Segment3D, string, string, string, double)>();
            foreach (var member in members)
            {
                // The start level index is the label's index minus the line's level value. For a
                // label at index 3 and a line level of 1, start Z is taken from the label
                // IndexMatcher picks for index 2.
                var matcher = new IndexMatcher { Index = member.Item5.Item2 - member.Item4 };
                var startLevel = info.intLabels.Where(matcher.MatchesIndex).First();
                // Point Z values are subtracted from a level elevation, so they act as offsets
                // below that level. With start elevation 8 and a Pt1.Z of 0.5, the start Z is 7.5.
                var start = new Point3D(member.Item2.X, member.Item2.Y, startLevel.Item4 - member.Item2.Z);
                // The end point always uses the frame's own label elevation minus Pt2.Z.
                var end = new Point3D(member.Item3.X, member.Item3.Y, member.Item5.Item4 - member.Item3.Z);
                info.segmentLabels.Add((member.Item1, new Segment3D(start, end), member.Item6, member.Item7, member.Item8, member.Item9));
            }

            info.polylinePoints = new List<(string, List<Point3D>, string, string, string, double)>();
            foreach (var area in areas)
            {
                int count = area.Item2.Count;
                var placedPoints = new List<Point3D>();
                // Each vertex is placed separately: its level value is subtracted from the area
                // label's index to pick an elevation, and the vertex Z is subtracted from that
                // elevation.
                for (int id = 0; id < count; id++)
                {
                    var elevator = new PointElevator { ExpectedValue = area.Item4.Item2 - area.Item3[id] };
                    var pointLevel = info.intLabels.Where(elevator.MatchesValue).First();
                    placedPoints.Add(new Point3D(area.Item2[id].X, area.Item2[id].Y, pointLevel.Item4 - area.Item2[id].Z));
                }
                // The tuple keeps the area's name, section, the two carried strings and the angle.
                // Only the points are replaced by their placed copies.
                info.polylinePoints.Add((area.Item1, placedPoints, area.Item5, area.Item6, area.Item7, area.Item8));
            }
        }
    }
}
