using System.Drawing;
using Aspose.Words;

/// <summary>
/// The report's text font (ReportBuilder takes the first one among its blocks as the font of every
/// block): family, typeface, size, bold, italic, alignment and colour. It writes nothing itself.
/// </summary>
internal sealed class TextBlock2 : Block2
{
    private readonly string fontFamily;
    private readonly string fontTypeface;
    private readonly double fontSize;
    private readonly bool bold;
    private readonly bool italic;
    private readonly ParagraphAlignment alignment;
    private readonly Color color;

    internal TextBlock2(string fontFamily, string fontTypeface, double fontSize, bool bold, bool italic, ParagraphAlignment alignment, Color color) : base(false)
    {
        this.fontFamily = fontFamily;
        this.fontTypeface = fontTypeface;
        this.fontSize = fontSize;
        this.bold = bold;
        this.italic = italic;
        this.alignment = alignment;
        this.color = color;
    }

    internal string getfontfamily() => fontFamily;

    internal string getfonttypeface() => fontTypeface;

    internal double getfontsize() => fontSize;

    internal bool getbold() => bold;

    internal bool getitalic() => italic;

    internal ParagraphAlignment getalignment() => alignment;

    internal Color getcolor() => color;

    internal override void ApplyTo(DocumentBuilder builder, BuildContext spec)
    {
    }
}
