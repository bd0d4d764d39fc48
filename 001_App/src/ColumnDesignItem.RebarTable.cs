/*
 * Builds the property editors for a column design item, registers them, seeds default cell values,
 * and runs a table of rows with commands that act on the selected rows. Populate registers the
 * editors and the table section returned by BuildReportSection. RefreshCalcers fills in any cell
 * that lacks a valid value, deriving three of them from other cells when those are valid. Each
 * table command copies the rows it is given, calls a helper on them, and records an undo point and
 * refreshes the context only when there was something to act on. PopulateGroupedResults reads
 * section data from the main window, groups it, and builds one summary row per non-zero group,
 * ignoring the rows it is given.
 */
using PrilaFens;
using Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

internal sealed partial class ColumnDesignItem : CalcItemBase
{
    /// <summary>
    /// Editor for CountCell, passed as both of the first two arguments. The long positional
    /// argument list is the same one the alignment editors below use, and they differ only in the
    /// cell, the column mode and a few flag positions.
    /// </summary>
    internal DoublePropertyItem CreateCountColumn()
    {
        return DoublePropertyItem.GetOrCreate(CountCell, CountCell, this, false, true, ColumnMode.Standard, false, false, false, false, true, GetContext(), EditorMap, ButtonStyle.Default, null, false, null);
    }

