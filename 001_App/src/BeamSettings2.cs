/// <summary>
/// Holds nine calculated properties, a key, seven text fields and an active flag, all tied to an
/// AnnotationToolCommand. The static CalcerProperty fields give each property its owner type,
/// descriptor and value type. The constructor seeds every property with a starting literal, and
/// RegisterColumns later turns each one into a column through its matching Build method. The stored
/// command is used twice: its GetLookupTable result becomes the starting key, and its BuildCalcList
/// output supplies the key column's choices. When adding or removing a property, keep the static
/// field, the constructor literal, the Build method and the RegisterColumns call in step.
/// </summary>
[global::System.SerializableAttribute]
internal sealed class BeamSettings2 : EntityBase
{
    /// <summary>
    /// Kept after construction so BuildKeyColumn can ask the command for a fresh candidate list
    /// each time that column is built.
    /// </summary>
    private readonly AnnotationToolCommand command;

    /// <summary>
    /// b must be non-null, because b.allies is read for the base call before the body runs. The
    /// base also gets a new CalcerContext and an empty host array.
    /// </summary>
    internal BeamSettings2(AnnotationToolCommand b) : base((CalcerOwner)b.allies, new CalcerContext(), global::System.Array.Empty<global::Dialogs.ICalcerHost>())
    {
        command = b;
        // The key starts as whatever the command's GetLookupTable returns at construction, even
        // though KeyProperty is declared with the ConvertedValue type.
        SetCalcerLiteral(KeyProperty, false, b.GetLookupTable());
        // Every new instance starts with IsActive set to true.
        SetCalcerLiteral(IsActiveProperty, false, (global::System.Object)true);
        SetCalcerLiteral(NameProperty, false, StringDecoder.GetString(994751543));
        // Title and Path are seeded from the same string id, so they start with identical text.
        // Description and Status share one id below, as do Author and Date.
        SetCalcerLiteral(TitleProperty, false, StringDecoder.GetString(994751689));
        SetCalcerLiteral(PathProperty, false, StringDecoder.GetString(994751689));
        SetCalcerLiteral(DescriptionProperty, false, StringDecoder.GetString(994787227));
        SetCalcerLiteral(AuthorProperty, false, StringDecoder.GetString(994832160));
        SetCalcerLiteral(StatusProperty, false, StringDecoder.GetString(994787227));
        SetCalcerLiteral(DateProperty, false, StringDecoder.GetString(994832160));
    }

    /// <summary>
    /// Key is the only property typed ConvertedValue, and its descriptor uses its own fourth
    /// string. The other eight descriptors all share one. All nine use ResourceKey category 11.
    /// </summary>
    internal static readonly CalcerProperty KeyProperty = new CalcerProperty(typeof(BeamSettings2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994751709)), StringDecoder.GetString(994796004), StringDecoder.GetString(994784327), StringDecoder.GetString(994748363), default(global::System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(ConvertedValue), null, false, false);

    internal static readonly CalcerProperty TitleProperty = new CalcerProperty(typeof(BeamSettings2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994751734)), StringDecoder.GetString(994751659), StringDecoder.GetString(994751679), StringDecoder.GetString(994752326), default(global::System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(global::System.String), null, false, false);

    internal static readonly CalcerProperty PathProperty = new CalcerProperty(typeof(BeamSettings2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994752363)), StringDecoder.GetString(994807373), StringDecoder.GetString(994752284), StringDecoder.GetString(994752326), default(global::System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(global::System.String), null, false, false);

    internal static readonly CalcerProperty NameProperty = new CalcerProperty(typeof(BeamSettings2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994752297)), StringDecoder.GetString(994810866), StringDecoder.GetString(994752450), StringDecoder.GetString(994752326), default(global::System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(global::System.String), null, false, false);

    internal static readonly CalcerProperty DescriptionProperty = new CalcerProperty(typeof(BeamSettings2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994752485)), StringDecoder.GetString(994752414), StringDecoder.GetString(994752420), StringDecoder.GetString(994752326), default(global::System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(global::System.String), null, false, false);

    internal static readonly CalcerProperty AuthorProperty = new CalcerProperty(typeof(BeamSettings2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994752093)), StringDecoder.GetString(994752118), StringDecoder.GetString(994752024), StringDecoder.GetString(994752326), default(global::System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(global::System.String), null, false, false);

