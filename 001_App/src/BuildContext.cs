/*
 * Holds the text formatting used when writing text through a report builder: two font names, size,
 * bold, italic, paragraph alignment and color. An instance is built from defaults, from explicit
 * values, or from a TextStyleCalcer, and every field can be changed through its paired getter and
 * setter. Clone and CloneWith return independent copies, so a caller can adjust size, bold or
 * alignment without changing the instance it was given.
 */
#pragma warning disable
using System;

[Serializable()]
sealed class BuildContext
{
    private string primaryFontName;
    private string fallbackFontName;
    private double fontSize;
    private bool bold;
    private bool italic;
    private Aspose.Words.ParagraphAlignment alignment;
    private System.Drawing.Color color;

    internal BuildContext()
    {
        // The parameterless form yields bold, non-italic, justified black text at size 10.
        primaryFontName = "宋体";
        fallbackFontName = "Times New Roman";
        fontSize = 10;
        bold = true;
        italic = false;
        alignment = Aspose.Words.ParagraphAlignment.Justify;
        color = System.Drawing.Color.Black;
    }
    internal BuildContext(string primaryFont, string fallbackFont, double size, bool isBold, bool isItalic, Aspose.Words.ParagraphAlignment paragraphAlignment, System.Drawing.Color textColor)
    {
        primaryFontName = primaryFont;
        fallbackFontName = fallbackFont;
        fontSize = size;
        bold = isBold;
        italic = isItalic;
        alignment = paragraphAlignment;
        color = textColor;
    }
    internal BuildContext(TextStyleCalcer styleSource)
    {
        primaryFontName = styleSource.GetCalcerValue(TextStyleCalcer.PrimaryFontName);
        fallbackFontName = styleSource.GetCalcerValue(TextStyleCalcer.FallbackFontName);
        fontSize = styleSource.GetCalcerValue(TextStyleCalcer.FontSize);
        bold = styleSource.GetCalcerValue(TextStyleCalcer.IsItalic);
        italic = styleSource.GetCalcerValue(TextStyleCalcer.IsBold);
        alignment = styleSource.GetCalcerValue(TextStyleCalcer.ParagraphAlignmentValue);
        (bool, byte, byte, byte, byte)? colorValue = styleSource.GetCalcerValue(CalcerKeys2.ColorKey);
        if(colorValue.Value.Item1)
        {
            color = System.Drawing.Color.FromArgb(colorValue.Value.Item2, colorValue.Value.Item3, colorValue.Value.Item4, colorValue.Value.Item5);
        }
        else
        {
            color = System.Drawing.Color.Black;
        }
    }
    internal BuildContext Clone()
    {
        // Copies every field through the getters into the full constructor. Strings are immutable
        // and the other fields are value types, so a later setter on either object leaves the
        // other unchanged.
        return new BuildContext(GetTitle(), GetPrefix(), GetFontSize(), GetBold(), GetItalic(), GetAlignment(), GetColor());
    }
    /// <summary>
    /// Derives a variant such as a size-8, non-bold, right-aligned copy, while the original keeps
    /// its own size, weight and alignment.
    /// </summary>
    internal BuildContext CloneWith(double size, bool isBold, Aspose.Words.ParagraphAlignment paragraphAlignment)
    {
        BuildContext copy = Clone();
        copy.SetFontSize(size);
        copy.bold = isBold;
        copy.alignment = paragraphAlignment;
        return copy;
    }
    /// <summary>
    /// GetTitle and SetTitle read and write the primary font name, and GetPrefix and SetPrefix
    /// below read and write the fallback font name.
    /// </summary>
    internal string GetTitle()
    {
        return primaryFontName;
    }
    internal void SetTitle(string value)
    {
        primaryFontName = value;
    }
    internal string GetPrefix()
    {
        return fallbackFontName;
    }
    internal void SetPrefix(string value)
    {
        fallbackFontName = value;
    }
    internal double GetFontSize()
    {
        return fontSize;
    }
    internal void SetFontSize(double value)
    {
        fontSize = value;
    }
    internal bool GetBold()
    {
        return bold;
    }
    internal void SetBold(bool value)
    {
        bold = value;
    }
    internal bool GetItalic()
    {
        return italic;
    }
    internal void SetItalic(bool value)
    {
        italic = value;
    }
    internal Aspose.Words.ParagraphAlignment GetAlignment()
    {
        return alignment;
    }
    internal void SetAlignment(Aspose.Words.ParagraphAlignment value)
    {
        alignment = value;
    }
    public System.Drawing.Color GetColor()
    {
        return color;
    }
    public void SetColor(System.Drawing.Color value)
    {
        color = value;
    }
}
