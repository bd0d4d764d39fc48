/*
 * Turns a value source into rows of labelled values. TryEvaluate takes the host's first item, or
 * an empty data source, and pairs it with the source's value item. It reads a fixed set of keys
 * through that pair and packs them as a list of rows, each row a sequence of (label, values)
 * tuples. The source's state picks the branch: Rebar gives one row of six entries, Section gives
 * three rows, and every other state gives an empty list.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class ExpressionEvaluator2 : ExpressionEvaluatorBase
{
    /// <summary>
    /// Supplies both the state that picks the branch and the key object paired with the host item.
    /// It is set once in the constructor.
    /// </summary>
    private readonly ValueSource _source;

    /// <summary>
    /// Keeps the source for TryEvaluate and passes the other arguments on to the base constructor.
    /// </summary>
    internal ExpressionEvaluator2(CalcerNode context, ValueKey key, ValueSource source)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
        _source = source;
    }

    /// <summary>
    /// Returns true on every path, so a missing key or an unhandled state shows up as an empty row
    /// list in result, not as false. Each value comes back as dynamic and is converted when
    /// assigned to its typed local. A stored value that cannot convert to that type throws at run
    /// time instead of returning.
    /// </summary>
    internal override bool TryEvaluate(ICalcerHost host, out object result)
    {
        // Only a ValuePair host contributes data. Any other host, including null, is replaced by
        // an EmptyDataSource built from an empty array.
        ICalcerHost first = host is ValuePair pair
            ? pair.First()
            : new EmptyDataSource(Array.Empty<ICalcerHost>());

        // This state produces no rows, so an empty list is returned.
        if (_source.GetState() == ValueKind.Other)
        {
            var otherKeys = _source.GetValueSource() as SlotKeys;
            _ = new ValuePair(first, otherKeys);
            return NoRows(out result);
        }

        if (_source.GetState() == ValueKind.Rebar)
        {
            // SlotKeys holds two bars (Title, Subtitle: its only Rebar keys) and two numbers
            // (PageSize, SortIndex: its only numeric keys), set and shown in this order.
            var slotKeys = _source.GetValueSource() as SlotKeys;
            // Keys are read in a fixed order through the pair of host item and value item. The
            // first missing key ends the method with an empty list, and values already read are
            // dropped.
            ICalcerHost rebarHost = new ValuePair(first, slotKeys);

            if (!rebarHost.TryGetValue2(KeyNames.damageChain, out dynamic operatorValue)) return NoRows(out result);
            OperatorKind op = operatorValue;

            if (!rebarHost.TryGetValue2(SlotKeys.TitleProperty, out dynamic firstRebarValue)) return NoRows(out result);
            Rebar firstRebar = firstRebarValue;

            if (!rebarHost.TryGetValue2(SlotKeys.SubtitleProperty, out dynamic secondRebarValue)) return NoRows(out result);
            Rebar secondRebar = secondRebarValue;

            if (!rebarHost.TryGetValue2(SlotKeys.PageSize, out dynamic firstNumber)) return NoRows(out result);
            double firstValue = firstNumber;

            if (!rebarHost.TryGetValue2(SlotKeys.SortIndex, out dynamic secondNumber)) return NoRows(out result);
            double secondValue = secondNumber;

            if (!rebarHost.TryGetValue2(KeyNames.Damage_Summary_Graph, out dynamic flagValue)) return NoRows(out result);
            bool flag = flagValue;

            // Builds one row of six entries: the two names from GetName, the two numbers, the flag
            // shown as one of two fixed strings, and the operator's name from ToString.
            var rows = new List<IEnumerable<(string, object[])>>();
            rows.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(994687691), new object[] { firstRebar.GetName() }),
                (StringDecoder.GetString(994687700), new object[] { secondRebar.GetName() }),
                (StringDecoder.GetString(994687722), new object[] { firstValue }),
                (StringDecoder.GetString(994687732), new object[] { secondValue }),
                (StringDecoder.GetString(994687623), new object[] { flag ? StringDecoder.GetString(994687662) : StringDecoder.GetString(994759261) }),
                (StringDecoder.GetString(994687650), new object[] { op.ToString() })
            });
            result = rows;
            return true;
        }

        if (_source.GetState() == ValueKind.Section)
        {
            // The value item of a Section source is the settings item with the fourteen numbers
            // (RoundingSettings: the one KeyNames kind holding fourteen numeric keys, read here in
            // their declared order; the last two, the rates, go in the last row).
            var sectionKeys = _source.GetValueSource() as RoundingSettings;
            // Fourteen numbers follow the operator, each read the same way. Any one missing
            // returns an empty list.
            ICalcerHost sectionHost = new ValuePair(first, sectionKeys);

            if (!sectionHost.TryGetValue2(KeyNames.damageChain, out dynamic operatorValue)) return NoRows(out result);
            OperatorKind op = operatorValue;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultLimitA, out dynamic raw1)) return NoRows(out result);
            double value1 = raw1;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultLimitB, out dynamic raw2)) return NoRows(out result);
            double value2 = raw2;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultCapA, out dynamic raw3)) return NoRows(out result);
            double value3 = raw3;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultCapB, out dynamic raw4)) return NoRows(out result);
            double value4 = raw4;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultZeroA, out dynamic raw5)) return NoRows(out result);
            double value5 = raw5;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultZeroB, out dynamic raw6)) return NoRows(out result);
            double value6 = raw6;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultZeroC, out dynamic raw7)) return NoRows(out result);
            double value7 = raw7;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultZeroD, out dynamic raw8)) return NoRows(out result);
            double value8 = raw8;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultZeroE, out dynamic raw9)) return NoRows(out result);
            double value9 = raw9;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultZeroF, out dynamic raw10)) return NoRows(out result);
            double value10 = raw10;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultZeroG, out dynamic raw11)) return NoRows(out result);
            double value11 = raw11;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultZeroH, out dynamic raw12)) return NoRows(out result);
            double value12 = raw12;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultRateHigh, out dynamic raw13)) return NoRows(out result);
            double value13 = raw13;

            if (!sectionHost.TryGetValue2(RoundingSettings.DefaultRateLow, out dynamic raw14)) return NoRows(out result);
            double value14 = raw14;

            // Values are placed out of read order. Row one holds the second, fourth and ninth to
            // twelfth values, and row two holds the first, third and fifth to eighth. With the
            // last row that gives 6, 6 and 3 entries.
            var rows = new List<IEnumerable<(string, object[])>>();
            rows.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(994687667), new object[] { value2 }),
                (StringDecoder.GetString(994688320), new object[] { value4 }),
                (StringDecoder.GetString(994688336), new object[] { value9 }),
                (StringDecoder.GetString(994688355), new object[] { value10 }),
                (StringDecoder.GetString(994688370), new object[] { value11 }),
                (StringDecoder.GetString(994688284), new object[] { value12 })
            });
            rows.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(994688302), new object[] { value1 }),
                (StringDecoder.GetString(994688319), new object[] { value3 }),
                (StringDecoder.GetString(994688463), new object[] { value5 }),
                (StringDecoder.GetString(994688478), new object[] { value6 }),
                (StringDecoder.GetString(994688489), new object[] { value7 }),
                (StringDecoder.GetString(994688507), new object[] { value8 })
            });
            // The last row carries the operator name, under the same label as in the Rebar row,
            // beside the thirteenth and fourteenth values.
            rows.Add(new (string, object[])[]
            {
                (StringDecoder.GetString(994687650), new object[] { op.ToString() }),
                (StringDecoder.GetString(994688389), new object[] { value13 }),
                (StringDecoder.GetString(994688409), new object[] { value14 })
            });
            result = rows;
            return true;
        }

        // Any state other than Rebar or Section ends here with no rows.
        return NoRows(out result);
    }

    /// <summary>
    /// Gives the shared empty outcome as a new empty list on each call, so no two results share one
    /// list. It returns true to match TryEvaluate's contract.
    /// </summary>
    private static bool NoRows(out object result)
    {
        result = new List<IEnumerable<(string, object[])>>();
        return true;
    }
}