    internal static readonly CalcerProperty StatusProperty = new CalcerProperty(typeof(BeamSettings2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994752205)), StringDecoder.GetString(994752230), StringDecoder.GetString(994752140), StringDecoder.GetString(994752326), default(global::System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(global::System.String), null, false, false);

    internal static readonly CalcerProperty DateProperty = new CalcerProperty(typeof(BeamSettings2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994752167)), StringDecoder.GetString(994752856), StringDecoder.GetString(994752866), StringDecoder.GetString(994752326), default(global::System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(global::System.String), null, false, false);

    /// <summary>
    /// IsActive is the only Boolean property. Its column is built in Custom mode rather than Text
    /// mode.
    /// </summary>
    internal static readonly CalcerProperty IsActiveProperty = new CalcerProperty(typeof(BeamSettings2), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994752785)), StringDecoder.GetString(994749840), StringDecoder.GetString(994749884), StringDecoder.GetString(994752326), default(global::System.ValueTuple<bool, byte, byte, byte, byte>?)), typeof(global::System.Boolean), null, false, false);

    /// <inheritdoc />
    protected override void RegisterColumns(global::System.Collections.Generic.Dictionary<object, global::Dialogs.IPropertyItem> b)
    {
        // The base registration runs first, so inherited columns come before these nine. The
        // dictionary b is passed only to the base and isn't used directly here.
        base.RegisterColumns(b);

        // Columns are added in the order Key, Title, Path, IsActive, Name, Description, Author,
        // Status, Date. This differs from both the field order and the constructor's seeding
        // order.
        AddColumn(BuildKeyColumn());
        AddColumn(BuildTitleColumn());
        AddColumn(BuildPathColumn());
        AddColumn(BuildIsActiveColumn());
        AddColumn(BuildNameColumn());
        AddColumn(BuildDescriptionColumn());
        AddColumn(BuildAuthorColumn());
        AddColumn(BuildStatusColumn());
        AddColumn(BuildDateColumn());
    }

    internal CalcItem<ConvertedValue> BuildKeyColumn()
    {
        // The choices are the command's calc list, keeping only Dimension values whose primary
        // item isn't Reference. For example, a Dimension whose primary item is Reference is
        // dropped, and so is any value that isn't a Dimension. The Where query is deferred, so the
        // filter runs when the column enumerates it. The list itself is fetched now.
        return CalcItem<ConvertedValue>.GetOrCreate(false, KeyProperty, KeyProperty, this, false, true, global::System.Linq.Enumerable.Where<ConvertedValue>(command.BuildCalcList(), value => value is Dimension && value.GetPrimaryItem() != CalcerTypeCodeValue.Reference), ColumnMode.Custom, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.None, null, false, null);
    }

    internal AlignmentProperty BuildNameColumn()
    {
        // Each text column uses the same arguments apart from the property, which is passed twice:
        // Text mode, left alignment and no button. Changing one of these methods without the
        // others makes the text columns behave differently from one another.
        return AlignmentProperty.GetOrCreate(NameProperty, NameProperty, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, global::System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildTitleColumn()
    {
        return AlignmentProperty.GetOrCreate(TitleProperty, TitleProperty, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, global::System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildPathColumn()
    {
        return AlignmentProperty.GetOrCreate(PathProperty, PathProperty, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, global::System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildDescriptionColumn()
    {
        return AlignmentProperty.GetOrCreate(DescriptionProperty, DescriptionProperty, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, global::System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildAuthorColumn()
    {
        return AlignmentProperty.GetOrCreate(AuthorProperty, AuthorProperty, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, global::System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildStatusColumn()
    {
        return AlignmentProperty.GetOrCreate(StatusProperty, StatusProperty, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, global::System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildDateColumn()
    {
        return AlignmentProperty.GetOrCreate(DateProperty, DateProperty, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, global::System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildIsActiveColumn()
    {
        // Compared with the text columns, this call uses ColumnMode.Custom and sets three of the
        // boolean flags after the mode to true. All other arguments match the text columns.
        return AlignmentProperty.GetOrCreate(IsActiveProperty, IsActiveProperty, this, false, true, ColumnMode.Custom, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.None, null, false, null, false, global::System.Windows.HorizontalAlignment.Left);
    }
}
