// Stand-in for Aspose.Cells (a paid library, not to be used): a workbook kept in memory (sheets,
// cell values and styles, merges, pictures) and written on Save: Excel files through ClosedXML, PDF
// through PDFsharp (each sheet's cell text as a table, by way of the Aspose.Words stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public enum SaveFormat { Xlsx, Pdf }

    public sealed class Workbook
    {
        /// <summary>A new workbook holds one empty sheet.</summary>
        public Workbook()
        {
            Worksheets.Add("Sheet1");
        }

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        public void Save(string fileName, SaveFormat saveFormat)
        {
            if (saveFormat == SaveFormat.Pdf)
            {
                ToDocument().Save(fileName, Aspose.Words.SaveFormat.Pdf);
                return;
            }
            using (var book = new XLWorkbook())
            {
                foreach (Worksheet sheet in Worksheets)
                {
                    sheet.WriteTo(book.Worksheets.Add(sheet.Name));
                }
                book.SaveAs(fileName);
            }
        }

        // Each sheet becomes its name as a heading, its used range as a table, then its pictures.
        private Aspose.Words.Document ToDocument()
        {
            var doc = new Aspose.Words.Document();
            var builder = new Aspose.Words.DocumentBuilder(doc);
            foreach (Worksheet sheet in Worksheets)
            {
                builder.Font.Bold = true;
                builder.Writeln(sheet.Name);
                builder.Font.Bold = false;
                if (sheet.Cells.Used.Any())
                {
                    int lastRow = sheet.Cells.Used.Keys.Max(k => k.row);
                    int lastColumn = sheet.Cells.Used.Keys.Max(k => k.column);
                    builder.StartTable();
                    for (int row = 0; row <= lastRow; row++)
                    {
                        for (int column = 0; column <= lastColumn; column++)
                        {
                            builder.InsertCell();
                            builder.Write(sheet.Cells.Used.TryGetValue((row, column), out Cell cell) ? cell.Text : string.Empty);
                        }
                        builder.EndRow();
                    }
                    builder.EndTable();
                }
                foreach (var picture in sheet.Pictures.Items)
                {
                    using (var image = System.Drawing.Image.FromStream(new MemoryStream(picture.bytes)))
                    {
                        builder.InsertImage(image);
                    }
                    builder.Writeln();
                }
            }
            return doc;
        }
    }

    public sealed class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        public Worksheet this[int index] => sheets[index];

        public Worksheet Add(string sheetName)
        {
            var sheet = new Worksheet { Name = sheetName };
            sheets.Add(sheet);
            return sheet;
        }

        public IEnumerator<Worksheet> GetEnumerator() => sheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => sheets.GetEnumerator();
    }

    public sealed class Worksheet
    {
        private bool autoFitColumns;

        internal Worksheet()
        {
        }

        public string Name { get; set; }

        public Cells Cells { get; } = new Cells();

        public PictureCollection Pictures { get; } = new PictureCollection();

        /// <summary>Widens the columns to their contents when the file is written.</summary>
        public void AutoFitColumns()
        {
            autoFitColumns = true;
        }

        internal void WriteTo(IXLWorksheet target)
        {
            foreach (var entry in Cells.Used)
            {
                IXLCell cell = target.Cell(entry.Key.row + 1, entry.Key.column + 1);
                Cell source = entry.Value;
                if (source.Value is double number)
                {
                    cell.Value = number;
                }
                else
                {
                    cell.Value = source.Text;
                }
                Style style = source.Style;
                cell.Style.Font.FontName = style.Font.Name;
                cell.Style.Font.FontSize = style.Font.Size;
                cell.Style.Font.Bold = style.Font.IsBold;
                if (style.HorizontalAlignment == TextAlignmentType.Center)
                {
                    cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                }
                if (!style.BackgroundColor.IsEmpty)
                {
                    cell.Style.Fill.BackgroundColor = XLColor.FromColor(style.BackgroundColor);
                }
                foreach (var border in style.Borders)
                {
                    XLBorderStyleValues line = border.Value.line == CellBorderType.Medium ? XLBorderStyleValues.Medium : XLBorderStyleValues.None;
                    XLColor color = XLColor.FromColor(border.Value.color);
                    switch (border.Key)
                    {
                        case BorderType.TopBorder: cell.Style.Border.TopBorder = line; cell.Style.Border.TopBorderColor = color; break;
                        case BorderType.BottomBorder: cell.Style.Border.BottomBorder = line; cell.Style.Border.BottomBorderColor = color; break;
                        case BorderType.LeftBorder: cell.Style.Border.LeftBorder = line; cell.Style.Border.LeftBorderColor = color; break;
                        case BorderType.RightBorder: cell.Style.Border.RightBorder = line; cell.Style.Border.RightBorderColor = color; break;
                    }
                }
            }
            foreach (var (row, column, rows, columns) in Cells.Merges)
            {
                target.Range(row + 1, column + 1, row + rows, column + columns).Merge();
            }
            if (autoFitColumns)
            {
                target.Columns().AdjustToContents();
            }
            foreach (var (row, column, bytes) in Pictures.Items)
            {
                target.AddPicture(new MemoryStream(bytes)).MoveTo(target.Cell(row + 1, column + 1));
            }
        }
    }

    /// <summary>The cells of a sheet, by zero-based row and column.</summary>
    public sealed class Cells
    {
        internal readonly Dictionary<(int row, int column), Cell> Used = new Dictionary<(int, int), Cell>();
        internal readonly List<(int row, int column, int rows, int columns)> Merges = new List<(int, int, int, int)>();

        public Cell this[int row, int column]
        {
            get
            {
                if (!Used.TryGetValue((row, column), out Cell cell))
                {
                    cell = new Cell();
                    Used[(row, column)] = cell;
                }
                return cell;
            }
        }

        public void Merge(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            Merges.Add((firstRow, firstColumn, totalRows, totalColumns));
        }
    }

    public sealed class Cell
    {
        internal Cell()
        {
        }

        /// <summary>A string, or a double when PutValue converted the text to a number.</summary>
        internal object Value { get; private set; }

        internal Style Style { get; private set; } = new Style();

        internal string Text => Value is double number ? number.ToString(CultureInfo.CurrentCulture) : (string)Value ?? string.Empty;

        public void PutValue(string stringValue)
        {
            Value = stringValue;
        }

        /// <summary>With isConverted, text that reads as a number is stored as that number.</summary>
        public void PutValue(string stringValue, bool isConverted)
        {
            Value = isConverted && double.TryParse(stringValue, NumberStyles.Float, CultureInfo.CurrentCulture, out double number) ? number : (object)stringValue;
        }

        public Style GetStyle() => Style.Clone();

        public void SetStyle(Style style)
        {
            Style = style.Clone();
        }
    }

    public sealed class PictureCollection
    {
        internal readonly List<(int row, int column, byte[] bytes)> Items = new List<(int, int, byte[])>();

        /// <summary>Adds the picture read from the stream with its top left corner at that cell.</summary>
        public int Add(int upperLeftRow, int upperLeftColumn, Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            Items.Add((upperLeftRow, upperLeftColumn, copy.ToArray()));
            return Items.Count - 1;
        }
    }
}
