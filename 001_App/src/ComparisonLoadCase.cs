/*
 * Defines a serialized load case that stores its settings as values under static descriptor keys,
 * seeds them in the constructor and then adds itself to its command's source table. RestoreState
 * builds the property list in this order: a typed element, a toggle slot and a state slot, then
 * one of two pairs of number items picked by the state value, then a count slot and one of two
 * pairs picked by the count value. Each Create method fetches or builds one item bound to one key,
 * with GetContext and CaseTextSource. ApplyVisitor clears the toggle when the state kind is
 * Active, then raises a property change notice.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class ComparisonLoadCase : SerializedLoadCase
{
    /// <summary>
    /// Passes b, e, i, m and r to the base and uses p only to build the starting toggle record.
    /// Every seed call passes false as its second argument. The count and state start at their
    /// Default kinds and the number values at 0.0, except StepFourLiteral, which starts at 1.0.
    /// </summary>
    internal ComparisonLoadCase(CaseNode b, AnnotationToolCommand e, string i, LoadCaseElement m, EditTarget p, params Dialogs.ICalcerHost[] r)
        : base(b, e, i, m, r)
    {
        BaseText = StringDecoder.GetString(994649896);
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994650063));
        SetCalcerLiteral(ToggleLiteral, false, new ChangeRecord(p));
        SetCalcerLiteral(CountLiteral, false, new CountCalcer(CountValue.Default));
        SetCalcerLiteral(StepTwoLiteral, false, 0.0d);
        SetCalcerLiteral(StepFourLiteral, false, 1.0d);
        SetCalcerLiteral(StateLiteral, false, new StateCalcer(StateKind2.Default));
        SetCalcerLiteral(StateOneLiteral, false, 0.0d);
        SetCalcerLiteral(StateTwoLiteral, false, 0.0d);
        SetCalcerLiteral(StepFiveLiteral, false, 0.0d);
        SetCalcerLiteral(StepSixLiteral, false, 0.0d);

        // Runs after all seeding, so the case is added to its command's source table with its
        // starting values already set.
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// Descriptor keys for the stored values. ObjectValueNode keys carry an object type
    /// (ChangeRecord, CountCalcer or StateCalcer) and use resource byte 11. TypedValueNode keys
    /// carry an AnnotationToolCommand standard and use byte 12.
    /// </summary>
    internal static readonly ObjectValueNode ToggleLiteral = new ObjectValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994650104)), StringDecoder.GetString(994650029), StringDecoder.GetString(994650045), StringDecoder.GetString(994650032), default), typeof(ChangeRecord), null, false, false);

    internal static readonly ObjectValueNode CountLiteral = new ObjectValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994649709)), StringDecoder.GetString(994649606), StringDecoder.GetString(994649618), StringDecoder.GetString(994650032), default), typeof(CountCalcer), null, false, false);

    /// <summary>
    /// StepOneLiteral and StepThreeLiteral are not seeded by the constructor. They are shown only
    /// through CreateStepThreeAction and CreateStepFourAction, on the non-default count branch of
    /// RestoreState.
    /// </summary>
    internal static readonly TypedValueNode StepOneLiteral = new TypedValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994649653)), StringDecoder.GetString(994649838), StringDecoder.GetString(994649740), StringDecoder.GetString(994650032), default), AnnotationToolCommand.Standard3, null, null);

    internal static readonly TypedValueNode StepTwoLiteral = new TypedValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994649789)), StringDecoder.GetString(994650454), StringDecoder.GetString(994650484), StringDecoder.GetString(994650032), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly TypedValueNode StepThreeLiteral = new TypedValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994650405)), StringDecoder.GetString(994650590), StringDecoder.GetString(994650594), StringDecoder.GetString(994650032), default), AnnotationToolCommand.Standard3, null, null);

    internal static readonly TypedValueNode StepFourLiteral = new TypedValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994650541)), StringDecoder.GetString(994650182), StringDecoder.GetString(994650218), StringDecoder.GetString(994650032), default), AnnotationToolCommand.Standard2, null, null);

    internal static readonly ObjectValueNode StateLiteral = new ObjectValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994650133)), StringDecoder.GetString(994650318), StringDecoder.GetString(994650334), StringDecoder.GetString(994650032), default), typeof(StateCalcer), null, false, false);

    internal static readonly TypedValueNode StateOneLiteral = new TypedValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994650341)), StringDecoder.GetString(994650270), StringDecoder.GetString(994650278), StringDecoder.GetString(994650032), default), AnnotationToolCommand.Standard4, null, null);

    internal static readonly TypedValueNode StateTwoLiteral = new TypedValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994650989)), StringDecoder.GetString(994650886), StringDecoder.GetString(994650924), StringDecoder.GetString(994650032), default), AnnotationToolCommand.Standard4, null, null);

    internal static readonly TypedValueNode StepFiveLiteral = new TypedValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994651093)), StringDecoder.GetString(994651022), StringDecoder.GetString(994651025), StringDecoder.GetString(994650032), default), AnnotationToolCommand.Standard5, null, null);

    internal static readonly TypedValueNode StepSixLiteral = new TypedValueNode(typeof(ComparisonLoadCase), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994650716)), StringDecoder.GetString(994650737), StringDecoder.GetString(994650654), StringDecoder.GetString(994650032), default), AnnotationToolCommand.Standard5, null, null);

    /// <summary>
    /// Base work runs first. If the state kind is Active and the toggle holds a value, the toggle
    /// is replaced by a ChangeKind.None record. RaisePropertiesChanged runs whether or not that
    /// reset happened.
    /// </summary>
    internal override void ApplyVisitor(BuildOptions b)
    {
        base.ApplyVisitor(b);

        if (IsStateActive() && (GetCalcerLiteral(ToggleLiteral) as ChangeRecord).HasValue())
        {
            SetCalcerLiteral(ToggleLiteral, false, new ChangeRecord(ChangeKind.None));
        }

        RaisePropertiesChanged();
    }

    /// <summary>
    /// Items appear in the order they are added, so moving an AddItem call reorders the list. The
    /// state-dependent pair sits between the state slot and the count slot, and the count-dependent
    /// pair comes last.
    /// </summary>
    protected override void RestoreState(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.RestoreState(b);

        AddItem(CreateTypedElement());
        AddItem(CreateToggleSlot());
        AddItem(CreateStateSlot());

        // The == is bound at runtime on the stored value and a newly built default StateCalcer.
        // When it yields true, the StateOne and StateTwo items are added; otherwise the StepFive
        // and StepSix items are added.
        if (GetCalcerLiteral(StateLiteral) as dynamic == new StateCalcer(StateKind2.Default))
        {
            AddItem(CreateStateOneAction());
            AddItem(CreateStateTwoAction());
        }
        else
        {
            AddItem(CreateStepFiveAction());
            AddItem(CreateStepSixAction());
        }

        AddItem(CreateCountSlot());

        // When this runtime-bound comparison yields true, the pair bound to StepTwoLiteral and
        // StepFourLiteral (seeded 0.0 and 1.0) is added; otherwise the pair bound to
        // StepOneLiteral and StepThreeLiteral is added.
        if (GetCalcerLiteral(CountLiteral) as dynamic == new CountCalcer(CountValue.Default))
        {
            AddItem(CreateStepOneAction());
            AddItem(CreateStepTwoAction());
        }
        else
        {
            AddItem(CreateStepThreeAction());
            AddItem(CreateStepFourAction());
        }
    }

    /// <summary>
    /// The choice list depends on IsStateActive: the active options when the state kind is Active,
    /// and all options otherwise. This slot passes true just before the final null, where the count
    /// and state slots pass false.
    /// </summary>
    internal CalcItem<ChangeRecord> CreateToggleSlot()
    {
        return CalcItem<ChangeRecord>.GetOrCreate(false, ToggleLiteral, ToggleLiteral, this, false, true, (IsStateActive()) ? ChangeRecord.GetActiveOptions() : ChangeRecord.GetAllOptions(), ColumnMode.Wide,
            false, false, false, false, true, GetContext(), CaseTextSource, false,
            StringDecoder.GetString(994812518), ButtonStyle.Compact, null, true, null);
    }

    /// <summary>
    /// Offers every CountCalcer option. Its value decides which number pair RestoreState adds after
    /// it.
    /// </summary>
    internal CalcItem<CountCalcer> CreateCountSlot()
    {
        return CalcItem<CountCalcer>.GetOrCreate(false, CountLiteral, CountLiteral, this, false, true, CountCalcer.GetOptions(), ColumnMode.Wide,
            false, false, false, false, true, GetContext(), CaseTextSource, false,
            StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }

    /// <summary>
    /// Method names and keys do not line up: CreateStepOneAction binds StepTwoLiteral,
    /// CreateStepTwoAction binds StepFourLiteral, CreateStepThreeAction binds StepOneLiteral and
    /// CreateStepFourAction binds StepThreeLiteral.
    /// </summary>
    internal DoublePropertyItem CreateStepOneAction()
    {
        return DoublePropertyItem.GetOrCreate(StepTwoLiteral, StepTwoLiteral, this, false, true, ColumnMode.Wide,
            false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact,
            null, false, null);
    }

    internal DoublePropertyItem CreateStepTwoAction()
    {
        return DoublePropertyItem.GetOrCreate(StepFourLiteral, StepFourLiteral, this, false, true, ColumnMode.Wide,
            false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact,
            null, false, null);
    }

    /// <summary>
    /// Added only when the count value differs from the default, in place of the StepTwo and
    /// StepFour pair.
    /// </summary>
    internal DoublePropertyItem CreateStepThreeAction()
    {
        return DoublePropertyItem.GetOrCreate(StepOneLiteral, StepOneLiteral, this, false, true, ColumnMode.Wide,
            false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact,
            null, false, null);
    }

    internal DoublePropertyItem CreateStepFourAction()
    {
        return DoublePropertyItem.GetOrCreate(StepThreeLiteral, StepThreeLiteral, this, false, true, ColumnMode.Wide,
            false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact,
            null, false, null);
    }

    /// <summary>
    /// Built the same way as the count slot, with StateCalcer options. Its stored value is both
    /// tested by IsStateActive and compared in RestoreState.
    /// </summary>
    internal CalcItem<StateCalcer> CreateStateSlot()
    {
        return CalcItem<StateCalcer>.GetOrCreate(false, StateLiteral, StateLiteral, this, false, true, StateCalcer.GetOptions(), ColumnMode.Wide,
            false, false, false, false, true, GetContext(), CaseTextSource, false,
            StringDecoder.GetString(994812518), ButtonStyle.Compact, null, false, null);
    }

    /// <summary>
    /// CreateStateOneAction and CreateStateTwoAction bind the keys that match their names, and
    /// RestoreState adds them only on its default-state branch.
    /// </summary>
    internal DoublePropertyItem CreateStateOneAction()
    {
        return DoublePropertyItem.GetOrCreate(StateOneLiteral, StateOneLiteral, this, false, true, ColumnMode.Wide,
            false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact,
            null, false, null);
    }

    internal DoublePropertyItem CreateStateTwoAction()
    {
        return DoublePropertyItem.GetOrCreate(StateTwoLiteral, StateTwoLiteral, this, false, true, ColumnMode.Wide,
            false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact,
            null, false, null);
    }

    /// <summary>
    /// Added, together with CreateStepSixAction, when the state comparison in RestoreState is
    /// false.
    /// </summary>
    internal DoublePropertyItem CreateStepFiveAction()
    {
        return DoublePropertyItem.GetOrCreate(StepFiveLiteral, StepFiveLiteral, this, false, true, ColumnMode.Wide,
            false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact,
            null, false, null);
    }

    internal DoublePropertyItem CreateStepSixAction()
    {
        return DoublePropertyItem.GetOrCreate(StepSixLiteral, StepSixLiteral, this, false, true, ColumnMode.Wide,
            false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Compact,
            null, false, null);
    }

    internal LoadCaseElement ConvertInputValue()
    {
        // The dynamic result is converted to LoadCaseElement at runtime. A null value passes
        // through as null, and a value with no conversion raises a runtime binder error.
        return GetCalcerLiteral(ChildItem2.Descriptor) as dynamic;
    }

    /// <summary>
    /// Casts the stored state value to StateCalcer and checks whether its Kind is Active.
    /// ApplyVisitor uses this check to gate the toggle reset, and CreateToggleSlot uses it to pick
    /// the toggle's choice list.
    /// </summary>
    internal bool IsStateActive()
    {
        return (GetCalcerLiteral(StateLiteral) as StateCalcer).Kind == StateKind2.Active;
    }
}