    /// <summary>
    /// Left-aligned editor bound to FreezeFlag. Its arguments match CreateSectionColumn and
    /// CreateStressColumn in every position except the cell.
    /// </summary>
    internal AlignmentProperty CreateFrameLabelColumn()
    {
        return AlignmentProperty.GetOrCreate(FreezeFlag, FreezeFlag, this, false, true, ColumnMode.Standard, false, false, false, false, true, GetContext(), EditorMap, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateSectionColumn()
    {
        return AlignmentProperty.GetOrCreate(ClipFlag, ClipFlag, this, false, true, ColumnMode.Standard, false, false, false, false, true, GetContext(), EditorMap, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateRatioColumn()
    {
        // This editor and CreateDemandColumn are the only ones here that pass true in the eighth
        // argument.
        return AlignmentProperty.GetOrCreate(ExpandFlag, ExpandFlag, this, false, true, ColumnMode.Standard, false, true, false, false, true, GetContext(), EditorMap, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateDemandColumn()
    {
        return AlignmentProperty.GetOrCreate(CollapseFlag, CollapseFlag, this, false, true, ColumnMode.Standard, false, true, false, false, true, GetContext(), EditorMap, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateStressColumn()
    {
        return AlignmentProperty.GetOrCreate(ManualFlag, ManualFlag, this, false, true, ColumnMode.Standard, false, false, false, false, true, GetContext(), EditorMap, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateNameColumn()
    {
        // The name editor is the only one that uses ColumnMode.None and passes false in the
        // eleventh argument.
        return AlignmentProperty.GetOrCreate(NameCell, NameCell, this, false, true, ColumnMode.None, false, false, false, false, false, GetContext(), EditorMap, ButtonStyle.Default, null, false, null, false, HorizontalAlignment.Left);
    }

    public SortedObservableList<LiteralCalcer> BuildReportSection()
    {
        // Wraps Items in a sorted observable list shown as a table. Its commands come from
        // BuildColumnDefinitions, so any command added there appears in this section.
        return SortedObservableList<LiteralCalcer>.GetOrCreate(new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(995082169)), StringDecoder.GetString(995081810), StringDecoder.GetString(995081810), StringDecoder.GetString(995081810), default(ValueTuple<bool, byte, byte, byte, byte>?)), Items, true, EditorMap, false, false, ViewMode.Table, BuildColumnDefinitions(), null, DelegateCache.Selectors.NegateReading, null, false);
    }

    protected override void Populate(Dictionary<object, IPropertyItem> b)
    {
        // The base entries are registered before this item's own entries, and the dictionary
        // parameter is passed only to the base. The table section is added in the middle of the
        // list like any other property.
        base.Populate(b);
        AddProperty(GetFactorCalc());
        AddProperty(GetRateCalc());
        AddProperty(GetThresholdCalc());
        AddProperty(GetMultiplierCalc());
        AddProperty(BuildReportSection());
        AddProperty(GetResultCalc());
        AddProperty(GetLabelView());
        AddProperty(GetScaleCalc());
        AddProperty(CreateSectionColumn());
        AddProperty(CreateCountColumn());
        AddProperty(GetCountCalc());
        AddProperty(GetLimitCalc());
        AddProperty(GetCapCalc());
        AddProperty(GetVisibleView());
        AddProperty(GetActiveView());
        AddProperty(GetLockedView());
        AddProperty(GetShowTotalView());
        AddProperty(GetEnabledView());
        AddProperty(GetReadOnlyView());
        AddProperty(GetQuantityCalc());
        AddProperty(GetRatioCalc());
        AddProperty(CreateFrameLabelColumn());
        AddProperty(GetAmountCalc());
        AddProperty(CreateNameColumn());
        AddProperty(GetHiddenView());
        AddProperty(CreateRatioColumn());
        AddProperty(CreateDemandColumn());
    }

    internal override void RefreshCalcers()
    {
        // Runs after the base refresh. Each cell receives its literal default only when IsValid
        // reports it invalid, so values already set are kept and repeated calls do not overwrite
        // them.
        base.RefreshCalcers();
        if (!IsValid(ResultCell))
        {
            SetCalcerLiteral(ResultCell, false, new CacheOptions(LayoutKind.Ex));
        }
        if (!IsValid(LimitCell))
        {
            SetCalcerLiteral(LimitCell, false, 3.0);
        }
        if (!IsValid(CapCell))
        {
            SetCalcerLiteral(CapCell, false, 20.0);
        }
        if (!IsValid(LockedFlag))
        {
            SetCalcerLiteral(LockedFlag, false, false);
        }
        if (!IsValid(CollapseFlag))
        {
            SetCalcerLiteral(CollapseFlag, false, true);
        }
        if (!IsValid(EnabledFlag))
        {
            SetCalcerLiteral(EnabledFlag, false, true);
        }
        if (!IsValid(ShowTotalFlag))
        {
            SetCalcerLiteral(ShowTotalFlag, false, false);
        }
        if (!IsValid(ReadOnlyFlag))
        {
            SetCalcerLiteral(ReadOnlyFlag, false, true);
        }
        if (!IsValid(RateCell))
        {
            SetCalcerLiteral(RateCell, false, 1.0);
        }
        if (!IsValid(LabelCell))
        {
            SetCalcerLiteral(LabelCell, false, 100.0);
        }
        if (!IsValid(AmountCell))
        {
            SetCalcerLiteral(AmountCell, false, 0.0);
        }
        if (!IsValid(RatioCell))
        {
            SetCalcerLiteral(RatioCell, false, 0.3);
        }
        if (!IsValid(QuantityCell))
        {
            SetCalcerLiteral(QuantityCell, false, 8.0);
        }
        if (!IsValid(NameCell))
        {
            // The default name is a decoded resource string rather than a literal.
            SetCalcerLiteral(NameCell, false, StringDecoder.GetString(995077917));
        }
        if (!IsValid(HiddenFlag))
        {
            SetCalcerLiteral(HiddenFlag, false, false);
        }
        if (!IsValid(ExpandFlag))
        {
            SetCalcerLiteral(ExpandFlag, false, true);
        }
        if (!IsValid(DefaultArgument))
        {
            SetCalcerLiteral(DefaultArgument, false, true);
        }
        if (!IsValid(ActiveFlag))
        {
            SetCalcerLiteral(ActiveFlag, false, false);
        }
        // ThresholdCell is derived only when it is invalid itself. If OffsetCell is valid, its
        // value is scaled by 100; for example, an offset of 0.02 gives 2.0. If OffsetCell is also
        // invalid, the fallback is 3.15. This method never sets OffsetCell, so the derived case
        // depends on it being set elsewhere.
        if (!IsValid(ThresholdCell))
        {
            if (!IsValid(OffsetCell))
            {
                SetCalcerLiteral(ThresholdCell, false, 3.15);
            }
            else
            {
                // The direct cast to double throws if GetCalcerValue returns a value that is not a
                // boxed double.
                double num = (double)GetCalcerValue(OffsetCell);
                SetCalcerLiteral(ThresholdCell, false, 100.0 * num);
            }
        }
        // Follows the same pattern as ThresholdCell: BaseCell times 100 when BaseCell is valid,
        // otherwise 3.15. For example, a base of 0.015 gives 1.5.
        if (!IsValid(MultiplierCell))
        {
            if (!IsValid(BaseCell))
            {
                SetCalcerLiteral(MultiplierCell, false, 3.15);
            }
            else
            {
                double num2 = (double)GetCalcerValue(BaseCell);
                SetCalcerLiteral(MultiplierCell, false, 100.0 * num2);
            }
        }
        // ScaleCell is MinimumCell times 100 when MinimumCell is valid, otherwise 0.98. This is
        // the last step of the method, so the early return ends it exactly as falling through
        // would.
        if (!IsValid(ScaleCell))
        {
            if (!IsValid(MinimumCell))
            {
                SetCalcerLiteral(ScaleCell, false, 0.98);
                return;
            }
            double num3 = (double)GetCalcerValue(MinimumCell);
            SetCalcerLiteral(ScaleCell, false, 100.0 * num3);
        }
    }

    private ItemCommand[] BuildColumnDefinitions()
    {
        // Fourteen commands. Each pairs a descriptor with a handler that receives rows as an
        // IEnumerable. The first eight pass string.Empty as their last argument, and the last six
        // share one decoded string there.
        return new ItemCommand[14]
        {
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994647925)), StringDecoder.GetString(995081757), StringDecoder.GetString(995081780), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), WriteMaxSummary, StringDecoder.GetString(994774351), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995081923)), StringDecoder.GetString(995081972), StringDecoder.GetString(995081901), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), WriteMinSummary, StringDecoder.GetString(994774351), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995081918)), StringDecoder.GetString(995066195), StringDecoder.GetString(994725760), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), WriteSecondaryDetailRows, StringDecoder.GetString(994725776), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995066126)), StringDecoder.GetString(995066147), StringDecoder.GetString(994725830), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), WriteDetailRows, StringDecoder.GetString(994725844), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(994647854)), StringDecoder.GetString(995066332), StringDecoder.GetString(994725470), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), WriteTotalRows, StringDecoder.GetString(994835995), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995066347)), StringDecoder.GetString(995066268), StringDecoder.GetString(995065945), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), PopulateGroupedResults, StringDecoder.GetString(994661446), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995065960)), StringDecoder.GetString(995065885), StringDecoder.GetString(994774222), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), ApplyRebarGroups, StringDecoder.GetString(995065906), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995066076)), StringDecoder.GetString(995066097), StringDecoder.GetString(995066030), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), ApplyRebarSettings, StringDecoder.GetString(994774226), null, string.Empty),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995066019)), StringDecoder.GetString(995066708), StringDecoder.GetString(995066737), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), ApplyRebarsNumber, StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995066648)), StringDecoder.GetString(995066829), StringDecoder.GetString(995066856), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), ApplyEdgeRebars, StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995066865)), StringDecoder.GetString(995066794), StringDecoder.GetString(995066439), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), ApplyCornerRebars, StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995066478)), StringDecoder.GetString(995066371), StringDecoder.GetString(995066416), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), ApplyLowerRebarDiameter, StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995066584)), StringDecoder.GetString(995066509), StringDecoder.GetString(995066558), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), ApplyLowerRebarNumber, StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312)),
            new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, StringDecoder.GetString(995067200)), StringDecoder.GetString(995067253), StringDecoder.GetString(995066439), string.Empty, default(ValueTuple<bool, byte, byte, byte, byte>?)), ApplyDifferentCornerBar, StringDecoder.GetString(994774226), null, StringDecoder.GetString(994801312))
        };
    }

    /// <summary>
    /// Inserts a row after the last selected row. With no selection, the last row of Items is used
    /// instead. For example, with 3 rows and nothing selected, the new row is inserted after the
    /// third. When Items is also empty, LastOrDefault yields null and that null is passed to
    /// InsertAfter.
    /// </summary>
    private void WriteMaxSummary(IEnumerable b)
    {
        List<LiteralCalcer> list = new List<LiteralCalcer>();
        // The foreach casts each element to LiteralCalcer, so an element of any other type throws
        // InvalidCastException.
        foreach (LiteralCalcer item3 in b)
        {
            list.Add(item3);
        }
        if (list.Count == 0)
        {
            list.Add(Items.LastOrDefault());
        }
        LiteralCalcer inserted = InsertAfter(list.LastOrDefault());
        // An undo point and refresh are recorded only when InsertAfter returns a row, so a failed
        // insert leaves the history unchanged.
        if (inserted != null)
        {
            GetContext().AddUndoPoint(StringDecoder.GetString(994648022));
            GetContext().Refresh();
        }
    }

    /// <summary>
    /// Numbers the selected rows forward. An empty selection does nothing: no numbering, no undo
    /// point and no refresh.
    /// </summary>
    private void WriteDetailRows(IEnumerable b)
    {
        List<LiteralCalcer> list = new List<LiteralCalcer>();
        foreach (LiteralCalcer item in b)
        {
            list.Add(item);
        }
        if (list.Count != 0)
        {
            AssignForwardNumbering(list);
            GetContext().AddUndoPoint(StringDecoder.GetString(994647941));
            GetContext().Refresh();
        }
    }

    /// <summary>
    /// Mirrors WriteDetailRows but calls AssignReverseNumbering, and it records the same undo text.
    /// </summary>
    private void WriteSecondaryDetailRows(IEnumerable b)
    {
        List<LiteralCalcer> list = new List<LiteralCalcer>();
        foreach (LiteralCalcer item3 in b)
        {
            list.Add(item3);
        }
        if (list.Count != 0)
        {
            AssignReverseNumbering(list);
            GetContext().AddUndoPoint(StringDecoder.GetString(994647941));
            GetContext().Refresh();
        }
    }

    /// <summary>
    /// ReportInvalidItems is called even on an empty list, while the undo point and refresh happen
    /// only when at least one row was passed in.
    /// </summary>
    private void WriteTotalRows(IEnumerable b)
    {
        List<LiteralCalcer> list = new List<LiteralCalcer>();
        foreach (LiteralCalcer item3 in b)
        {
            list.Add(item3);
        }
        ReportInvalidItems(list);
        if (list.Count > 0)
        {
            GetContext().AddUndoPoint(StringDecoder.GetString(994647980));
            GetContext().Refresh();
        }
    }

    /// <summary>
    /// Works on every row in Items and never reads the rows passed in b. After ReportInvalidItems
    /// runs on all rows, it proceeds only when the main window reports a connection; otherwise it
    /// shows a message and returns before any undo point.
    /// </summary>
    private void PopulateGroupedResults(IEnumerable b)
    {
        List<LiteralCalcer> list = new List<LiteralCalcer>();
        foreach (LiteralCalcer item2 in Items)
        {
            list.Add(item2);
        }
        ReportInvalidItems(list);
        if (WinMain.IsConnectedEtabs)
        {
            try
            {
                // Reloads the model data with a fixed set of arguments before reading Sections, so
                // the groups reflect the current read.
                WinMain.winMainThis.ReadEtabsData2(false, false, false, false, null, 0, false, false, false);
                // Sections are grouped by Item3, and the groups are visited in descending key
                // order. The group with key 0 is skipped, so it never gets a summary row.
                foreach (var item in from da in WinMain.winMainThis.EtabsData.Sections
                                                                                                                      group da by da.Item3 into db
                                                                                                                      orderby db.Key descending
                                                                                                                      select db)
                {
                    if (item.Key == 0)
                    {
                        continue;
                    }
                    // Three sets remove duplicates within a group: bar counts, main bar diameters
                    // and corner bar diameters. The flag becomes true when any rectangular section
                    // in the group has a corner diameter different from its main diameter.
                    HashSet<double> hashSet = new HashSet<double>();
                    HashSet<double> hashSet2 = new HashSet<double>();
                    HashSet<double> hashSet3 = new HashSet<double>();
                    bool flag = false;
                    foreach (var row in item)
                    {
                        // Looks up the section in Joints by the name in Item2. A name that matches
                        // nothing, or a match that is not a ColumnSection, yields null through the
                        // as cast and is skipped.
                        ColumnSection section = WinMain.winMainThis.EtabsData.Joints.Where((FrameSectionData dcf) => dcf.Name == row.Item2).FirstOrDefault() as ColumnSection;
                        if (section != null)
                        {
                            if (section.IsCircular)
                            {
                                // Circular sections add only a bar count and a main diameter. They
                                // add nothing to the corner set and never set the flag. Diameters
                                // are multiplied by 10 before being stored.
                                hashSet.Add((double)section.GetCircularBarCount());
                                hashSet2.Add(section.GetRebarDiameter() * 10.0);
                            }
                            else
                            {
                                // The rectangular count is twice the R3 count plus twice the R2
                                // count, minus 4. For example, R3 = 4 and R2 = 3 gives 8 + 6 − 4 =
                                // 10.
                                hashSet.Add(section.GetR3BarCount() * 2 + section.GetR2BarCount() * 2 - 4);
                                hashSet2.Add(section.GetRebarDiameter() * 10.0);
                                hashSet3.Add(section.GetCornerRebarDiameter() * 10.0);
                                if (section.GetCornerRebarDiameter() != section.GetRebarDiameter())
                                {
                                    flag = true;
                                }
                            }
                        }
                    }
                    // Each set is sorted ascending, formatted, and joined with the same separator.
                    // For example, counts {12, 8} produce the formatted 8, then the separator,
                    // then the formatted 12. An empty set produces an empty string.
                    string text = string.Join(StringDecoder.GetString(994829768), from dy in hashSet
                                                                                  orderby dy
                                                                                  select DelegateCache.Selectors.FormatDouble(dy));
                    string text2 = string.Join(StringDecoder.GetString(994829768), from id in hashSet2
                                                                                   orderby id
                                                                                   select DelegateCache.Selectors.FormatDoubleLabel(id));
                    string text3 = string.Join(StringDecoder.GetString(994829768), from dy in hashSet3
                                                                                   orderby dy
                                                                                   select DelegateCache.Selectors.FormatDoubleText(dy));
                    // The new row is created with Items passed to its constructor, and no separate
                    // add call follows.
                    LiteralCalcer calcer = new LiteralCalcer(Items, GetModel(), this, Array.Empty<ICalcerHost>());
                    // Order holds the group key as is, and Value holds the same key converted to
                    // double.
                    calcer.SetCalcerLiteral(LiteralCalcer.OrderProperty, false, item.Key);
                    calcer.SetCalcerLiteral(LiteralCalcer.ValueProperty, false, (double)item.Key);
                    calcer.SetCalcerLiteral(LiteralCalcer.NameProperty, false, text);
                    calcer.SetCalcerLiteral(LiteralCalcer.CaptionProperty, false, text2);
                    calcer.SetCalcerLiteral(LiteralCalcer.DescriptionProperty, false, text3);
                    calcer.SetCalcerLiteral(LiteralCalcer.IsVisibleProperty, false, true);
                    calcer.SetCalcerLiteral(LiteralCalcer.IsEnabledProperty, false, true);
                    // IsDirtyProperty carries the mixed corner-diameter flag computed for this
                    // group.
                    calcer.SetCalcerLiteral(LiteralCalcer.IsDirtyProperty, false, flag);
                }
            }
            catch (Exception)
            {
                // Any exception from the read or the row building shows a message and returns, so
                // no undo point is recorded for that attempt.
                MessageBox.Show(StringDecoder.GetString(995067180));
                return;
            }
        }
        else
        {
            MessageBox.Show(StringDecoder.GetString(995067351));
            return;
        }
        // The undo point depends on the rows the table holds after the read, including any rows
        // just added. If the table is still empty, no undo point is recorded.
        if (Items.Any())
        {
            GetContext().AddUndoPoint(StringDecoder.GetString(994647980));
            GetContext().Refresh();
        }
    }
}
