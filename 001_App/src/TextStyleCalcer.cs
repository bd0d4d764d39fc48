/*
 * Defines a serializable calcer that keeps text-style values as per-instance literals keyed by
 * static descriptors: item text, two font names, size, bold, italic, paragraph alignment and a
 * color. The constructor fills every literal from one new BuildContext. RegisterCalcers then adds
 * the editor rows in a fixed order, and each Create method binds one row to one of those keys.
 * ApplyStyleSource copies the item text from another instance, and ReadStyleValues returns the
 * stored values as a single tuple.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Dialogs;
using MessageBox = System.Windows.MessageBox;
using WinForms = System.Windows.Forms;

[System.Serializable]
internal sealed class TextStyleCalcer : CalcerBase
{
    /// <summary>
    /// The descriptor keys are static, so they exist before any constructor runs and every instance
    /// shares them. The value stored under each key belongs to the instance: SetCalcerLiteral
    /// writes it and GetLiteralValue reads it. The typeof argument sets the value type for the key,
    /// here string.
    /// </summary>
    internal static readonly CalcerProperty PrimaryFontName = new CalcerProperty(typeof(TextStyleCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994704811)), StringDecoder.GetString(994704476), StringDecoder.GetString(994704495), StringDecoder.GetString(994704496), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);

    internal static readonly CalcerProperty FallbackFontName = new CalcerProperty(typeof(TextStyleCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994704385)), StringDecoder.GetString(994704442), StringDecoder.GetString(994704583), StringDecoder.GetString(994704496), default((bool, byte, byte, byte, byte)?)), typeof(string), null, false, false);

    /// <summary>
    /// Unlike the other keys, font size is a TypedValueNode built from
    /// AnnotationToolCommand.Standard2 rather than from a type argument. ReadStyleValues reads it
    /// back as a double.
    /// </summary>
    internal static readonly TypedValueNode FontSize = new TypedValueNode(typeof(TextStyleCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994704612)), StringDecoder.GetString(994704537), StringDecoder.GetString(994704553), StringDecoder.GetString(994704496), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard2, null, null);

    internal static readonly CalcerProperty IsBold = new CalcerProperty(typeof(TextStyleCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994705228)), StringDecoder.GetString(994705249), StringDecoder.GetString(994705274), StringDecoder.GetString(994704496), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    internal static readonly CalcerProperty IsItalic = new CalcerProperty(typeof(TextStyleCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994705163)), StringDecoder.GetString(994705212), StringDecoder.GetString(994705352), StringDecoder.GetString(994705389), default((bool, byte, byte, byte, byte)?)), typeof(bool), null, false, false);

    /// <summary>
    /// The alignment literal uses the Aspose.Words ParagraphAlignment enumeration, so the stored
    /// value must be one of its members.
    /// </summary>
    internal static readonly CalcerProperty ParagraphAlignmentValue = new CalcerProperty(typeof(TextStyleCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994705402)), StringDecoder.GetString(994811264), string.Empty, StringDecoder.GetString(994705389), default((bool, byte, byte, byte, byte)?)), typeof(Aspose.Words.ParagraphAlignment), null, false, false);

    internal TextStyleCalcer(CalcerNode owner, AnnotationToolCommand command, string itemText, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        // The label and item text are set first, followed by the context values. When construction
        // ends, every key that ReadStyleValues reads already holds a value.
        SetCalcerLiteral(CalcerKeys2.Label2, false, StringDecoder.GetString(994699797));
        SetCalcerLiteral(CalcerKeys2.ItemCountKey, false, itemText);
        // A single BuildContext instance is created and queried for every default value below.
        BuildContext context = new BuildContext();
        SetCalcerLiteral(PrimaryFontName, false, context.GetTitle());
        SetCalcerLiteral(FallbackFontName, false, context.GetPrefix());
        SetCalcerLiteral(FontSize, false, context.GetFontSize());
        SetCalcerLiteral(IsBold, false, context.GetItalic());
        SetCalcerLiteral(IsItalic, false, context.GetBold());
        SetCalcerLiteral(ParagraphAlignmentValue, false, context.GetAlignment());
        // The context color goes through AnnotationToolCommand.FromColor before it is stored under
        // the color key.
        SetCalcerLiteral(CalcerKeys2.ColorKey, false, AnnotationToolCommand.FromColor(context.GetColor()));
    }

    protected override void RegisterCalcers(Dictionary<object, CalcerEntry> calcers)
    {
        // The base's standard rows around the item-text row, where CurvedEntity and DeckSolidSection
        // put them around theirs (the row before it, the caption row after it).
        AddItem(NameRow());
        // Rows appear in the order of these calls, so moving an AddItem line reorders the editor.
        // The font-name setting row is bound to the item-text key, not to PrimaryFontName.
        AddItem(CreateFontNameSetting());
        AddItem(CaptionRow());
        AddItem(CreateFontNameList());
        AddItem(CreateFallbackFontNameList());
        AddItem(CreateFontSizeSetting());
        AddItem(CreateBoldSetting());
        AddItem(CreateItalicSetting());
        AddItem(CreateAlignmentSetting());
    }

    internal AlignmentProperty CreateFontNameSetting()
    {
        // This row uses ColumnMode.Normal and turns off the flags that the Wide bold and italic
        // rows turn on.
        return AlignmentProperty.GetOrCreate(CalcerKeys2.ItemCountKey, CalcerKeys2.ItemCountKey, this, false, true, ColumnMode.Normal, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal CalcItem<string> CreateFontNameList()
    {
        // The choices are the names of the font families installed on the machine. Select is lazy,
        // so the names are enumerated only when the row reads the sequence.
        return CalcItem<string>.GetOrCreate(false, PrimaryFontName, PrimaryFontName, this, false, true, System.Drawing.FontFamily.Families.Select(family => family.Name), ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal CalcItem<string> CreateFallbackFontNameList()
    {
        // This row offers the same installed-family list as the primary font row but is bound to
        // the fallback key.
        return CalcItem<string>.GetOrCreate(false, FallbackFontName, FallbackFontName, this, false, true, System.Drawing.FontFamily.Families.Select(family => family.Name), ColumnMode.Wide, false, false, false, false, true, GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.Hidden, null, false, null);
    }

    internal DoublePropertyItem CreateFontSizeSetting()
    {
        // The flag pattern matches the bold and italic rows, apart from one flag in the ninth
        // argument position, which those rows set to true.
        return DoublePropertyItem.GetOrCreate(FontSize, FontSize, this, false, true, ColumnMode.Wide, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    internal AlignmentProperty CreateBoldSetting()
    {
        return AlignmentProperty.GetOrCreate(IsBold, IsBold, this, false, true, ColumnMode.Wide, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateItalicSetting()
    {
        return AlignmentProperty.GetOrCreate(IsItalic, IsItalic, this, false, true, ColumnMode.Wide, false, true, true, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal AlignmentProperty CreateAlignmentSetting()
    {
        return AlignmentProperty.GetOrCreate(ParagraphAlignmentValue, ParagraphAlignmentValue, this, false, true, ColumnMode.Normal, false, false, false, false, false, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null, false, System.Windows.HorizontalAlignment.Left);
    }

    internal void ApplyStyleSource(TextStyleCalcer source)
    {
        // A null source returns early and leaves this instance unchanged.
        if (source == null)
        {
            return;
        }
        // Only the item-text literal is copied. The fonts, size, style flags and alignment keep
        // this instance's own values.
        CopyLiteral(CalcerKeys2.ItemCountKey, source);
    }

    /// <summary>
    /// The tuple order is item text, primary font, fallback font, size, bold, italic, alignment.
    /// Position is the only thing that separates the three strings, so swapping two of them still
    /// compiles.
    /// </summary>
    internal System.ValueTuple<string, string, string, double, bool, bool, Aspose.Words.ParagraphAlignment> ReadStyleValues()
    {
        string itemText = GetLiteralValue(CalcerKeys2.ItemCountKey);
        string primaryFont = GetLiteralValue(PrimaryFontName);
        string fallbackFont = GetLiteralValue(FallbackFontName);
        // Each value read here is assigned to a typed local, so the value stored under each key
        // must fit double, bool or the enumeration.
        double fontSize = GetLiteralValue(FontSize);
        bool bold = GetLiteralValue(IsBold);
        bool italic = GetLiteralValue(IsItalic);
        Aspose.Words.ParagraphAlignment alignment = GetLiteralValue(ParagraphAlignmentValue);
        return new System.ValueTuple<string, string, string, double, bool, bool, Aspose.Words.ParagraphAlignment>(itemText, primaryFont, fallbackFont, fontSize, bold, italic, alignment);
    }
}
