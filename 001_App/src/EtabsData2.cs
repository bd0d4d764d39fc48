/*
 * Holds structural-model data as tuple lists and dictionaries and runs two operations on it.
 * ComputeSectionAngles takes the frame members in WinMain.winMainThis.EtabsData.Sections and
 * splits them into vertical stacks and level beams. For each stacked member it sums beam moments
 * projected on its local axes into Angles, and unless told to stop there, divides them by column
 * capacities that BuildAngleMap builds from LayerPlans, writing the ratios onto NodeMerger scene
 * objects. MergeFrom folds a second instance into this one, keeping per-key minima or governing
 * rows and appending or adopting the plain lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrilaFens;
using devDept.Geometry;

[Serializable]
internal sealed partial class EtabsData2
{
    internal double BaseLevel;

    internal Dictionary<string, LoadPattern> Frames;

    internal Dictionary<string, LoadCase> Columns;

    internal Dictionary<string, Column> Braces;

    internal List<(string, string, double, double)> NodeLoads;

    internal List<(string, string, string)> Assignments;

    /// <summary>
    /// Section definitions found by GetName(); ComputeSectionAngles casts matches to
    /// RebarBeamSection for beams or ColumnSection for columns and skips the member when the cast
    /// gives null.
    /// </summary>
    internal List<FrameSectionData> Joints;

    internal Dictionary<string, PropertyRecord> Properties;

    internal List<(string, double, double)> Stories;

    internal Dictionary<string, (int, double, double)> StoryLevels;

    internal Dictionary<string, double> MinDisplacements;

    internal Dictionary<string, double> MaxDisplacements;

    /// <summary>
    /// Rows keyed by Item1, Item2 and Item3 together; MergeFrom pairs rows on that key and updates
    /// three combination/governing groups per row.
    /// </summary>
    internal List<ValueTuple<string, int, double, string, double, double, string, (double, string, double, string, string)>> Segments;

    /// <summary>
    /// Rows read by ComputeSectionAngles as member name (Item1), plan key (Item2), level (Item3)
    /// and value (Item4); only the lowest and highest level of each member end up in LayerPlans.
    /// </summary>
    internal List<ValueTuple<string, string, double, double, double, double, double, (double, double)>> Sectors;

    internal List<(string, string, string, double, double, double)> Spans;

    internal List<ValueTuple<string, double, string, double, double, double, double, ValueTuple<string, double, double, double, double, string, double, ValueTuple<double, double, double, string, double, string, double, (string, string)>>>> Ridges;

    /// <summary>
    /// Rows keyed by member name and station (Item2); ComputeSectionAngles reads Item4 and Item6 of
    /// the first or last station as top and bottom areas, and MergeFrom pairs rows on name and
    /// station.
    /// </summary>
    internal List<ValueTuple<string, double, string, double, string, double, string, (double, string, double, string, double, string, string)>> Pieces;

    internal List<ValueTuple<string, int, double, string, string, double, double, (double, double, double, double, double)>> Arcs;

    internal List<ValueTuple<string, string, string, string, string, double, double, (double, double, double, double)>> Corners;

    internal List<ValueTuple<string, string, string, string, string, string, double, (double, double, double, double, double)>> Lanes;

    internal List<ValueTuple<string, string, string, string, string, double, double, (string, double, double, double, double, double, double)>> Slabs;

    internal List<ValueTuple<string, string, string, string, string, string, string, ValueTuple<string, string, double, double, double, double, double, ValueTuple<double>>>> Strips;

    internal List<ValueTuple<string, string, string, string, int, FrameLine, double, (double, double, List<(string, string)>)>> Openings;

    internal List<ValueTuple<string, string, string, string, string, double, double, ValueTuple<double>>> Bands;

    internal List<(string, string, string, string, string, List<string>)> Notes;

    internal List<(string, string, string, string)> Markers;

    internal List<((string, string, string), string, List<(double, double, double, double, double, double)>)> Zones;

    internal List<((string, string, string, string, int), string, List<double>)> Curves;

    /// <summary>
    /// Per member name, exactly two dictionaries: index 0 holds the values at the member's lowest
    /// Sectors level and index 1 those at its highest.
    /// </summary>
    internal Dictionary<string, List<Dictionary<string, double>>> LayerPlans;

    /// <summary>
    /// Same two-entry layout as LayerPlans but with object keys, matching the input of
    /// BuildAngleMapByObject.
    /// </summary>
    internal Dictionary<string, List<Dictionary<object, double>>> ObjectPlans;

    /// <summary>
    /// Per member name, the larger projected beam moment along (Item1) and across (Item2) the
    /// member's angle; rebuilt from empty on every ComputeSectionAngles call.
    /// </summary>
    internal Dictionary<string, (double, double)> Angles;

    internal Dictionary<string, Dictionary<((int, double), (string, int)), (double, double, double, double, double, double)>> Cells;

    internal double Factor = 1d;

    internal double Ratio = 1d;

    /// <summary>
    /// Decimal places used by RoundToDigits.
    /// </summary>
    internal int Digits = 2;

    internal Dictionary<string, (bool, Point3D, string, string)> PointCache = new Dictionary<string, (bool, Point3D, string, string)>();

    internal List<(string, string, int, FrameLine, string, double, string, string)> Sections = new List<(string, string, int, FrameLine, string, double, string, string)>();

    internal List<(string, List<Point3D>, string, double, string, string)> Routes = new List<(string, List<Point3D>, string, double, string, string)>();

    [NonSerialized]
    internal Dictionary<string, SceneObject> SceneObjects = new Dictionary<string, SceneObject>();

    [NonSerialized]
    internal Dictionary<SceneObject, string> SceneNames = new Dictionary<SceneObject, string>();

    internal Dictionary<string, ResourceKey> Layers = new Dictionary<string, ResourceKey>();

    internal EtabsData2()
    {
    }

    /// <summary>
    /// Reads Sections and Sectors from WinMain.winMainThis.EtabsData but Joints, Pieces and
    /// SceneObjects from this instance. It replaces Angles and LayerPlans outright, so earlier
    /// contents are lost. With anglesOnly set, it fills Angles and returns without touching scene
    /// objects.
    /// </summary>
    internal void ComputeSectionAngles(bool anglesOnly)
    {
        // Moments are divided by gravity * 0.1, that is 98.0665.
        double gravity = 980.665;

        // Vertical members grouped by plan position, ordered bottom to top
        var verticalGroups = WinMain.winMainThis.EtabsData.Sections
            .Where(sec => sec.Item4.StartPoint().X == sec.Item4.EndPoint().X && sec.Item4.StartPoint().Y == sec.Item4.EndPoint().Y)
            .GroupBy(sec => (sec.Item4.StartPoint().X, sec.Item4.StartPoint().Y))
            .Select(seg => seg.OrderBy(s => s.Item4.StartPoint().Z).ToArray())
            .ToList();

        // Horizontal members grouped by their start and by their end position
        var startGroups = WinMain.winMainThis.EtabsData.Sections
            .Where(sec => sec.Item4.StartPoint().Z == sec.Item4.EndPoint().Z)
            .GroupBy(sec => (sec.Item4.StartPoint().X, sec.Item4.StartPoint().Y))
            .ToList();

        var endGroups = WinMain.winMainThis.EtabsData.Sections
            .Where(sec => sec.Item4.StartPoint().Z == sec.Item4.EndPoint().Z)
            .GroupBy(sec => (sec.Item4.EndPoint().X, sec.Item4.EndPoint().Y))
            .ToList();

        Angles = new Dictionary<string, (double, double)>();
        LayerPlans = new Dictionary<string, List<Dictionary<string, double>>>();

        // First pass builds LayerPlans for every vertical member, so that the second pass can read
        // the plans of the member above the current one.
        foreach (var column in verticalGroups)
        {
            // Each member gets two empty plans even without Sectors rows, so later lookups by name
            // never miss.
            for (int index = 0; index < column.Length; index++)
            {
                var plans = new List<Dictionary<string, double>>();
                LayerPlans[column[index].Item1] = plans;
                plans.Add(new Dictionary<string, double>());
                plans.Add(new Dictionary<string, double>());

                var sectors = WinMain.winMainThis.EtabsData.Sectors;
                if (sectors.Any(row => row.Item1 == column[index].Item1))
                {
                    var rows = sectors.Where(row => row.Item1 == column[index].Item1).ToArray();
                    // Distinct sorted levels; for levels 3.0, 0.0 and 3.0 this gives 0.0 and 3.0,
                    // and the rows at those levels fill plans[0] and plans[1].
                    double[] levels = rows.Select(row => row.Item3).OrderBy(level => level).Distinct().ToArray();

                    var ends = new List<double>();
                    try
                    {
                        // Rows exist here, so levels has at least one entry; with a single level
                        // both ends are that level and both plans get the same rows.
                        ends.Add(levels.First());
                        ends.Add(levels.Last());
                    }
                    catch
                    {
                    }

                    for (int end = 0; end < 2; end++)
                    {
                        foreach (var row in rows.Where(r => r.Item3 == ends[end]).ToArray())
                        {
                            // A repeated Item2 at the same level keeps the last row's value.
                            plans[end][row.Item2] = row.Item4;
                        }
                    }
                }
            }
        }

        // Second pass: for each stack, find the level beams whose start or end lies on the stack's
        // plan position.
        foreach (var column in verticalGroups)
        {
            // All members of a stack share X and Y, so column[0]'s end point gives the position
            // for every member in it.
            var startingAtColumn = startGroups
                .Where(g => g.Key.Item1 == column[0].Item4.EndPoint().X && g.Key.Item2 == column[0].Item4.EndPoint().Y)
                .SelectMany(g => g);

            var endingAtColumn = endGroups
                .Where(g => g.Key.Item1 == column[0].Item4.EndPoint().X && g.Key.Item2 == column[0].Item4.EndPoint().Y)
                .SelectMany(g => g);

            for (int index = 0; index < column.Length; index++)
            {
                var current = column[index];

                // Members without Sectors rows get no Angles entry and no ratio.
                if (!WinMain.winMainThis.EtabsData.Sectors.Any(row => row.Item1 == current.Item1))
                {
                    continue;
                }

                // Only beams at the height of the current member's top end frame into it.
                var beamsStarting = startingAtColumn.Where(s => s.Item4.StartPoint().Z == current.Item4.EndPoint().Z).ToArray();
                var beamsEnding = endingAtColumn.Where(s => s.Item4.EndPoint().Z == current.Item4.EndPoint().Z).ToArray();

                var moments = new List<(double, double, double)>();

                foreach (var beam in beamsStarting)
                {
                    // Beams whose section is not a RebarBeamSection add nothing.
                    var beamSection = Joints.FirstOrDefault(j => j.GetName() == beam.Item5) as RebarBeamSection;
                    if (beamSection != null)
                    {
                        try
                        {
                            // A beam starting at the joint uses its first station; if it has no
                            // Pieces rows, First throws and the catch drops that beam.
                            double topArea = Pieces.Where(p => p.Item1 == beam.Item1).OrderBy(p => p.Item2).First().Item4;
                            double bottomArea = Pieces.Where(p => p.Item1 == beam.Item1).OrderBy(p => p.Item2).First().Item6;
                            double positiveMoment = beamSection.ComputeMoment(0d, bottomArea, 1d) / (gravity * 0.1);
                            double negativeMoment = beamSection.ComputeMoment(0d, topArea, 1d) / (gravity * 0.1);
                            // The angle points from the joint along the beam: start to end here,
                            // end to start for beams ending at the joint, so both lists use the
                            // same direction.
                            moments.Add((positiveMoment, negativeMoment, Math.Atan2(beam.Item4.EndPoint().Y - beam.Item4.StartPoint().Y, beam.Item4.EndPoint().X - beam.Item4.StartPoint().X)));
                        }
                        catch
                        {
                        }
                    }
                }

                foreach (var beam in beamsEnding)
                {
                    var beamSection = Joints.FirstOrDefault(j => j.GetName() == beam.Item5) as RebarBeamSection;
                    if (beamSection != null)
                    {
                        try
                        {
                            // A beam ending at the joint uses its last station instead.
                            double topArea = Pieces.Where(p => p.Item1 == beam.Item1).OrderBy(p => p.Item2).Last().Item4;
                            double bottomArea = Pieces.Where(p => p.Item1 == beam.Item1).OrderBy(p => p.Item2).Last().Item6;
                            double positiveMoment = beamSection.ComputeMoment(0d, bottomArea, 1d) / (gravity * 0.1);
                            double negativeMoment = beamSection.ComputeMoment(0d, topArea, 1d) / (gravity * 0.1);
                            moments.Add((positiveMoment, negativeMoment, Math.Atan2(beam.Item4.StartPoint().Y - beam.Item4.EndPoint().Y, beam.Item4.StartPoint().X - beam.Item4.EndPoint().X)));
                        }
                        catch
                        {
                        }
                    }
                }

                // Item6 is the member angle in degrees; the demand along the axis is the larger of
                // the two opposite directions, and across it the larger of +90 and -90 degrees.
                double alongAxis = Math.Max(SumProjectedMoments(moments, current.Item6), SumProjectedMoments(moments, current.Item6 + 180d));
                double acrossAxis = Math.Max(SumProjectedMoments(moments, current.Item6 + 90d), SumProjectedMoments(moments, current.Item6 - 90d));
                Angles[current.Item1] = (alongAxis, acrossAxis);

                if (anglesOnly)
                {
                    continue;
                }

                var columnSection = Joints.FirstOrDefault(j => j.GetName() == current.Item5) as ColumnSection;
                if (columnSection == null)
                {
                    continue;
                }

                // upper = false selects plans[1], the current member's highest level, which is the
                // end meeting the joint.
                var below = BuildAngleMap(LayerPlans[current.Item1], false, columnSection, true);
                var above = new Dictionary<object, (double, double)>();

                // The top member of a stack has no member above, so only its own capacities count.
                if (index < column.Length - 1)
                {
                    var nextSection = Joints.FirstOrDefault(j => j.GetName() == column[index + 1].Item5) as ColumnSection;
                    if (nextSection != null)
                    {
                        // upper = true selects plans[0], the lowest level of the member above,
                        // which meets the same joint.
                        above = BuildAngleMap(LayerPlans[column[index + 1].Item1], true, nextSection, true);
                    }
                }

                // Capacities from below and above with the same key are summed, and the smallest
                // sum governs. The current member passed the Sectors check, so below has at least
                // one key and Min has input.
                double capacityAlong = below.Concat(above).GroupBy(pair => pair.Key).Select(g => g.Sum(pair => pair.Value.Item1)).Min();
                double capacityAcross = below.Concat(above).GroupBy(pair => pair.Key).Select(g => g.Sum(pair => pair.Value.Item2)).Min();

                // With alongAxis 60 and capacityAlong 100, ratioAlong = 1.2 * 60 / 100 = 0.72.
                double ratioAlong = 1.2 * alongAxis / capacityAlong;
                double ratioAcross = 1.2 * acrossAxis / capacityAcross;

                // The ratios reach the scene only when an object with the member's name exists and
                // is a NodeMerger.
                if (SceneObjects.TryGetValue(current.Item1, out SceneObject sceneObject))
                {
                    var merger = sceneObject as NodeMerger;
                    if (merger != null)
                    {
                        merger.FactorX = ratioAlong;
                        merger.FactorY = ratioAcross;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Projects each beam's moment onto a direction given in degrees and returns the size of the
    /// sum.
    /// </summary>
    private double SumProjectedMoments(List<(double, double, double)> moments, double angle)
    {
        // Beam angles come from Math.Atan2 in radians, so the input is converted first.
        angle = angle * Math.PI / 180d;
        double total = 0d;

        foreach (var moment in moments)
        {
            // Cosine is even and periodic, so the plain absolute difference works even when the
            // angle is negative or beyond 180 degrees.
            double delta = Math.Abs(angle - moment.Item3);
            // A beam on the facing side contributes its positive moment (Item1) weighted by the
            // cosine. At 0 degrees a beam at 0 radians with (10, 20) adds 10, and one at pi adds
            // 20.
            if (Math.Cos(delta) >= 0d)
            {
                total += Math.Cos(delta) * moment.Item1;
            }
            else
            {
                // A beam on the far side contributes its negative moment (Item2); -cos keeps the
                // weight positive. A beam at 90 degrees adds almost nothing.
                total += -Math.Cos(delta) * moment.Item2;
            }
        }

        return Math.Abs(total);
    }

    /// <summary>
    /// Turns one end's plan into per-key capacities at 0 and 90 degrees. upper = true reads
    /// plans[0] (lowest level), otherwise plans[1] (highest level). plans needs at least two
    /// entries.
    /// </summary>
    internal Dictionary<object, (double, double)> BuildAngleMap(List<Dictionary<string, double>> plans, bool upper, ColumnSection section, bool unused)
    {
        var result = new Dictionary<object, (double, double)>();
        int level = !upper ? 1 : 0;

        foreach (KeyValuePair<string, double> entry in plans[level])
        {
            result[entry.Key] = (section.GetMomentCapacity(entry.Value, 0d, false), section.GetMomentCapacity(entry.Value, 90d, false));
        }

        return result;
    }

    /// <summary>
    /// Same as BuildAngleMap for object-keyed plans, but passes true as the third argument to
    /// GetMomentCapacity.
    /// </summary>
    internal Dictionary<object, (double, double)> BuildAngleMapByObject(List<Dictionary<object, double>> plans, bool upper, ColumnSection section, bool unused)
    {
        var result = new Dictionary<object, (double, double)>();
        int level = !upper ? 1 : 0;

        foreach (KeyValuePair<object, double> entry in plans[level])
        {
            result[entry.Key] = (section.GetMomentCapacity(entry.Value, 0d, true), section.GetMomentCapacity(entry.Value, 90d, true));
        }

        return result;
    }

    /// <summary>
    /// Math.Round defaults to rounding half to even, so with Digits 2, 0.125 becomes 0.12.
    /// </summary>
    internal double RoundToDigits(double value)
    {
        return Math.Round(value, Digits);
    }

    /// <summary>
    /// Only keys already in Segments, Ridges and Pieces are updated from other; rows only in other
    /// are not added there. This instance's lists must not be null, while the other lists may be
    /// null.
    /// </summary>
    internal void MergeFrom(EtabsData2 other)
    {
        // Keys in both keep the smaller value; keys only in other are copied.
        foreach (KeyValuePair<string, double> entry in other.MinDisplacements)
        {
            if (MinDisplacements.TryGetValue(entry.Key, out double existing))
            {
                MinDisplacements[entry.Key] = Math.Min(entry.Value, existing);
            }
            else
            {
                MinDisplacements[entry.Key] = entry.Value;
            }
        }

        foreach (KeyValuePair<string, double> entry in other.MaxDisplacements)
        {
            if (MaxDisplacements.TryGetValue(entry.Key, out double existing))
            {
                MaxDisplacements[entry.Key] = Math.Min(entry.Value, existing);
            }
            else
            {
                MaxDisplacements[entry.Key] = entry.Value;
            }
        }

        for (int i = 0; i < Segments.Count; i++)
        {
            var current = Segments[i];
            // With no match, FirstOrDefault returns a default tuple whose Item1 is null, which the
            // next check uses to mean "not found". Item3 is compared by exact double equality.
            var match = other.Segments.FirstOrDefault(s => s.Item1 == current.Item1 && s.Item2 == current.Item2 && s.Item3 == current.Item3);

            if (match.Item1 != null)
            {
                string comboA = current.Item4;
                double valueA = current.Item5;
                double governA = current.Item6;
                string comboB = current.Item7;
                double governB = current.Rest.Item1;
                string comboC = current.Rest.Item2;
                double governC = current.Rest.Item3;
                string section = current.Rest.Item4;
                string type = current.Rest.Item5;

                // Each group moves over as a whole when other's governing value is strictly
                // larger; on a tie the current row wins.
                if (governA < match.Item6)
                {
                    comboA = match.Item4;
                    valueA = match.Item5;
                    governA = match.Item6;
                }

                if (governB < match.Rest.Item1)
                {
                    comboB = match.Item7;
                    governB = match.Rest.Item1;
                }

                if (governC < match.Rest.Item3)
                {
                    comboC = match.Rest.Item2;
                    governC = match.Rest.Item3;
                }

                // The twelve-value literal is nested back into the same Rest layout, keeping
                // section and type from the current row.
                Segments[i] = (current.Item1, current.Item2, current.Item3, comboA, valueA, governA, comboB, governB, comboC, governC, section, type);
            }
        }

        // Plain lists are concatenated without removing duplicates.
        if (Sectors != null && other.Sectors != null)
        {
            Sectors.AddRange(other.Sectors);
        }
        else if (other.Sectors != null)
        {
            // When this list is null it takes other's list object itself, so a later merge appends
            // into the list other still holds.
            Sectors = other.Sectors;
        }

        if (Spans != null && other.Spans != null)
        {
            Spans.AddRange(other.Spans);
        }
        else if (other.Spans != null)
        {
            Spans = other.Spans;
        }

        for (int i = 0; i < Ridges.Count; i++)
        {
            var current = Ridges[i];
            // Ridges are paired on name and the double in Item2.
            var match = other.Ridges.FirstOrDefault(r => r.Item1 == current.Item1 && r.Item2 == current.Item2);

            if (match.Item1 != null)
            {
                string comboA = current.Item3;
                double governA = current.Item4;
                double valueA5 = current.Item5;
                double valueA6 = current.Item6;
                double valueA7 = current.Item7;
                string comboB = current.Rest.Item1;
                double governB = current.Rest.Item2;
                double valueB3 = current.Rest.Item3;
                double valueB4 = current.Rest.Item4;
                double valueB5 = current.Rest.Item5;
                string comboC = current.Rest.Item6;
                double governC = current.Rest.Item7;
                double valueC1 = current.Rest.Rest.Item1;
                double valueC2 = current.Rest.Rest.Item2;
                double valueC3 = current.Rest.Rest.Item3;
                string comboD = current.Rest.Rest.Item4;
                double governD = current.Rest.Rest.Item5;
                string comboE = current.Rest.Rest.Item6;
                double governE = current.Rest.Rest.Item7;
                string tagF = current.Rest.Rest.Rest.Item1;
                string tagG = current.Rest.Rest.Rest.Item2;

                // Groups A, B and C carry three extra values with their combination; D and E carry
                // only combination and governing value.
                if (governA < match.Item4)
                {
                    comboA = match.Item3;
                    governA = match.Item4;
                    valueA5 = match.Item5;
                    valueA7 = match.Item7;
                    valueA6 = match.Item6;
                }

                if (governB < match.Rest.Item2)
                {
                    comboB = match.Rest.Item1;
                    governB = match.Rest.Item2;
                    valueB3 = match.Rest.Item3;
                    valueB5 = match.Rest.Item5;
                    valueB4 = match.Rest.Item4;
                }

                if (governC < match.Rest.Item7)
                {
                    comboC = match.Rest.Item6;
                    governC = match.Rest.Item7;
                    valueC1 = match.Rest.Rest.Item1;
                    valueC3 = match.Rest.Rest.Item3;
                    valueC2 = match.Rest.Rest.Item2;
                }

                if (governD < match.Rest.Rest.Item5)
                {
                    comboD = match.Rest.Rest.Item4;
                    governD = match.Rest.Rest.Item5;
                }

                if (governE < match.Rest.Rest.Item7)
                {
                    comboE = match.Rest.Rest.Item6;
                    governE = match.Rest.Rest.Item7;
                }

                // tagF and tagG always come from the current row.
                Ridges[i] = (current.Item1, current.Item2, comboA, governA, valueA5, valueA6, valueA7, comboB, governB, valueB3, valueB4, valueB5, comboC, governC, valueC1, valueC2, valueC3, comboD, governD, comboE, governE, tagF, tagG);
            }
        }

        for (int i = 0; i < Pieces.Count; i++)
        {
            var current = Pieces[i];
            // Pieces are paired on name and station.
            var match = other.Pieces.FirstOrDefault(p => p.Item1 == current.Item1 && p.Item2 == current.Item2);

            if (match.Item1 != null)
            {
                string comboA = current.Item3;
                double governA = current.Item4;
                string comboB = current.Item5;
                double governB = current.Item6;
                string comboC = current.Item7;
                double governC = current.Rest.Item1;
                string comboD = current.Rest.Item2;
                double governD = current.Rest.Item3;
                string comboE = current.Rest.Item4;
                double governE = current.Rest.Item5;
                string section = current.Rest.Item6;
                string type = current.Rest.Item7;

                // The five pairs are compared one by one, so a merged row can mix combinations
                // from both sources.
                if (governA < match.Item4)
                {
                    comboA = match.Item3;
                    governA = match.Item4;
                }

                if (governB < match.Item6)
                {
                    comboB = match.Item5;
                    governB = match.Item6;
                }

                if (governC < match.Rest.Item1)
                {
                    comboC = match.Item7;
                    governC = match.Rest.Item1;
                }

                if (governD < match.Rest.Item3)
                {
                    comboD = match.Rest.Item2;
                    governD = match.Rest.Item3;
                }

                if (governE < match.Rest.Item5)
                {
                    comboE = match.Rest.Item4;
                    governE = match.Rest.Item5;
                }

                // Section and type names stay those of the current row.
                Pieces[i] = (current.Item1, current.Item2, comboA, governA, comboB, governB, comboC, governC, comboD, governD, comboE, governE, section, type);
            }
        }

        // The remaining lists follow the same rule: append when both exist, adopt other's list
        // when this one is null, and leave this one unchanged when other's is null.
        if (Arcs != null && other.Arcs != null)
        {
            Arcs.AddRange(other.Arcs);
        }
        else if (other.Arcs != null)
        {
            Arcs = other.Arcs;
        }

        if (Corners != null && other.Corners != null)
        {
            Corners.AddRange(other.Corners);
        }
        else if (other.Corners != null)
        {
            Corners = other.Corners;
        }

        if (Lanes != null && other.Lanes != null)
        {
            Lanes.AddRange(other.Lanes);
        }
        else if (other.Lanes != null)
        {
            Lanes = other.Lanes;
        }

        if (Slabs != null && other.Slabs != null)
        {
            Slabs.AddRange(other.Slabs);
        }
        else if (other.Slabs != null)
        {
            Slabs = other.Slabs;
        }

        if (Strips != null && other.Strips != null)
        {
            Strips.AddRange(other.Strips);
        }
        else if (other.Strips != null)
        {
            Strips = other.Strips;
        }

        if (Openings != null && other.Openings != null)
        {
            Openings.AddRange(other.Openings);
        }
        else if (other.Openings != null)
        {
            Openings = other.Openings;
        }

        if (Bands != null && other.Bands != null)
        {
            Bands.AddRange(other.Bands);
        }
        else if (other.Bands != null)
        {
            Bands = other.Bands;
        }

        if (Notes != null && other.Notes != null)
        {
            Notes.AddRange(other.Notes);
        }
        else if (other.Notes != null)
        {
            Notes = other.Notes;
        }

        if (Markers != null && other.Markers != null)
        {
            Markers.AddRange(other.Markers);
        }
        else if (other.Markers != null)
        {
            Markers = other.Markers;
        }

        if (Zones != null && other.Zones != null)
        {
            Zones.AddRange(other.Zones);
        }
        else if (other.Zones != null)
        {
            Zones = other.Zones;
        }

        if (Curves != null && other.Curves != null)
        {
            Curves.AddRange(other.Curves);
        }
        else if (other.Curves != null)
        {
            Curves = other.Curves;
        }
    }
}
