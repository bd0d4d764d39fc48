/*
 * Defines a serializable entity built from an AnnotationToolCommand, with its values described by
 * nine static CalcerProperty definitions. The constructor passes the command's allies to the base
 * entity, keeps the command, and gives each property a starting literal. The InitializeColumns
 * override turns each property into a column through the matching Create method. Only the Children
 * column reads the command again, to build its list of choices, so it depends on the command field
 * the constructor stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dialogs;

[Serializable]
internal sealed class SlotTypeSix : EntityBase {
    /// <summary>
    /// Stored by the constructor and read later by CreateChildrenColumn. Without it the Children
    /// column could not build its list of choices.
    /// </summary>
    private AnnotationToolCommand command;

    /// <summary>
    /// The base entity gets the command's allies, cast to EntityContext, plus fresh EntityOptions
    /// and an empty host array, so the entity starts with no ICalcerHost attached. The static
    /// property fields used below already exist when this runs, because C# initializes static
    /// readonly fields before the first instance is built.
    /// </summary>
    internal SlotTypeSix(AnnotationToolCommand b) : base((EntityContext)b.allies, new EntityOptions(), Array.Empty<CalcerInterop.ICalcerHost>()) {
        command = b;
        // Children starts from the command's lookup table, not a decoded string. Its property is
        // declared with the ConvertedValue type.
        SetCalcerLiteral(ChildrenProperty, false, b.GetLookupTable());
        SetCalcerLiteral(TitleProperty, false, StringDecoder.GetString(994748162));
        // Name and Path are seeded from the same decoded string id, so both start with the same
        // text.
        SetCalcerLiteral(NameProperty, false, StringDecoder.GetString(994797351));
        SetCalcerLiteral(PathProperty, false, StringDecoder.GetString(994797351));
        // Enabled is the only property seeded with a bool, which matches the bool type in its
        // declaration.
        SetCalcerLiteral(EnabledProperty, false, true);
        // Header, Size, Modified and Type all share one decoded string id as their starting value.
        SetCalcerLiteral(HeaderProperty, false, StringDecoder.GetString(994828982));
        SetCalcerLiteral(SizeProperty, false, StringDecoder.GetString(994828982));
        SetCalcerLiteral(ModifiedProperty, false, StringDecoder.GetString(994828982));
        SetCalcerLiteral(TypeProperty, false, StringDecoder.GetString(994828982));
    }

    /// <summary>
    /// Each property definition takes the owning type, a descriptor and a value type, then null and
    /// two false flags. The descriptor holds a ResourceKey built from the byte 11 and a decoded
    /// string, followed by three more descriptor values and null. Children is the only property
    /// typed as ConvertedValue.
    /// </summary>
    internal static readonly CalcerProperty ChildrenProperty = new CalcerProperty(
            typeof(SlotTypeSix),
            new CalcerDescriptor(
            new ResourceKey(
            (byte)11
            , StringDecoder.GetString(994749008)
            ),
            StringDecoder.GetString(994796004)
            , StringDecoder.GetString(994784327)
            , StringDecoder.GetString(994748363)
            , null
            )
            , typeof(ConvertedValue)
            , null
            , false
            , false
            );

    /// <summary>
    /// Name, Path and Title share one decoded string in the fourth descriptor slot, and each has
    /// its own key and text.
    /// </summary>
    internal static readonly CalcerProperty NameProperty = new CalcerProperty(
            typeof(SlotTypeSix),
            new CalcerDescriptor(
            new ResourceKey(
            (byte)11
            , StringDecoder.GetString(994748933)
            ),
            StringDecoder.GetString(994831115)
            , StringDecoder.GetString(994769512)
            , StringDecoder.GetString(994748990)
            , null
            )
            , typeof(string)
            , null
            , false
            , false
            );

    internal static readonly CalcerProperty PathProperty = new CalcerProperty(
            typeof(SlotTypeSix),
            new CalcerDescriptor(
            new ResourceKey(
            (byte)11
            , StringDecoder.GetString(994749151)
            ),
            StringDecoder.GetString(994832893)
            , StringDecoder.GetString(994749168)
            , StringDecoder.GetString(994748990)
            , null
            )
            , typeof(string)
            , null
            , false
            , false
            );

    internal static readonly CalcerProperty TitleProperty = new CalcerProperty(
            typeof(SlotTypeSix),
            new CalcerDescriptor(
            new ResourceKey(
            (byte)11
            , StringDecoder.GetString(994749063)
            ),
            StringDecoder.GetString(994810866)
            , StringDecoder.GetString(994749112)
            , StringDecoder.GetString(994748990)
            , null
            )
            , typeof(string)
            , null
            , false
            , false
            );

    /// <summary>
    /// Header, Size, Modified and Type pass string.Empty as the third descriptor value, where the
    /// other properties pass a decoded string. Header and Size share one fourth-slot string;
    /// Modified and Type share another.
    /// </summary>
    internal static readonly CalcerProperty HeaderProperty = new CalcerProperty(
            typeof(SlotTypeSix),
            new CalcerDescriptor(
            new ResourceKey(
            (byte)11
            , StringDecoder.GetString(994749771)
            ),
            StringDecoder.GetString(994748134)
            , string.Empty
            , StringDecoder.GetString(994748154)
            , null
            )
            , typeof(string)
            , null
            , false
            , false
            );

    internal static readonly CalcerProperty SizeProperty = new CalcerProperty(
            typeof(SlotTypeSix),
            new CalcerDescriptor(
            new ResourceKey(
            (byte)11
            , StringDecoder.GetString(994749820)
            ),
            StringDecoder.GetString(994748750)
            , string.Empty
            , StringDecoder.GetString(994748154)
            , null
            )
            , typeof(string)
            , null
            , false
            , false
            );

    internal static readonly CalcerProperty ModifiedProperty = new CalcerProperty(
            typeof(SlotTypeSix),
            new CalcerDescriptor(
            new ResourceKey(
            (byte)11
            , StringDecoder.GetString(994749713)
            ),
            StringDecoder.GetString(994748791)
            , string.Empty
            , StringDecoder.GetString(994748683)
            , null
            )
            , typeof(string)
            , null
            , false
            , false
            );

    internal static readonly CalcerProperty TypeProperty = new CalcerProperty(
            typeof(SlotTypeSix),
            new CalcerDescriptor(
            new ResourceKey(
            (byte)11
            , StringDecoder.GetString(994749898)
            ),
            StringDecoder.GetString(994748895)
            , string.Empty
            , StringDecoder.GetString(994748683)
            , null
            )
            , typeof(string)
            , null
            , false
            , false
            );

    /// <summary>
    /// Enabled is the only property declared with the bool value type.
    /// </summary>
    internal static readonly CalcerProperty EnabledProperty = new CalcerProperty(
            typeof(SlotTypeSix),
            new CalcerDescriptor(
            new ResourceKey(
            (byte)11
            , StringDecoder.GetString(994749951)
            ),
            StringDecoder.GetString(994749840)
            , StringDecoder.GetString(994749884)
            , StringDecoder.GetString(994748363)
            , null
            )
            , typeof(bool)
            , null
            , false
            , false
            );

    /// <summary>
    /// The base columns are added first, then one column for each of the nine properties. The order
    /// here is Children, Name, Path, Enabled, Title, Header, Size, Modified, Type, which differs
    /// from the order used in the constructor.
    /// </summary>
    protected override void InitializeColumns(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.InitializeColumns(b);
        AddColumn(CreateChildrenColumn());
        AddColumn(CreateNameColumn());
        AddColumn(CreatePathColumn());
        AddColumn(CreateEnabledColumn());
        AddColumn(CreateTitleColumn());
        AddColumn(CreateHeaderColumn());
        AddColumn(CreateSizeColumn());
        AddColumn(CreateModifiedColumn());
        AddColumn(CreateTypeColumn());
    }

    /// <summary>
    /// Builds the Children column as a CalcItem over ConvertedValue in Editable mode, with a hidden
    /// button. It is the only column given a list of candidate items.
    /// </summary>
    internal CalcItem<ConvertedValue> CreateChildrenColumn()
    {
        // BuildCalcList is called once, when the column is created. Where runs lazily, so its test
        // is applied each time the candidates are enumerated. An item is kept only if it is a
        // Dimension and its GetPrimaryItem() is not CalcerTypeCodeValue.Reference; a Dimension
        // whose primary item is Reference is dropped.
        return
        CalcItem<ConvertedValue>.GetOrCreate(false, ChildrenProperty, ChildrenProperty, this, false, true, command.BuildCalcList().Where(b => b is Dimension && b.GetPrimaryItem() != CalcerTypeCodeValue.Reference), ColumnMode.Editable, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    /// <summary>
    /// Title, Name, Path, Header, Size, Modified and Type all use this same AlignmentProperty call.
    /// Each uses ColumnMode.Default, false flags, a hidden button and left alignment, and differs
    /// only in the property passed.
    /// </summary>
    internal AlignmentProperty CreateTitleColumn()
    {
        return AlignmentProperty.GetOrCreate(TitleProperty
        , TitleProperty
        , this
        , false
        , true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false
        , null
        , false
        ,
        HorizontalAlignment.Left
        );
    }

    internal AlignmentProperty CreateNameColumn()
    {
        return AlignmentProperty.GetOrCreate(NameProperty
        , NameProperty
        , this
        , false
        , true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false
        , null
        , false
        ,
        HorizontalAlignment.Left
        );
    }

    internal AlignmentProperty CreatePathColumn()
    {
        return AlignmentProperty.GetOrCreate(PathProperty
        , PathProperty
        , this
        , false
        , true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false
        , null
        , false
        ,
        HorizontalAlignment.Left
        );
    }

    internal AlignmentProperty CreateHeaderColumn()
    {
        return AlignmentProperty.GetOrCreate(HeaderProperty
        , HeaderProperty
        , this
        , false
        , true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false
        , null
        , false
        ,
        HorizontalAlignment.Left
        );
    }

    internal AlignmentProperty CreateSizeColumn()
    {
        return AlignmentProperty.GetOrCreate(SizeProperty
        , SizeProperty
        , this
        , false
        , true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false
        , null
        , false
        ,
        HorizontalAlignment.Left
        );
    }

    internal AlignmentProperty CreateModifiedColumn()
    {
        return AlignmentProperty.GetOrCreate(ModifiedProperty
        , ModifiedProperty
        , this
        , false
        , true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false
        , null
        , false
        ,
        HorizontalAlignment.Left
        );
    }

    internal AlignmentProperty CreateTypeColumn()
    {
        return AlignmentProperty.GetOrCreate(TypeProperty
        , TypeProperty
        , this
        , false
        , true, ColumnMode.Default, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false
        , null
        , false
        ,
        HorizontalAlignment.Left
        );
    }

    /// <summary>
    /// Enabled is the only AlignmentProperty column in Editable mode.
    /// </summary>
    internal AlignmentProperty CreateEnabledColumn()
    {
        // Compared with the Default columns above, this call sets three of the flags after the
        // mode to true instead of false.
        return AlignmentProperty.GetOrCreate(EnabledProperty
        , EnabledProperty
        , this
        , false
        , true, ColumnMode.Editable, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false
        , null
        , false
        ,
        HorizontalAlignment.Left
        );
    }
}
