/*
 * Supplies WinMain with small instance methods shaped as LINQ callbacks: runtime-type filters over
 * StructuralMember, selectors that unpack or repack value tuples, name and title matchers against
 * text from StringDecoder, sums over groups, and geometry helpers for frame members. Several
 * members only work in a set order. A filter such as IsLineWithBeamKind or IsAreaWithKind must
 * pass before the matching Pair method performs its unchecked casts, and HasLookupTable must pass
 * before GetLookupKeys reads Keys. The tuple shapes line up so that BuildLineStartTuple's output,
 * once joined with section data, feeds BuildSegmentRecord. The two group sums keep their selector
 * delegates in fields that are created on first use.
 */
namespace PrilaFens
{
    public partial class WinMain : Fluent.RibbonWindow, System.Windows.Markup.IComponentConnector
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Yields the member's WeightedPoints sequence. GetItemsForGrouping, GetItemsForSorting
            /// and GetItemsForFilter have identical bodies, so any of them can serve as a selector
            /// that turns a member into its point-and-weight pairs.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<System.ValueTuple<devDept.Geometry.Point3D, PointWeight>> GetTupleItems(StructuralMember member)
            {
                return member.WeightedPoints;
            }

            /// <summary>
            /// Drops the Point3D half of a pair and keeps only the PointWeight. SelectLinkedItem,
            /// SelectPairedItem and SelectFilteredItem do the same, so the four are
            /// interchangeable.
            /// </summary>
            internal PointWeight SelectSecondItem(System.ValueTuple<devDept.Geometry.Point3D, PointWeight> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// A pure runtime type test that is true only when the member is a FramePlanItem or
            /// derives from it. A null member gives false, because the is test fails on null.
            /// </summary>
            internal bool IsLineObject(StructuralMember member)
            {
                return (object)member is FramePlanItem;
            }

            internal System.Collections.Generic.IEnumerable<System.ValueTuple<devDept.Geometry.Point3D, PointWeight>> GetItemsForGrouping(StructuralMember member)
            {
                return member.WeightedPoints;
            }

            internal PointWeight SelectLinkedItem(System.ValueTuple<devDept.Geometry.Point3D, PointWeight> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// Gives true only when three things hold: the member is a DynamicValue, its
            /// GetFinish() result is not null, and that record reports IsActive(). Any other member
            /// type, or a missing record, falls through to false instead of throwing.
            /// </summary>
            internal bool HasActiveFlag(StructuralMember member)
            {
                DynamicValue dynamicValue = (object)member as DynamicValue;
                if (dynamicValue != null)
                {
                    EntityRecord record = dynamicValue.GetFinish();
                    if (record != null)
                    {
                        return record.IsActive();
                    }
                }

                return false;
            }

            internal System.Collections.Generic.IEnumerable<System.ValueTuple<devDept.Geometry.Point3D, PointWeight>> GetItemsForSorting(StructuralMember member)
            {
                return member.WeightedPoints;
            }

            internal PointWeight SelectPairedItem(System.ValueTuple<devDept.Geometry.Point3D, PointWeight> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// True when the member's runtime type is SegmentProfile or derives from it. Null and
            /// every other type give false.
            /// </summary>
            internal bool IsPointObject(StructuralMember member)
            {
                return (object)member is SegmentProfile;
            }

            internal System.Collections.Generic.IEnumerable<System.ValueTuple<devDept.Geometry.Point3D, PointWeight>> GetItemsForFilter(StructuralMember member)
            {
                return member.WeightedPoints;
            }

            internal PointWeight SelectFilteredItem(System.ValueTuple<devDept.Geometry.Point3D, PointWeight> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// Builds one text line from a shortcut entry. It starts with the Guid key in its
            /// default hyphenated form, adds a decoded separator string, and ends with what
            /// ShortcutEditorWindow.FormatShortcut returns. That call receives the Key in its first
            /// two argument positions and the ModifierKeys in the third. The value's string item is
            /// not read.
            /// </summary>
            internal string FormatKeyBinding(System.Collections.Generic.KeyValuePair<System.Guid, System.ValueTuple<System.Windows.Input.Key, System.Windows.Input.ModifierKeys, string>> pair)
            {
                return pair.Key.ToString() + StringDecoder.GetString(994831036) + App.Views.ShortcutEditorWindow.FormatShortcut(pair.Value.Item1, pair.Value.Item1, pair.Value.Item2, false, null);
            }

            /// <summary>
            /// Guid.ToString() with no format uses the default layout of 32 hex digits grouped
            /// 8-4-4-4-12 with hyphens.
            /// </summary>
            internal string GuidToString(System.Guid id)
            {
                return id.ToString();
            }

            /// <summary>
            /// The section name is upper-cased before an ordinal == comparison with the decoded
            /// constant, so names that differ only in letter case get the same result. A null name
            /// throws from ToUpper.
            /// </summary>
            internal bool IsFirstCategory(ScriptSection section)
            {
                return section.name.ToUpper() == StringDecoder.GetString(994811516);
            }

            /// <summary>
            /// Exposes the table's Lines as the row sequence. GetRowsForTypeB has the same body, so
            /// both feed the row predicates with the same rows.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<ReportLine> GetObjectRows(ElementGroup table)
            {
                return table.Lines;
            }

            /// <summary>
            /// The title is upper-cased before comparison, so titles that differ only in case get
            /// the same answer. IsRowTypeB follows this form against another constant, and a null
            /// title throws.
            /// </summary>
            internal bool IsRowTypeA(ReportLine row)
            {
                return row.title.ToUpper() == StringDecoder.GetString(994811405);
            }

            internal System.Collections.Generic.IEnumerable<ReportLine> GetRowsForTypeB(ElementGroup table)
            {
                return table.Lines;
            }

            internal bool IsRowTypeB(ReportLine row)
            {
                return row.title.ToUpper() == StringDecoder.GetString(994811393);
            }

            /// <summary>
            /// Unlike IsFirstCategory, this compares the name exactly with ordinal == and no case
            /// folding. IsSecondCategory through IsSixthCategory follow the same rule against their
            /// own constants. A null name gives false rather than throwing.
            /// </summary>
            internal bool IsSeventhCategory(ScriptSection section)
            {
                return section.name == StringDecoder.GetString(994811414);
            }

            /// <summary>
            /// Keeps only the middle string of a (double, string, Dimension) triple. SelectLabel
            /// does the same for a (double, string, double) triple.
            /// </summary>
            internal string SelectStringItem(System.ValueTuple<double, string, Dimension> entry)
            {
                return entry.Item2;
            }

            internal bool IsSecondCategory(ScriptSection section)
            {
                return section.name == StringDecoder.GetString(994811448);
            }

            internal string SelectLabel(System.ValueTuple<double, string, double> entry)
            {
                return entry.Item2;
            }

            internal bool IsThirdCategory(ScriptSection section)
            {
                return section.name == StringDecoder.GetString(994811623);
            }

            /// <summary>
            /// Reads the first part of the first line and converts it to text. Enumerable.First
            /// throws InvalidOperationException when Lines or that line's parts are empty, and a
            /// null first part makes ToString throw. Callers therefore need a table with at least
            /// one line that carries a non-null part. GetFirstRowLabel has the same body.
            /// </summary>
            internal string GetFirstRowValue(ElementGroup table)
            {
                return System.Linq.Enumerable.First<object>(System.Linq.Enumerable.First<ReportLine>(table.Lines).parts).ToString();
            }

            internal bool IsFourthCategory(ScriptSection section)
            {
                return section.name == StringDecoder.GetString(994811529);
            }

            internal bool IsFifthCategory(ScriptSection section)
            {
                return section.name == StringDecoder.GetString(994811541);
            }

            internal string GetFirstRowLabel(ElementGroup table)
            {
                return System.Linq.Enumerable.First<object>(System.Linq.Enumerable.First<ReportLine>(table.Lines).parts).ToString();
            }

            internal bool IsSixthCategory(ScriptSection section)
            {
                return section.name == StringDecoder.GetString(994811567);
            }

            /// <summary>
            /// True when the report's GetPropertyGroups() result exists. An empty but non-null
            /// result still counts as true.
            /// </summary>
            internal bool HasLookupTable(SectionCalcReport report)
            {
                return report.GetPropertyGroups() != null;
            }

            /// <summary>
            /// This calls GetPropertyGroups() again and reads .Keys with no null check.
            /// HasLookupTable must have returned true for the same report first, or this throws
            /// NullReferenceException.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<string> GetLookupKeys(SectionCalcReport report)
            {
                return report.GetPropertyGroups().Keys;
            }

            /// <summary>
            /// Enumerable.Any with no predicate is true when the list holds at least one
            /// dictionary, even an empty one. A null list throws ArgumentNullException.
            /// HasAnyEntries is the same test.
            /// </summary>
            internal bool HasAnyRecords(System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> pair)
            {
                return System.Linq.Enumerable.Any<System.Collections.Generic.Dictionary<string, string>>((System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, string>>)pair.Value);
            }

            internal bool HasAnyEntries(System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> pair)
            {
                return System.Linq.Enumerable.Any<System.Collections.Generic.Dictionary<string, string>>((System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, string>>)pair.Value);
            }

            /// <summary>
            /// Maps each dictionary in the list to its value under one decoded key. Select is
            /// deferred, so the indexer only runs when the result is enumerated. A dictionary
            /// without that key throws KeyNotFoundException at that point, not here.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<string> SelectRecordNames(System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> pair)
            {
                return System.Linq.Enumerable.Select<System.Collections.Generic.Dictionary<string, string>, string>((System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, string>>)pair.Value, new System.Func<System.Collections.Generic.Dictionary<string, string>, string>((System.Collections.Generic.Dictionary<string, string> record) =>
                {
                    return record[StringDecoder.GetString(994795855)];
                }));
            }

            /// <summary>
            /// Returns the same list object typed as IEnumerable&lt;string&gt;, so it fits a
            /// selector that expects a sequence of strings.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<string> AsStringEnumerable(System.Collections.Generic.List<string> items)
            {
                return items;
            }

            /// <summary>
            /// A key-only selector; GetEntryKey2 does the same for Column entries. The values are
            /// ignored.
            /// </summary>
            internal string GetKeyName(System.Collections.Generic.KeyValuePair<string, LoadCase> pair)
            {
                return pair.Key;
            }

            internal string GetEntryKey2(System.Collections.Generic.KeyValuePair<string, Column> pair)
            {
                return pair.Key;
            }

            /// <summary>
            /// Takes the last double of an (int, string, double, double, double) record.
            /// SelectTripleTail and SelectTripleDimensions both repack Item3 to Item5 in order. For
            /// (1, "B1", 0.3, 0.5, 4.0), this returns 4.0 and those two return (0.3, 0.5, 4.0).
            /// </summary>
            internal double SelectFifthValue(System.ValueTuple<int, string, double, double, double> entry)
            {
                return entry.Item5;
            }

            internal System.ValueTuple<double, double, double> SelectTripleTail(System.ValueTuple<int, string, double, double, double> entry)
            {
                return new System.ValueTuple<double, double, double>(entry.Item3, entry.Item4, entry.Item5);
            }

            /// <summary>
            /// Takes the string name from the same five-field record.
            /// </summary>
            internal string SelectSecondString(System.ValueTuple<int, string, double, double, double> entry)
            {
                return entry.Item2;
            }

            internal System.ValueTuple<double, double, double> SelectTripleDimensions(System.ValueTuple<int, string, double, double, double> entry)
            {
                return new System.ValueTuple<double, double, double>(entry.Item3, entry.Item4, entry.Item5);
            }

            /// <summary>
            /// Turns (name, index) into (index, lower-cased name), swapping the order; for example,
            /// ("Beam", 2) gives (2, "beam"). The parameter order matches LINQ's indexed Select,
            /// which passes each element and its zero-based position. ToLower uses current-culture
            /// rules, and a null name throws. MakeLowerIntKeyAlt and MakeLowerIntKeyBeta are
            /// identical.
            /// </summary>
            internal System.ValueTuple<int, string> MakeLowerIntKey(string name, int index)
            {
                return new System.ValueTuple<int, string>(index, name.ToLower());
            }

            /// <summary>
            /// Lower-cases both sides before ordinal ==, so the match ignores letter case.
            /// MatchesNameFive and MatchesNameTwelve test the same constant, and MatchesNameTwo,
            /// Six and Thirteen share another constant.
            /// </summary>
            internal bool MatchesNameOne(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994813973).ToLower();
            }

            internal bool MatchesNameTwo(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994795865).ToLower();
            }

            /// <summary>
            /// Only the constant is lower-cased here, not entry.Item2. A name that matches only
            /// after lower-casing is rejected here but accepted by MatchesNameFour. Names built by
            /// MakeLowerIntKey are already lower-case, so for them the two agree. MatchesNameSeven
            /// and MatchesNameFourteen have this form.
            /// </summary>
            internal bool MatchesNameThree(System.ValueTuple<int, string> entry)
            {
                return entry.Item2 == StringDecoder.GetString(994810628).ToLower();
            }

            /// <summary>
            /// Case-insensitive counterpart of MatchesNameThree against the same constant.
            /// MatchesNameEight and MatchesNameFifteen are identical to it.
            /// </summary>
            internal bool MatchesNameFour(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994810628).ToLower();
            }

            internal System.ValueTuple<int, string> MakeLowerIntKeyAlt(string name, int index)
            {
                return new System.ValueTuple<int, string>(index, name.ToLower());
            }

            internal bool MatchesNameFive(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994813973).ToLower();
            }

