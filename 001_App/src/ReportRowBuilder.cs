/*
 * Builds a table of report rows for one calculation block by reading named values from a host and
 * turning them into rows of (column key, values) pairs. TryEvaluate reads the label, kind and
 * handle first, then branches on the block kind (Basic, Detailed or Summary) and reads further
 * values that only that kind needs. Leading terms, trailing terms and summaries come from the
 * TermSet given at construction. Each child node is paired with a source taken from the host, and
 * that pair supplies the child's values. Any failed lookup ends the call with false and a null
 * result, and rows built so far are dropped.
 */
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Serializing the builder also serializes the terms field, so its TermSet type must be
/// serializable too.
/// </summary>
[Serializable()]
internal sealed class ReportRowBuilder : RowBuilderBase {
    
    /// <summary>
    /// The TermSet whose LeadingTerms, TrailingTerms and Summaries children are walked to produce
    /// the detail rows. It is separate from the per-host linked TermSet read under
    /// Assignment.TermsKey, which only feeds the status text.
    /// </summary>
    private TermSet terms;
    
    /// <summary>
    /// Hands the context and key to the base class, along with a fixed false flag and a decoded
    /// string, then keeps the term set for later TryEvaluate calls.
    /// </summary>
    internal ReportRowBuilder(
                BuilderContext context, 
                CalcerKey key, 
                TermSet termSet) : 
            base(
                context, 
                key, 
                false, 
                StringDecoder.GetString(994725065)) {
        // Only stored here and never replaced, so every evaluation of this instance walks the same
        // term set.
        terms = termSet;
    }
    
