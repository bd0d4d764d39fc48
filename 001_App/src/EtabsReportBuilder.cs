/*
 * Builds a grouped settings report from a calculation host, as a list of groups where each group
 * is a sequence of rows pairing a label with an array of values. TryEvaluate reads keys from the
 * host in a fixed order and fills six groups (general, operator, analysis, load, design, weight)
 * through NewGroup and AddValues. Each finished group is appended as an array. If any required key
 * is missing, the partial groups are dropped and an empty list is returned instead. Row labels
 * come from StringDecoder by numeric id, and GetShapeLabelId picks the label for the section
 * shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BuildingDB.DB;
using Dialogs;
using static PrilaFens.WinMain;

[Serializable]
internal sealed class EtabsReportBuilder : ReportNode
{
    internal EtabsReportBuilder(CalcerOwner owner, CalcerKey key)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
    }

    /// <summary>
    /// Returns true on every path, so callers can only tell a missing key from a full report by the
    /// result being an empty list.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        var pair = host as ValuePair;
        if (pair != null)
        {
            pair.First();
        }
        else
        {
            new EmptyDataSource(Array.Empty<ICalcerHost>());
        }

        var groups = new List<IEnumerable<(string, object[])>>();
        object value;

        // The version is read first because it decides how the shape label is chosen and whether
        // the two extra analysis rows are added.
        if (!host.TryGetValue2(CalcerBase.Version2, out value))
        {
            result = NoEntries();
            return true;
        }
        EtabsVersion version = (dynamic)value;

        if (!host.TryGetValue2(OutputKeys.ScaleIndex, out value))
        {
            result = NoEntries();
            return true;
        }
        CountRecord scale = (dynamic)value;

        // General group: scale mode and section shape
        var entries = NewGroup();
        // A Mode of 0 selects one label id, and any other mode selects the other.
        entries.Add((StringDecoder.GetString(994691024),
            new object[] { StringDecoder.GetString(scale.Mode == 0 ? 994705089 : 994705029) }));

        if (!host.TryGetValue2(DimensionLayer.ShapeKey, out value))
        {
            result = NoEntries();
            return true;
        }

        int? shapeLabelId;
        // Version zero always uses a fixed id, the same one GetShapeLabelId returns for Circular.
        // Other versions use the wrapped shape's Kind, and an unmapped kind yields null, so the
        // shape row is skipped while the group is still added.
        if (version == 0)
        {
            shapeLabelId = 994681076;
        }
        else
        {
            shapeLabelId = GetShapeLabelId(((ShapeWrapper)(dynamic)value).Kind);
        }
        if (shapeLabelId.HasValue)
        {
            entries.Add((StringDecoder.GetString(994681063), new object[] { StringDecoder.GetString(shapeLabelId.Value) }));
        }
        // ToArray takes a snapshot before entries is reassigned, so later groups do not share rows
        // with this one.
        groups.Add(entries.ToArray());

        // Operator group
        entries = NewGroup();
        if (!host.TryGetValue2(OutputKeys.FlagSetting, out value))
        {
            result = NoEntries();
            return true;
        }
        // Operator values are shown by their enum name rather than their raw value.
        entries.Add((StringDecoder.GetString(994688440), new object[] { ((OperatorKind)(dynamic)value).ToString() }));

        if (!host.TryGetValue2(OutputKeys.SecondFlagSetting, out value))
        {
            result = NoEntries();
            return true;
        }
        entries.Add((StringDecoder.GetString(994688068), new object[] { ((OperatorKind)(dynamic)value).ToString() }));
        groups.Add(entries.ToArray());

        // Analysis group
        entries = NewGroup();
        if (!AddValues(host, entries,
                (OutputKeys.AnalysisSetting1, 994681820),
                (OutputKeys.AnalysisSetting2, 994681814),
                (OutputKeys.AnalysisSetting3, 994831513),
                (OutputKeys.AnalysisSetting4, 994688111)))
        {
            result = NoEntries();
            return true;
        }

        // For Etabs2022 only, a fixed row and the optional analysis row sit between the first four
        // and the last five analysis settings.
        if (version == EtabsVersion.Etabs2022)
        {
            entries.Add((StringDecoder.GetString(994688102), new object[] { StringDecoder.GetString(994688118) }));
            // Analyses are sorted by residual and the second one is taken. The row is left out
            // when fewer than two frame analyses exist.
            var analyses = MBuilding.GetFrameAnalyses().OrderBy(analysis => analysis.Residual).ToArray();
            // For example, residuals 0.3, 0.1 and 0.2 sort to 0.1, 0.2, 0.3, so the analysis with
            // residual 0.2 supplies the label.
            if (analyses.Length > 1)
            {
                entries.Add((StringDecoder.GetString(994688030), new object[]
                {
                    analyses[1].GetSpecLabel()
                }));
            }
        }

        if (!AddValues(host, entries,
                (OutputKeys.AnalysisSetting5, 994688043),
                (OutputKeys.AnalysisSetting6, 994688059),
                (OutputKeys.AnalysisSetting7, 994688203),
                (OutputKeys.AnalysisSetting8, 994688219),
                (OutputKeys.DecaySetting, 994688231)))
        {
            result = NoEntries();
            return true;
        }
        groups.Add(entries.ToArray());

        // Load group
        entries = NewGroup();
        if (!AddValues(host, entries,
                (OutputKeys.LoadSetting1, 994688246),
                (OutputKeys.LoadSetting2, 994688134)))
        {
            result = NoEntries();
            return true;
        }
        groups.Add(entries.ToArray());

        // Design group
        entries = NewGroup();
        if (!AddValues(host, entries,
                (OutputKeys.DesignSetting1, 994688389),
                (OutputKeys.DesignSetting2, 994688409),
                (OutputKeys.DesignSetting3, 994688150),
                (OutputKeys.DesignSetting4, 994688170)))
        {
            result = NoEntries();
            return true;
        }
        groups.Add(entries.ToArray());

        // Weight group
        entries = NewGroup();
        if (!AddValues(host, entries, (OutputKeys.WeightSetting, 994681633)))
        {
            result = NoEntries();
            return true;
        }
        groups.Add(entries.ToArray());

        result = groups;
        return true;
    }

    private static List<IEnumerable<(string, object[])>> NoEntries()
    {
        return new List<IEnumerable<(string, object[])>>();
    }

    /// <summary>
    /// Every group opens with the same header row with no values, so a group of n settings holds n
    /// + 1 rows.
    /// </summary>
    private static List<(string, object[])> NewGroup()
    {
        var entries = new List<(string, object[])>();
        entries.Add((StringDecoder.GetString(994688429), new object[0]));
        return entries;
    }

    /// <summary>
    /// Reads the keys in argument order and adds the raw host value for each. It returns false at
    /// the first missing key, leaving earlier rows in the list, which callers then discard by
    /// returning NoEntries.
    /// </summary>
    private static bool AddValues(ICalcerHost host, List<(string, object[])> entries, params (CalcerKey key, int labelId)[] items)
    {
        foreach (var item in items)
        {
            object value;
            if (!host.TryGetValue2(item.key, out value))
            {
                return false;
            }
            entries.Add((StringDecoder.GetString(item.labelId), new object[] { value }));
        }
        return true;
    }

    /// <summary>
    /// Kinds not listed here return null, which makes the caller omit the shape row.
    /// </summary>
    private static int? GetShapeLabelId(ShapeKind kind)
    {
        switch (kind)
        {
            case ShapeKind.Rectangular:
                return 994680964;
            case ShapeKind.Circular:
                return 994681076;
            case ShapeKind.TShape:
                return 994680980;
            case ShapeKind.LShape:
                return 994680997;
            case ShapeKind.Polygon:
                return 994681009;
            default:
                return null;
        }
    }
}
