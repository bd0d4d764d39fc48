/*
 * A serializable load case that stores a change record, a count calcer, a state calcer and several
 * double values in calcer slots, and builds property items for them. The constructor fills seven
 * slots with starting values and then registers the instance in its command's source table. Each
 * slot has a static descriptor that pairs a resource key and display strings with either a value
 * type or an annotation-tool standard. On restore, the class adds items in a fixed order and picks
 * one of two double items twice: once from the state calcer and once from the count calcer.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class EditCommand : SerializedLoadCase
{
    /// <summary>
    /// The change source p is not passed to the base constructor. It is kept only by wrapping it in
    /// the ChangeRecord that fills the ValueDescriptor slot.
    /// </summary>
    internal EditCommand(CalcerNode b, AnnotationToolCommand e, string i, LoadCaseElement m, ChangeSource p, params Dialogs.ICalcerHost[] r) : base(b, e, i, m, r)
    {
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994650823));
        SetCalcerLiteral(ValueDescriptor, false, new ChangeRecord(p));
        SetCalcerLiteral(FlagDescriptor, false, new CountCalcer(default(CountValue)));
        // The detail slot starts at 0.5. This is the double that CreateDetailCalc exposes while
        // the count calcer is at its default.
        SetCalcerLiteral(DetailDescriptor, false, (object)0.5);
        SetCalcerLiteral(StateDescriptor, false, new StateCalcer(default(StateKind2)));
        SetCalcerLiteral(AltSummaryDescriptor, false, (object)0d);
        SetCalcerLiteral(AltDetailDescriptor, false, (object)0d);
        // Registration comes after all seven literals are set, so the source table gets an
        // instance whose slots already hold their starting values.
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// Descriptors for calcer-typed slots use resource key kind 11 and name a value type. The
    /// double slots below use kind 12 and name an AnnotationToolCommand standard instead.
    /// </summary>
    internal static readonly ObjectValueNode ValueDescriptor = new ObjectValueNode(typeof(EditCommand),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994650856)), StringDecoder.GetString(994650029), StringDecoder.GetString(994657172), StringDecoder.GetString(994650823), default((bool, byte, byte, byte, byte)?)),
        typeof(ChangeRecord), null, false, false);

    internal static readonly ObjectValueNode FlagDescriptor = new ObjectValueNode(typeof(EditCommand),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994650781)), StringDecoder.GetString(994649606), StringDecoder.GetString(994649618), StringDecoder.GetString(994650823), default((bool, byte, byte, byte, byte)?)),
        typeof(CountCalcer), null, false, false);

    /// <summary>
    /// The constructor gives no literal to this slot. Its item is added only when the count calcer
    /// is not its default.
    /// </summary>
    internal static readonly TypedValueNode SummaryDescriptor = new TypedValueNode(typeof(EditCommand),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994650806)), StringDecoder.GetString(994651499), StringDecoder.GetString(994651507), StringDecoder.GetString(994650823), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard3, null, null);

    internal static readonly TypedValueNode DetailDescriptor = new TypedValueNode(typeof(EditCommand),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994651412)), StringDecoder.GetString(994651593), StringDecoder.GetString(994651601), StringDecoder.GetString(994650823), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard2, null, null);

    internal static readonly ObjectValueNode StateDescriptor = new ObjectValueNode(typeof(EditCommand),
        new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994651642)), StringDecoder.GetString(994650318), StringDecoder.GetString(994650334), StringDecoder.GetString(994650823), default((bool, byte, byte, byte, byte)?)),
        typeof(StateCalcer), null, false, false);

    internal static readonly TypedValueNode AltSummaryDescriptor = new TypedValueNode(typeof(EditCommand),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994651567)), StringDecoder.GetString(994651200), StringDecoder.GetString(994651218), StringDecoder.GetString(994650823), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard4, null, null);

    internal static readonly TypedValueNode AltDetailDescriptor = new TypedValueNode(typeof(EditCommand),
        new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994651255)), StringDecoder.GetString(994651176), StringDecoder.GetString(994651189), StringDecoder.GetString(994650823), default((bool, byte, byte, byte, byte)?)),
        AnnotationToolCommand.Standard5, null, null);

    internal override void WriteState(BuildOptions b)
    {
        base.WriteState(b);
        // Invalidate runs only after the base class has finished writing its state.
        Invalidate();
    }

    protected override void RestoreState(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.RestoreState(b);
        // The state item is added before the double item that depends on its value, and the same
        // holds for the flag item and its double below.
        AddCalcer(CreateTypedElement());
        AddCalcer(CreateTotalCalc());
        // A state calcer equal to the default StateKind2 value gets the alt-summary double item.
        // Any other state gets the alt-detail item.
        if (GetValue(StateDescriptor) == new StateCalcer(default(StateKind2)))
        {
            AddCalcer(CreateAltSummaryCalc());
        }
        else
        {
            AddCalcer(CreateAltDetailCalc());
        }
        AddCalcer(CreateValueCalc());
        AddCalcer(CreateFlagCalc());
        // A count calcer equal to the default CountValue gets the detail double item, which is
        // seeded to 0.5. Any other count gets the summary item.
        if (GetValue(FlagDescriptor) == new CountCalcer(default(CountValue)))
        {
            AddCalcer(CreateDetailCalc());
        }
        else
        {
            AddCalcer(CreateSummaryCalc());
        }
    }

    /// <summary>
    /// The factories differ only in the descriptor and the item type they pass. Calcer slots pass
    /// their type's GetOptions list, and double slots go through DoublePropertyItem.
    /// </summary>
    internal CalcItem<ChangeRecord> CreateValueCalc() =>
        CalcItem<ChangeRecord>.GetOrCreate(false, ValueDescriptor, ValueDescriptor, this, false, true, ChangeRecord.GetOptions(), ColumnMode.Computed,
            false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);

    internal CalcItem<CountCalcer> CreateFlagCalc() =>
        CalcItem<CountCalcer>.GetOrCreate(false, FlagDescriptor, FlagDescriptor, this, false, true, CountCalcer.GetOptions(), ColumnMode.Computed,
            false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);

    internal DoublePropertyItem CreateDetailCalc() =>
        DoublePropertyItem.GetOrCreate(DetailDescriptor, DetailDescriptor, this, false, true, ColumnMode.Computed, false, true, false, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);

    internal DoublePropertyItem CreateSummaryCalc() =>
        DoublePropertyItem.GetOrCreate(SummaryDescriptor, SummaryDescriptor, this, false, true, ColumnMode.Computed, false, true, false, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);

    /// <summary>
    /// Despite its name, this builds the item for the StateDescriptor slot.
    /// </summary>
    internal CalcItem<StateCalcer> CreateTotalCalc() =>
        CalcItem<StateCalcer>.GetOrCreate(false, StateDescriptor, StateDescriptor, this, false, true, StateCalcer.GetOptions(), ColumnMode.Computed,
            false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Default, null, false, null);

    internal DoublePropertyItem CreateAltSummaryCalc() =>
        DoublePropertyItem.GetOrCreate(AltSummaryDescriptor, AltSummaryDescriptor, this, false, true, ColumnMode.Computed, false, true, false, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);

    internal DoublePropertyItem CreateAltDetailCalc() =>
        DoublePropertyItem.GetOrCreate(AltDetailDescriptor, AltDetailDescriptor, this, false, true, ColumnMode.Computed, false, true, false, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Default, null, false, null);

    internal LoadCaseElement GetOwnerRecord()
    {
        // This reads the same ChildItem2 slot that ToString formats when no item-count text is
        // set.
        return GetValue(ChildItem2.Descriptor);
    }

    public override string ToString()
    {
        // Under C# string inequality, a null value also counts as not empty, so it takes the base
        // path as well.
        if (GetValue(CalcerKeys2.ItemCountKey) != string.Empty)
        {
            return base.ToString();
        }
        // Otherwise the text is a fixed prefix, then the owner record's own text, then a fixed
        // suffix.
        return StringDecoder.GetString(994651358) + (GetValue(ChildItem2.Descriptor) as LoadCaseElement).ToString() + StringDecoder.GetString(994832696);
    }
}
