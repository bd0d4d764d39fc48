// Stand-in for Aspose.Words (a paid library, not to be used): fonts, paragraph formats, styles,
// page setup and the enums that 001_App names, written from its callers.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Aspose.Words
{
    public enum ParagraphAlignment { Left, Center, Right, Justify }

    public enum BreakType { PageBreak }

    /// <summary>The characters that stand for breaks in a run's text.</summary>
    public static class ControlChar
    {
        public const string LineBreak = "\v";
    }

    public enum SaveFormat { Docx, Pdf, Jpeg }

    public enum PaperSize { A3, A4 }

    public enum Orientation { Portrait, Landscape }

    public enum LineStyle { None, Single }

    public enum HeaderFooterType { HeaderFirst, HeaderPrimary, FooterFirst, FooterPrimary }

    public enum StyleType { Paragraph }

    /// <summary>Character formatting: names and sizes for Latin, far-east and complex-script text.</summary>
    public sealed class Font
    {
        public string Name { get; set; } = "Times New Roman";
        public string NameFarEast { get; set; } = "Times New Roman";
        public string NameBi { get; set; } = "Times New Roman";
        public double Size { get; set; } = 12;
        public double SizeBi { get; set; } = 12;
        public bool Bold { get; set; }
        public bool BoldBi { get; set; }
        public bool Bidi { get; set; }
        public Color Color { get; set; } = Color.Empty;

        internal Font Clone() => (Font)MemberwiseClone();
    }

    /// <summary>Paragraph formatting.</summary>
    public sealed class ParagraphFormat
    {
        public ParagraphAlignment Alignment { get; set; }
        public bool KeepWithNext { get; set; }
        public bool Bidi { get; set; }
        public Style Style { get; set; }

        internal ParagraphFormat Clone() => (ParagraphFormat)MemberwiseClone();
    }

    /// <summary>A named style with its font and paragraph format.</summary>
    public sealed class Style
    {
        internal Style(StyleType type, string name)
        {
            Type = type;
            Name = name;
        }

        public string Name { get; }
        internal StyleType Type { get; }
        public Font Font { get; } = new Font();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();
    }

    /// <summary>The styles of a document.</summary>
    public sealed class StyleCollection : IEnumerable<Style>
    {
        private readonly List<Style> styles = new List<Style>();

        public Style Add(StyleType type, string name)
        {
            var style = new Style(type, name);
            styles.Add(style);
            return style;
        }

        public IEnumerator<Style> GetEnumerator() => styles.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => styles.GetEnumerator();
    }

    /// <summary>Page size, orientation and margins of a section, in points.</summary>
    public sealed class PageSetup
    {
        public PaperSize PaperSize { get; set; } = PaperSize.A4;
        public Orientation Orientation { get; set; } = Orientation.Portrait;

        // A3 is 297 x 420 mm, A4 210 x 297 mm; landscape swaps the two sides.
        public double PageWidth => Orientation == Orientation.Landscape ? LongSide : ShortSide;
        public double PageHeight => Orientation == Orientation.Landscape ? ShortSide : LongSide;

        public double TopMargin { get; set; } = 72;
        public double BottomMargin { get; set; } = 72;
        public double LeftMargin { get; set; } = 72;
        public double RightMargin { get; set; } = 72;
        public double HeaderDistance { get; set; } = 36;
        public bool DifferentFirstPageHeaderFooter { get; set; }

        private double ShortSide => PaperSize == PaperSize.A3 ? 841.9 : 595.3;
        private double LongSide => PaperSize == PaperSize.A3 ? 1190.55 : 841.9;

        internal PageSetup Clone() => (PageSetup)MemberwiseClone();
    }

    /// <summary>The vendor's licence; this replacement needs none and reads nothing from the stream.</summary>
    public sealed class License
    {
        public void SetLicense(System.IO.Stream stream)
        {
        }
    }
}
