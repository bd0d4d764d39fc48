/*
 * Holds a two-number pair, a scale, an offset, label and unit text and a status value for a series
 * calcer, and switches how the pair is supplied according to a phase choice. The constructor seeds
 * the slots with defaults, binds the text and status slots and then registers the calcer with its
 * command's source table. OnModeChanged either pins the pair as literals (Manual) or attaches
 * resolvers bound to the command's calc engine (Calculated or Linked). LoadState reruns it when
 * the restored selection differs from the held one. The Create methods build the property items
 * for these slots, and the nested static classes cache the dynamic conversion sites used to read
 * untyped slot values.
 */
using System;
using System.Collections.Generic;
using System.Text;

[System.Serializable]
internal abstract class PhaseSeriesCalcer : CalcerBase
{
    /// <summary>
    /// Records the PhaseChoice last applied; OnModeChanged writes it together with ModeSelection,
    /// and LoadState compares the two to decide whether the mode must be reapplied.
    /// </summary>
    protected CalcerHolder<PhaseChoice> ModeHolder;
    /// <summary>
    /// Each concrete subclass produces its own list of child items from the report, region and
    /// context it is given.
    /// </summary>
    internal abstract System.Collections.Generic.List<ChildItem> BuildEntries(ReportBuilder report, RegionBuilder2 region, BuildContext context, double offset, string prefix);
    internal PhaseSeriesCalcer(CalcerOwner owner, AnnotationToolCommand command, string title, bool firstOption, bool secondOption, params Dialogs.ICalcerHost[] hosts)
      : base(owner, command, hosts)
    {
        ModeHolder = new CalcerHolder<PhaseChoice>(this, GetContext(), false, false);
        // The caller's title is stored as a literal under ItemCountKey, the key CreateTitleItem
        // displays.
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, title);
        SetCalcerLiteral(ScaleValue, false, 0.1);
        SetCalcerLiteral(OffsetValue, false, 1.0);
        // Mode starts as Manual, the branch of OnModeChanged that keeps FirstValue and SecondValue
        // as plain literals, so the 0 defaults below stand without any resolver.
        SetCalcerLiteral(ModeSelection, false, new PhaseChoice(CalculationPhase.Manual));
        SetCalcerLiteral(FirstValue, false, 0d);
        SetCalcerLiteral(SecondValue, false, 0d);
        // Label and unit slots are bound to the command, while the status slot is bound to this
        // calcer itself.
        new EventBinding(GetSlot(LabelText, false), LabelText, command);
        new FieldBinding(GetSlot(UnitText, false), UnitText, command);
        new StatusBinding(GetSlot(StatusInfo, false), StatusInfo, this);
        // Registration comes last, after every slot already holds its default and binding.
        GetCommand().GetSourceTable().DoAddValue(this);
    }
    /// <summary>
    /// Scale and offset are typed nodes sharing the same category text and the Standard2 kind,
    /// whereas FirstValue and SecondValue below use the Literal kind.
    /// </summary>
    internal static readonly TypedValueNode ScaleValue = new TypedValueNode(typeof(PhaseSeriesCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994594902)), StringDecoder.GetString(994833601), string.Empty, StringDecoder.GetString(994594827), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly TypedValueNode OffsetValue = new TypedValueNode(typeof(PhaseSeriesCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994594850)), StringDecoder.GetString(994834587), string.Empty, StringDecoder.GetString(994594827), null), AnnotationToolCommand.Standard2, null, null);
    internal static readonly ValueNode SeriesList = new ValueNode(typeof(PhaseSeriesCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994595031)), StringDecoder.GetString(994594952), string.Empty, StringDecoder.GetString(994594501), null), typeof(System.Collections.Generic.IList<double[]>), null, false, false);
    internal static readonly TypedValueNode FirstValue = new TypedValueNode(typeof(PhaseSeriesCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994594964)), StringDecoder.GetString(994812343), StringDecoder.GetString(994811985), StringDecoder.GetString(994595657), null), AnnotationToolCommand.Literal, null, null);
    internal static readonly TypedValueNode SecondValue = new TypedValueNode(typeof(PhaseSeriesCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994595682)), StringDecoder.GetString(994595607), StringDecoder.GetString(994595634), StringDecoder.GetString(994595657), null), AnnotationToolCommand.Literal, null, null);
    /// <summary>
    /// LabelText and UnitText are declared with AxisKind as their owner type, not
    /// PhaseSeriesCalcer, and both hold strings.
    /// </summary>
    internal static readonly ValueNode LabelText = new ValueNode(typeof(AxisKind), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994595717)), StringDecoder.GetString(994595774), StringDecoder.GetString(994595406), StringDecoder.GetString(994595657), null), typeof(string), null, false, false);
    internal static readonly ValueNode UnitText = new ValueNode(typeof(AxisKind), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994595445)), StringDecoder.GetString(994595374), StringDecoder.GetString(994595387), StringDecoder.GetString(994595657), null), typeof(string), null, false, false);
    internal static readonly ValueNode ModeSelection = new ValueNode(typeof(PhaseSeriesCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994595558)), StringDecoder.GetString(994764408), StringDecoder.GetString(994595483), StringDecoder.GetString(994592685), null), typeof(PhaseChoice), null, false, false);
    internal static readonly ValueNode StatusInfo = new ValueNode(typeof(PhaseSeriesCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994595504)), StringDecoder.GetString(994606722), StringDecoder.GetString(994596197), StringDecoder.GetString(994606743), null), typeof(StatusData), null, false, false);
    /// <summary>
    /// The slot value comes back untyped, so it is converted to PhaseChoice through a call site
    /// built on first use and cached in a static field, then its Phase is returned.
    /// </summary>
    protected CalculationPhase ReadMode()
    {
        if (PhaseSeriesCalcer.ModeConvertSites.ConvertSite == null)
        {
            PhaseSeriesCalcer.ModeConvertSites.ConvertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, PhaseChoice>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(PhaseChoice), typeof(PhaseSeriesCalcer)));
        }
        return PhaseSeriesCalcer.ModeConvertSites.ConvertSite.Target.Invoke(PhaseSeriesCalcer.ModeConvertSites.ConvertSite, GetCalcerValue(ModeSelection)).Phase;
    }
    /// <summary>
    /// Applies a phase by updating ModeHolder and ModeSelection to the same new choice, then
    /// deciding how FirstValue and SecondValue get their numbers.
    /// </summary>
    protected virtual void OnModeChanged(CalculationPhase phase)
    {
        PhaseChoice manualChoice, calculatedChoice, linkedChoice;
        if (phase == CalculationPhase.Manual)
        {
            manualChoice = new PhaseChoice(CalculationPhase.Manual);
            ModeHolder.SetValue(manualChoice);
            SetCalcerLiteral(ModeSelection, false, manualChoice);
            // Reads each slot's current value, converts it to double at runtime (the binder throws
            // if the value can't convert), and writes it back as a literal, so the number
            // currently in the slot is kept.
            if (PhaseSeriesCalcer.DoubleCallSites.FirstSite == null)
            {
                PhaseSeriesCalcer.DoubleCallSites.FirstSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(PhaseSeriesCalcer)));
            }
            double firstValue = PhaseSeriesCalcer.DoubleCallSites.FirstSite.Target(PhaseSeriesCalcer.DoubleCallSites.FirstSite, GetCalcerValue(FirstValue));
            if (PhaseSeriesCalcer.DoubleCallSites.SecondSite == null)
            {
                PhaseSeriesCalcer.DoubleCallSites.SecondSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(PhaseSeriesCalcer)));
            }
            double secondValue = PhaseSeriesCalcer.DoubleCallSites.SecondSite.Target(PhaseSeriesCalcer.DoubleCallSites.SecondSite, GetCalcerValue(SecondValue));
            SetCalcerLiteral(FirstValue, false, firstValue);
            SetCalcerLiteral(SecondValue, false, secondValue);
            return;
        }
        // Calculated and Linked differ only in the choice stored; both then attach the same
        // resolvers below.
        if (phase == CalculationPhase.Calculated)
        {
            calculatedChoice = new PhaseChoice(CalculationPhase.Calculated);
            ModeHolder.SetValue(calculatedChoice);
            SetCalcerLiteral(ModeSelection, false, calculatedChoice);
        }
        else
        {
            // Any phase other than Manual and Calculated ends up here and is stored as Linked.
            linkedChoice = new PhaseChoice(CalculationPhase.Linked);
            ModeHolder.SetValue(linkedChoice);
            SetCalcerLiteral(ModeSelection, false, linkedChoice);
        }
        // Each value slot gets a resolver tied to the command's calc engine, with an empty string
        // as its text argument and the slot's own node as its only listed node.
        new WrappedValueResolver(GetSlot(FirstValue, false), FirstValue, GetCommand().GetCalcEngine(), string.Empty, new ValueNode[]
        {
            FirstValue
        });
        new WrappedValueResolver(GetSlot(SecondValue, false), SecondValue, GetCommand().GetCalcEngine(), string.Empty, new ValueNode[]
        {
            SecondValue
        });
    }
    /// <summary>
    /// After the base state is loaded, the held choice is compared with the one now in
    /// ModeSelection; only a difference triggers OnModeChanged, for example Manual held but Linked
    /// restored attaches the resolvers.
    /// </summary>
    internal override void LoadState(BuildOptions options)
    {
        base.LoadState(options);
        PhaseChoice storedChoice = ModeHolder.GetValue();
        if (PhaseSeriesCalcer.ModeCallSites.ModeSite == null)
        {
            PhaseSeriesCalcer.ModeCallSites.ModeSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, PhaseChoice>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(PhaseChoice), typeof(PhaseSeriesCalcer)));
        }
        PhaseChoice currentChoice = PhaseSeriesCalcer.ModeCallSites.ModeSite.Target(PhaseSeriesCalcer.ModeCallSites.ModeSite, GetCalcerValue(ModeSelection));
        if (currentChoice != storedChoice)
        {
            // Only the Phase is passed, so OnModeChanged builds a fresh PhaseChoice rather than
            // reusing currentChoice.
            OnModeChanged(currentChoice.Phase);
        }

        // Invalidate runs whether or not the mode changed.
        Invalidate();
    }
    /// <summary>
    /// Lists the mode choice first and no title item, in this fixed order.
    /// </summary>
    internal virtual System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> CreateItems()
    {
        return new System.Collections.Generic.List<Dialogs.IPropertyItem>()
        {
            CreateModeChoice(), CreateFirstItem(), CreateSecondItem(), CreateLabelEntry(), CreateUnitEntry()
        };
    }
    /// <summary>
    /// Unlike CreateItems, this adds the title item and leaves out the mode choice.
    /// </summary>
    protected override void RegisterItems(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items)
    {
        base.RegisterItems(items);
        AddItem(CreateTitleItem());
        AddItem(CreateFirstItem());
        AddItem(CreateSecondItem());
        AddItem(CreateLabelEntry());
        AddItem(CreateUnitEntry());
    }
    /// <summary>
    /// Passes false as the fourth argument, as the status entry does, while label and unit entries
    /// pass true.
    /// </summary>
    internal AlignmentProperty CreateTitleItem()
    {
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal CalcItem<PhaseChoice> CreateModeChoice()
    {
        // The choice list comes from PhaseChoice.GetChoices, and the item is stretched to the
        // column width.
        return CalcItem<PhaseChoice>.GetOrCreate(false, ModeSelection, ModeSelection, this, false, true, PhaseChoice.GetChoices(), ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTexts, false, StringDecoder.GetString(994812518), ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateScaleItem()
    {
        // Scale and offset items always pass true as the fourth argument, independent of the mode.
        return DoublePropertyItem.GetOrCreate(ScaleValue, ScaleValue, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreatePresetItem()
    {
        return DoublePropertyItem.GetOrCreate(OffsetValue, OffsetValue, this, true, true, ColumnMode.Stretch, false, false, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null);
    }
    internal DoublePropertyItem CreateFirstItem()
    {
        // The fourth argument is true in every mode but Manual, so the item is built differently
        // once the pair is supplied by a resolver; ReadMode is evaluated each time the item is
        // created.
        return DoublePropertyItem.GetOrCreate(FirstValue, FirstValue, this, ReadMode() != CalculationPhase.Manual, true, ColumnMode.Stretch, true, false, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, true, null);
    }
    internal DoublePropertyItem CreateSecondItem()
    {
        return DoublePropertyItem.GetOrCreate(SecondValue, SecondValue, this, ReadMode() != CalculationPhase.Manual, true, ColumnMode.Stretch, true, false, false, false, true, GetContext(), CaseTexts, ButtonStyle.Flat, null, true, null);
    }
    internal AlignmentProperty CreateLabelEntry()
    {
        return AlignmentProperty.GetOrCreate(LabelText, LabelText, this, true, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    internal AlignmentProperty CreateUnitEntry()
    {
        return AlignmentProperty.GetOrCreate(UnitText, UnitText, this, true, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// Status is shown left aligned like the text entries.
    /// </summary>
    internal AlignmentProperty CreateStatusEntry()
    {
        return AlignmentProperty.GetOrCreate(StatusInfo, StatusInfo, this, false, true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTexts, ButtonStyle.Flat, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }
    /// <summary>
    /// Each nested class holds one or two lazily created conversion sites, shared by all instances;
    /// a site is created only when its field is still null.
    /// </summary>
    private static class DoubleCallSites
    {
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> FirstSite;
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> SecondSite;
    }
    private static class ModeCallSites
    {
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, PhaseChoice>> ModeSite;
    }
    private static class ModeConvertSites
    {
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, PhaseChoice>> ConvertSite;
    }
}
