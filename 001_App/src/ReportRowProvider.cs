/*
 * Builds report rows and a two-table calcer. ReportRowProvider reads a version, a name, a low and
 * a high value, and for non-default versions two band values, from the host it evaluates against.
 * It packs them into one group of label/value rows. ResultTable stores two coordinate keys as
 * calcer literals when it is constructed. On registration it adds two table items, one bound to
 * the host model's primary items and one to its secondary items.
 */
using System;
using System.Collections.Generic;
using BuildingDB.DB;
using Dialogs;

[Serializable]
internal sealed class ReportRowProvider : ComputedCalcerBase
{
    internal ReportRowProvider(CalcerNode parent, CalcerProperty property)
        : base(parent, property, false, StringDecoder.GetString(994725065))
    {
    }

    /// <summary>
    /// Inputs are read in a fixed order. A missing name is the only case that returns false. Any
    /// other missing input returns true with an empty list, so callers see "no rows" rather than
    /// failure.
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

        // The version is checked first, so when it is absent no other value is looked up.
        if (!host.TryGetValue2(CalcerBase.Version2, out object versionValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        // The dynamic conversion throws at runtime if the stored value is not convertible to
        // EtabsVersion.
        EtabsVersion version = (dynamic)versionValue;

        // Unlike the other lookups, a missing name yields a null result and false.
        if (!host.TryGetValue2(CalcerKeys2.ItemCountKey, out object nameValue))
        {
            result = null;
            return false;
        }
        string name = (dynamic)nameValue;

        if (!host.TryGetValue2(BeamDesignResultJob.LowCalcer, out object lowValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double low = (dynamic)lowValue;

        if (!host.TryGetValue2(BeamDesignResultJob.HighCalcer, out object highValue))
        {
            result = new List<IEnumerable<(string, object[])>>();
            return true;
        }
        double high = (dynamic)highValue;

        var rows = new List<IEnumerable<(string, object[])>>();
        // The default version produces eight rows and any other version produces ten. For example,
        // with a default version, name "B1", low 2.5 and high 4.0, the group is the name row, a
        // fixed-text row, 2.5, 4.0, then four rows holding 0.
        if (version == default(EtabsVersion))
        {
            rows.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(995058679), new object[] { name }),
                (StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(995049601) }),
                (StringDecoder.GetString(994685160), new object[] { low }),
                (StringDecoder.GetString(995049626), new object[] { high }),
                (StringDecoder.GetString(995049636), new object[] { 0 }),
                (StringDecoder.GetString(995049662), new object[] { 0 }),
                (StringDecoder.GetString(995049648), new object[] { 0 }),
                (StringDecoder.GetString(995050314), new object[] { 0 })
            });
        }
        else
        {
            // Band values are only required on this branch, so their absence never affects the
            // default-version case.
            if (!host.TryGetValue2(BeamDesignResultJob.LowBandSeries, out object lowBandValue))
            {
                result = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            OperatorKind lowBand = (dynamic)lowBandValue;

            if (!host.TryGetValue2(BeamDesignResultJob.HighBandSeries, out object highBandValue))
            {
                result = new List<IEnumerable<(string, object[])>>();
                return true;
            }
            OperatorKind highBand = (dynamic)highBandValue;

            // Bands are inserted as strings via ToString, so these rows carry enum member names
            // rather than numeric values. The last four rows are 0 in both branches.
            rows.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(995058679), new object[] { name }),
                (StringDecoder.GetString(995058276), new object[] { lowBand.ToString() }),
                (StringDecoder.GetString(995058290), new object[] { highBand.ToString() }),
                (StringDecoder.GetString(994801269), new object[] { StringDecoder.GetString(994800715) }),
                (StringDecoder.GetString(994685160), new object[] { low }),
                (StringDecoder.GetString(995049626), new object[] { high }),
                (StringDecoder.GetString(995049636), new object[] { 0 }),
                (StringDecoder.GetString(995049662), new object[] { 0 }),
                (StringDecoder.GetString(995049648), new object[] { 0 }),
                (StringDecoder.GetString(995050314), new object[] { 0 })
            });
        }

        // On success, rows always holds exactly one group.
        result = rows;
        return true;
    }
}

[Serializable]
internal sealed class ResultTable : CalcerBase
{
    /// <summary>
    /// Kept so that table building can reach the host model's primary and secondary item lists.
    /// </summary>
    private DesignItemList designItemList;

    internal ResultTable(CalcerNode parent, AnnotationToolCommand command, DesignItemList designItems, ZCoordinateKey firstRow, PlanCoordinateKey secondRow)
        : base(parent, command, Array.Empty<ICalcerHost>())
    {
        designItemList = designItems;
        // The keys are stored as literals under the static properties, and GetFirstRow and
        // GetSecondRow read them back.
        SetCalcerLiteral(FirstCalcer, false, firstRow);
        SetCalcerLiteral(SecondCalcer, false, secondRow);
    }

    /// <summary>
    /// Both properties share resource id 11 and the same fourth descriptor string. They differ in
    /// their other strings and in value type, ZCoordinateKey here versus PlanCoordinateKey below.
    /// </summary>
    internal static readonly CalcerProperty FirstCalcer = new CalcerProperty(
        typeof(ResultTable),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994610124)), StringDecoder.GetString(994622317), StringDecoder.GetString(994622304), StringDecoder.GetString(994622213), default((bool, byte, byte, byte, byte)?)),
        typeof(ZCoordinateKey),
        null,
        false,
        false);

    internal static readonly CalcerProperty SecondCalcer = new CalcerProperty(
        typeof(ResultTable),
        new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994610145)), StringDecoder.GetString(994622403), StringDecoder.GetString(994622422), StringDecoder.GetString(994622213), default((bool, byte, byte, byte, byte)?)),
        typeof(PlanCoordinateKey),
        null,
        false,
        false);

    internal ZCoordinateKey GetFirstRow()
    {
        // The stored object is converted back through dynamic, so a value of another type fails at
        // runtime.
        return (dynamic)GetCalcerValue(FirstCalcer);
    }

    internal PlanCoordinateKey GetSecondRow()
    {
        return (dynamic)GetCalcerValue(SecondCalcer);
    }

    protected override void RegisterCalcers(Dictionary<object, ICalcerItem> items)
    {
        // Base registration runs first, then the two tables are added in order: first, then
        // second.
        base.RegisterCalcers(items);
        AddItem(BuildFirstTable());
        AddItem(BuildSecondTable());
    }

    internal CalcItem<ZCoordinateKey> BuildFirstTable()
    {
        // Both builders pass identical arguments except the property, the key type and the item
        // list. Here the list is primaryItems, and BuildSecondTable uses secondaryItems.
        return CalcItem<ZCoordinateKey>.GetOrCreate(false, FirstCalcer, FirstCalcer, this, false, false, designItemList.GetHostModel().primaryItems, ColumnMode.Fill, true, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<PlanCoordinateKey> BuildSecondTable()
    {
        return CalcItem<PlanCoordinateKey>.GetOrCreate(false, SecondCalcer, SecondCalcer, this, false, false, designItemList.GetHostModel().secondaryItems, ColumnMode.Fill, true, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }
}
