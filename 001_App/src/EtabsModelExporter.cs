/*
 * Builds, from parameter values read through an ICalcerHost, a list of groups of command rows,
 * each row pairing a decoded command string with its arguments. TryEvaluate calls BuildRows, which
 * reads host values in a fixed order, turns enum values into decoded argument strings through the
 * switch helpers, and inserts rows with constant arguments between the sections that read values.
 * Any value the host cannot supply aborts the whole build, so the result holds either every group
 * or none. A V16 version value pins several choices to fixed arguments and drops three option
 * rows.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class EtabsModelExporter : CommandCalcer
{
    /// <summary>
    /// Ids passed to StringDecoder: the header opens every group, and the yes and no texts serve
    /// both the flag rows and the constant settings.
    /// </summary>
    private const int GroupHeader = 994676759;
    private const int YesText = 994799370;
    private const int NoText = 994802120;

    internal EtabsModelExporter(CalcerOwner owner, ParameterKey key)
        : base(owner, key, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object rows)
    {
        // A null from BuildRows, meaning some host value was missing, becomes an empty list, so
        // this method reports success even when nothing could be built.
        rows = BuildRows(host) ?? new List<IEnumerable<(string, object[])>>();
        return true;
    }

    /// <summary>
    /// Returns null as soon as any TryGetValue2 call fails, and the groups already gathered are
    /// dropped. Groups are appended in code order, and within a group the rows keep the order in
    /// which they were added, after the header row.
    /// </summary>
    private static List<IEnumerable<(string, object[])>> BuildRows(ICalcerHost host)
    {
        object value;
        if (!host.TryGetValue2(CalcerBase.Version2, out value))
            return null;

        // The boxed value is converted to EtabsVersion through dynamic binding at run time before
        // it is compared with V16.
        EtabsVersion version = (dynamic)value;
        bool isV16 = version == EtabsVersion.V16;
        var groups = new List<IEnumerable<(string, object[])>>();

        // Section and placement
        var group = NewGroup();
        group.Add(Row(994691024, Text(isV16 ? 994691045 : 994690956)));
        // The shape is read even for V16, so a missing shape still aborts the build although V16
        // ignores its value.
        if (!host.TryGetValue2(DimensionLayer.Shape, out value))
            return null;
        // For V16 the argument id is the same one ShapeArgument returns for Circular, so V16
        // always emits that shape. Otherwise an unmapped kind yields 0 and AddChoice leaves the
        // row out.
        AddChoice(group, 994681063, isV16 ? 994681076 : ShapeArgument(((ShapeWrapper)(dynamic)value).Value));
        if (!host.TryGetValue2(ParameterFields.IntegerSpec, out value))
            return null;
        AddChoice(group, 994676797, PositionArgument(((PositionWrapper)(dynamic)value).Value));
        groups.Add(group.ToArray());

        // Axis
        group = NewGroup();
        if (!host.TryGetValue2(ParameterFields.ListSpec, out value))
            return null;
        AddChoice(group, 994681655, AxisArgument(((AxisWrapper)(dynamic)value).Value));
        if (!AddValue(host, group, ParameterFields.GrowthRateSpec, 994676941)) return null;
        if (!AddValue(host, group, ParameterFields.DiscountRateSpec, 994676954)) return null;
        if (!AddValue(host, group, ParameterFields.InflationRateSpec, 994676970)) return null;
        groups.Add(group.ToArray());

        // Spacing
        group = NewGroup();
        if (!AddValue(host, group, ParameterFields.TermYearsSpec, 994676986)) return null;
        if (!AddValue(host, group, ParameterFields.PeriodCountSpec, 994681801)) return null;
        if (!AddValue(host, group, ParameterFields.RoundingDigitsSpec, 994676872)) return null;
        groups.Add(group.ToArray());

        // Options
        group = NewGroup();
        if (!host.TryGetValue2(ParameterFields.SelectionSpec, out value))
            return null;
        // As with shape, each V16 argument in this section equals one mapping result: Off for the
        // toggle, Low for the level, Disabled for the state and Slab for the panel. The host
        // values are still required even though V16 does not use them.
        AddChoice(group, 994676889, isV16 ? 994676905 : ToggleArgument(((ToggleWrapper)(dynamic)value).Kind));
        if (!host.TryGetValue2(ParameterFields.DateSpec, out value))
            return null;
        AddChoice(group, 994676916, isV16 ? 994677571 : LevelArgument(((LevelWrapper)(dynamic)value).Kind));
        if (!host.TryGetValue2(ParameterFields.TextSpec, out value))
            return null;
        AddChoice(group, 994677534, isV16 ? 994677542 : StateArgument(((StateWrapper)(dynamic)value).Kind));
        if (!host.TryGetValue2(ParameterFields.ChoiceSpec, out value))
            return null;
        AddChoice(group, 994677712, isV16 ? 994677745 : PanelArgument(((KindWrapper)(dynamic)value).Kind));
        // These three rows are read only outside V16, so for V16 their parameters need not be
        // present and their absence cannot abort the build.
        if (!isV16)
        {
            if (!AddFlag(host, group, ParameterFields.EnabledSpec, 994677694)) return null;
            if (!AddValue(host, group, ParameterFields.RateSpec, 994677342)) return null;
            if (!AddValue(host, group, ParameterFields.MultiplierSpec, 994677331)) return null;
        }
        groups.Add(group.ToArray());

        // Loads
        group = NewGroup();
        if (!AddValue(host, group, ParameterFields.ShareSpec, 994677347)) return null;
        if (!AddValue(host, group, ParameterFields.RatioSpec, 994677362)) return null;
        if (!AddValue(host, group, ParameterFields.RetentionSpec, 994677277)) return null;
        if (!AddValue(host, group, ParameterFields.FactorSpec, 994677295)) return null;
        groups.Add(group.ToArray());

        // Factors
        group = NewGroup();
        if (!AddValue(host, group, ParameterFields.ScalarSpec, 994677305)) return null;
        if (!AddValue(host, group, ParameterFields.UnitSpec, 994677448)) return null;
        if (!AddValue(host, group, ParameterFields.MarginSpec, 994677456)) return null;
        groups.Add(group.ToArray());

        // Flags
        group = NewGroup();
        if (!AddFlag(host, group, ParameterFields.VisibleSpec, 994677497)) return null;
        if (!AddFlag(host, group, ParameterFields.LockedSpec, 994677377)) return null;
        if (!AddFlag(host, group, ParameterFields.HiddenSpec, 994677414)) return null;
        groups.Add(group.ToArray());

        // Fixed settings
        group = NewGroup();
        // From here up to the extras section, rows carry constant arguments and read no host
        // value, so they cannot abort the build.
        group.Add(Row(994678087, Text(994678098)));
        group.Add(Row(994678116, Text(NoText)));
        groups.Add(group.ToArray());

        group = NewGroup();
        group.Add(Row(994677046, Text(YesText)));
        group.Add(Row(994677209, Text(994677216)));
        groups.Add(group.ToArray());

        group = NewGroup();
        group.Add(Row(994678031, 0));
        group.Add(Row(994678039, 0));
        group.Add(Row(994678079, 360));
        group.Add(Row(994678215, 240));
        group.Add(Row(994678255, 240));
        groups.Add(group.ToArray());

        group = NewGroup();
        group.Add(Row(994678257, 25.4));
        group.Add(Row(994678170, 25.4));
        group.Add(Row(994678207, 25.4));
        group.Add(Row(994677824, 25.4));
        group.Add(Row(994677861, 25.4));
        groups.Add(group.ToArray());

        group = NewGroup();
        group.Add(Row(994677768, Text(NoText)));
        group.Add(Row(994677782, 1));
        group.Add(Row(994677823, 180));
        group.Add(Row(994677959, 19.05));
        groups.Add(group.ToArray());

        group = NewGroup();
        group.Add(Row(994677999, 101.6));
        group.Add(Row(994691440, 6.35));
        group.Add(Row(994691359, Text(YesText)));
        groups.Add(group.ToArray());

        // Extras
        group = NewGroup();
        // This is the last section that reads values. A missing value here still discards every
        // group built above it.
        if (!AddValue(host, group, ParameterFields.WeightSpec, 994690570)) return null;
        if (!AddValue(host, group, ParameterFields.DepreciationSpec, 994678007)) return null;
        if (!AddValue(host, group, ParameterFields.SalvageSpec, 994690581)) return null;
        groups.Add(group.ToArray());

        return groups;
    }

    private static string Text(int id) => StringDecoder.GetString(id);

    /// <summary>
    /// When no extra arguments are passed, params makes args an empty array, as it does for the
    /// header row.
    /// </summary>
    private static (string, object[]) Row(int commandId, params object[] args) => (Text(commandId), args);

    /// <summary>
    /// Each group starts with the header row, so a group is never empty, even when every choice in
    /// it is skipped.
    /// </summary>
    private static List<(string, object[])> NewGroup() => new List<(string, object[])> { Row(GroupHeader) };

    /// <summary>
    /// The host value is used as a condition through dynamic binding. True gives the decoded yes
    /// text and false gives the no text.
    /// </summary>
    private static string YesNo(dynamic flag) => flag ? Text(YesText) : Text(NoText);

    private static void AddChoice(List<(string, object[])> group, int commandId, int argumentId)
    {
        // Zero is what the switch helpers return for an unlisted kind. Such a choice adds no row
        // instead of a row with an empty argument.
        if (argumentId != 0)
            group.Add(Row(commandId, Text(argumentId)));
    }

    /// <summary>
    /// Passes the host value through unchanged as the row's single argument. A false return tells
    /// BuildRows to stop and return null.
    /// </summary>
    private static bool AddValue(ICalcerHost host, List<(string, object[])> group, ParameterKey key, int commandId)
    {
        object value;
        if (!host.TryGetValue2(key, out value))
            return false;
        group.Add(Row(commandId, value));
        return true;
    }

    /// <summary>
    /// Works like AddValue, but the row gets the decoded yes or no text instead of the raw value.
    /// </summary>
    private static bool AddFlag(ICalcerHost host, List<(string, object[])> group, ParameterKey key, int commandId)
    {
        object value;
        if (!host.TryGetValue2(key, out value))
            return false;
        group.Add(Row(commandId, YesNo(value)));
        return true;
    }

    /// <summary>
    /// Each mapping helper returns a string id for StringDecoder, or 0 for any kind not listed. For
    /// example, a ShapeKind outside the five cases returns 0, so no shape row is written.
    /// </summary>
    private static int ShapeArgument(ShapeKind kind)
    {
        switch (kind)
        {
            case ShapeKind.Rectangular: return 994680964;
            case ShapeKind.Circular: return 994681076;
            case ShapeKind.Tee: return 994680980;
            case ShapeKind.Angle: return 994680997;
            case ShapeKind.Channel: return 994681009;
            default: return 0;
        }
    }

    private static int PositionArgument(PositionKind kind)
    {
        switch (kind)
        {
            case PositionKind.North: return 994677099;
            case PositionKind.NorthEast: return 994677117;
            case PositionKind.East: return 994677111;
            case PositionKind.SouthEast: return 994677001;
            case PositionKind.South: return 994676994;
            case PositionKind.SouthWest: return 994677015;
            case PositionKind.West: return 994677035;
            case PositionKind.NorthWest: return 994677053;
            default: return 0;
        }
    }

    private static int AxisArgument(AxisKind2 kind)
    {
        switch (kind)
        {
            case AxisKind2.XPositive: return 994831489;
            case AxisKind2.XNegative: return 994831812;
            case AxisKind2.YPositive: return 994833601;
            case AxisKind2.YNegative: return 994804429;
            case AxisKind2.ZPositive: return 994804421;
            case AxisKind2.ZNegative: return 994804445;
            default: return 0;
        }
    }

    private static int ToggleArgument(ToggleKind kind)
    {
        switch (kind)
        {
            case ToggleKind.Off: return 994676905;
            case ToggleKind.On: return 994676898;
            default: return 0;
        }
    }

    private static int LevelArgument(LevelKind kind)
    {
        switch (kind)
        {
            case LevelKind.Low: return 994677571;
            case LevelKind.Medium: return 994677609;
            case LevelKind.High: return 994677622;
            default: return 0;
        }
    }

    /// <summary>
    /// Disabled maps to the same id that V16 forces for the state choice.
    /// </summary>
    private static int StateArgument(ToggleState2 state)
    {
        switch (state)
        {
            case ToggleState2.Disabled: return 994677542;
            case ToggleState2.Enabled: return 994677710;
            default: return 0;
        }
    }

    /// <summary>
    /// Slab maps to the same id that V16 forces for the panel choice.
    /// </summary>
    private static int PanelArgument(PanelKind kind)
    {
        switch (kind)
        {
            case PanelKind.Wall: return 994677635;
            case PanelKind.Slab: return 994677745;
            case PanelKind.Deck: return 994677678;
            default: return 0;
        }
    }
}
