/*
 * Defines a serializable sheet with fourteen settings, from an index and three ratios to widths,
 * paddings, three Rebar values, a spacing mode and an alignment. Each setting is declared as a
 * static descriptor, may be given a starting value in the constructor, and is exposed as a column.
 * The constructor takes one of two paths chosen by isNoOperationVersion. The no-operation path
 * fills every setting except the index with a default. The other path seeds only the index and
 * builds two LevelSheet instances, keeping the first in _beamColBasicInformationLevel.
 * RegisterColumns turns each descriptor into a column, ApplyDefaults adds AutoSpacing after the
 * base defaults, and ApplyItems builds another LevelSheet hosted by the stored level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// Marked Serializable, so instance fields such as _beamColBasicInformationLevel take part in
/// runtime serialization, while the static descriptor fields do not.
/// </summary>
[Serializable]
internal sealed class ValuationSheet : SheetBase
{
    /// <summary>
    /// Holds the level sheet created first on the non-no-operation constructor path. It becomes the
    /// only host of the second level sheet and of each level sheet ApplyItems creates. Being
    /// readonly and assigned nowhere else, it stays null when isNoOperationVersion is true.
    /// </summary>
    private readonly LevelSheet _beamColBasicInformationLevel;

    #region Creator

    /// <summary>
    /// The calcerHosts are forwarded to the base constructor with storageData, command and name.
    /// The base constructor runs first, so the inherited GetLayer, GetCommand, GetParent and
    /// SetCalcerLiteral used below work on a constructed base.
    /// </summary>
    internal ValuationSheet(CalcerNode storageData
        , AnnotationToolCommand command
        , string name
        , bool isNoOperationVersion
        , params ICalcerHost[] calcerHosts
        ) : base(storageData, command, name
            , calcerHosts
            )
    {
        // The ParameterListCalcer is built for the first dimension layer but not stored in any
        // field, so whatever it contributes happens inside its own constructor.
        new ParameterListCalcer(
            GetLayer(DimensionLayer.FirstLayer, false)
            , DimensionLayer.FirstLayer);

        #region Copy Calcer Literals

        // Only the full version seeds the index, with a CountRecord starting at IndexOrigin.Zero.
        // The no-operation branch below never sets it, so the two branches assign disjoint sets of
        // literals.
        if (isNoOperationVersion == false)
        {
            SetCalcerLiteral(
                IndexLiteral
                , false
                , new CountRecord(IndexOrigin.Zero)
                );
        }

        #endregion

        #region Default Literals

        // Every call in this branch passes false as the second argument, as the index call above
        // does. Each value fits the type its descriptor names: doubles for the TypedValueNode
        // fields, bool for AutoSpacing, and LoadCaseInfo and AlignmentValue objects for Spacing
        // and Alignment.
        if (isNoOperationVersion == true)
        {
            SetCalcerLiteral(
                SeparationRatio
                , false
                , 0.9
                );

            SetCalcerLiteral(
                LowerRatio
                , false
                , 0.65
                );

            SetCalcerLiteral(
                UpperRatio
                , false
                , 0.75
                );

            SetCalcerLiteral(
                AutoSpacing
                , false
                , true
                );

            // MinWidth and MaxWidth both start at 6.0, so a fresh no-operation sheet begins with
            // equal bounds. The ratios above start at 0.65 lower, 0.75 upper and 0.9 separation.
            SetCalcerLiteral(
                MinWidth
                , false
                , 6.0
                );

            SetCalcerLiteral(
                MaxWidth
                , false
                , 6.0
                );

            // FirstValue and LeftValue are each given the result of a separate command.GetWindow()
            // call, while RightValue uses GetWindowAlt(). Whether the two GetWindow() calls yield
            // the same object depends on the command.
            SetCalcerLiteral(
                FirstValue
                , false
                , command.GetWindow()
                );

            SetCalcerLiteral(
                Spacing
                , false
                , new LoadCaseInfo(SpacingMode.Uniform)
                );

            // TopPadding and BottomPadding start equal at 4.0.
            SetCalcerLiteral(
                TopPadding
                , false
                , 4.0
                );

            SetCalcerLiteral(
                BottomPadding
                , false
                , 4.0
                );

            SetCalcerLiteral(
                LeftValue
                , false
                , command.GetWindow()
                );

            SetCalcerLiteral(
                RightValue
                , false
                , command.GetWindowAlt()
                );

            SetCalcerLiteral(
                Alignment
                , false
                , new AlignmentValue(AlignmentMode.Center)
                );
        }

        #endregion

        #region Creators

        // Only valid when it is not a no operation version
        if (isNoOperationVersion == false)
        {
            // Built first, with this sheet as both owner and fourth argument, a true flag and no
            // hosts. It must exist before the next LevelSheet, because that one receives it as its
            // only host.
            _beamColBasicInformationLevel = new LevelSheet(
                this
                , GetCommand()
                , StringDecoder.GetString(994692371)
                , this
                , true
                , Array.Empty<ICalcerHost>());

            // Unlike the first level sheet, this one is placed under GetParent() rather than this
            // sheet, takes false instead of true, and is not stored. ApplyItems repeats this call
            // shape with a generated unique name.
            new LevelSheet(
                GetParent()
                , GetCommand()
                , StringDecoder.GetString(994692388)
                , this
                , false
                , new ICalcerHost[] { _beamColBasicInformationLevel });
        }
        #endregion
    }

    #endregion

    #region Literals

    /// <summary>
    /// These descriptor fields are static readonly, so they are initialized before any
    /// ValuationSheet instance exists, even though the constructor that uses them appears earlier
    /// in the file. Each names this class as owner and pairs with one Create method below. This one
    /// is typed CountRecord, matching the index value set in the constructor.
    /// </summary>
    internal static readonly CalcerLiteral IndexLiteral
        = new CalcerLiteral(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(994695788))
                , StringDecoder.GetString(994695681)
                , StringDecoder.GetString(994695681)
                , StringDecoder.GetString(994695699)
                , default((bool, byte, byte, byte, byte)?))
            , typeof(CountRecord)
            , null
            , false
            , false
            );

    #region Design

    /// <summary>
    /// The three ratio descriptors share the Standard2 command value and the same fourth descriptor
    /// string, which AutoSpacing also uses. The other TypedValueNode fields use Standard instead.
    /// </summary>
    internal static readonly TypedValueNode SeparationRatio
        = new TypedValueNode(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(994695716))
                , StringDecoder.GetString(994695897)
                , StringDecoder.GetString(994695897)
                , StringDecoder.GetString(994695932)
                , default((bool, byte, byte, byte, byte)?))
            , AnnotationToolCommand.Standard2
            , null
            , null
            );

    internal static readonly TypedValueNode LowerRatio
        = new TypedValueNode(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(994695922))
                , StringDecoder.GetString(994695847)
                , StringDecoder.GetString(994695847)
                , StringDecoder.GetString(994695932)
                , default((bool, byte, byte, byte, byte)?))
            , AnnotationToolCommand.Standard2
            , null
            , null
            );

    internal static readonly TypedValueNode UpperRatio
        = new TypedValueNode(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(994696518))
                , StringDecoder.GetString(994696571)
                , StringDecoder.GetString(994696571)
                , StringDecoder.GetString(994695932)
                , default((bool, byte, byte, byte, byte)?))
            , AnnotationToolCommand.Standard2
            , null
            , null
            );

    /// <summary>
    /// AutoSpacing is a CalcerLiteral typed as bool rather than a TypedValueNode. Unlike the
    /// ratios, its second and third descriptor strings differ. ApplyDefaults checks for it through
    /// HasItem.
    /// </summary>
    internal static readonly CalcerLiteral AutoSpacing
        = new CalcerLiteral(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(994696459))
                , StringDecoder.GetString(994696508)
                , StringDecoder.GetString(994696672)
                , StringDecoder.GetString(994695932)
                , default((bool, byte, byte, byte, byte)?))
            , typeof(bool)
            , null
            , false
            , false
            );

    #endregion

    /// <summary>
    /// MinWidth and TopPadding share their third descriptor string, as do MaxWidth and
    /// BottomPadding. MinWidth, MaxWidth, FirstValue and Spacing share the fourth.
    /// </summary>
    internal static readonly TypedValueNode MinWidth
        = new TypedValueNode(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(994696631))
                , StringDecoder.GetString(994696296)
                , StringDecoder.GetString(994696306)
                , StringDecoder.GetString(994696216)
                , default((bool, byte, byte, byte, byte)?))
            , AnnotationToolCommand.Standard
            , null
            , null
            );

    internal static readonly TypedValueNode MaxWidth
        = new TypedValueNode(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(994696240))
                , StringDecoder.GetString(994696421)
                , StringDecoder.GetString(994696328)
                , StringDecoder.GetString(994696216)
                , default((bool, byte, byte, byte, byte)?))
            , AnnotationToolCommand.Standard
            , null
            , null
            );

    /// <summary>
    /// FirstValue, LeftValue and RightValue are the three descriptors typed as Rebar. Their columns
    /// pass GetCommand().ColumnRules where the other CalcItem columns pass a static GetAll()
    /// result.
    /// </summary>
    internal static readonly CalcerLiteral FirstValue
        = new CalcerLiteral(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(994696339))
                , StringDecoder.GetString(994697028)
                , StringDecoder.GetString(994697071)
                , StringDecoder.GetString(994696216)
                , default((bool, byte, byte, byte, byte)?))
            , typeof(Rebar)
            , null
            , false
            , false
            );

    /// <summary>
    /// Typed LoadCaseInfo, matching the LoadCaseInfo(SpacingMode.Uniform) default set on the
    /// no-operation path.
    /// </summary>
    internal static readonly CalcerLiteral Spacing
        = new CalcerLiteral(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(994697074))
                , StringDecoder.GetString(994696999)
                , StringDecoder.GetString(994696999)
                , StringDecoder.GetString(994696216)
                , default((bool, byte, byte, byte, byte)?))
            , typeof(LoadCaseInfo)
            , null
            , false
            , false
            );

    /// <summary>
    /// TopPadding, BottomPadding, LeftValue and RightValue share the same fourth descriptor string.
    /// </summary>
    internal static readonly TypedValueNode TopPadding
        = new TypedValueNode(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(994697152))
                , StringDecoder.GetString(994697205)
                , StringDecoder.GetString(994696306)
                , StringDecoder.GetString(994697118)
                , default((bool, byte, byte, byte, byte)?))
            , AnnotationToolCommand.Standard
            , null
            , null
            );

    internal static readonly TypedValueNode BottomPadding
        = new TypedValueNode(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(12, StringDecoder.GetString(994697137))
                , StringDecoder.GetString(994696810)
                , StringDecoder.GetString(994696328)
                , StringDecoder.GetString(994697118)
                , default((bool, byte, byte, byte, byte)?))
            , AnnotationToolCommand.Standard
            , null
            , null
            );

    internal static readonly CalcerLiteral LeftValue
        = new CalcerLiteral(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(994696712))
                , StringDecoder.GetString(994696765)
                , StringDecoder.GetString(994696765)
                , StringDecoder.GetString(994697118)
                , default((bool, byte, byte, byte, byte)?))
            , typeof(Rebar)
            , null
            , false
            , false
            );

    internal static readonly CalcerLiteral RightValue
        = new CalcerLiteral(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(994696926))
                , StringDecoder.GetString(994696947)
                , StringDecoder.GetString(994696947)
                , StringDecoder.GetString(994697118)
                , default((bool, byte, byte, byte, byte)?))
            , typeof(Rebar)
            , null
            , false
            , false
            );

    /// <summary>
    /// The fourth descriptor string here is used by no other descriptor in this class. The
    /// AlignmentValue type matches the AlignmentMode.Center default.
    /// </summary>
    internal static readonly CalcerLiteral Alignment
        = new CalcerLiteral(
            typeof(ValuationSheet)
            , new CalcerDescriptor(
                new ResourceKey(11, StringDecoder.GetString(994696850))
                , StringDecoder.GetString(994681159)
                , StringDecoder.GetString(994681159)
                , StringDecoder.GetString(994681204)
                , default((bool, byte, byte, byte, byte)?))
            , typeof(AlignmentValue)
            , null
            , false
            , false
            );

    #endregion

    /// <summary>
    /// Adds one column per descriptor, fourteen in all, each built by its Create method and added
    /// in the order written. A new descriptor needs both a matching Create method and an AddColumn
    /// line here before it appears as a column.
    /// </summary>
    protected override void RegisterColumns(Dictionary<object, ColumnEntry> columns)
    {

        #region Create

        AddColumn(CreateIndexColumn());
        AddColumn(CreateSeparationColumn());
        AddColumn(CreateLowerColumn());
        AddColumn(CreateUpperColumn());
        AddColumn(CreateAutoSpacingColumn());
        AddColumn(CreateMinWidthColumn());
        AddColumn(CreateMaxWidthColumn());
        AddColumn(CreateFirstValueColumn());
        AddColumn(CreateSpacingColumn());
        AddColumn(CreateTopPaddingColumn());
        AddColumn(CreateBottomPaddingColumn());
        AddColumn(CreateLeftValueColumn());
        AddColumn(CreateRightValueColumn());
        AddColumn(CreateAlignmentColumn());

        #endregion
    }

    /// <summary>
    /// Base defaults are applied first, so HasItem sees anything they set. For example, a sheet
    /// holding UpperRatio 0.75 but no AutoSpacing entry gets AutoSpacing set to true. A sheet whose
    /// AutoSpacing entry already exists keeps it, even if false, and a sheet without UpperRatio is
    /// left unchanged.
    /// </summary>
    internal override void ApplyDefaults()
    {
        base.ApplyDefaults();

        if (HasItem(UpperRatio) && !HasItem(AutoSpacing))
        {
            SetCalcerLiteral(
                AutoSpacing
                , false
                , true
                );
        }
    }

    /// <summary>
    /// Each call creates another LevelSheet under the parent, hosted by the stored level, then adds
    /// an entry to the context and removes one. The Add and Remove each call GetContext() afresh
    /// and run only after the new sheet exists.
    /// </summary>
    protected override void ApplyItems(IEnumerable endedNodes)
    {
        // The name comes from GetUniqueName over the parent, using a decoded base string and a
        // start value of 1. The explicit cast to IEnumerable<object> throws InvalidCastException
        // at run time if GetParent() returns an object that does not implement it.
        new LevelSheet(
            GetParent()
            , GetCommand()
            , AnnotationToolCommand.GetUniqueName(
                (System.Collections.Generic.IEnumerable<object>)GetParent()
                , StringDecoder.GetString(994694120)
                , 1
                , false
                , true
                , string.Empty)
            , this
            , false
            , new ICalcerHost[] { _beamColBasicInformationLevel });

        GetContext().Add(
            StringDecoder.GetString(994694141));
        GetContext().Remove();
    }

    #region Create Methods

    /// <summary>
    /// Every CalcItem column uses this argument pattern. It passes false, the descriptor twice,
    /// this sheet, false, true, a list of allowed values, ColumnMode.Editable, the same decoded
    /// string and ButtonStyle.Hidden. Only the type parameter, descriptor and value list change
    /// between them.
    /// </summary>
    internal CalcItem<CountRecord> CreateIndexColumn()
    {
        return CalcItem<CountRecord>.GetOrCreate(
            false
            , IndexLiteral
            , IndexLiteral
            , this
            , false
            , true
            , CountRecord.GetAll()
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , false
            , StringDecoder.GetString(994812518)
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    /// <summary>
    /// Every DoublePropertyItem column passes identical arguments apart from its descriptor, so the
    /// seven double columns differ only in the TypedValueNode they bind.
    /// </summary>
    internal DoublePropertyItem CreateSeparationColumn()
    {
        return DoublePropertyItem.GetOrCreate(
            SeparationRatio
            , SeparationRatio
            , this
            , false
            , true
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    internal DoublePropertyItem CreateLowerColumn()
    {
        return DoublePropertyItem.GetOrCreate(
            LowerRatio
            , LowerRatio
            , this
            , false
            , true
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    internal DoublePropertyItem CreateUpperColumn()
    {
        return DoublePropertyItem.GetOrCreate(
            UpperRatio
            , UpperRatio
            , this
            , false
            , true
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    /// <summary>
    /// AutoSpacing alone uses AlignmentProperty and departs from the other columns in several ways.
    /// Its fourth argument is true instead of false, it uses ColumnMode.Default rather than
    /// Editable, and its eleventh argument is false rather than true. It also adds a trailing false
    /// and the WPF HorizontalAlignment.Left.
    /// </summary>
    internal AlignmentProperty CreateAutoSpacingColumn()
    {
        return AlignmentProperty.GetOrCreate(
            AutoSpacing
            , AutoSpacing
            , this
            , true
            , true
            , ColumnMode.Default
            , true
            , true
            , false
            , false
            , false
            , GetContext()
            , CaseTextSource
            , ButtonStyle.Hidden
            , null
            , false
            , null
            , false
            , System.Windows.HorizontalAlignment.Left
            );
    }

    internal DoublePropertyItem CreateMinWidthColumn()
    {
        return DoublePropertyItem.GetOrCreate(
            MinWidth
            , MinWidth
            , this
            , false
            , true
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    internal DoublePropertyItem CreateMaxWidthColumn()
    {
        return DoublePropertyItem.GetOrCreate(
            MaxWidth
            , MaxWidth
            , this
            , false
            , true
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    /// <summary>
    /// ColumnRules is read from GetCommand() each time this method runs, rather than from a static
    /// GetAll() list.
    /// </summary>
    internal CalcItem<Rebar> CreateFirstValueColumn()
    {
        return CalcItem<Rebar>.GetOrCreate(
            false
            , FirstValue
            , FirstValue
            , this
            , false
            , true
            , GetCommand().ColumnRules
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , false
            , StringDecoder.GetString(994812518)
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    /// <summary>
    /// The allowed values come from LoadCaseInfo.GetAll(), in the same argument slot the index
    /// column uses for CountRecord.GetAll().
    /// </summary>
    internal CalcItem<LoadCaseInfo> CreateSpacingColumn()
    {
        return CalcItem<LoadCaseInfo>.GetOrCreate(
            false
            , Spacing
            , Spacing
            , this
            , false
            , true
            , LoadCaseInfo.GetAll()
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , false
            , StringDecoder.GetString(994812518)
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    internal DoublePropertyItem CreateTopPaddingColumn()
    {
        return DoublePropertyItem.GetOrCreate(
            TopPadding
            , TopPadding
            , this
            , false
            , true
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    internal DoublePropertyItem CreateBottomPaddingColumn()
    {
        return DoublePropertyItem.GetOrCreate(
            BottomPadding
            , BottomPadding
            , this
            , false
            , true
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    internal CalcItem<Rebar> CreateLeftValueColumn()
    {
        return CalcItem<Rebar>.GetOrCreate(
            false
            , LeftValue
            , LeftValue
            , this
            , false
            , true
            , GetCommand().ColumnRules
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , false
            , StringDecoder.GetString(994812518)
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    internal CalcItem<Rebar> CreateRightValueColumn()
    {
        return CalcItem<Rebar>.GetOrCreate(
            false
            , RightValue
            , RightValue
            , this
            , false
            , true
            , GetCommand().ColumnRules
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , false
            , StringDecoder.GetString(994812518)
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    /// <summary>
    /// AlignmentValue.GetAll() supplies the value list for the alignment column, in the same way
    /// the index and spacing columns use their own GetAll().
    /// </summary>
    internal CalcItem<AlignmentValue> CreateAlignmentColumn()
    {
        return CalcItem<AlignmentValue>.GetOrCreate(
            false
            , Alignment
            , Alignment
            , this
            , false
            , true
            , AlignmentValue.GetAll()
            , ColumnMode.Editable
            , true
            , true
            , false
            , false
            , true
            , GetContext()
            , CaseTextSource
            , false
            , StringDecoder.GetString(994812518)
            , ButtonStyle.Hidden
            , null
            , false
            , null
            );
    }

    #endregion
}
