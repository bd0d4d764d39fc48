using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using Dialogs;
using PrilaFens;
using LineStyle = Aspose.Words.LineStyle;

/// <summary>
/// A booklet block that writes the first worksheet of an Excel workbook (the booklet window's
/// "add Excel" button) as a table: one report row per sheet row, the first row as the header.
/// The workbook is read as the Office Open XML package it is (.xlsx): its shared texts and the
/// cell values of the first sheet.
/// </summary>
[Serializable]
internal sealed class ExcelLoader : FileBlock
{
    private static readonly XNamespace SheetNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

    internal ExcelLoader(BlockOwner owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts) : base(owner, command, binder, hosts)
    {
    }

    internal override BaseNode CreateCopy(BlockOwner owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateInstance(owner, command, binder);
    }

    internal static BaseNode CreateInstance(BlockOwner owner, AnnotationToolCommand command, BinderBase binder)
    {
        return new ExcelLoader(owner, command, binder, Array.Empty<ICalcerHost>());
    }

    protected override void WriteFile(ReportBuilder builder, string path, BuildContext context)
    {
        List<string[]> rows = ReadFirstSheet(path);
        if (rows.Count == 0)
        {
            return;
        }
        int columnCount = rows.Max(row => row.Length);
        if (columnCount == 0)
        {
            return;
        }
        Block2[,] cells = new Block2[rows.Count, columnCount];
        Color[,] colors = new Color[rows.Count, columnCount];
        for (int row = 0; row < rows.Count; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                string text = column < rows[row].Length ? rows[row][column] : string.Empty;
                cells[row, column] = new ParagraphElement(text ?? string.Empty, context, false, false, 0);
                // The header row in the colour the other booklet tables give theirs.
                colors[row, column] = row == 0 ? Color.FromArgb(0, 191, 255) : Color.White;
            }
        }
        builder.AddBlock(new TableGridWriter(cells, colors, null, 1, false, Color.Black, null, LineStyle.Single, 0.5, 0d, false, CellVerticalAlignment.Center, false, 0.5, 0.5));
        builder.AddText(string.Empty, context, true, false, 0);
    }

    /// <summary>
    /// The texts of the first worksheet by row and column (empty cells as empty texts); rows the
    /// sheet leaves out are left out.
    /// </summary>
    private static List<string[]> ReadFirstSheet(string path)
    {
        List<string[]> rows = new List<string[]>();
        using (ZipArchive package = ZipFile.OpenRead(path))
        {
            List<string> shared = new List<string>();
            ZipArchiveEntry sharedEntry = package.GetEntry("xl/sharedStrings.xml");
            if (sharedEntry != null)
            {
                using (Stream stream = sharedEntry.Open())
                {
                    // A shared text is the text of its runs joined, or its one text.
                    shared.AddRange(XDocument.Load(stream).Root.Elements(SheetNamespace + "si")
                        .Select(item => string.Concat(item.Descendants(SheetNamespace + "t").Select(t => t.Value))));
                }
            }
            ZipArchiveEntry sheetEntry = package.GetEntry("xl/worksheets/sheet1.xml")
                ?? package.Entries.Where(entry => entry.FullName.StartsWith("xl/worksheets/", StringComparison.OrdinalIgnoreCase) && entry.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)).OrderBy(entry => entry.FullName).FirstOrDefault();
            if (sheetEntry == null)
            {
                return rows;
            }
            using (Stream stream = sheetEntry.Open())
            {
                XElement sheetData = XDocument.Load(stream).Root.Element(SheetNamespace + "sheetData");
                if (sheetData == null)
                {
                    return rows;
                }
                foreach (XElement row in sheetData.Elements(SheetNamespace + "row"))
                {
                    SortedDictionary<int, string> values = new SortedDictionary<int, string>();
                    int next = 0;
                    foreach (XElement cell in row.Elements(SheetNamespace + "c"))
                    {
                        string reference = (string)cell.Attribute("r");
                        int column = reference == null ? next : ColumnIndex(reference);
                        next = column + 1;
                        values[column] = CellText(cell, shared);
                    }
                    string[] texts = new string[values.Count == 0 ? 0 : values.Keys.Max() + 1];
                    for (int column = 0; column < texts.Length; column++)
                    {
                        texts[column] = values.TryGetValue(column, out string text) ? text : string.Empty;
                    }
                    rows.Add(texts);
                }
            }
        }
        return rows;
    }

    /// <summary>The zero-based column of a cell reference ("C7" gives 2).</summary>
    private static int ColumnIndex(string reference)
    {
        int column = 0;
        foreach (char letter in reference.TakeWhile(char.IsLetter))
        {
            column = column * 26 + (char.ToUpperInvariant(letter) - 'A' + 1);
        }
        return Math.Max(0, column - 1);
    }

    private static string CellText(XElement cell, List<string> shared)
    {
        string type = (string)cell.Attribute("t");
        if (type == "inlineStr")
        {
            return string.Concat(cell.Descendants(SheetNamespace + "t").Select(t => t.Value));
        }
        string value = (string)cell.Element(SheetNamespace + "v") ?? string.Empty;
        if (type == "s")
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index) && index >= 0 && index < shared.Count ? shared[index] : string.Empty;
        }
        if (type == "b")
        {
            return value == "1" ? bool.TrueString : bool.FalseString;
        }
        // Numbers are shown in the current culture, as the sheet shows them; other values as stored.
        if ((type == null || type == "n") && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
        {
            return number.ToString(CultureInfo.CurrentCulture);
        }
        return value;
    }
}
