// Stand-in for Aspose.Cells (a paid library, not to be used): the cell style that 001_App reads
// from a cell, changes and sets back (font, alignment, borders, background), written from its callers.
using System.Collections.Generic;
using System.Drawing;

namespace Aspose.Cells
{
    public enum BorderType { TopBorder, BottomBorder, LeftBorder, RightBorder }

    public enum CellBorderType { None, Medium }

    public enum TextAlignmentType { General, Center }

    public sealed class Font
    {
        public string Name { get; set; } = "Calibri";
        public double Size { get; set; } = 11;
        public bool IsBold { get; set; }
    }

    public sealed class Style
    {
        internal readonly Dictionary<BorderType, (CellBorderType line, Color color)> Borders = new Dictionary<BorderType, (CellBorderType, Color)>();

        public Font Font { get; private set; } = new Font();
        public TextAlignmentType HorizontalAlignment { get; set; }
        public Color BackgroundColor { get; set; } = Color.Empty;

        public void SetBorder(BorderType borderEdge, CellBorderType borderStyle, Color borderColor)
        {
            Borders[borderEdge] = (borderStyle, borderColor);
        }

        /// <summary>A separate copy, as GetStyle hands out.</summary>
        internal Style Clone()
        {
            var copy = new Style
            {
                Font = new Font { Name = Font.Name, Size = Font.Size, IsBold = Font.IsBold },
                HorizontalAlignment = HorizontalAlignment,
                BackgroundColor = BackgroundColor,
            };
            foreach (var border in Borders)
            {
                copy.Borders[border.Key] = border.Value;
            }
            return copy;
        }
    }

    /// <summary>The vendor's licence; this replacement needs none and reads nothing from the stream.</summary>
    public sealed class License
    {
        public void SetLicense(System.IO.Stream stream)
        {
        }
    }
}