            internal bool MatchesNameSix(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994795865).ToLower();
            }

            internal bool MatchesNameSeven(System.ValueTuple<int, string> entry)
            {
                return entry.Item2 == StringDecoder.GetString(994810628).ToLower();
            }

            internal bool MatchesNameEight(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994810628).ToLower();
            }

            /// <summary>
            /// MatchesNameNine, Ten and Eleven use the same case-insensitive form against three
            /// further decoded constants.
            /// </summary>
            internal bool MatchesNameNine(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994826535).ToLower();
            }

            internal bool MatchesNameTen(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994826559).ToLower();
            }

            internal bool MatchesNameEleven(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994804373).ToLower();
            }

            internal System.ValueTuple<int, string> MakeLowerIntKeyBeta(string name, int index)
            {
                return new System.ValueTuple<int, string>(index, name.ToLower());
            }

            internal bool MatchesNameTwelve(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994813973).ToLower();
            }

            internal bool MatchesNameThirteen(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994795865).ToLower();
            }

            internal bool MatchesNameFourteen(System.ValueTuple<int, string> entry)
            {
                return entry.Item2 == StringDecoder.GetString(994810628).ToLower();
            }

            internal bool MatchesNameFifteen(System.ValueTuple<int, string> entry)
            {
                return entry.Item2.ToLower() == StringDecoder.GetString(994810628).ToLower();
            }

            /// <summary>
            /// Flattens a dictionary entry keyed by a six-field tuple into one record: the six key
            /// fields, then the value's first double, then the other five value doubles nested as
            /// Rest. For example, key (a, b, 3, 1.0, 2.0, 5.0) with value (9.0, 10.0, 11.0, 12.0,
            /// 13.0, 14.0) gives (a, b, 3, 1.0, 2.0, 5.0, 9.0, (10.0, 11.0, 12.0, 13.0, 14.0)).
            /// </summary>
            internal System.ValueTuple<string, string, int, double, double, double, double, System.ValueTuple<double, double, double, double, double>> FlattenMeasureRecord(System.Collections.Generic.KeyValuePair<System.ValueTuple<string, string, int, double, double, double>, System.ValueTuple<double, double, double, double, double, double>> pair)
            {
                return new System.ValueTuple<string, string, int, double, double, double, double, System.ValueTuple<double, double, double, double, double>>(pair.Key.Item1, pair.Key.Item2, pair.Key.Item3, pair.Key.Item4, pair.Key.Item5, pair.Key.Item6, pair.Value.Item1, new System.ValueTuple<double, double, double, double, double>(pair.Value.Item2, pair.Value.Item3, pair.Value.Item4, pair.Value.Item5, pair.Value.Item6));
            }

            /// <summary>
            /// Item6 of a flattened record is the key's sixth field, which is 5.0 in the example
            /// above.
            /// </summary>
            internal double SelectSixthValue(System.ValueTuple<string, string, int, double, double, double, double, System.ValueTuple<double, double, double, double, double>> entry)
            {
                return entry.Item6;
            }

            /// <summary>
            /// Returns its argument unchanged, for places that need a selector where the double
            /// itself is the key or value.
            /// </summary>
            internal double Identity(double value)
            {
                return value;
            }

            /// <summary>
            /// Key fields four and five, (1.0, 2.0) in the flattening example.
            /// </summary>
            internal System.ValueTuple<double, double> SelectSpanPair(System.ValueTuple<string, string, int, double, double, double, double, System.ValueTuple<double, double, double, double, double>> entry)
            {
                return new System.ValueTuple<double, double>(entry.Item4, entry.Item5);
            }

            /// <summary>
            /// The int key field, 3 in the flattening example.
            /// </summary>
            internal int SelectThirdValue(System.ValueTuple<string, string, int, double, double, double, double, System.ValueTuple<double, double, double, double, double>> entry)
            {
                return entry.Item3;
            }

            /// <summary>
            /// Keeps entries whose weight is not zero. Both 0.0 and -0.0 equal 0d and are dropped,
            /// while NaN compares unequal to everything and is kept.
            /// </summary>
            internal bool IsNonZeroWeight(System.ValueTuple<LoadPattern, double> entry)
            {
                return !(entry.Item2 == 0d);
            }

            /// <summary>
            /// Reads the pattern's GetSecondaryValue(), and the paired double is not used.
            /// GetWeightedMeasureAlt has the same body.
            /// </summary>
            internal double GetWeightedMeasure(System.ValueTuple<LoadPattern, double> entry)
            {
                return entry.Item1.GetSecondaryValue();
            }

            /// <summary>
            /// True when the load case's GetPriority() is above 1, so 2 or more passes and 0 or 1
            /// does not. The paired double is ignored.
            /// </summary>
            internal bool HasMultipleLoads(System.ValueTuple<LoadCase, double> entry)
            {
                return entry.Item1.GetPriority() > 1;
            }

            internal double GetWeightedMeasureAlt(System.ValueTuple<LoadPattern, double> entry)
            {
                return entry.Item1.GetSecondaryValue();
            }

            /// <summary>
            /// Keeps (name, index) in input order and leaves a null name as null, which is why the
            /// IsNamedType predicates check for null first. MakeNameIntKeyAlt, Beta, Gamma and
            /// Delta are identical.
            /// </summary>
            internal System.ValueTuple<string, int> MakeNameIntKey(string name, int index)
            {
                return new System.ValueTuple<string, int>(name, index);
            }

            /// <summary>
            /// A null-guarded, case-insensitive match on the name. The &amp;&amp; stops before
            /// ToLower when Item1 is null, so null names give false instead of throwing.
            /// IsNamedTypeD uses the same constant, as do IsNamedTypeB with E and IsNamedTypeC with
            /// F.
            /// </summary>
            internal bool IsNamedTypeA(System.ValueTuple<string, int> entry)
            {
                return entry.Item1 != null && entry.Item1.ToLower() == StringDecoder.GetString(994820160).ToLower();
            }

            internal bool IsNamedTypeB(System.ValueTuple<string, int> entry)
            {
                return entry.Item1 != null && entry.Item1.ToLower() == StringDecoder.GetString(994795886).ToLower();
            }

            internal System.ValueTuple<string, int> MakeNameIntKeyAlt(string name, int index)
            {
                return new System.ValueTuple<string, int>(name, index);
            }

            internal bool IsNamedTypeC(System.ValueTuple<string, int> entry)
            {
                return entry.Item1 != null && entry.Item1.ToLower() == StringDecoder.GetString(994795896).ToLower();
            }

            /// <summary>
            /// Returns the outer double and ignores the (string, double, double) triple.
            /// SelectWeightValueAlt and SelectWeightValueBeta are the same.
            /// </summary>
            internal double SelectWeightValue(System.ValueTuple<System.ValueTuple<string, double, double>, double> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// The filter half of a filter-then-pair step. It is true only for a FramePlanItem
            /// whose GetPrimaryKey() result is a NodeMerger. IsLineWithBeamKindAlt is identical.
            /// </summary>
            internal bool IsLineWithBeamKind(StructuralMember member)
            {
                return (object)member is FramePlanItem && (object)member.GetPrimaryKey() is NodeMerger;
            }

            /// <summary>
            /// Casts without checking, so it throws InvalidCastException for any member the filter
            /// would reject; run IsLineWithBeamKind first. GetPrimaryKey() is called again here
            /// instead of reusing the result from the test. PairLineWithBeamKindAlt and
            /// PairLineWithBeamKindBeta have the same body.
            /// </summary>
            internal System.ValueTuple<FramePlanItem, NodeMerger> PairLineWithBeamKind(StructuralMember member)
            {
                return new System.ValueTuple<FramePlanItem, NodeMerger>((FramePlanItem)(object)member, (NodeMerger)(object)member.GetPrimaryKey());
            }

            /// <summary>
            /// The same filter pattern for DynamicValue members whose primary key is an
            /// EntityRelation. PairAreaWithKind depends on it the same way, because its casts throw
            /// for anything else.
            /// </summary>
            internal bool IsAreaWithKind(StructuralMember member)
            {
                return (object)member is DynamicValue && (object)member.GetPrimaryKey() is EntityRelation;
            }

            internal System.ValueTuple<DynamicValue, EntityRelation> PairAreaWithKind(StructuralMember member)
            {
                return new System.ValueTuple<DynamicValue, EntityRelation>((DynamicValue)(object)member, (EntityRelation)(object)member.GetPrimaryKey());
            }

            /// <summary>
            /// True for sections whose IsCircular flag is false.
            /// </summary>
            internal bool IsUnflagged(ColumnSection section)
            {
                return !section.IsCircular;
            }

            internal System.ValueTuple<string, int> MakeNameIntKeyBeta(string name, int index)
            {
                return new System.ValueTuple<string, int>(name, index);
            }

            internal bool IsNamedTypeD(System.ValueTuple<string, int> entry)
            {
                return entry.Item1 != null && entry.Item1.ToLower() == StringDecoder.GetString(994820160).ToLower();
            }

            internal System.ValueTuple<string, int> MakeNameIntKeyGamma(string name, int index)
            {
                return new System.ValueTuple<string, int>(name, index);
            }

            internal bool IsNamedTypeE(System.ValueTuple<string, int> entry)
            {
                return entry.Item1 != null && entry.Item1.ToLower() == StringDecoder.GetString(994795886).ToLower();
            }

            internal System.ValueTuple<string, int> MakeNameIntKeyDelta(string name, int index)
            {
                return new System.ValueTuple<string, int>(name, index);
            }

            internal bool IsNamedTypeF(System.ValueTuple<string, int> entry)
            {
                return entry.Item1 != null && entry.Item1.ToLower() == StringDecoder.GetString(994795896).ToLower();
            }

            internal double SelectWeightValueAlt(System.ValueTuple<System.ValueTuple<string, double, double>, double> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// Returns the second string of a string pair.
            /// </summary>
            internal string SelectSecondStringPair(System.ValueTuple<string, string> entry)
            {
                return entry.Item2;
            }

            internal double SelectWeightValueBeta(System.ValueTuple<System.ValueTuple<string, double, double>, double> entry)
            {
                return entry.Item2;
            }

            internal bool IsLineWithBeamKindAlt(StructuralMember member)
            {
                return (object)member is FramePlanItem && (object)member.GetPrimaryKey() is NodeMerger;
            }

            internal System.ValueTuple<FramePlanItem, NodeMerger> PairLineWithBeamKindAlt(StructuralMember member)
            {
                return new System.ValueTuple<FramePlanItem, NodeMerger>((FramePlanItem)(object)member, (NodeMerger)(object)member.GetPrimaryKey());
            }

            /// <summary>
            /// Projects a placement record to the X and Y of Item4's location through a Point2D
            /// conversion, dropping Z. This is the key shape OrderPlacementsByZ expects. Default
            /// tuple equality on it only brings together exactly equal X and Y values, with no
            /// tolerance. GetLocation() is called once for each coordinate.
            /// </summary>
            internal System.ValueTuple<double, double> SelectPlacementPoint(System.ValueTuple<string, string, int, Placement, string, double, string, System.ValueTuple<string>> entry)
            {
                return new System.ValueTuple<double, double>(((devDept.Geometry.Point2D)entry.Item4.GetLocation()).X, ((devDept.Geometry.Point2D)entry.Item4.GetLocation()).Y);
            }

            /// <summary>
            /// Sorts one group's placements by the Z of their location, lowest first, and
            /// materializes them into an array. OrderBy is stable, so placements with equal Z keep
            /// their order within the group. For Z values 3.0, 0.0 and 3.0, the 0.0 placement comes
            /// first, then the two 3.0 placements in their original order.
            /// </summary>
            internal System.ValueTuple<string, string, int, Placement, string, double, string, System.ValueTuple<string>>[] OrderPlacementsByZ(System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<string, string, int, Placement, string, double, string, System.ValueTuple<string>>> group)
            {
                return System.Linq.Enumerable.ToArray<System.ValueTuple<string, string, int, Placement, string, double, string, System.ValueTuple<string>>>((System.Collections.Generic.IEnumerable<System.ValueTuple<string, string, int, Placement, string, double, string, System.ValueTuple<string>>>)System.Linq.Enumerable.OrderBy<System.ValueTuple<string, string, int, Placement, string, double, string, System.ValueTuple<string>>, double>((System.Collections.Generic.IEnumerable<System.ValueTuple<string, string, int, Placement, string, double, string, System.ValueTuple<string>>>)group, new System.Func<System.ValueTuple<string, string, int, Placement, string, double, string, System.ValueTuple<string>>, double>((System.ValueTuple<string, string, int, Placement, string, double, string, System.ValueTuple<string>> placement) =>
                {
                    return placement.Item4.GetLocation().Z;
                })));
            }

            /// <summary>
            /// Narrower than IsLineWithBeamKind: besides the FramePlanItem and NodeMerger checks,
            /// GetSection() must return a BeamSection or a ColumnDesign. The as cast with its null
            /// check makes a non-frame member give false before GetPrimaryKey() is called.
            /// </summary>
            internal bool IsLineWithSupportKind(StructuralMember member)
            {
                FramePlanItem frameItem = (object)member as FramePlanItem;
                return frameItem != null && (object)member.GetPrimaryKey() is NodeMerger && ((object)frameItem.GetSection() is BeamSection || (object)frameItem.GetSection() is ColumnDesign);
            }

            internal System.ValueTuple<FramePlanItem, NodeMerger> PairLineWithBeamKindBeta(StructuralMember member)
            {
                return new System.ValueTuple<FramePlanItem, NodeMerger>((FramePlanItem)(object)member, (NodeMerger)(object)member.GetPrimaryKey());
            }

            /// <summary>
            /// Wraps a frame/merger pair with a true flag and the start point of its Axis (P0) as
            /// an (X, Y, Z) triple. X and Y come through the Point2D conversion and Z is read
            /// directly. SelectStartPoint reads that triple back, so P0 at (2, 5, 3) yields (2, 5,
            /// 3).
            /// </summary>
            internal System.ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>> BuildLineStartTuple(System.ValueTuple<FramePlanItem, NodeMerger> entry)
            {
                return new System.ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>>(entry, true, new System.ValueTuple<double, double, double>(((devDept.Geometry.Point2D)entry.Item1.Axis.P0).X, ((devDept.Geometry.Point2D)entry.Item1.Axis.P0).Y, entry.Item1.Axis.P0.Z));
            }

            internal System.ValueTuple<double, double, double> SelectStartPoint(System.ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>> entry)
            {
                return entry.Item3;
            }

            /// <summary>
            /// Assembles a segment record from a start tuple joined with section data. It holds the
            /// start tuple's bool, the frame item, its Axis segment and the section tuple
            /// unchanged. It also holds the item's rotation converted from degrees to radians by
            /// multiplying by π/180, so 90 becomes about 1.5708 and 180 about 3.1416.
            /// SelectSegmentFlag reads the bool back.
            /// </summary>
            internal System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, double>, double> BuildSegmentRecord(System.ValueTuple<System.ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>>, System.ValueTuple<SectionProperty, double, double, double>> entry)
            {
                return new System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, double>, double>(entry.Item1.Item2, entry.Item1.Item1.Item1, entry.Item1.Item1.Item1.Axis, entry.Item2, entry.Item1.Item1.Item1.GetRotationDegrees() * 3.141592653589793 / 180d);
            }

            internal bool SelectSegmentFlag(System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, double>, double> entry)
            {
                return entry.Item1;
            }

            /// <summary>
            /// Tests the runtime type of the SectionProperty in the second element, and only a
            /// BeamSection or derived type passes.
            /// </summary>
            internal bool IsBeamInPair(System.ValueTuple<System.ValueTuple<System.ValueTuple<FramePlanItem, NodeMerger>, bool, System.ValueTuple<double, double, double>>, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, System.ValueTuple<double, double, double, double>> entry)
            {
                return (object)entry.Item2.Item1 is BeamSection;
            }

            /// <summary>
            /// Delegates to IsValid() on the Column value, so a null value throws
            /// NullReferenceException.
            /// </summary>
            internal bool HasEntryValue(System.Collections.Generic.KeyValuePair<string, Column> pair)
            {
                return pair.Value.IsValid();
            }

            /// <summary>
            /// Puts the record's Item6 in front as a separate double, giving a (key, record) shape;
            /// UnwrapRecord returns the record untouched. For a record whose Item6 is 7.5, the
            /// wrapper is (7.5, record).
            /// </summary>
            internal System.ValueTuple<double, System.ValueTuple<string, int, double, string, double, double, string, System.ValueTuple<double, string, double, string, string>>> WrapRecordWithLength(System.ValueTuple<string, int, double, string, double, double, string, System.ValueTuple<double, string, double, string, string>> entry)
            {
                return new System.ValueTuple<double, System.ValueTuple<string, int, double, string, double, double, string, System.ValueTuple<double, string, double, string, string>>>(entry.Item6, entry);
            }

            internal System.ValueTuple<string, int, double, string, double, double, string, System.ValueTuple<double, string, double, string, string>> UnwrapRecord(System.ValueTuple<double, System.ValueTuple<string, int, double, string, double, double, string, System.ValueTuple<double, string, double, string, string>>> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// Returns the object key, so grouping on it relies on that object's Equals and
            /// GetHashCode.
            /// </summary>
            internal object SelectGroupKey(System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>> pair)
            {
                return pair.Key;
            }

            /// <summary>
            /// Adds the first double of every pair in the group, and an empty group sums to 0. The
            /// selector delegate is built from Instance.SelectValueX on first use and stored in
            /// MeasureObjectDoubleWeight01, so later calls reuse it. Pairs (1, 2) and (3, 4) give 4
            /// here and 6 from SumValueYGroup.
            /// </summary>
            internal double SumValueXGroup(System.Linq.IGrouping<object, System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>>> group)
            {
                return System.Linq.Enumerable.Sum(System.Linq.Enumerable.Select<System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>>, double>((System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>>>)group, MeasureObjectDoubleWeight01 ?? (MeasureObjectDoubleWeight01 = new System.Func<System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>>, double>(Instance.SelectValueX))));
            }

            internal double SelectValueX(System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>> pair)
            {
                return pair.Value.Item1;
            }

            /// <summary>
            /// The same sum over the second double, which caches its delegate in acut instead.
            /// </summary>
            internal double SumValueYGroup(System.Linq.IGrouping<object, System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>>> group)
            {
                return System.Linq.Enumerable.Sum(System.Linq.Enumerable.Select<System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>>, double>((System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>>>)group, acut ?? (acut = new System.Func<System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>>, double>(Instance.SelectValueY))));
            }

            internal double SelectValueY(System.Collections.Generic.KeyValuePair<object, System.ValueTuple<double, double>> pair)
            {
                return pair.Value.Item2;
            }

            /// <summary>
            /// SelectRecordFieldB and SelectRecordFieldC both return Item2 of this nested record.
            /// </summary>
            internal double SelectRecordFieldB(System.ValueTuple<string, double, string, double, double, double, double, System.ValueTuple<string, double, double, double, double, string, double, System.ValueTuple<double, double, double, string, double, string, double, System.ValueTuple<string, string>>>> entry)
            {
                return entry.Item2;
            }

            internal double SelectRecordFieldC(System.ValueTuple<string, double, string, double, double, double, double, System.ValueTuple<string, double, double, double, double, string, double, System.ValueTuple<double, double, double, string, double, string, double, System.ValueTuple<string, string>>>> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// Rest.Item2 is the second element of the second level, the record's ninth field
            /// overall. SelectRestFieldC reads the same field.
            /// </summary>
            internal double SelectRestFieldB(System.ValueTuple<string, double, string, double, double, double, double, System.ValueTuple<string, double, double, double, double, string, double, System.ValueTuple<double, double, double, string, double, string, double, System.ValueTuple<string, string>>>> entry)
            {
                return entry.Rest.Item2;
            }

            internal double SelectRestFieldC(System.ValueTuple<string, double, string, double, double, double, double, System.ValueTuple<string, double, double, double, double, string, double, System.ValueTuple<double, double, double, string, double, string, double, System.ValueTuple<string, string>>>> entry)
            {
                return entry.Rest.Item2;
            }

            /// <summary>
            /// In this text-heavy record the doubles sit at Item2, Item4 and Item6, and
            /// SelectTextFieldB, D and F each return one of them.
            /// </summary>
            internal double SelectTextFieldB(System.ValueTuple<string, double, string, double, string, double, string, System.ValueTuple<double, string, double, string, double, string, string>> entry)
            {
                return entry.Item2;
            }

            internal double SelectTextFieldD(System.ValueTuple<string, double, string, double, string, double, string, System.ValueTuple<double, string, double, string, double, string, string>> entry)
            {
                return entry.Item4;
            }

            internal double SelectTextFieldF(System.ValueTuple<string, double, string, double, string, double, string, System.ValueTuple<double, string, double, string, double, string, string>> entry)
            {
                return entry.Item6;
            }

            /// <summary>
            /// Multiplies the Axis segment length by the cosine of Item6, taken as radians, then
            /// divides by Item4.Item2. For length 6, Item6 = π/3 (cosine 0.5) and Item4.Item2 =
            /// 1.5, the result is 6 × 0.5 / 1.5 = 2. In double arithmetic, a zero divisor gives an
            /// infinity, or NaN when the length is also 0.
            /// </summary>
            internal double ComputeProjectedLength(System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>> entry)
            {
                return entry.Item3.Length * System.Math.Cos(entry.Item6) / entry.Item4.Item2;
            }

            /// <summary>
            /// Tests the third element of the outer record. Zero satisfies neither this nor
            /// IsNegativeLength, so such records are left out of both. IsPositiveLengthAlt is
            /// identical.
            /// </summary>
            internal bool IsPositiveLength(System.ValueTuple<System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>>, double, double> entry)
            {
                return entry.Item3 > 0d;
            }

            internal bool IsPositiveLengthAlt(System.ValueTuple<System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>>, double, double> entry)
            {
                return entry.Item3 > 0d;
            }

            /// <summary>
            /// Returns the outer second element, the first double after the segment record.
            /// SelectLineObjectAlt is the same, and SelectLineObjectBeta does this for the
            /// two-element form.
            /// </summary>
            internal double SelectLineObject(System.ValueTuple<System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>>, double, double> entry)
            {
                return entry.Item2;
            }

            internal bool IsNegativeLength(System.ValueTuple<System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>>, double, double> entry)
            {
                return entry.Item3 < 0d;
            }

            internal double SelectLineObjectAlt(System.ValueTuple<System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>>, double, double> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// Sign tests on the cosine of Item6. In double arithmetic Math.Cos(π/2) is about
            /// 6.1e-17, not zero, so an angle of exactly π/2 counts as positive here and not as
            /// negative. IsCosineNegativeAlt repeats the negative test.
            /// </summary>
            internal bool IsCosinePositive(System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>> entry)
            {
                return System.Math.Cos(entry.Item6) > 0d;
            }

            internal bool IsCosineNegative(System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>> entry)
            {
                return System.Math.Cos(entry.Item6) < 0d;
            }

            internal bool IsCosineNegativeAlt(System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>> entry)
            {
                return System.Math.Cos(entry.Item6) < 0d;
            }

            internal double SelectLineObjectBeta(System.ValueTuple<System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>>, double> entry)
            {
                return entry.Item2;
            }

            /// <summary>
            /// True when the absolute angle is at most π/2, bounds included, so 1.5 passes and -1.6
            /// does not. A NaN angle fails, because comparisons with NaN are false.
            /// </summary>
            internal bool IsAngleWithinRightLimit(System.ValueTuple<bool, FramePlanItem, devDept.Geometry.Segment3D, System.ValueTuple<SectionProperty, double, double, System.ValueTuple<double, double, double>>, double, double, System.ValueTuple<double, double, double, double>> entry)
            {
                return System.Math.Abs(entry.Item6) <= 1.5707963267948966;
            }

            /// <summary>
            /// A null-reference test. A boxed value type is never null, so only null references
            /// pass. IsNullObjectAlt is the same.
            /// </summary>
            internal bool IsNullObject(object value)
            {
                return value == null;
            }

            internal bool IsNullObjectAlt(object value)
            {
                return value == null;
            }
        }
    }
}
