// Stand-in for Aspose.Words.Tables (a paid library, not to be used): tables, rows and cells of the
// in-memory document, with the formats and merges that 001_App sets, written from its callers.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Aspose.Words.Tables
{
    public enum CellMerge { None, First, Previous }

    public enum CellVerticalAlignment { Top, Center }

    public enum AutoFitBehavior { FixedColumnWidths }

    /// <summary>A width in percent of the available width, in points, or automatic.</summary>
    public sealed class PreferredWidth
    {
        private PreferredWidth(bool isPercent, double value)
        {
            IsPercent = isPercent;
            Value = value;
        }

        internal bool IsPercent { get; }

        /// <summary>Percent or points; negative for automatic.</summary>
        internal double Value { get; }

        public static PreferredWidth Auto { get; } = new PreferredWidth(false, -1);

        public static PreferredWidth FromPercent(double percent) => new PreferredWidth(true, percent);

        public static PreferredWidth FromPoints(double points) => new PreferredWidth(false, points);
    }

    public sealed class Shading
    {
        public Color BackgroundPatternColor { get; set; } = Color.Empty;
    }

    public sealed class CellFormat
    {
        public Shading Shading { get; private set; } = new Shading();
        public PreferredWidth PreferredWidth { get; set; } = PreferredWidth.Auto;
        public CellVerticalAlignment VerticalAlignment { get; set; }
        public CellMerge HorizontalMerge { get; set; }
        public CellMerge VerticalMerge { get; set; }
        internal double LeftPadding { get; private set; } = 5.4;
        internal double TopPadding { get; private set; }
        internal double RightPadding { get; private set; } = 5.4;
        internal double BottomPadding { get; private set; }

        public void SetPaddings(double left, double top, double right, double bottom)
        {
            LeftPadding = left;
            TopPadding = top;
            RightPadding = right;
            BottomPadding = bottom;
        }

        internal CellFormat Clone()
        {
            var copy = (CellFormat)MemberwiseClone();
            copy.Shading = new Shading { BackgroundPatternColor = Shading.BackgroundPatternColor };
            return copy;
        }
    }

    public sealed class RowFormat
    {
        public bool AllowBreakAcrossPages { get; set; } = true;
        public bool HeadingFormat { get; set; }

        internal RowFormat Clone() => (RowFormat)MemberwiseClone();
    }

    public sealed class Table : CompositeNode
    {
        internal Table()
        {
        }

        public IReadOnlyList<Row> Rows => Children.OfType<Row>().ToList();
        public PreferredWidth PreferredWidth { get; set; } = PreferredWidth.Auto;
        public double TopPadding { get; set; }
        public double BottomPadding { get; set; }
        public double LeftPadding { get; set; } = 5.4;
        public double RightPadding { get; set; } = 5.4;
        public bool AllowCellSpacing { get; set; }
        public double CellSpacing { get; set; }
        internal LineStyle BorderStyle { get; private set; } = LineStyle.Single;
        internal double BorderWidth { get; private set; } = 0.5;
        internal Color BorderColor { get; private set; } = Color.Black;
        internal bool FixedColumnWidths { get; private set; }

        public int IndexOf(Row row) => Children.OfType<Row>().ToList().IndexOf(row);

        public void SetBorders(LineStyle lineStyle, double lineWidth, Color color)
        {
            BorderStyle = lineStyle;
            BorderWidth = lineWidth;
            BorderColor = color;
        }

        public void AutoFit(AutoFitBehavior behavior)
        {
            FixedColumnWidths = behavior == AutoFitBehavior.FixedColumnWidths;
        }

        public override Node Clone(bool isCloneChildren)
        {
            var copy = new Table
            {
                PreferredWidth = PreferredWidth, TopPadding = TopPadding, BottomPadding = BottomPadding, LeftPadding = LeftPadding,
                RightPadding = RightPadding, AllowCellSpacing = AllowCellSpacing, CellSpacing = CellSpacing, FixedColumnWidths = FixedColumnWidths,
            };
            copy.SetBorders(BorderStyle, BorderWidth, BorderColor);
            return CloneChildrenInto(copy, isCloneChildren);
        }
    }

    public sealed class Row : CompositeNode
    {
        internal Row(RowFormat format)
        {
            RowFormat = format;
        }

        public RowFormat RowFormat { get; }
        public IReadOnlyList<Cell> Cells => Children.OfType<Cell>().ToList();
        public Table ParentTable => ParentNode as Table;

        public int IndexOf(Cell cell) => Children.OfType<Cell>().ToList().IndexOf(cell);

        public override Node Clone(bool isCloneChildren) => CloneChildrenInto(new Row(RowFormat.Clone()), isCloneChildren);
    }

    public sealed class Cell : CompositeNode
    {
        internal Cell(CellFormat format)
        {
            CellFormat = format;
        }

        public CellFormat CellFormat { get; }
        public Row ParentRow => ParentNode as Row;
        public IReadOnlyList<Paragraph> Paragraphs => Children.OfType<Paragraph>().ToList();

        /// <summary>Gives an empty cell the one paragraph every cell must have.</summary>
        public void EnsureMinimum()
        {
            if (!Children.OfType<Paragraph>().Any())
            {
                AppendChild(new Paragraph(new ParagraphFormat()));
            }
        }

        public override Node Clone(bool isCloneChildren) => CloneChildrenInto(new Cell(CellFormat.Clone()), isCloneChildren);
    }
}