    /// <summary>
    /// Returns true with result set to a List of rows, where each row is a sequence of (column key,
    /// values) tuples. The first tuple of every row holds the block label. Returns false with a
    /// null result as soon as any required value cannot be read. If the kind matches none of the
    /// three handled kinds, the list stays empty and the method still returns true.
    /// </summary>
    internal override bool TryEvaluate(
                ICalcerHost host, 
                out object result) {
        // Data source paired with each child node, so that node-level values are looked up against
        // the same context as the host.
        ICalcerHost source;
        // A ValuePair host contributes its First() as the source. Any other host gets an
        // EmptyDataSource built over an empty host array.
        ValuePair pair = host as ValuePair;
        if ((pair != null)) {
            source = pair.First();
        }
        else {
            source = new EmptyDataSource(Array.Empty<ICalcerHost>());
        }
        object labelValue;
        // The label is stored under CalcerKeys2.ItemCountKey and converted to a string. It is
        // repeated as the first column of every row so that each row can be tied back to its
        // block.
        if ((host.TryGetValue2(CalcerKeys2.ItemCountKey, out labelValue) == false)) {
            result = null;
            return false;
        }
        // The dynamic conversion is checked at run time, so a stored value of an incompatible type
        // throws here rather than returning false.
        string label = (dynamic)labelValue;
        object kindValue;
        if ((host.TryGetValue2(Assignment.KindKey, out kindValue) == false)) {
            result = null;
            return false;
        }
        // The kind picks which of the three branches below runs and which further keys are
        // required. A kind outside those three reads nothing more.
        BlockKind kind = (dynamic)kindValue;
        object handleValue;
        if ((host.TryGetValue2(Assignment.HandleKey, out handleValue) == false)) {
            result = null;
            return false;
        }
        // A null handle is allowed. It only decides whether a handle column is added to the first
        // row.
        CalcItemHandle handle = (dynamic)handleValue;
        // Holds rows in output order: the header row first, then detail rows in the order the
        // loops visit their nodes.
        List<IEnumerable<(string, object[])>> rows = new List<IEnumerable<(string, object[])>>();
        // Basic blocks need a flag and linked terms. They emit one header row, one row per leading
        // term and one row per trailing term, and apply no scaling.
        if ((kind == BlockKind.Basic)) {
            object flagValue;
            if ((host.TryGetValue2(Assignment.FlagKey, out flagValue) == false)) {
                result = null;
                return false;
            }
            FlagValue flag = (dynamic)flagValue;
            object linkedTermsValue;
            if ((host.TryGetValue2(Assignment.TermsKey, out linkedTermsValue) == false)) {
                result = null;
                return false;
            }
            TermSet linkedTerms = (dynamic)linkedTermsValue;
            // The first decoded default is kept unless the flag kind is Default. In that case a
            // second decoded string is used when no linked terms exist, and otherwise the linked
            // terms' display name.
            string status = StringDecoder.GetString(994758960);
            if ((flag.Kind == FlagOption.Default)) {
                if ((linkedTerms == null)) {
                    status = StringDecoder.GetString(994758586);
                }
                else {
                    status = linkedTerms.GetDisplayName();
                }
            }
            // Without a handle the header row has three columns. With one, a fourth column carries
            // handle.GetLabel().
            if ((handle == null)) {
                rows.Add(new (string, object[])[] {
                            (
                                StringDecoder.GetString(994759173), 
                                new object[] {
                                    label}),
                            (
                                StringDecoder.GetString(994801269),
                                new object[] {
                                    kind.ToString()}),
                            (
                                StringDecoder.GetString(994757962), 
                                new object[] {
                                    status})});
            }
            else {
                rows.Add(new (string, object[])[] {
                            (
                                StringDecoder.GetString(994759173),
                                new object[] {
                                    label}),
                            (
                                StringDecoder.GetString(994801269),
                                new object[] {
                                    kind.ToString()}),
                            (
                                StringDecoder.GetString(994757962),
                                new object[] {
                                    status}),
                            (
                                StringDecoder.GetString(994757979),
                                new object[] {
                                    handle.GetLabel()})});
            }
            // Each leading-term child is paired with the source, and its element and numeric value
            // are read. Each child yields one row of label, element display name and amount.
            foreach (BaseNode node in terms.LeadingTerms.Children) {
                ValuePair entry = new ValuePair(source, node);
                object elementValue;
                if ((entry.TryGetValue(Accessor.ElementKey, out elementValue) == false)) {
                    result = null;
                    return false;
                }
                LoadCaseElement element = (dynamic)elementValue;
                object amountValue;
                if ((entry.TryGetValue(Accessor.ValueKey, out amountValue) == false)) {
                    result = null;
                    return false;
                }
                // A null or non-numeric value throws during this conversion instead of taking the
                // false return path.
                double amount = (dynamic)amountValue;
                rows.Add(new (string, object[])[] {
                            (
                                StringDecoder.GetString(994759173),
                                new object[] {
                                    label}),
                            (
                                StringDecoder.GetString(994759111),
                                new object[] {
                                    element.GetDisplayName()}),
                            (
                                StringDecoder.GetString(994799309),
                                new object[] {
                                    amount})});
            }
            // Each trailing-term child yields a row of label, selected offset item text and
            // weight. Unlike the Detailed branch, the weight is written unscaled here.
            foreach (BaseNode node in terms.TrailingTerms.Children) {
                ValuePair entry = new ValuePair(source, node);
                object offsetValue;
                if ((entry.TryGetValue(Axis2.SelectedItem, out offsetValue) == false)) {
                    result = null;
                    return false;
                }
                IOffsetItem offset = (dynamic)offsetValue;
                object amountValue;
                if ((entry.TryGetValue(Axis2.Weight, out amountValue) == false)) {
                    result = null;
                    return false;
                }
                double amount = (dynamic)amountValue;
                rows.Add(new (string, object[])[] {
                            (
                                StringDecoder.GetString(994759173),
                                new object[] {
                                    label}),
                            (
                                StringDecoder.GetString(994759125),
                                new object[] {
                                    offset.ToString()}),
                            (
                                StringDecoder.GetString(994799309),
                                new object[] {
                                    amount})});
            }
        }
        else if ((kind == BlockKind.Detailed)) {
            // Detailed blocks need a mode, linked terms, a result item, an expected value and a
            // comment. Reading stops at the first one that is missing.
            object modeValue;
            if ((host.TryGetValue2(Assignment.ModeKey, out modeValue) == false)) {
                result = null;
                return false;
            }
            ModeValue mode = (dynamic)modeValue;
            object linkedTermsValue;
            if ((host.TryGetValue2(Assignment.TermsKey, out linkedTermsValue) == false)) {
                result = null;
                return false;
            }
            TermSet linkedTerms = (dynamic)linkedTermsValue;
            object resultItemValue;
            if ((host.TryGetValue2(Assignment.ResultKey, out resultItemValue) == false)) {
                result = null;
                return false;
            }
            DynamicResult30 resultItem = (dynamic)resultItemValue;
            object expectedValue;
            if ((host.TryGetValue2(Assignment.ExpectedKey, out expectedValue) == false)) {
                result = null;
                return false;
            }
            ExpectedNamed expected = (dynamic)expectedValue;
            object commentValue;
            if ((host.TryGetValue2(Assignment.CommentKey, out commentValue) == false)) {
                result = null;
                return false;
            }
            Comment comment = (dynamic)commentValue;
            // Same status rule as in the Basic branch, but it is driven by mode.Kind ==
            // ModeKind.Default rather than by a flag.
            string status = StringDecoder.GetString(994758960);
            if ((mode.Kind == ModeKind.Default)) {
                if ((linkedTerms == null)) {
                    status = StringDecoder.GetString(994758586);
                }
                else {
                    status = linkedTerms.GetDisplayName();
                }
            }
            // Starts from a decoded default and is replaced by the result item's display name when
            // one exists. An item whose display name is empty therefore suppresses the result
            // column further down.
            string resultText = StringDecoder.GetString(994601438);
            if ((resultItem != null)) {
                resultText = resultItem.GetDisplayName();
            }
            // A null comment gives an empty string, but the comment column is still always added
            // to the Detailed header.
            string commentText = string.Empty;
            if ((comment != null)) {
                commentText = comment.GetDisplayName();
            }
            // A list is used so that the result and handle columns can be appended conditionally
            // before the row is frozen with ToArray.
            List<(string, object[])> headerRow = new List<(string, object[])>();
            headerRow.AddRange(new (string, object[])[] {
                        (
                            StringDecoder.GetString(994759173),
                            new object[] {
                                label}),
                        (
                            StringDecoder.GetString(994801269),
                            new object[] {
                                kind.ToString()}),
                        (
                            StringDecoder.GetString(994757962),
                            new object[] {
                                status}),
                        (
                            StringDecoder.GetString(994757994),
                            new object[] {
                                commentText})});
            // This comparison is ordinal string equality, so only an exactly empty result text
            // leaves the column out.
            if ((resultText != string.Empty)) {
                headerRow.Add((
                            StringDecoder.GetString(994757893),
                            new object[] {
                                resultText}));
            }
            if ((handle != null)) {
                headerRow.Add((
                            StringDecoder.GetString(994757979),
                            new object[] {
                                handle.GetLabel()}));
            }
            // The header row is added before any term rows, so it is always the first row of a
            // Detailed block.
            rows.Add(headerRow.ToArray());
            // Leading terms are handled exactly as in the Basic branch: one row of label, element
            // name and amount for each child.
            foreach (BaseNode node in terms.LeadingTerms.Children) {
                ValuePair entry = new ValuePair(source, node);
                object elementValue;
                if ((entry.TryGetValue(Accessor.ElementKey, out elementValue) == false)) {
                    result = null;
                    return false;
                }
                LoadCaseElement element = (dynamic)elementValue;
                object amountValue;
                if ((entry.TryGetValue(Accessor.ValueKey, out amountValue) == false)) {
                    result = null;
                    return false;
                }
                double amount = (dynamic)amountValue;
                rows.Add(new (string, object[])[] {
                            (
                                StringDecoder.GetString(994759173),
                                new object[] {
                                    label}),
                            (
                                StringDecoder.GetString(994759111),
                                new object[] {
                                    element.GetDisplayName()}),
                            (
                                StringDecoder.GetString(994799309),
                                new object[] {
                                    amount})});
            }
            // Trailing terms are read as in the Basic branch, but the weight is scaled by the
            // offset item's level before it is written.
            foreach (BaseNode node in terms.TrailingTerms.Children) {
                ValuePair entry = new ValuePair(source, node);
                object offsetValue;
                if ((entry.TryGetValue(Axis2.SelectedItem, out offsetValue) == false)) {
                    result = null;
                    return false;
                }
                IOffsetItem offset = (dynamic)offsetValue;
                object amountValue;
                if ((entry.TryGetValue(Axis2.Weight, out amountValue) == false)) {
                    result = null;
                    return false;
                }
                double amount = (dynamic)amountValue;
                // Level0, Level1 and Level2 multiply the weight by 0.10. For example, a weight of
                // 25 at Level1 is written as 2.5. Level3 to Level5, and any level not listed, keep
                // the weight unchanged, because the switch has no default case.
                switch (offset.Level) {
                    case Level.Level0:
                        amount = (amount * 0.10);
                        break;
                    case Level.Level1:
                        amount = (amount * 0.10);
                        break;
                    case Level.Level2:
                        amount = (amount * 0.10);
                        break;
                    case Level.Level3:
                        break;
                    case Level.Level4:
                        break;
                    case Level.Level5:
                        break;
                }
                // Writes the possibly scaled amount, so the same stored weight can appear
                // differently here than in a Basic block.
                rows.Add(new (string, object[])[] {
                            (
                                StringDecoder.GetString(994759173),
                                new object[] {
                                    label}),
                            (
                                StringDecoder.GetString(994759125),
                                new object[] {
                                    offset.ToString()}),
                            (
                                StringDecoder.GetString(994799309),
                                new object[] {
                                    amount})});
            }
            // An expected row of label and expected label is added only when the status is not
            // None. It comes after all term rows in a Detailed block.
            if ((expected.Status != ExpectedStatus.None)) {
                rows.Add(new (string, object[])[] {
                            (
                                StringDecoder.GetString(994759173),
                                new object[] {
                                    label}),
                            (
                                StringDecoder.GetString(994758010),
                                new object[] {
                                    expected.GetLabel()})});
            }
        }
        else if ((kind == BlockKind.Summary)) {
            // Summary blocks read a mode, linked terms, a result item and an expected value, but
            // no comment. Their header therefore has no comment column.
            object modeValue;
            if ((host.TryGetValue2(Assignment.ModeKey, out modeValue) == false)) {
                result = null;
                return false;
            }
            ModeValue mode = (dynamic)modeValue;
            object linkedTermsValue;
            if ((host.TryGetValue2(Assignment.TermsKey, out linkedTermsValue) == false)) {
                result = null;
                return false;
            }
            TermSet linkedTerms = (dynamic)linkedTermsValue;
            object resultItemValue;
            if ((host.TryGetValue2(Assignment.ResultKey, out resultItemValue) == false)) {
                result = null;
                return false;
            }
            DynamicResult30 resultItem = (dynamic)resultItemValue;
            object expectedValue;
            if ((host.TryGetValue2(Assignment.ExpectedKey, out expectedValue) == false)) {
                result = null;
                return false;
            }
            ExpectedNamed expected = (dynamic)expectedValue;
            // Status follows the same mode-based rule as the Detailed branch.
            string status = StringDecoder.GetString(994758960);
            if ((mode.Kind == ModeKind.Default)) {
                if ((linkedTerms == null)) {
                    status = StringDecoder.GetString(994758586);
                }
                else {
                    status = linkedTerms.GetDisplayName();
                }
            }
            // Same result-text rule as the Detailed branch: a decoded default, replaced by the
            // item's display name when the item is non-null.
            string resultText = StringDecoder.GetString(994601438);
            if ((resultItem != null)) {
                resultText = resultItem.GetDisplayName();
            }
            // The Summary header is label, kind and status, plus the optional result and handle
            // columns appended below.
            List<(string, object[])> headerRow = new List<(string, object[])>();
            headerRow.AddRange(new (string, object[])[] {
                        (
                            StringDecoder.GetString(994759173), 
                            new object[] {
                                label}),
                        (
                            StringDecoder.GetString(994801269), 
                            new object[] {
                                kind.ToString()}),
                        (
                            StringDecoder.GetString(994757962), 
                            new object[] {
                                status})});
            if ((resultText != string.Empty)) {
                headerRow.Add((
                            StringDecoder.GetString(994757893), 
                            new object[] {
                                resultText}));
            }
            if ((handle != null)) {
                headerRow.Add((
                            StringDecoder.GetString(994757979), 
                            new object[] {
                                handle.GetLabel()}));
            }
            rows.Add(headerRow.ToArray());
            // In a Summary block the expected row comes right after the header, before any summary
            // rows. This differs from the Detailed order.
            if ((expected.Status != ExpectedStatus.None)) {
                rows.Add(new (string, object[])[] {
                            (
                                StringDecoder.GetString(994759173), 
                                new object[] {
                                    label}),
                            (
                                StringDecoder.GetString(994758010), 
                                new object[] {
                                    expected.GetLabel()})});
            }
            // Summaries are visited in ascending GetSortIndex order. OrderBy is stable, so equal
            // indices keep their child order. The foreach casts each child to SummaryCalcer, so a
            // child of any other type throws InvalidCastException.
            foreach (SummaryCalcer summary in System.Linq.Enumerable.OrderBy<BaseNode, int>(terms.Summaries.Children, node => node.GetSortIndex())) {
                // Each summary is paired with the same source. Its name, default weight and
                // enabled flag are read through that pair.
                ValuePair summaryEntry = new ValuePair(source, summary);
                object nameValue;
                if ((summaryEntry.TryGetValue(CalcerKeys2.ItemCountKey, out nameValue) == false)) {
                    result = null;
                    return false;
                }
                string name = (dynamic)nameValue;
                object weightValue;
                if ((summaryEntry.TryGetValue(SummaryCalcer.DefaultWeight, out weightValue) == false)) {
                    result = null;
                    return false;
                }
                double weight = (dynamic)weightValue;
                object enabledValue;
                if ((summaryEntry.TryGetValue(SummaryCalcer.IsEnabled, out enabledValue) == false)) {
                    result = null;
                    return false;
                }
                bool enabled = (dynamic)enabledValue;
                // One row per summary: label, name, weight, and one of two decoded strings chosen
                // by the enabled flag.
                rows.Add(new (string, object[])[] {
                            (
                                StringDecoder.GetString(994759173),
                                new object[] {
                                    label}),
                            (
                                StringDecoder.GetString(994757908),
                                new object[] {
                                    name}),
                            (
                                StringDecoder.GetString(994757928),
                                new object[] {
                                    weight}),
                            (
                                StringDecoder.GetString(994757945),
                                new object[] {
                                    (enabled ? StringDecoder.GetString(994828780) : StringDecoder.GetString(994828774))})});
                // The summary's body children are also ordered by sort index and cast to
                // BoundChildNode. Each child produces one row placed directly after its summary's
                // row.
                foreach (BoundChildNode child in System.Linq.Enumerable.OrderBy<BaseNode, int>(summary.Body.Children, node => node.GetSortIndex())) {
                    // The child row starts with the label and the parent summary name, so each
                    // child row can be matched to its summary.
                    List<(string, object[])> childRow = new List<(string, object[])>();
                    childRow.Add((
                                StringDecoder.GetString(994759173),
                                new object[] {
                                    label}));
                    childRow.Add((
                                StringDecoder.GetString(994757908),
                                new object[] {
                                    name}));
                    ValuePair childEntry = new ValuePair(source, child);
                    object groupValue;
                    if ((childEntry.TryGetValue(BoundChildNode.GroupKey, out groupValue) == false)) {
                        result = null;
                        return false;
                    }
                    // The group supplies both a label column and the Phase value that decides
                    // below whether spec and magnitude columns are added.
                    Group2 group = (dynamic)groupValue;
                    childRow.Add((
                                StringDecoder.GetString(994759245),
                                new object[] {
                                    group.GetLabel()}));
                    object codeValue;
                    if ((childEntry.TryGetValue(BoundChildNode.CodeKey, out codeValue) == false)) {
                        result = null;
                        return false;
                    }
                    Code code = (dynamic)codeValue;
                    ResultKind resultKind = code.Kind;
                    // Primary and Secondary each add a kind column with a fixed decoded text and a
                    // value column from their own key. Any other result kind adds neither column
                    // and reads neither key.
                    switch (resultKind) {
                        case ResultKind.Primary:
                            childRow.Add((
                                        StringDecoder.GetString(994601455),
                                        new object[] {
                                            StringDecoder.GetString(994820307)}));
                            object primaryValue;
                            if ((childEntry.TryGetValue(BoundChildNode.PrimaryValueKey, out primaryValue) == false)) {
                                result = null;
                                return false;
                            }
                            // The stored value is written through ToString, so it appears as text
                            // instead of as the raw object.
                            childRow.Add((
                                        StringDecoder.GetString(994601470),
                                        new object[] {
                                            primaryValue.ToString()}));
                            break;
                        case ResultKind.Secondary:
                            childRow.Add((
                                        StringDecoder.GetString(994601455),
                                        new object[] {
                                            StringDecoder.GetString(994818957)}));
                            object secondaryValue;
                            if ((childEntry.TryGetValue(BoundChildNode.SecondaryValueKey, out secondaryValue) == false)) {
                                result = null;
                                return false;
                            }
                            childRow.Add((
                                        StringDecoder.GetString(994601470),
                                        new object[] {
                                            secondaryValue.ToString()}));
                            break;
                    }
                    // The factor is read and written for every child, whatever its code kind or
                    // group phase.
                    object factorValue;
                    if ((childEntry.TryGetValue(BoundChildNode.FactorKey, out factorValue) == false)) {
                        result = null;
                        return false;
                    }
                    double factor = (dynamic)factorValue;
                    childRow.Add((
                                StringDecoder.GetString(994757656),
                                new object[] {
                                    factor}));
                    // Only Stage2 and Stage3 groups get the spec, magnitude and direction columns.
                    // Children of other phases end after the factor column.
                    if (((group.Phase == Phase.Stage2) 
                                || (group.Phase == Phase.Stage3))) {
                        object specValue;
                        if ((childEntry.TryGetValue(BoundChildNode.SpecKey, out specValue) == false)) {
                            result = null;
                            return false;
                        }
                        Spec spec = (dynamic)specValue;
                        childRow.Add((
                                    StringDecoder.GetString(994757650),
                                    new object[] {
                                        spec.GetLabel()}));
                        // The magnitude is read before the direction is checked, so a missing
                        // magnitude fails the call even when the direction matches neither case.
                        object magnitudeValue;
                        if ((childEntry.TryGetValue(BoundChildNode.MagnitudeKey, out magnitudeValue) == false)) {
                            result = null;
                            return false;
                        }
                        double magnitude = (dynamic)magnitudeValue;
                        // Y adds the offset item's label and the magnitude divided by 10. For
                        // example, 35 becomes 3.5. X adds the load case name and the magnitude
                        // unchanged. Other directions add only the spec column.
                        switch (spec.Direction) {
                            case Direction.Y:
                                object offsetItemValue;
                                if ((childEntry.TryGetValue(BoundChildNode.OffsetKey, out offsetItemValue) == false)) {
                                    result = null;
                                    return false;
                                }
                                IOffsetItem offsetItem = (dynamic)offsetItemValue;
                                childRow.Add((
                                            StringDecoder.GetString(994757667),
                                            new object[] {
                                                offsetItem.GetLabel()}));
                                childRow.Add((
                                            StringDecoder.GetString(994799309),
                                            new object[] {
                                                (magnitude / 10d)}));
                                break;
                            case Direction.X:
                                object loadCaseValue;
                                if ((childEntry.TryGetValue(BoundChildNode.LoadCaseKey, out loadCaseValue) == false)) {
                                    result = null;
                                    return false;
                                }
                                LoadCaseElement loadCase = (dynamic)loadCaseValue;
                                childRow.Add((
                                            StringDecoder.GetString(994757667),
                                            new object[] {
                                                loadCase.GetDisplayName()}));
                                childRow.Add((
                                            StringDecoder.GetString(994799309),
                                            new object[] {
                                                magnitude}));
                                break;
                        }
                    }
                    // The child row is frozen here. Its column count depends on the code kind, the
                    // group phase and the spec direction, so child rows within one summary can
                    // differ in width.
                    rows.Add(childRow.ToArray());
                }
            }
            // Two fixed rows close every Summary block, even when there are no summaries. Apart
            // from the label, their columns are constants.
            rows.Add(new (string, object[])[] {
                        (
                            StringDecoder.GetString(994759173),
                            new object[] {
                                label}),
                        (
                            StringDecoder.GetString(994601353),
                            new object[] {
                                StringDecoder.GetString(994601360)})});
            // The numeric columns hold the constants 200, 50 and 24 as doubles. They do not depend
            // on any looked-up value.
            rows.Add(new (string, object[])[] {
                        (
                            StringDecoder.GetString(994759173),
                            new object[] {
                                label}),
                        (
                            StringDecoder.GetString(994601404),
                            new object[] {
                                StringDecoder.GetString(994601035)}),
                        (
                            StringDecoder.GetString(994601040),
                            new object[] {
                                200d}),
                        (
                            StringDecoder.GetString(994601084),
                            new object[] {
                                50d}),
                        (
                            StringDecoder.GetString(994600969),
                            new object[] {
                                24d})});
        }
        // Reached only when every lookup on the chosen path succeeded. The list is handed over as
        // the result without being copied.
        result = rows;
        return true;
    }
}
