/*
 * Writes a heading paragraph into an Aspose.Words document. All settings are read once from
 * BuildContext at construction. ApplyTo then assembles an HTML string around the source's display
 * name and makes sure a named paragraph style exists. It applies this block's font and alignment
 * around the InsertHtml call and can end the paragraph afterwards.
 */
using System.Linq;
using System.Drawing;
using Aspose.Words;

#nullable disable

internal sealed class HeadingBlock(NamedObject source, BuildContext settings, bool addLine, bool enabled) : Block2(enabled)
{
    private readonly bool writeLineAfter = addLine;
    private readonly string fontName = settings.GetPrefix();
    private readonly string fontNameAlt = settings.GetTitle();
    private readonly double fontSize = settings.GetFontSize();

    private readonly bool bold = settings.GetBold();

    private readonly ParagraphAlignment alignment = settings.GetAlignment();

    private readonly NamedObject namedSource = source;

    private readonly bool alignFlag = settings.GetItalic();

    private readonly Color color = settings.GetColor();

    internal override void ApplyTo(DocumentBuilder bld, BuildContext context)
    {
        // KeepWithNext follows IsEnabled, so an enabled heading stays on the same page as the
        // content after it.
        bld.ParagraphFormat.KeepWithNext = IsEnabled();
        string text = string.Empty;
        text += StringDecoder.GetString(994820823);
        text += StringDecoder.GetString(994830606);
        text += StringDecoder.GetString(994820859);
        text += StringDecoder.GetString(994830606);
        text += this.namedSource.GetDisplayName();
        text += StringDecoder.GetString(994821484);
        text += StringDecoder.GetString(994830606);
        // The style is looked up by name and added only if it is missing, so every heading shares
        // one style. Each call overwrites that style's bold, size, font and alignment with this
        // block's values.
        Style style = bld.Document.Styles.Where((Style s) => s.Name == StringDecoder.GetString(994820805)).FirstOrDefault();
        if (style == null)
        {
            style = bld.Document.Styles.Add(StyleType.Paragraph, StringDecoder.GetString(994820805));
        }

        style.Font.Bold = this.bold;
        style.Font.Size = this.fontSize;
        style.Font.Name = this.fontName;
        style.ParagraphFormat.Alignment = this.alignment;
        bld.CurrentParagraph.ParagraphFormat.Style = style;
        // The formatting is applied before the insertion and again after it, so the text the
        // builder writes next also gets this block's font and alignment.
        DocumentHelpers.ApplyFontSettings(bld, this.fontName, this.fontNameAlt, this.fontSize, this.bold, this.alignFlag, this.color);
        DocumentHelpers.ApplyParagraphAlignment(bld, this.alignment, this.alignFlag);
        DocumentHelpers.ApplyAlignment(bld, this.alignment, this.alignFlag);
        bld.InsertHtml(text);
        DocumentHelpers.ApplyAlignment(bld, this.alignment, this.alignFlag);
        DocumentHelpers.ApplyFontSettings(bld, this.fontName, this.fontNameAlt, this.fontSize, this.bold, this.alignFlag, this.color);
        DocumentHelpers.ApplyParagraphAlignment(bld, this.alignment, this.alignFlag);
        if (this.writeLineAfter)
        {
            // KeepWithNext is set again just before Writeln, so the paragraph break it creates
            // keeps the same setting.
            bld.ParagraphFormat.KeepWithNext = IsEnabled();
            bld.Writeln();
        }
    }
}
