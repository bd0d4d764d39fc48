/*
 * Describes one editable design item as an entity with eight calculated properties: an item kind,
 * a category and six text fields. The static CalcerProperty fields set each property's owner type,
 * descriptor and value type. The constructor, which needs an AnnotationToolCommand, gives every
 * property a starting literal. AddComponents then turns each property into a grid column by
 * calling the matching Build method. The item kind column draws its choices from the command's
 * calculation list, so the command is kept in a field.
 */
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

[Serializable]
internal sealed class DesignItemEntry : EntityBase
{
    /// <summary>
    /// Kept after construction because BuildItemKindColumn asks it for the current calculation list
    /// each time that column is built.
    /// </summary>
    private AnnotationToolCommand command;

    /// <summary>
    /// Passes the command's allies, a fresh NodeRegistry and no hosts to the base. The static
    /// CalcerProperty fields below are initialised before any instance is created, so using them
    /// here is valid even though they are declared later.
    /// </summary>
    internal DesignItemEntry(AnnotationToolCommand command)
        : base(command.allies, new NodeRegistry(), Array.Empty<ICalcerHost>())
    {
        this.command = command;
        // The kind starts with whatever the command's lookup table returns, and the category below
        // starts as SectionKind.Other.
        SetCalcerLiteral(ItemKindCalcer, false, command.GetLookupTable());
        SetCalcerLiteral(NameCalcer, false, StringDecoder.GetString(994797351));
        SetCalcerLiteral(LabelCalcer, false, StringDecoder.GetString(994748639));
        SetCalcerLiteral(CategoryCalcer, false, new SectionState(SectionKind.Other));
        // Unit, Comment, Source and Note all start from the same decoded string id, so these four
        // fields begin with equal text.
        SetCalcerLiteral(UnitCalcer, false, StringDecoder.GetString(994828982));
        SetCalcerLiteral(CommentCalcer, false, StringDecoder.GetString(994828982));
        SetCalcerLiteral(SourceCalcer, false, StringDecoder.GetString(994828982));
        SetCalcerLiteral(NoteCalcer, false, StringDecoder.GetString(994828982));
    }

    /// <summary>
    /// Every property is registered against DesignItemEntry with a resource key of group 11. The
    /// type argument after the descriptor fixes the value type: ConvertedValue here, SectionState
    /// for the category and string for the other six.
    /// </summary>
    internal static readonly CalcerProperty ItemKindCalcer = new CalcerProperty(typeof(DesignItemEntry), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994748625)), StringDecoder.GetString(994796004), StringDecoder.GetString(994784327), StringDecoder.GetString(994748363), default((bool, byte, byte, byte, byte)?)), typeof(ConvertedValue), null, false, false);
    internal static readonly CalcerProperty CategoryCalcer = new CalcerProperty(typeof(DesignItemEntry), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994748554)), StringDecoder.GetString(994810521), StringDecoder.GetString(994830809), StringDecoder.GetString(994748363), default((bool, byte, byte, byte, byte)?)), typeof(SectionState), null, false, false);
    /// <summary>
    /// The text properties pass an empty third descriptor string. Their fourth string is shared in
    /// pairs: Name with Label, Unit with Comment, and Source with Note.
    /// </summary>
    internal static readonly CalcerProperty NameCalcer = new CalcerProperty(typeof(DesignItemEntry), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994748607)), StringDecoder.GetString(994831115), string.Empty, StringDecoder.GetString(994749264), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);
    internal static readonly CalcerProperty LabelCalcer = new CalcerProperty(typeof(DesignItemEntry), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994749195)), StringDecoder.GetString(994765081), string.Empty, StringDecoder.GetString(994749264), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);
    internal static readonly CalcerProperty UnitCalcer = new CalcerProperty(typeof(DesignItemEntry), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994749244)), StringDecoder.GetString(994748134), string.Empty, StringDecoder.GetString(994748154), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);
    internal static readonly CalcerProperty CommentCalcer = new CalcerProperty(typeof(DesignItemEntry), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994749393)), StringDecoder.GetString(994748750), string.Empty, StringDecoder.GetString(994748154), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);
    internal static readonly CalcerProperty SourceCalcer = new CalcerProperty(typeof(DesignItemEntry), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994749322)), StringDecoder.GetString(994748791), string.Empty, StringDecoder.GetString(994748683), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);
    internal static readonly CalcerProperty NoteCalcer = new CalcerProperty(typeof(DesignItemEntry), new CalcerDescriptor(new ResourceKey((byte)11, StringDecoder.GetString(994749375)), StringDecoder.GetString(994748895), string.Empty, StringDecoder.GetString(994748683), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);

    /// <summary>
    /// Base components are added first. The eight columns follow in a fixed order: kind, category,
    /// then the six text fields in the order the constructor seeds them.
    /// </summary>
    protected override void AddComponents(Dictionary<object, PropertyEntry> b)
    {
        base.AddComponents(b);
        AddChild(BuildItemKindColumn());
        AddChild(BuildCategoryColumn());
        AddChild(BuildNameColumn());
        AddChild(BuildLabelColumn());
        AddChild(BuildUnitColumn());
        AddChild(BuildCommentColumn());
        AddChild(BuildSourceColumn());
        AddChild(BuildNoteColumn());
    }

    /// <summary>
    /// Builds a combo box whose choices are the command's calculation items that are Dimension
    /// instances with a primary item other than CalcerTypeCodeValue.None. Where is lazy, so the
    /// filter runs when the choices are enumerated, not here.
    /// </summary>
    internal CalcItem<ConvertedValue> BuildItemKindColumn()
    {
        return CalcItem<ConvertedValue>.GetOrCreate(false, ItemKindCalcer, ItemKindCalcer, this, false, true, command.BuildCalcList().Where(item => item is Dimension && !(item.GetPrimaryItem() == CalcerTypeCodeValue.None)), ColumnMode.ComboBox, false, true, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<SectionState> BuildCategoryColumn()
    {
        // Unlike the kind column, this one is keyed by the tuple (1, CategoryCalcer) rather than
        // by the property alone. Its choices are every SectionState returned by
        // SectionState.GetAll().
        return CalcItem<SectionState>.GetOrCreate(false, (1, CategoryCalcer), CategoryCalcer, this, false, true, SectionState.GetAll(), ColumnMode.ComboBox, false, false, false, false, false, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty BuildNameColumn()
    {
        // The six text columns differ only in the property they bind. Each is a left-aligned plain
        // text column with a hidden button.
        return AlignmentProperty.GetOrCreate(NameCalcer, NameCalcer, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildLabelColumn()
    {
        return AlignmentProperty.GetOrCreate(LabelCalcer, LabelCalcer, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildUnitColumn()
    {
        return AlignmentProperty.GetOrCreate(UnitCalcer, UnitCalcer, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildCommentColumn()
    {
        return AlignmentProperty.GetOrCreate(CommentCalcer, CommentCalcer, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildSourceColumn()
    {
        return AlignmentProperty.GetOrCreate(SourceCalcer, SourceCalcer, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }

    internal AlignmentProperty BuildNoteColumn()
    {
        return AlignmentProperty.GetOrCreate(NoteCalcer, NoteCalcer, this, false, true, ColumnMode.Text, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, HorizontalAlignment.Left);
    }
}
