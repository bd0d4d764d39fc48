/*
 * Builds a serializable calculation item that declares a fixed set of static value nodes, gives
 * most of them starting literals for each new instance, and provides one editor factory per edited
 * node. Each node pairs this type with a CalcerDescriptor whose strings come from StringDecoder. A
 * TypedValueNode carries an AnnotationToolCommand, while a ValueNode carries a CLR value type. The
 * constructor creates the Children list, writes the literals through SetCalcerLiteral, and then
 * calls ApplyLastSelection. Populate runs the base population and then passes every Create* editor
 * and the BuildRowQuery table to AddEditor. A factory that Populate does not call is never reached
 * from this class.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed partial class DefaultLiteralInitializer : CalcItemBase
{
    /// <summary>
    /// Holds the BarItem child rows, created once per instance in the constructor with this item as
    /// owner. BuildRowQuery hands this list to its table as the data source. It is an instance
    /// field, so each object has its own, while every node field below is static and shared by all
    /// instances.
    /// </summary>
    internal CalcerList<BarItem>
        Children;

    /// <summary>
    /// Forwards owner, command, name and hosts unchanged to CalcItemBase before any local state is
    /// built. Because hosts is a params array, a caller that lists no hosts passes a zero-length
    /// array.
    /// </summary>
    internal DefaultLiteralInitializer(
        CalcerList<CalcItemBase>
            owner,
        AnnotationToolCommand command,
        string name,
        params Dialogs.ICalcerHost[] hosts
    )
        : base(owner, command, name, hosts)
    {
        // Children is assigned before any SetCalcerLiteral or ApplyLastSelection call, so code
        // reached from those calls finds a list here rather than null. The list gets this item as
        // owner, false as its flag, and a GetEditContext() result, which every editor factory
        // below also requests.
        Children = new CalcerList<
            BarItem
        >(this, false, GetEditContext());
        // Seeds starting literals, with false as the second argument of every call. Bool literals
        // go to the bool-typed ValueNode flags, double literals go to the TypedValueNode columns
        // and to TitleSetting, and a decoded string goes to NoteField. Static field initializers
        // have already run by the time an instance constructor uses them, so every node passed
        // here is already built.
        SetCalcerLiteral(CurrencyFlag, false, false);
        SetCalcerLiteral(RoundingFlag, false, false);
        // Among the Coefficient columns seeded here, WarrantyColumn starts at 1.04, DiscountColumn
        // at exactly 1, ServiceColumn at 1.03, HandlingColumn and StorageColumn both at 3.15, and
        // ReturnColumn at 0.98.
        SetCalcerLiteral(WarrantyColumn, false, 1.04);
        SetCalcerLiteral(DiscountColumn, false, 1d);
        SetCalcerLiteral(ServiceColumn, false, 1.03);
        SetCalcerLiteral(HandlingColumn, false, 3.15);
        SetCalcerLiteral(StorageColumn, false, 3.15);
        SetCalcerLiteral(ReturnColumn, false, 0.98);
        SetCalcerLiteral(SurchargeColumn, false, 2.5);
        SetCalcerLiteral(ShowTotalsFlag, false, true);
        SetCalcerLiteral(HideZeroFlag, false, false);
        SetCalcerLiteral(WrapTextFlag, false, true);
        SetCalcerLiteral(TitleSetting, false, 100d);
        SetCalcerLiteral(RateColumn, false, 0d);
        SetCalcerLiteral(FeeColumn, false, 0.4);
        SetCalcerLiteral(TaxColumn, false, 8d);
        SetCalcerLiteral(FreezeHeaderFlag, false, false);
        SetCalcerLiteral(LockedFlag, false, true);
        // NoteField's starting text is obtained from StringDecoder on every construction instead
        // of being a compile-time literal.
        SetCalcerLiteral(NoteField, false, StringDecoder.GetString(995077917));
        // Runs last, after Children and all literals are in place. It receives a new zero-length
        // BarItem array rather than null.
        ApplyLastSelection(new BarItem[0]);
    }

    /// <summary>
    /// Uses resource key group 12 and AnnotationToolCommand.Standard, and the constructor seeds it
    /// with 0. CreateRateField edits it with ColumnMode.Full.
    /// </summary>
    internal static readonly TypedValueNode RateColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995068588)),
                StringDecoder.GetString(995077824),
                StringDecoder.GetString(995077791),
                StringDecoder.GetString(994778409),
                null
            ),
            AnnotationToolCommand.Standard,
            null,
            null
        );

    /// <summary>
    /// Uses AnnotationToolCommand.Literal and starts at 8. Its third and fourth descriptor strings
    /// are the same as FeeColumn's, so the two differ only in resource key, second string and
    /// command.
    /// </summary>
    internal static readonly TypedValueNode TaxColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069249)),
                StringDecoder.GetString(995078595),
                StringDecoder.GetString(995078590),
                StringDecoder.GetString(995077720),
                null
            ),
            AnnotationToolCommand.Literal,
            null,
            null
        );

    /// <summary>
    /// Uses the Scalar command and starts at 0.4. Its editor takes exactly the same factory
    /// arguments as the RateColumn and TaxColumn editors.
    /// </summary>
    internal static readonly TypedValueNode FeeColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069306)),
                StringDecoder.GetString(995078170),
                StringDecoder.GetString(995078590),
                StringDecoder.GetString(995077720),
                null
            ),
            AnnotationToolCommand.Scalar,
            null,
            null
        );

    /// <summary>
    /// The only public node in this class. It is a group 11 ValueNode typed as LookupType, with
    /// false for both trailing flags. The constructor gives it 100, and CreateTitleLabel builds its
    /// editor.
    /// </summary>
    public static readonly ValueNode TitleSetting =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995069231)),
                StringDecoder.GetString(995078318),
                StringDecoder.GetString(994740427),
                StringDecoder.GetString(995077720),
                null
            ),
            typeof(LookupType),
            null,
            false,
            false
        );

    /// <summary>
    /// Every bool ValueNode in this class has this shape: group 11 key, typeof(bool), null, then
    /// false twice. Only the resource string and the three descriptor strings differ. This one
    /// starts as true.
    /// </summary>
    internal static readonly ValueNode ShowTotalsFlag =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995069376)),
                StringDecoder.GetString(995078924),
                StringDecoder.GetString(995078952),
                StringDecoder.GetString(994778409),
                null
            ),
            typeof(bool),
            null,
            false,
            false
        );

    /// <summary>
    /// Starts as false, and its editor uses the same argument list as ShowTotalsFlag's.
    /// </summary>
    internal static readonly ValueNode HideZeroFlag =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995069429)),
                StringDecoder.GetString(995079671),
                StringDecoder.GetString(995079240),
                StringDecoder.GetString(994778409),
                null
            ),
            typeof(bool),
            null,
            false,
            false
        );

    /// <summary>
    /// Starts as false. Its fourth descriptor string matches TitleSetting's, CurrencyFlag's and
    /// NoteField's.
    /// </summary>
    internal static readonly ValueNode FreezeHeaderFlag =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995069358)),
                StringDecoder.GetString(995079177),
                StringDecoder.GetString(995079404),
                StringDecoder.GetString(995077720),
                null
            ),
            typeof(bool),
            null,
            false,
            false
        );

    /// <summary>
    /// Starts as true, like ShowTotalsFlag and LockedFlag.
    /// </summary>
    internal static readonly ValueNode WrapTextFlag =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995068995)),
                StringDecoder.GetString(995079332),
                StringDecoder.GetString(995080043),
                StringDecoder.GetString(994778409),
                null
            ),
            typeof(bool),
            null,
            false,
            false
        );

    /// <summary>
    /// Uses the Coefficient command and starts at 1. Its fourth descriptor string is shared with
    /// WarrantyColumn, ServiceColumn and RoundingFlag.
    /// </summary>
    internal static readonly TypedValueNode DiscountColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069044)),
                StringDecoder.GetString(995079973),
                StringDecoder.GetString(995080168),
                StringDecoder.GetString(995080179),
                null
            ),
            AnnotationToolCommand.Coefficient,
            null,
            null
        );

    /// <summary>
    /// Uses the Scalar command, like FeeColumn, and starts at 2.5. Its fourth descriptor string is
    /// the one used by the six Coefficient columns declared after it.
    /// </summary>
    internal static readonly TypedValueNode SurchargeColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995068969)),
                StringDecoder.GetString(995079751),
                StringDecoder.GetString(994751408),
                StringDecoder.GetString(995079694),
                null
            ),
            AnnotationToolCommand.Scalar,
            null,
            null
        );

    /// <summary>
    /// Has the same three descriptor strings and the same command as HandlingColumn, so only the
    /// resource key tells the two apart.
    /// </summary>
    internal static readonly TypedValueNode SpareColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069122)),
                StringDecoder.GetString(995080656),
                StringDecoder.GetString(995080621),
                StringDecoder.GetString(995079694),
                null
            ),
            AnnotationToolCommand.Coefficient,
            null,
            null
        );

    /// <summary>
    /// Starts at 3.15 and is bound by CreateHandlingField.
    /// </summary>
    internal static readonly TypedValueNode HandlingColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069175)),
                StringDecoder.GetString(995080656),
                StringDecoder.GetString(995080621),
                StringDecoder.GetString(995079694),
                null
            ),
            AnnotationToolCommand.Coefficient,
            null,
            null
        );

    /// <summary>
    /// Shares all three descriptor strings and its command with StorageColumn, so only the resource
    /// key differs.
    /// </summary>
    internal static readonly TypedValueNode InsuranceColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069096)),
                StringDecoder.GetString(995080195),
                StringDecoder.GetString(995080412),
                StringDecoder.GetString(995079694),
                null
            ),
            AnnotationToolCommand.Coefficient,
            null,
            null
        );

    /// <summary>
    /// Starts at 3.15, the same as HandlingColumn. CreateInsuranceField passes this node to its
    /// editor, so that factory edits the value seeded here.
    /// </summary>
    internal static readonly TypedValueNode StorageColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069789)),
                StringDecoder.GetString(995080195),
                StringDecoder.GetString(995080412),
                StringDecoder.GetString(995079694),
                null
            ),
            AnnotationToolCommand.Coefficient,
            null,
            null
        );

    /// <summary>
    /// Shares all three descriptor strings and its command with ReturnColumn, so the resource key
    /// is the only difference.
    /// </summary>
    internal static readonly TypedValueNode RushColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069814)),
                StringDecoder.GetString(995081033),
                StringDecoder.GetString(995080968),
                StringDecoder.GetString(995079694),
                null
            ),
            AnnotationToolCommand.Coefficient,
            null,
            null
        );

    /// <summary>
    /// Starts at 0.98, the only seeded Coefficient literal below 1.
    /// </summary>
    internal static readonly TypedValueNode ReturnColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069739)),
                StringDecoder.GetString(995081033),
                StringDecoder.GetString(995080968),
                StringDecoder.GetString(995079694),
                null
            ),
            AnnotationToolCommand.Coefficient,
            null,
            null
        );

    /// <summary>
    /// Starts at 1.04. Its editor is the first one Populate adds after the base editors.
    /// </summary>
    internal static readonly TypedValueNode WarrantyColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069916)),
                StringDecoder.GetString(995081214),
                StringDecoder.GetString(995081149),
                StringDecoder.GetString(995080179),
                null
            ),
            AnnotationToolCommand.Coefficient,
            null,
            null
        );

    /// <summary>
    /// Starts at 1.03 and shares its fourth descriptor string with DiscountColumn and
    /// WarrantyColumn.
    /// </summary>
    internal static readonly TypedValueNode ServiceColumn =
        new TypedValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(995069937)),
                StringDecoder.GetString(995080802),
                StringDecoder.GetString(995080759),
                StringDecoder.GetString(995080179),
                null
            ),
            AnnotationToolCommand.Coefficient,
            null,
            null
        );

    /// <summary>
    /// Starts as false. Its editor passes false in the eighth argument, where ShowTotalsFlag's
    /// editor passes true.
    /// </summary>
    internal static readonly ValueNode CurrencyFlag =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995069866)),
                StringDecoder.GetString(995080951),
                StringDecoder.GetString(995081556),
                StringDecoder.GetString(995077720),
                null
            ),
            typeof(bool),
            null,
            false,
            false
        );

    /// <summary>
    /// Starts as false and is edited with the same argument list as CurrencyFlag.
    /// </summary>
    internal static readonly ValueNode RoundingFlag =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995069535)),
                StringDecoder.GetString(994683331),
                StringDecoder.GetString(995081512),
                StringDecoder.GetString(995080179),
                null
            ),
            typeof(bool),
            null,
            false,
            false
        );

    /// <summary>
    /// Starts as true, and its editor uses the ShowTotalsFlag argument list.
    /// </summary>
    internal static readonly ValueNode LockedFlag =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995069552)),
                StringDecoder.GetString(995081722),
                StringDecoder.GetString(995081301),
                StringDecoder.GetString(994778409),
                null
            ),
            typeof(bool),
            null,
            false,
            false
        );

    /// <summary>
    /// Bool node of the same shape as the other flags, edited by CreateHiddenLabel.
    /// </summary>
    internal static readonly ValueNode HiddenFlag =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995069477)),
                StringDecoder.GetString(995082078),
                StringDecoder.GetString(995082031),
                StringDecoder.GetString(995079694),
                null
            ),
            typeof(bool),
            null,
            false,
            false
        );

    /// <summary>
    /// The only string-typed node. Its starting value comes from StringDecoder in the constructor.
    /// </summary>
    internal static readonly ValueNode NoteField =
        new ValueNode(
            typeof(DefaultLiteralInitializer),
            new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(995069662)),
                StringDecoder.GetString(995082209),
                StringDecoder.GetString(995082156),
                StringDecoder.GetString(995077720),
                null
            ),
            typeof(string),
            null,
            false,
            false
        );

    /// <summary>
    /// Passes the node as both of the first two arguments, this as owner, ColumnMode.Full and a
    /// true eighth argument, then GetEditContext(), CaseTextSource and ButtonStyle.Standard.
    /// CreateTaxField and CreateFeeField repeat this argument list exactly, with only the node
    /// changed. The edit context is requested fresh on each call and is not stored.
    /// </summary>
    internal DoublePropertyItem CreateRateField()
    {
        return DoublePropertyItem.GetOrCreate(
            RateColumn,
            RateColumn,
            this,
            false,
            true,
            ColumnMode.Full,
            false,
            true,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateRateField, bound to TaxColumn.
    /// </summary>
    internal DoublePropertyItem CreateTaxField()
    {
        return DoublePropertyItem.GetOrCreate(
            TaxColumn,
            TaxColumn,
            this,
            false,
            true,
            ColumnMode.Full,
            false,
            true,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same arguments as CreateRateField, bound to FeeColumn.
    /// </summary>
    internal DoublePropertyItem CreateFeeField()
    {
        return DoublePropertyItem.GetOrCreate(
            FeeColumn,
            FeeColumn,
            this,
            false,
            true,
            ColumnMode.Full,
            false,
            true,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Differs from the other alignment factories in several arguments. It passes ColumnMode.Full,
    /// false in both the eighth and eleventh arguments, ButtonStyle.None, and true in the sixteenth
    /// argument, where every other AlignmentProperty factory here passes false.
    /// </summary>
    internal AlignmentProperty CreateTitleLabel()
    {
        return AlignmentProperty.GetOrCreate(
            TitleSetting,
            TitleSetting,
            this,
            false,
            true,
            ColumnMode.Full,
            false,
            false,
            false,
            false,
            false,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.None,
            null,
            true,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Uses ColumnMode.Compact, true in the eighth and eleventh arguments, ButtonStyle.Standard and
    /// left alignment. CreateHideZeroLabel, CreateFreezeHeaderLabel, CreateWrapTextLabel and
    /// CreateLockedLabel pass this same list.
    /// </summary>
    internal AlignmentProperty CreateShowTotalsLabel()
    {
        return AlignmentProperty.GetOrCreate(
            ShowTotalsFlag,
            ShowTotalsFlag,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            true,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Same argument list as CreateShowTotalsLabel, bound to HideZeroFlag.
    /// </summary>
    internal AlignmentProperty CreateHideZeroLabel()
    {
        return AlignmentProperty.GetOrCreate(
            HideZeroFlag,
            HideZeroFlag,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            true,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Same argument list as CreateShowTotalsLabel, bound to FreezeHeaderFlag.
    /// </summary>
    internal AlignmentProperty CreateFreezeHeaderLabel()
    {
        return AlignmentProperty.GetOrCreate(
            FreezeHeaderFlag,
            FreezeHeaderFlag,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            true,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Same argument list as CreateShowTotalsLabel, bound to WrapTextFlag.
    /// </summary>
    internal AlignmentProperty CreateWrapTextLabel()
    {
        return AlignmentProperty.GetOrCreate(
            WrapTextFlag,
            WrapTextFlag,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            true,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// A Compact double editor with false in the eighth argument, unlike the Full editors for
    /// RateColumn, TaxColumn and FeeColumn, which pass true there. The surcharge, handling,
    /// insurance, return, warranty and service factories repeat this list exactly.
    /// </summary>
    internal DoublePropertyItem CreateDiscountField()
    {
        return DoublePropertyItem.GetOrCreate(
            DiscountColumn,
            DiscountColumn,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same argument list as CreateDiscountField, bound to SurchargeColumn.
    /// </summary>
    internal DoublePropertyItem CreateSurchargeField()
    {
        return DoublePropertyItem.GetOrCreate(
            SurchargeColumn,
            SurchargeColumn,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same argument list as CreateDiscountField, bound to HandlingColumn.
    /// </summary>
    internal DoublePropertyItem CreateHandlingField()
    {
        return DoublePropertyItem.GetOrCreate(
            HandlingColumn,
            HandlingColumn,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Binds StorageColumn, so the editor it returns reads and writes the node that the constructor
    /// seeds with 3.15.
    /// </summary>
    internal DoublePropertyItem CreateInsuranceField()
    {
        return DoublePropertyItem.GetOrCreate(
            StorageColumn,
            StorageColumn,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same argument list as CreateDiscountField, bound to ReturnColumn.
    /// </summary>
    internal DoublePropertyItem CreateReturnField()
    {
        return DoublePropertyItem.GetOrCreate(
            ReturnColumn,
            ReturnColumn,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same argument list as CreateDiscountField, bound to WarrantyColumn.
    /// </summary>
    internal DoublePropertyItem CreateWarrantyField()
    {
        return DoublePropertyItem.GetOrCreate(
            WarrantyColumn,
            WarrantyColumn,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Same argument list as CreateDiscountField, bound to ServiceColumn.
    /// </summary>
    internal DoublePropertyItem CreateServiceField()
    {
        return DoublePropertyItem.GetOrCreate(
            ServiceColumn,
            ServiceColumn,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null
        );
    }

    /// <summary>
    /// Matches CreateShowTotalsLabel except for false in the eighth argument. CreateRoundingLabel
    /// and CreateHiddenLabel use this same list.
    /// </summary>
    internal AlignmentProperty CreateCurrencyLabel()
    {
        return AlignmentProperty.GetOrCreate(
            CurrencyFlag,
            CurrencyFlag,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Same argument list as CreateCurrencyLabel, bound to RoundingFlag.
    /// </summary>
    internal AlignmentProperty CreateRoundingLabel()
    {
        return AlignmentProperty.GetOrCreate(
            RoundingFlag,
            RoundingFlag,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Uses the CreateShowTotalsLabel argument list, with true in the eighth argument.
    /// </summary>
    internal AlignmentProperty CreateLockedLabel()
    {
        return AlignmentProperty.GetOrCreate(
            LockedFlag,
            LockedFlag,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            true,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Uses the CreateCurrencyLabel argument list, with false in the eighth argument.
    /// </summary>
    internal AlignmentProperty CreateHiddenLabel()
    {
        return AlignmentProperty.GetOrCreate(
            HiddenFlag,
            HiddenFlag,
            this,
            false,
            true,
            ColumnMode.Compact,
            false,
            false,
            false,
            false,
            true,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// The only AlignmentProperty factory besides CreateTitleLabel that uses ColumnMode.Full.
    /// Unlike the title editor, it keeps ButtonStyle.Standard and false in the sixteenth argument.
    /// </summary>
    internal AlignmentProperty CreateNoteLabel()
    {
        return AlignmentProperty.GetOrCreate(
            NoteField,
            NoteField,
            this,
            false,
            true,
            ColumnMode.Full,
            false,
            false,
            false,
            false,
            false,
            GetEditContext(),
            CaseTextSource,
            ButtonStyle.Standard,
            null,
            false,
            null,
            false,
            System.Windows.HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Builds the table editor over Children with ViewMode.Table. Its descriptor uses resource key
    /// group 1 and one decoded string for all three text slots. CreateCommandItems() is called anew
    /// each time this method runs.
    /// </summary>
    public SortedObservableList<BarItem> BuildRowQuery()
    {
        // The measure delegate is cached in DelegateCache.NegatedMeasure. The first call finds
        // null, creates a delegate from DefaultInstance.NegatedLength and stores it, and later
        // calls reuse that stored delegate through the ?? operator.
        return SortedObservableList<BarItem>.GetOrCreate(
            new CalcerDescriptor(
                new ResourceKey(1, StringDecoder.GetString(995069683)),
                StringDecoder.GetString(995081810),
                StringDecoder.GetString(995081810),
                StringDecoder.GetString(995081810),
                null
            ),
            Children,
            true,
            CaseTextSource,
            false,
            false,
            ViewMode.Table,
            CreateCommandItems(),
            null,
            DelegateCache.NegatedMeasure ?? (DelegateCache.NegatedMeasure = DelegateCache.DefaultInstance.NegatedLength),
            null,
            false
        );
    }

    /// <summary>
    /// Registers 21 editors, one from each of the 20 Create* factories plus the BuildRowQuery
    /// table. Each factory is called exactly once per Populate call.
    /// </summary>
    protected override void Populate(Dictionary<object, Dialogs.IPropertyItem> items)
    {
        // Base population runs before any editor of this class is added, so CalcItemBase's entries
        // are registered first.
        base.Populate(items);
        AddEditor(CreateWarrantyField());
        AddEditor(CreateDiscountField());
        AddEditor(CreateHandlingField());
        // This call adds the StorageColumn editor, because that is the node CreateInsuranceField
        // binds.
        AddEditor(CreateInsuranceField());
        // The child table is added among the field editors rather than first or last. Any order
        // that AddEditor preserves follows this list, not the order in which the nodes are
        // declared.
        AddEditor(BuildRowQuery());
        AddEditor(CreateTitleLabel());
        AddEditor(CreateReturnField());
        AddEditor(CreateRoundingLabel());
        AddEditor(CreateServiceField());
        AddEditor(CreateSurchargeField());
        AddEditor(CreateHideZeroLabel());
        AddEditor(CreateShowTotalsLabel());
        AddEditor(CreateWrapTextLabel());
        AddEditor(CreateTaxField());
        AddEditor(CreateFeeField());
        AddEditor(CreateCurrencyLabel());
        AddEditor(CreateRateField());
        AddEditor(CreateNoteLabel());
        AddEditor(CreateFreezeHeaderLabel());
        AddEditor(CreateLockedLabel());
        // The HiddenFlag editor is the last one added.
        AddEditor(CreateHiddenLabel());
    }
}
