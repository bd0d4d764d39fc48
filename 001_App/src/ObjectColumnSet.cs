/*
 * Builds an entity with five values (kind, name, title and description as strings, plus a color)
 * and shows each value as a column. The constructor places the entity in the container taken from
 * the command's allies and stores each value as a literal. When the base class asks for columns,
 * RegisterColumns adds the five columns after the inherited ones. Each column method passes the
 * same property twice, together with the entity and its context.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Dialogs;

[Serializable]
internal sealed class ObjectColumnSet : EntityBase
{

    /// <summary>
    /// Set once in the constructor, from the same command whose allies become the base container.
    /// </summary>
    private AnnotationToolCommand command;

    /// <summary>
    /// These five descriptors are static, so every instance of this type shares them. Kind, name,
    /// title and description are declared as strings, and color as a nullable Color.
    /// </summary>
    internal static readonly CalcerProperty KindProperty = new CalcerProperty(typeof(ObjectColumnSet), new CalcerDescriptor(new ResourceKey(13, StringDecoder.GetString(994820551)), StringDecoder.GetString(994820600), StringDecoder.GetString(994820595), StringDecoder.GetString(994820482), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty NameProperty = new CalcerProperty(typeof(ObjectColumnSet), new CalcerDescriptor(new ResourceKey(13, StringDecoder.GetString(994820527)), StringDecoder.GetString(994820160), StringDecoder.GetString(994820181), StringDecoder.GetString(994820482), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty TitleProperty = new CalcerProperty(typeof(ObjectColumnSet), new CalcerDescriptor(new ResourceKey(13, StringDecoder.GetString(994820200)), StringDecoder.GetString(994820125), StringDecoder.GetString(994820143), StringDecoder.GetString(994820482), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty DescriptionProperty = new CalcerProperty(typeof(ObjectColumnSet), new CalcerDescriptor(new ResourceKey(13, StringDecoder.GetString(994820158)), StringDecoder.GetString(994820307), StringDecoder.GetString(994820327), StringDecoder.GetString(994820482), null), typeof(string), null, false, false);
    internal static readonly CalcerProperty ColorProperty = new CalcerProperty(typeof(ObjectColumnSet), new CalcerDescriptor(new ResourceKey(13, StringDecoder.GetString(994820340)), StringDecoder.GetString(994820265), StringDecoder.GetString(994820285), StringDecoder.GetString(994820482), null), typeof(System.Nullable<System.Windows.Media.Color>), null, false, false);

    /// <summary>
    /// command must be non-null, because command.allies is read before the body runs. If allies is
    /// not an EntityContainer, the cast throws InvalidCastException. When the caller leaves color
    /// out, it defaults to null and that null is stored as the literal.
    /// </summary>
    internal ObjectColumnSet(AnnotationToolCommand command, ResourceKey kindKey, string name, string title, string description,
        (bool, byte, byte, byte, byte)? color = null) : base((EntityContainer)(command.allies),
        (new CalcerSettings()), Array.Empty<ICalcerHost>())
    {
        this.command = command;
        // Only the kind passes true here; the other four pass false. kindKey must be non-null,
        // because its id is stored as its ToString() text.
        SetCalcerLiteral(KindProperty, true, kindKey.GetId().ToString());
        SetCalcerLiteral(NameProperty, false, name);
        SetCalcerLiteral(TitleProperty, false, title);
        SetCalcerLiteral(DescriptionProperty, false, description);
        SetCalcerLiteral(ColorProperty, false, color);
    }

    protected override void RegisterColumns(Dictionary<object, Dialogs.IPropertyItem> columns)
    {
        // The base columns are registered first, so the five added below come after them, in the
        // order kind, name, title, description, color.
        base.RegisterColumns(columns);
        AddColumn(KindColumn());
        AddColumn(NameColumn());
        AddColumn(TitleColumn());
        AddColumn(DescriptionColumn());
        AddColumn(ColorColumn());
    }

    internal AlignmentProperty KindColumn()
    {
        // The call to GetOrCreate for each column has the same shape, and the column methods
        // differ only in the property and two boolean arguments. KindColumn and NameColumn use the
        // same values for both.
        return AlignmentProperty.GetOrCreate(KindProperty, KindProperty, this, false, true, ColumnMode.Prefix, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty NameColumn()
    {
        return AlignmentProperty.GetOrCreate(NameProperty, NameProperty, this, false, true, ColumnMode.Prefix, false, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty TitleColumn()
    {
        // Differs from KindColumn only in passing false as the eleventh argument, as
        // DescriptionColumn also does.
        return AlignmentProperty.GetOrCreate(TitleProperty, TitleProperty, this, false, true, ColumnMode.Prefix, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty DescriptionColumn()
    {
        return AlignmentProperty.GetOrCreate(DescriptionProperty, DescriptionProperty, this, false, true, ColumnMode.Prefix, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }
    internal AlignmentProperty ColorColumn()
    {
        // The only column that passes true as the seventh argument; every other argument matches
        // KindColumn.
        return AlignmentProperty.GetOrCreate(ColorProperty, ColorProperty, this, false, true, ColumnMode.Prefix, true, false, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Flat, null, false, null, false, HorizontalAlignment.Left);
    }

}
