/*
 * Defines a serializable report element that keeps a risk measure set in a holder cell. It lists
 * that set's columns and its own option, scale and row items for property display. When a report
 * is built it writes a text summary and then passes control to the measure set's own result
 * calculation. The constructor must create the holder before the measure set that receives it. It
 * marks the element initialized only after every row binding exists. GetRiskFactor reads the
 * holder on each call, so both AddDependencies and BuildReport see whatever value it holds at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

[Serializable]
internal sealed class SensitivityReport : ElementSchema
{
    /// <summary>
    /// Every read goes through GetValue, so a new value placed in this holder changes what later
    /// property lists and reports use.
    /// </summary>
    internal CalcerHolder<MeasureSetBase> RiskCell;

    /// <summary>
    /// Shared key for this element type's main numeric value; the constructor sets its literal,
    /// BuildMeasure builds its property item and BuildReport reads its value.
    /// </summary>
    internal static readonly TypedValueNode Descriptor = new TypedValueNode(
        typeof(SensitivityReport),
        new CalcerDescriptor(
            new ResourceKey((byte)12, StringDecoder.GetString(994594317)),
            StringDecoder.GetString(994594342),
            string.Empty,
            StringDecoder.GetString(994594501),
            default(ValueTuple<bool, byte, byte, byte, byte>?)),
        AnnotationToolCommand.DefaultCommand,
        null,
        null);

    /// <summary>
    /// The size and six flags go to the base unchanged, with 0.1 and 1 fixed. The anchor and
    /// secondaryFlag reach only the measure set.
    /// </summary>
    internal SensitivityReport(ElementOwner owner, AnnotationToolCommand command, double size, bool firstFlag, bool secondFlag, bool thirdFlag, bool fourthFlag, bool fifthFlag, bool sixthFlag, AnchorPosition anchor, bool secondaryFlag, params Dialogs.ICalcerHost[] hosts)
        : base(owner, command, size, firstFlag, secondFlag, thirdFlag, fourthFlag, fifthFlag, sixthFlag, 0.1, 1d, hosts)
    {
        // Must come before the measure set below, which takes this holder as its first argument.
        RiskCell = new CalcerHolder<MeasureSetBase>(this, GetContext(), false, false);
        // The created measure set is not stored here. Its display name is this element's name plus
        // a fixed suffix.
        new SensitivityMeasureSet(RiskCell, GetParentHost(), GetDisplayName() + StringDecoder.GetString(994606267), anchor, true, secondaryFlag, Array.Empty<Dialogs.ICalcerHost>());
        // Starts the descriptor value at 1.
        SetCalcerLiteral(Descriptor, false, 1d);
        // Binding objects are not kept. The first two rows use ElementSchema descriptors and the
        // remaining four use MeasureSetBase descriptors.
        new FirstRowBinding(GetRowSource(ElementSchema.FirstRowDescriptor, false), ElementSchema.FirstRowDescriptor, this);
        new SecondRowBinding(GetRowSource(ElementSchema.SecondRowDescriptor, false), ElementSchema.SecondRowDescriptor, this);
        new ScalarValueReader(GetRowSource(MeasureSetBase.ThirdRowDescriptor, false), MeasureSetBase.ThirdRowDescriptor, this);
        new FourthRowBinding(GetRowSource(MeasureSetBase.FourthRowDescriptor, false), MeasureSetBase.FourthRowDescriptor, this);
        new FifthRowBinding(GetRowSource(MeasureSetBase.FifthRowDescriptor, false), MeasureSetBase.FifthRowDescriptor, this);
        new SixthRowBinding(GetRowSource(MeasureSetBase.SixthRowDescriptor, false), MeasureSetBase.SixthRowDescriptor, this);
        // Set last, so the flag turns true only after every binding above exists.
        IsInitialized = true;
    }

    internal MeasureSetBase GetRiskFactor()
    {
        return RiskCell.GetValue();
    }

    protected override void AddDependencies(Dictionary<object, Dialogs.IPropertyItem> items)
    {
        // Measure set columns come first, ahead of this element's own option, scale, row and
        // measure items.
        foreach (Dialogs.IPropertyItem item in RiskCell.GetValue().GetColumns())
        {
            AddItem(item);
        }
        AddItem(GetFirstOptionItem());
        AddItem(GetSecondOptionItem());
        AddItem(GetThirdOptionItem());
        AddItem(GetFourthOptionItem());
        AddItem(GetFifthOptionItem());
        AddItem(GetSixthOptionItem());
        AddItem(GetScaleValueItem());
        AddItem(GetFirstRowItem());
        AddItem(GetSecondRowItem());
        AddItem(BuildMeasure());
    }

    internal DoublePropertyItem BuildMeasure()
    {
        // Descriptor is passed as both key arguments, tying the item to the value set in the
        // constructor.
        return DoublePropertyItem.GetOrCreate(Descriptor, Descriptor, this, false, true, ColumnMode.Stretch, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null);
    }

    internal override List<ChildItem> BuildReport(ReportBuilder builder, RegionBuilder2 region, BuildContext context, string suffix)
    {
        List<string> options = new List<string>();
        // Compared with true, so a false or null result leaves the label out. Labels keep option
        // order 1 to 6.
        if (region.ApplyConversions(this, new CalcerKey[] { ElementFlag.Option1Property }) == true)
        {
            options.Add(StringDecoder.GetString(994826535));
        }
        if (region.ApplyConversions(this, new CalcerKey[] { ElementFlag.Option2Property }) == true)
        {
            options.Add(StringDecoder.GetString(994757274));
        }
        if (region.ApplyConversions(this, new CalcerKey[] { ElementFlag.Option3Property }) == true)
        {
            options.Add(StringDecoder.GetString(994757294));
        }
        if (region.ApplyConversions(this, new CalcerKey[] { ElementFlag.Option4Property }) == true)
        {
            options.Add(StringDecoder.GetString(994826559));
        }
        if (region.ApplyConversions(this, new CalcerKey[] { ElementFlag.Option5Property }) == true)
        {
            options.Add(StringDecoder.GetString(994757282));
        }
        if (region.ApplyConversions(this, new CalcerKey[] { ElementFlag.Option6Property }) == true)
        {
            options.Add(StringDecoder.GetString(994757302));
        }

        // Both values and both texts come from the risk factor, while scaleValue comes from this
        // element.
        double firstValue = region.ApplyConversions(GetRiskFactor(), new CalcerKey[] { MeasureSetBase.FirstValueDescriptor });
        double secondValue = region.ApplyConversions(GetRiskFactor(), new CalcerKey[] { MeasureSetBase.SecondValueDescriptor });
        double scaleValue = region.ApplyConversions(this, new CalcerKey[] { ElementFlag.ValueProperty });
        string fifthText = region.ApplyConversions(GetRiskFactor(), new CalcerKey[] { MeasureSetBase.FifthRowDescriptor });
        string sixthText = region.ApplyConversions(GetRiskFactor(), new CalcerKey[] { MeasureSetBase.SixthRowDescriptor });

        // With no option set, the joined list is empty and only the prefix text is written.
        builder.AddText(StringDecoder.GetString(994594550) + string.Join(StringDecoder.GetString(994594434), options), context, true, false, 0);
        // Rounded to five decimals before formatting, so 0.1234567 prints as 0.12346.
        builder.AddText(StringDecoder.GetString(994594453) + Math.Round(firstValue, 5).ToString(), context, true, false, 0);
        builder.AddText(StringDecoder.GetString(994594479) + Math.Round(secondValue, 5).ToString(), context, true, false, 0);
        builder.AddText(StringDecoder.GetString(994594465) + Math.Round(scaleValue, 5).ToString(), context, true, false, 0);
        // The sixth row text is written before the fifth.
        builder.AddText(StringDecoder.GetString(994594483) + sixthText + StringDecoder.GetString(994595153) + fifthText + StringDecoder.GetString(994832696), context, true, false, 0);

        double descriptorValue = region.ApplyConversions(this, new CalcerKey[] { Descriptor });
        // The list returned here is what the caller gets. This element adds its summary lines only
        // through the builder.
        return GetRiskFactor().CalculateResults(builder, region, context, descriptorValue, suffix);
    }
}
