/*
 * Renders a two-dimensional grid of blocks as a Word table through an Aspose DocumentBuilder.
 * ApplyTo builds the table cell by cell, applying per-cell shading, widths, heading rows and
 * keep-with-next rules. Once the table is closed, it sets table-wide spacing, borders, merges and
 * fixed widths. MergeCells turns each requested rectangle of cells into one merged region by
 * setting horizontal and vertical merge flags.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using LineStyle = Aspose.Words.LineStyle;

internal sealed class TableGridWriter : Block2
{
    /// <summary>
    /// Only stores the settings; nothing is rendered until ApplyTo. cellColors and columnWidths may
    /// be null or smaller than the grid, and mergedRanges may be null.
    /// </summary>
    public TableGridWriter(Block2[,] cells, Color[,] cellColors, ValueTuple<bool, double>[] columnWidths, int headerRowCount, bool allowBreakAcrossPages, Color borderColor, ValueTuple<int, int, int, int>[] mergedRanges = null, LineStyle borderStyle = LineStyle.Single, double borderWidth = 0.5, double cellSpacing = 0.0, bool baseFlag = false, CellVerticalAlignment verticalAlignment = CellVerticalAlignment.Top, bool fixedColumnWidths = false, double tablePadding = 0.5, double cellPadding = 0.5)
        : base(baseFlag)
    {
        this.cells = cells;
        this.cellColors = cellColors;
        this.columnWidths = columnWidths;
        this.headerRowCount = headerRowCount;
        this.allowBreakAcrossPages = allowBreakAcrossPages;
        this.mergedRanges = mergedRanges;
        this.verticalAlignment = verticalAlignment;
        this.cellSpacing = cellSpacing;
        this.borderColor = borderColor;
        this.borderStyle = borderStyle;
        this.borderWidth = borderWidth;
        this.fixedColumnWidths = fixedColumnWidths;
        this.tablePadding = tablePadding;
        this.cellPadding = cellPadding;
    }

    /// <summary>
    /// The grid's dimensions come from cells alone, so every row gets the same number of cells.
    /// </summary>
    internal override void ApplyTo(DocumentBuilder builder, BuildContext context)
    {
        Table table = builder.StartTable();
        Cell cell = null;
        for (int i = 0; i < this.cells.GetLength(0); i++)
        {
            for (int j = 0; j < this.cells.GetLength(1); j++)
            {
                cell = builder.InsertCell();
                if (cell != null)
                {
                    cell.CellFormat.VerticalAlignment = this.verticalAlignment;
                }
                // Table-wide width and padding are set once, right after the first cell is
                // inserted, so the table already has a row when they are applied.
                if (i == 0 && j == 0)
                {
                    table.PreferredWidth = PreferredWidth.FromPercent(100.0);
                    table.BottomPadding = this.tablePadding;
                    table.TopPadding = this.tablePadding;
                    table.LeftPadding = this.tablePadding;
                    table.RightPadding = this.tablePadding;
                }
                builder.CellFormat.SetPaddings(this.cellPadding, this.cellPadding, this.cellPadding, this.cellPadding);
                cell.ParentRow.RowFormat.AllowBreakAcrossPages = this.allowBreakAcrossPages;
                // Builder cell formatting carries over to later cells, so a cell outside the
                // colour grid keeps the shading that was set last.
                if (this.cellColors != null && i < this.cellColors.GetLength(0) && j < this.cellColors.GetLength(1))
                {
                    builder.CellFormat.Shading.BackgroundPatternColor = this.cellColors[i, j];
                }
                // Rows with an index below headerRowCount are marked as heading rows, which repeat
                // at the top of each page the table spans. The flag is cleared for other rows
                // because builder row format persists.
                if (i < this.headerRowCount)
                {
                    builder.RowFormat.HeadingFormat = true;
                }
                else
                {
                    builder.RowFormat.HeadingFormat = false;
                }
                // Width entries are (isPercent, value): (true, 25) gives 25 percent and (false,
                // 72) gives 72 points. A negative value or a missing entry gives automatic width.
                if (this.columnWidths != null && j < this.columnWidths.Length && this.columnWidths[j].Item2 >= 0.0)
                {
                    builder.CellFormat.PreferredWidth = (this.columnWidths[j].Item1 ? PreferredWidth.FromPercent(this.columnWidths[j].Item2) : PreferredWidth.FromPoints(this.columnWidths[j].Item2));
                }
                else
                {
                    builder.CellFormat.PreferredWidth = PreferredWidth.Auto;
                }
                // A null block still yields an empty cell, so the row keeps its full column count.
                if (this.cells[i, j] != null)
                {
                    this.cells[i, j].ApplyTo(builder, null);
                }
                else
                {
                    builder.Write(string.Empty);
                }
                // When page breaks are disallowed, paragraphs are kept with the next one. The
                // end-of-cell paragraphs of the last row are left out, so the table is not chained
                // to the text after it.
                cell.EnsureMinimum();
                foreach (Node node in cell.Paragraphs)
                {
                    Paragraph paragraph = (Paragraph)node;
                    if (i != this.cells.GetLength(0) - 1 || !paragraph.IsEndOfCell)
                    {
                        paragraph.ParagraphFormat.KeepWithNext = !this.allowBreakAcrossPages;
                    }
                }
            }
            builder.EndRow();
        }
        builder.EndTable();
        // Cell spacing is switched on only for a positive value and is applied to the finished
        // table.
        if (this.cellSpacing > 0.0)
        {
            table.AllowCellSpacing = true;
            table.CellSpacing = this.cellSpacing;
        }
        table.SetBorders(this.borderStyle, this.borderWidth, this.borderColor);
        // Mergue de Cells
        var merge = this.mergedRanges;
        if (merge != null)
        {
            foreach (ValueTuple<int, int, int, int> valueTuple in merge)
            {
                this.MergeCells(table.Rows[valueTuple.Item1].Cells[valueTuple.Item2], table.Rows[valueTuple.Item3].Cells[valueTuple.Item4], false);
            }
        }
        // Fixed column widths are applied last, after borders and merges.
        if (this.fixedColumnWidths)
        {
            table.AutoFit(AutoFitBehavior.FixedColumnWidths);
        }
    }

    /// <summary>
    /// Works on positions, with X as the cell's index within its row and Y as the row's index in
    /// the table. The corners may come in any order: start (row 2, column 3) and end (row 0, column
    /// 1) give a rectangle from column 1, row 0, three cells wide and three high.
    /// </summary>
    internal void MergeCells(Cell startCell, Cell endCell, bool mergeContent)
    {
        Table parentTable = startCell.ParentRow.ParentTable;
        Point point = new Point(startCell.ParentRow.IndexOf(startCell), parentTable.IndexOf(startCell.ParentRow));
        Point point2 = new Point(endCell.ParentRow.IndexOf(endCell), parentTable.IndexOf(endCell.ParentRow));
        Rectangle rectangle = new Rectangle((point.X < point2.X) ? point.X : point2.X, (point.Y < point2.Y) ? point.Y : point2.Y, Math.Abs(point2.X - point.X) + 1, Math.Abs(point2.Y - point.Y) + 1);
        Cell cell = null;
        foreach (object obj in parentTable.Rows)
        {
            Row row = (Row)obj;
            foreach (object obj2 in row.Cells)
            {
                Cell cell2 = (Cell)obj2;
                Point point3 = new Point(row.IndexOf(cell2), parentTable.IndexOf(row));
                if (rectangle.Contains(point3))
                {
                    // The first covered cell met in row order is the top-left one. With
                    // mergeContent, the other covered cells' nodes are copied into it.
                    if (cell == null)
                    {
                        cell = cell2;
                    }
                    else if (mergeContent)
                    {
                        foreach (Node node in cell2.ChildNodes)
                        {
                            cell.AppendChild(node.Clone(true));
                        }
                    }
                    // Cells in the rectangle's first column start the horizontal merge and the
                    // rest continue it. Cells in its top row start the vertical merge in the same
                    // way, so only the top-left cell has both flags set to First.
                    cell2.CellFormat.HorizontalMerge = ((point3.X == rectangle.X) ? CellMerge.First : CellMerge.Previous);
                    cell2.CellFormat.VerticalMerge = ((point3.Y == rectangle.Y) ? CellMerge.First : CellMerge.Previous);
                }
            }
        }
    }

    /// <summary>
    /// Rows whose index is below this count become heading rows.
    /// </summary>
    private int headerRowCount;

    private Block2[,] cells;

    private bool allowBreakAcrossPages;

    private ValueTuple<bool, double>[] columnWidths;

    private Color[,] cellColors;

    private double cellSpacing;

    private Color borderColor;

    private LineStyle borderStyle;

    private double borderWidth;

    private ValueTuple<int, int, int, int>[] mergedRanges;

    private CellVerticalAlignment verticalAlignment;

    private bool fixedColumnWidths;

    private double tablePadding;

    private double cellPadding;

    private static Color defaultColor = Color.Black;
}
