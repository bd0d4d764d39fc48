/*
 * Holds one load case annotation, serializable except for its modifier source, and keeps its
 * action kind, scale and modifier state as calcer literals. It also holds an optional child
 * modifier item reached through ValueHolder. The constructor stores the literals, creates the
 * holder, may seed a manual record and then registers the element with the owner command's source
 * table. ApplyState reconciles the stored state with the action kind by creating, keeping or
 * clearing the child, and it picks the states the state picker offers. AddDesignMembers,
 * ResolveElements and GetTableNames then read whatever child ApplyState left behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BuildingDB.DB;

[Serializable]
internal sealed partial class LoadCaseElement : AnnotationBase
{
    /// <summary>
    /// Container for the current modifier child. Children are created by passing ValueHolder as the
    /// first constructor argument; the created object is not kept here, and later code reads it
    /// back only through GetChild.
    /// </summary>
    internal ChildHolder<EvaluatedItem> ValueHolder;

    /// <summary>
    /// States offered by the state picker built in CreateStateProperty. ApplyState sets it to the
    /// period, manual or empty list depending on the action kind.
    /// </summary>
    private IEnumerable<CalcerState> availableStates;

    /// <summary>
    /// Marked NonSerialized, so after deserialization this is null and ApplyState falls back to its
    /// built-in default values whenever it has to create a child.
    /// </summary>
    [NonSerialized]
    private object modifierSource;

    internal LoadCaseElement(CalcerParent parent, AnnotationToolCommand command, string name, ActionKind actionKind, double scale, AttributeCode code, object source = null, bool flag = false, params Dialogs.ICalcerHost[] hosts)
        : base(parent, command, name, hosts)
    {
        // Kept for ApplyState, which reads it as a SeriesStyle, SensorReading or AreaLoadInput
        // depending on the action kind; any other type leads to the default values.
        modifierSource = source;

        // The three literals are written before ValueHolder exists, so anything that reads them
        // afterwards sees the values passed in.
        SetCalcerLiteral(ActionKindProperty, false, new CalcItemHandle(actionKind));
        SetCalcerLiteral(ScaleProperty, false, scale);
        SetCalcerLiteral(StateProperty, false, new CalcerState(code));

        ValueHolder =
            new ChildHolder<EvaluatedItem>(this, GetContext(), false, false);

        // A child is seeded here only for the Manual state with a SensorReading source. The top or
        // bottom row follows the reading's active flag; every other case gets its child in
        // ApplyState.
        if (code == AttributeCode.Manual && source is SensorReading manualModifier)
        {
            new NodeLoadRecord(ValueHolder, GetOwnerCommand(),
                manualModifier.GetSource(), manualModifier.GetIsActive() ? RowKind2.Top : RowKind2.Bottom, manualModifier.GetValue());
        }

        // Registration comes last, after the literals and the holder exist.
        GetOwnerCommand().GetSourceTable().DoAddValue(this);
    }

    /// <summary>
    /// Descriptors for the three stored values: two enum-valued nodes for the action kind and the
    /// state, and a typed value measured in the command's scale unit.
    /// </summary>
    internal static readonly EnumValueNode ActionKindProperty = new EnumValueNode(typeof(LoadCaseElement),
       new CalcerDescriptor(new ResourceKey( 11, StringDecoder.GetString(994592635) ), StringDecoder.GetString(994810521), StringDecoder.GetString(994830809), StringDecoder.GetString(994614232)), typeof(CalcItemHandle));
    internal static readonly TypedValueNode ScaleProperty = new TypedValueNode(typeof(LoadCaseElement),
       new CalcerDescriptor(new ResourceKey( 12, StringDecoder.GetString(994592556) ), StringDecoder.GetString(994703670), "", StringDecoder.GetString(994592705)), AnnotationToolCommand.ScaleUnit);
    internal static readonly EnumValueNode StateProperty = new EnumValueNode(typeof(LoadCaseElement),
       new CalcerDescriptor(new ResourceKey( 11, StringDecoder.GetString(994592760) ), StringDecoder.GetString(994703829), "", StringDecoder.GetString(994592685)), typeof(CalcerState));

    /// <summary>
    /// Casts the stored action-kind value to CalcItemHandle and returns its Kind.
    /// </summary>
    internal ActionKind GetActionKind()
    {
        return ((CalcItemHandle)GetCalcerValue(ActionKindProperty)).Kind;
    }

    internal CalcItemHandle ToItemHandle()
    {
        return GetCalcerValue(ActionKindProperty);
    }

    /// <summary>
    /// Runs the base update first, then reads the stored handle and state and brings the child and
    /// availableStates in line with them. It ends with NotifyChanged on every path.
    /// </summary>
    internal override void ApplyState(BuildOptions options)
    {
        base.ApplyState(options);

        CalcItemHandle handle = GetCalcerValue(ActionKindProperty);
        CalcerState state = GetCalcerValue(StateProperty);
        if (CalcItemHandle.GetSupportedKinds().Contains(handle))
        {
            // The two dynamic period kinds map ModifyDK1 to a SensitivityReport child and
            // NoModifier to no child. Every other state is coerced to ModifyK2 with an
            // ElementSchema child.
            if (handle.Kind == ActionKind.PeriodFromDynamicBySBAA ||
                handle.Kind == ActionKind.PeriodFromDynamicByMRSAA)
            {
                if (state.Code == AttributeCode.ModifyDK1)
                {
                    // An existing SensitivityReport is left untouched, so repeated ApplyState
                    // calls do not replace its settings.
                    if (!(ValueHolder.GetChild() is SensitivityReport))
                    {
                        if (modifierSource is SeriesStyle quickModifier)
                        {
                            new SensitivityReport(ValueHolder, GetOwnerCommand(),
                                quickModifier.GetAmount(),
                                quickModifier.GetVisible(),
                                quickModifier.GetSmooth(),
                                quickModifier.GetDashed(),
                                quickModifier.GetFilled(),
                                quickModifier.GetHidden(),
                                quickModifier.GetLocked(),
                                quickModifier.GetAnchor(),
                                quickModifier.GetEnabled());
                        }
                        else
                        {
                            // Without a SeriesStyle source, the report starts with amount 0.05,
                            // the listed flags, AnchorPosition.Start and enabled set to true, in
                            // the same argument order as the getters above.
                            new SensitivityReport(ValueHolder, GetOwnerCommand(),
                                0.05, true, false, false, false, false, false,
                                AnchorPosition.Start, true);
                        }
                    }
                }
                else if (state.Code == AttributeCode.NoModifier)
                {
                    ValueHolder.ClearChild();
                }
                else
                {
                    // For example, a Manual state left over from another kind is rewritten here to
                    // ModifyK2.
                    if (state.Code != AttributeCode.ModifyK2)
                    {
                        SetCalcerLiteral(StateProperty, false,
                            new CalcerState(AttributeCode.ModifyK2));
                    }

                    // A new ElementSchema is built when the child is not an ElementSchema or is a
                    // SensitivityReport. This covers switching away from ModifyDK1, which leaves a
                    // SensitivityReport in the holder.
                    if (!(ValueHolder.GetChild() is ElementSchema)
                        || ValueHolder.GetChild() is SensitivityReport)
                    {
                        if (modifierSource is SeriesStyle quickModifier)
                        {
                            // The SeriesStyle values are used except its anchor and enabled flag;
                            // the last two arguments are always 0.1 and 1.
                            new ElementSchema(ValueHolder, GetOwnerCommand(),
                                quickModifier.GetAmount(),
                                quickModifier.GetVisible(),
                                quickModifier.GetSmooth(),
                                quickModifier.GetDashed(),
                                quickModifier.GetFilled(),
                                quickModifier.GetHidden(),
                                quickModifier.GetLocked(),
                                0.1d, 1d);
                        }
                        else
                        {
                            new ElementSchema(ValueHolder, GetOwnerCommand(),
                                0.05, true, false, false, false, false, false,
                                0.1d, 1d);
                        }
                    }
                }

                availableStates =
                    CalcerState.GetPeriodStates();
            }
            else if (handle.Kind == ActionKind.CombinedShearFactor)
            {
                // An existing NodeLoadRecord child is reset on every ApplyState for this kind,
                // before the state is examined.
                if (ValueHolder != null)
                {
                    var xModifierManual = ValueHolder.GetChild() as NodeLoadRecord;
                    xModifierManual?.Reset();
                }

                if (state.Code == AttributeCode.NoModifier)
                {
                    if (ValueHolder.GetChild() != null)
                    {
                        ValueHolder.ClearChild();
                    }
                }
                else if (state.Code == AttributeCode.Manual)
                {
                    // In the Manual state, an existing NodeLoadRecord is kept; a child of any
                    // other type, or none, leads to a new one.
                    if (!(ValueHolder.GetChild() is NodeLoadRecord))
                    {
                        if (modifierSource is SensorReading manualModifier)
                        {
                            new NodeLoadRecord(ValueHolder, GetOwnerCommand(),
                                manualModifier.GetSource(), manualModifier.GetIsActive() ? RowKind2.Top : RowKind2.Bottom, manualModifier.GetValue());
                        }
                        else
                        {
                            // With no SensorReading, the record points at the first owner-command
                            // column whose action kind is among the dynamic kinds, or at null if
                            // none matches. It uses the top row and the value 0.002.
                            new NodeLoadRecord(ValueHolder, GetOwnerCommand(),
                                GetOwnerCommand().Columns.Where(by => CalcItemHandle.GetDynamicKinds().Contains(new CalcItemHandle(by.GetActionKind())))
                                    .FirstOrDefault(),
                                RowKind2.Top, 0.002);
                        }
                    }
                }
                else
                {
                    // Any state other than NoModifier or Manual is coerced to Manual. Unlike the
                    // Manual branch, a new record is built here without checking the current
                    // child.
                    SetCalcerLiteral(StateProperty, false, new CalcerState(AttributeCode.Manual));
                    if (modifierSource is SensorReading manualModifier)
                    {
                        new NodeLoadRecord(ValueHolder, GetOwnerCommand(),
                            manualModifier.GetSource(), manualModifier.GetIsActive() ? RowKind2.Top : RowKind2.Bottom, manualModifier.GetValue());
                    }
                    else
                    {
                        new NodeLoadRecord(ValueHolder, GetOwnerCommand(),
                            GetOwnerCommand().Columns.Where(by => CalcItemHandle.GetDynamicKinds().Contains(new CalcItemHandle(by.GetActionKind())))
                                .FirstOrDefault(),
                            RowKind2.Top, 0.002);
                    }
                }

                availableStates =
                    CalcerState.GetManualStates();
            }
            else if (handle.Kind == ActionKind.PeriodFromDynamicAA)
            {
                // PeriodFromDynamicAA follows the same state rules as CombinedShearFactor, but
                // with AreaLoadRecord children built from an AreaLoadInput source and no reset
                // step first.
                if (state.Code == AttributeCode.NoModifier)
                {
                    if (ValueHolder.GetChild() != null)
                    {
                        ValueHolder.ClearChild();
                    }
                }
                else if (state.Code == AttributeCode.Manual)
                {
                    if (!(ValueHolder.GetChild() is AreaLoadRecord))
                    {
                        if (modifierSource is AreaLoadInput manualModifier)
                        {
                            new AreaLoadRecord(ValueHolder, GetOwnerCommand(),
                                manualModifier.GetOwner(), manualModifier.GetFlag() ? RowKind2.Top : RowKind2.Bottom, manualModifier.GetAmount());
                        }
                        else
                        {
                            // The fallback matches the one above: the first dynamic-kind column or
                            // null, top row, value 0.002.
                            new AreaLoadRecord(ValueHolder, GetOwnerCommand(),
                                GetOwnerCommand().Columns.Where(by => CalcItemHandle.GetDynamicKinds().Contains(new CalcItemHandle(by.GetActionKind()))).FirstOrDefault(),
                                RowKind2.Top, 0.002);
                        }
                    }
                }
                else
                {
                    SetCalcerLiteral(StateProperty, false, new CalcerState(AttributeCode.Manual));
                    if (modifierSource is AreaLoadInput manualModifier)
                    {
                        new AreaLoadRecord(ValueHolder, GetOwnerCommand(),
                            manualModifier.GetOwner(), manualModifier.GetFlag() ? RowKind2.Top : RowKind2.Bottom, manualModifier.GetAmount());
                    }
                    else
                    {
                        new AreaLoadRecord(ValueHolder, GetOwnerCommand(),
                            GetOwnerCommand().Columns.Where(by => CalcItemHandle.GetDynamicKinds().Contains(new CalcItemHandle(by.GetActionKind()))).FirstOrDefault(),
                            RowKind2.Top, 0.002);
                    }
                }

                availableStates =
                    CalcerState.GetManualStates();
            }
        }
        else
        {
            // Kinds outside the supported list never carry a modifier: the state is forced to
            // NoModifier, the child is cleared and the picker gets the empty list.
            if (state.Code != AttributeCode.NoModifier)
            {
                SetCalcerLiteral(StateProperty, false, new CalcerState(AttributeCode.NoModifier));
            }
            ValueHolder.ClearChild();
            availableStates =
                CalcerState.GetEmptyStates();
        }

        NotifyChanged();
    }

    /// <summary>
    /// Delegates to the child's BuildReport with this element's title. Without a child, it writes
    /// an empty text entry and returns an empty list, so callers always receive a list.
    /// </summary>
    internal List<ChildItem> ResolveElements(ReportBuilder report, RegionBuilder2 region, BuildContext context)
    {
        if (GetCurrentPattern() != null)
        {
            return GetCurrentPattern().BuildReport(report, region, context, GetTitle());
        }
        else
        {
            report.AddText("", context, false, false, 0);
            return new List<ChildItem>();
        }
    }

    /// <summary>
    /// Members are added in a fixed order. The state picker and the child's own properties are
    /// added only for supported action kinds, matching the cases in which ApplyState can leave a
    /// child.
    /// </summary>
    protected override void AddDesignMembers(Dictionary<object, Dialogs.IPropertyItem> members)
    {
        AddMember(CreateHeaderProperty());
        AddMember(CreateDescriptionProperty());
        AddMember(CreateElementProperty());
        AddMember(CreateScaleProperty());
        AddMember(CreateAlignmentProperty());
        AddMember(CreateFooterProperty());

        CalcItemHandle handle = GetCalcerValue(ActionKindProperty);
        if (CalcItemHandle.GetSupportedKinds().Contains(handle))
        {
            GetCalcerValue(StateProperty);
            AddMember(CreateStateProperty());
            // The child's properties come right after the state picker, so they appear under it.
            if (ValueHolder.GetChild() is EvaluatedItem xModifier)
            {
                foreach (var item in xModifier.GetProperties())
                {
                    AddMember(item);
                }
            }
        }
    }

    internal CalcItem<CalcItemHandle> CreateElementProperty()
    {
        // Offers every kind, not only the supported ones. Picking an unsupported kind is handled
        // by ApplyState clearing the modifier.
        return CalcItem<CalcItemHandle>.GetOrCreate(false, ActionKindProperty, ActionKindProperty, this, false, true, CalcItemHandle.GetAllKinds(), ColumnMode.M,
            false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Large, null, false, null);
    }

    internal DoublePropertyItem CreateScaleProperty()
    {
        return DoublePropertyItem.GetOrCreate(ScaleProperty,
            ScaleProperty, this, false, true, ColumnMode.M, false, true, false, false, true, GetContext(),
        CaseTextSource, ButtonStyle.Large, null, false, null);
    }

    internal CalcItem<CalcerState> CreateStateProperty()
    {
        // The choice list is availableStates as last set by ApplyState.
        return CalcItem<CalcerState>.GetOrCreate(false, StateProperty, StateProperty, this, false, true, availableStates, ColumnMode.M,
            false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Small, null, false, null);
    }

    internal AlignmentProperty CreateAlignmentProperty()
    {
        return AlignmentProperty.GetOrCreate(StringDecoder.GetString(994592692), StateProperty, this, true, true, ColumnMode.M, false, false, false, false, true,
            GetContext(), CaseTextSource, ButtonStyle.Large, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    /// <summary>
    /// Returns the holder's child, or null when no modifier is set; ResolveElements and
    /// GetTableNames branch on that.
    /// </summary>
    internal EvaluatedItem GetCurrentPattern()
    {
        return ValueHolder.GetChild();
    }

    internal string[] GetTableNames()
    {
        // Default result: a single name, kept when there is no child or when the child does not
        // yield name pairs.
        var tableNames = new[] { StringDecoder.GetString(994820992) };
        if (GetCurrentPattern() != null)
        {
            // Evaluates the child's table names through an empty data source that carries a single
            // version entry.
            var versionStore = new KeyedValueStore((CalcerBase.Version2, EtabsVersion.Etabs2016));
            var dataSource =
                new EmptyDataSource(GetCurrentPattern(), versionStore);
            var namePairs =
                dataSource.Evaluate(EvaluatedItem.TableNamesKey) as
                    (string, string)[];
            // The as cast gives null for any other result type, in which case the default stays.
            // For example, the pairs ("A","x") and ("B","y") give ["A","B"].
            if (namePairs != null)
            {
                tableNames =
                    namePairs.Select(b => b.Item1)
                        .ToArray();
            }
        }

        return tableNames;
    }
}
