/*
 * Turns report data into finished output. It renders a list entry to a WPF image, loads an
 * embedded image resource as a GDI+ bitmap, and joins arrays. It also writes text, headings and
 * tables through an Aspose.Words DocumentBuilder, and writes a numbered table into an Aspose.Cells
 * worksheet. Font and paragraph settings live on the DocumentBuilder and carry over from one call
 * to the next, so each helper sets every property it relies on, and sets it only when it differs.
 * The table writers format each cell through WriteFormattedText, which aligns text through
 * ApplyAlignment. Both record-table writers read entry 4 of WinMain.winMainThis._points to decide
 * whether to stop after two data rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using Aspose.Cells;
using Aspose.Words;
using Aspose.Words.Fields;
using PrilaFens;
using BorderType = Aspose.Cells.BorderType;
using Color = System.Drawing.Color;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using Orientation = Aspose.Words.Orientation;
using PaperSize = Aspose.Words.PaperSize;
using ParagraphAlignment = Aspose.Words.ParagraphAlignment;

/// <summary>
/// Stateless holder for static helpers; all shared state lives in the builder, worksheet or main
/// window passed in or read.
/// </summary>
internal sealed class DocumentHelpers
{
    /// <summary>
    /// Lays out b on a white portrait A3 ReportBuilder with margin m on every side, draws it into a
    /// bitmap p wide, and returns it as a WPF BitmapImage. Returns null if any step throws.
    /// </summary>
    internal static BitmapImage RenderBitmapImage(ListEntry b,
        RenderOptions e, string i, int m, double p, double r)
    {
        ReportBuilder z = new ReportBuilder(Color.White, Orientation.Portrait, PaperSize.A3, (m, m, m, m));
        // The value Render returns sets the bitmap height below.
        double by = b.Render(z, string.Empty, false, new BuildContext(), e, 0);
        float da = 1.25f;
        // Height grows with the rendered value but never falls below r: with r = 100, a value of
        // 16 gives 16 / 8 * 100 = 200, while a value of 4 gives 50, so 100 is used.
        double @as = Math.Max(r, by / 8 * r);

        try
        {
            // Width and height are truncated to whole pixels.
            using (var bit = new Bitmap((int)p, (int)@as))
            using (var graphics = Graphics.FromImage(bit))
            {
                // Drawing coordinates after this line are in points rather than pixels.
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // Fills the background first so that areas the renderer leaves untouched come out
                // white, not transparent.
                graphics.FillRectangle(Brushes.White, 0, 0, (float)p, (float)@as);
                z.RenderToScale(0, graphics, -695f, 0, da);

                MemoryStream stream = new MemoryStream();
                bit.Save(stream, ImageFormat.Bmp);
                // Save leaves the stream at its end, so it is rewound for BitmapImage to read from
                // the first byte.
                stream.Position = 0;
                var result = new BitmapImage();
                result.BeginInit();
                result.StreamSource = stream;
                result.EndInit();
                return result;
            }
        }
        catch { }


        return null;
    }

    /// <summary>
    /// Builds a pack URI naming resource b inside the executing assembly, re-encodes the decoded
    /// image as a single-frame PNG in memory, and wraps those bytes as a System.Drawing.Bitmap.
    /// </summary>
    internal static Bitmap LoadEmbeddedBitmap(string b)
    {
        BitmapImage bi3 = new BitmapImage(new Uri($"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + $";component/" + b, UriKind.Absolute));
        PngBitmapEncoder encoder = new PngBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(bi3));
        // Not disposed here: a System.Drawing.Bitmap made from a stream needs that stream for as
        // long as the image is used.
        MemoryStream ms = new MemoryStream();
        encoder.Save(ms);
        ms.Flush();
        return new Bitmap(ms);
    }

    /// <summary>
    /// Stacks the rows of e under the rows of b. If either array is null the other is returned as
    /// is, so two nulls give null. The column count comes from b: a 2×3 b and a 1×3 e give a 3×3
    /// result, with e's row 0 at row 2.
    /// </summary>
    internal static T[,] Concat<T>(T[,] b, T[,] e)
    {
        if (e == null)
        {
            return b;
        }
        else if (b == null)
        {
            return e;
        }
        else
        {
            int i = b.GetLength(0);
            int m = b.GetLength(1);
            int p = e.GetLength(0);
            int r = e.GetLength(1);
            T[,] s = new T[i + p, m];
            for (int x = 0; x < i; x++)
            {

                for (int y = 0; y < m; y++)
                {
                    s[x, y] = b[x, y];
                }
            }
            // Row z of the result takes row z − i of e, so e's rows start right after b's last
            // row.
            for (int z = i; z < i + p; z++)
            {

                for (int @as = 0; @as < r; @as++)
                {
                    s[z, @as] = e[z - i, @as];
                }
            }
            return s;
        }
    }

    /// <summary>
    /// Returns b followed by e in a new array. A null on either side returns the other unchanged,
    /// and both null give null. For example, [1,2] and [3] give [1,2,3].
    /// </summary>
    internal static T[] Concat<T>(T[] b, T[] e)
    {
        if (e == null)
        {
            return b;
        }
        else if (b == null)
        {
            return e;
        }
        else
        {
            int i = b.GetLength(0);
            int p = e.GetLength(0);
            T[] r = new T[i + p];
            for (int m = 0; m < i; m++)
            {
                r[m] = b[m];
            }
            for (int z = i; z < i + p; z++)
            {
                r[z] = e[z - i];
            }
            return r;
        }
    }

    internal static void WriteEmptyParagraph(DocumentBuilder b, string e)
    {
        return;
    }

    // This section deals with formatting styles and colors for various report objects

    internal static void WriteHeading(DocumentBuilder b, string e)
    {
        // Arial, size 20, not bold, black, kept with the next paragraph. Writeln then ends the
        // heading paragraph so that following text starts a new one.
        WriteFormattedText(b, e, "Arial", "", 20, false, true, Color.Black, true, null);
        b.ParagraphFormat.KeepWithNext = true;
        b.Writeln();
    }

    /// <summary>
    /// Turns the flag s into both an alignment and the bidi flag. Traced through ApplyAlignment, s
    /// = true passes Left with bidi on, which is stored as Right. s = false passes Right with bidi
    /// off, which is also stored as Right.
    /// </summary>
    internal static void WriteFormattedText(DocumentBuilder b, string e, string i, string m, double p, bool r, bool s, Color x, bool y, SettingItem z)
    {
        if (s)
        {
            WriteFormattedText(b, e, i, m, p, r, ParagraphAlignment.Left, s, x, y, z);
        }
        else
        {
            WriteFormattedText(b, e, i, m, p, r, ParagraphAlignment.Right, s, x, y, z);
        }
    }

    /// <summary>
    /// The short form the punch report writes its lines with: text, fonts, size and bold, with
    /// the alignment and colour named; the text is left to right and not kept with the next line.
    /// </summary>
    internal static void WriteFormattedText(DocumentBuilder b, string e, string i, string m, double p, bool r, ParagraphAlignment alignment, Color colour)
    {
        WriteFormattedText(b, e, i, m, p, r, alignment, false, colour, false, null);
    }

    internal static void WriteFormattedText(DocumentBuilder b, string e, string i, string m, double p, bool r, ParagraphAlignment s, bool x, Color y, bool z, SettingItem @as)
    {
        b.ParagraphFormat.KeepWithNext = z;
        // Each property is compared first and assigned only when it differs, so a run of cells
        // with the same format leaves the builder's font untouched.
        if (b.Font.Color != y)
        {
            b.Font.Color = y;
        }
        if (b.Font.Size != p)
        {
            b.Font.Size = p;
        }
        if (b.Font.SizeBi != p)
        {
            b.Font.SizeBi = p;
        }
        if (r && !b.Font.Bold)
        {
            b.Font.Bold = true;
        }
        else if (!r && b.Font.Bold)
        {
            b.Font.Bold = false;
        }
        if (r && !b.Font.BoldBi)
        {
            b.Font.BoldBi = true;
        }
        else if (!r && b.Font.BoldBi)
        {
            b.Font.BoldBi = false;
        }
        // The bidi flag is set on both the font and the current paragraph, so right-to-left layout
        // covers the paragraph as well as the run.
        if (x != b.Font.Bidi)
        {
            b.Font.Bidi = x;
            b.CurrentParagraph.ParagraphFormat.Bidi = x;
        }
        b.Font.Name = i;
        b.Font.NameFarEast = m;
        b.Font.NameBi = m;
        if (@as != null)
        {
            // The TC field carries text e as its entry. The omit-page-number flag, the type
            // identifier and the entry level all come from @as, so nothing visible is written.
            FieldTC baa = (FieldTC)b.InsertField(FieldType.FieldTOCEntry, true);
            baa.OmitPageNumber = @as.GetIsEnabled();
            baa.Text = e;
            baa.TypeIdentifier = @as.GetLabel();
            baa.EntryLevel = @as.GetValue();
            ApplyAlignment(b, s, x);
        }
        else
        {
            // Splits on CR and LF separately and drops empty pieces. So "a\r\n\r\nb" gives ["a",
            // "b"], and empty or all-newline text writes nothing at all.
            string[] array = e.Split(new char[]
            {
            '\r',
            '\n'
            }).Where((string n) => n != string.Empty && n != "\r" && n != "\n").ToArray<string>();
            int num = 0;
            foreach (string text in array)
            {
                ApplyAlignment(b, s, x);
                b.Write(text);
                ApplyAlignment(b, s, x);
                num++;
                // Lines after splitting are joined with a line-break character rather than a
                // paragraph break, so three lines give two line breaks and no trailing one.
                if (array.Length > 1 && num < array.Length)
                {
                    b.Write(ControlChar.LineBreak);

                }
            }
        }
    }

    /// <summary>
    /// Sets the builder's paragraph alignment. Left and Right are swapped when i (bidi) is true, so
    /// Left with bidi stores Right. Any other value is stored as given. The alignment is assigned
    /// only when it differs from the current one.
    /// </summary>
    internal static void ApplyAlignment(DocumentBuilder b, ParagraphAlignment e, bool i)
    {
        switch (e)
        {
            case ParagraphAlignment.Left:
                if (i && b.ParagraphFormat.Alignment != ParagraphAlignment.Right)
                {
                    b.ParagraphFormat.Alignment = ParagraphAlignment.Right;
                    return;
                }
                if (!i && b.ParagraphFormat.Alignment != ParagraphAlignment.Left)
                {
                    b.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                    return;
                }
                break;
            case ParagraphAlignment.Right:
                if (i && b.ParagraphFormat.Alignment != ParagraphAlignment.Left)
                {
                    b.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                    return;
                }
                if (!i && b.ParagraphFormat.Alignment != ParagraphAlignment.Right)
                {
                    b.ParagraphFormat.Alignment = ParagraphAlignment.Right;
                    return;
                }
                break;
            default:
                if (b.ParagraphFormat.Alignment != e)
                {
                    b.ParagraphFormat.Alignment = e;
                    return;
                }
                break;
        }
    }

    /// <summary>
    /// Applies the same font setup as WriteFormattedText without writing text or changing
    /// alignment, and always turns keep-with-next off.
    /// </summary>
    internal static void ApplyFontSettings(DocumentBuilder b, string e, string i, double m, bool p, bool r, Color s)
    {
        b.ParagraphFormat.KeepWithNext = false;
        if (b.Font.Color != s)
        {
            b.Font.Color = s;
        }
        if (b.Font.Size != m)
        {
            b.Font.Size = m;
        }
        if (b.Font.SizeBi != m)
        {
            b.Font.SizeBi = m;
        }
        if (p && !b.Font.Bold)
        {
            b.Font.Bold = true;
        }
        else if (!p && b.Font.Bold)
        {
            b.Font.Bold = false;
        }
        if (p && !b.Font.BoldBi)
        {
            b.Font.BoldBi = true;
        }
        else if (!p && b.Font.BoldBi)
        {
            b.Font.BoldBi = false;
        }
        if (r != b.Font.Bidi)
        {
            b.Font.Bidi = r;
            b.CurrentParagraph.ParagraphFormat.Bidi = r;
        }
        b.Font.Name = e;
        b.Font.NameFarEast = i;
        b.Font.NameBi = i;
    }

    /// <summary>
    /// Same mapping as ApplyAlignment: Left and Right are swapped when i is true, and other
    /// alignments pass through unchanged.
    /// </summary>
    internal static void ApplyParagraphAlignment(DocumentBuilder b, ParagraphAlignment e, bool i)
    {
        switch (e)
        {
            case ParagraphAlignment.Left:
                if (i && b.ParagraphFormat.Alignment != ParagraphAlignment.Right)
                {
                    b.ParagraphFormat.Alignment = ParagraphAlignment.Right;
                    return;
                }
                if (!i && b.ParagraphFormat.Alignment != ParagraphAlignment.Left)
                {
                    b.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                    return;
                }
                break;
            case ParagraphAlignment.Right:
                if (i && b.ParagraphFormat.Alignment != ParagraphAlignment.Left)
                {
                    b.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                    return;
                }
                if (!i && b.ParagraphFormat.Alignment != ParagraphAlignment.Right)
                {
                    b.ParagraphFormat.Alignment = ParagraphAlignment.Right;
                    return;
                }
                break;
            default:
                if (b.ParagraphFormat.Alignment != e)
                {
                    b.ParagraphFormat.Alignment = e;
                }
                break;
        }
    }

    /// <summary>
    /// Splits b into runs, each tagged true if it started on a character above U+00FF and false
    /// otherwise. A true run ends only at an ASCII letter, so spaces, digits and punctuation stay
    /// in it. For example, "αβ 12 cd" gives (true, "αβ 12 ") then (false, "cd"). An empty string
    /// gives no runs.
    /// </summary>
    internal static IEnumerable<(bool, string)> SplitRunsByScript(string b)
    {
        List<(bool, List<char>)> list = new List<(bool, List<char>)>();
        // The first run's tag comes from the first character. An empty string falls back to false.
        bool flag = b.Length > 0 && b[0] > 'ÿ';
        List<char> list2 = new List<char>();
        foreach (char c in b)
        {
            // The two ranges cover A–Z and a–z.
            if (flag && ((c > '@' && c < '[') || (c > '`' && c < '{')))
            {
                if (list2.Count > 0)
                {
                    list.Add((flag, list2));
                    list2 = new List<char>();
                }
                flag = false;
            }
            if (!flag && c > 'ÿ')
            {
                if (list2.Count > 0)
                {
                    list.Add((flag, list2));
                    list2 = new List<char>();
                }
                flag = true;
            }
            list2.Add(c);
        }
        // Flushes the last run, which the loop only closes when the script changes.
        if (list2.Count > 0)
        {
            list.Add((flag, list2));
            list2 = new List<char>();
        }
        // Each run's character list becomes a string as the result is enumerated.
        return from (bool, List<char>) _tup in list
               select (_tup.Item1, new string(_tup.Item2.ToArray()));
    }

    /// <summary>
    /// Writes a grey header row (ID, e, i, and p when p is not empty), then one white row per
    /// tuple, numbered from 1. Item3 gets a cell only when p is not empty, so header and data rows
    /// have the same number of cells.
    /// </summary>
    internal static void WriteRecordTable(DocumentBuilder b, string e, string i, string m, string p, IEnumerable<(string, string, string)> r)
    {
        b.StartTable();
        b.CellFormat.Shading.BackgroundPatternColor = Color.LightGray;
        b.InsertCell();
        WriteFormattedText(b, "ID", "Arial Narrow", "Times New Roman", 14, true, false, Color.Black, false, null);
        b.InsertCell();
        WriteFormattedText(b, e, "Arial Narrow", "Times New Roman", 14, true, false, Color.Black, false, null);
        b.InsertCell();
        WriteFormattedText(b, i, "Arial Narrow", "Times New Roman", 14, true, false, Color.Black, false, null);
        if (p != string.Empty)
        {
            b.InsertCell();
            WriteFormattedText(b, p, "Arial Narrow", "Times New Roman", 14, true, false, Color.Black, false, null);
        }
        // Rows are kept whole on one page.
        if (b.RowFormat.AllowBreakAcrossPages)
        {
            b.RowFormat.AllowBreakAcrossPages = false;
        }
        b.EndRow();
        b.CellFormat.Shading.BackgroundPatternColor = Color.White;
        int num = 1;
        foreach ((string, string, string) value in r)
        {
            b.InsertCell();
            WriteFormattedText(b, num.ToString(), "Arial Narrow", "Times New Roman", 14, false, false, Color.Black, false, null);
            b.InsertCell();
            WriteFormattedText(b, value.Item1, "Arial Narrow", "Times New Roman", 14, false, false, Color.Black, false, null);
            b.InsertCell();
            WriteFormattedText(b, value.Item2, "Arial Narrow", "Times New Roman", 14, false, false, Color.Black, false, null);
            if (p != string.Empty)
            {
                b.InsertCell();
                WriteFormattedText(b, value.Item3, "Arial Narrow", "Times New Roman", 14, false, false, Color.Black, false, null);
            }
            if (b.RowFormat.AllowBreakAcrossPages)
            {
                b.RowFormat.AllowBreakAcrossPages = false;
            }
            b.EndRow();
            // When entry 4 of _points is 0, the table stops after two data rows. The loop skips
            // this check at num 1; after row 2 it adds a one-cell continuation row and leaves the
            // loop.
            if (num > 1 && WinMain.winMainThis._points[4] == 0)
            {
                b.InsertCell();
                WriteFormattedText(b, "Continued on next page", "Arial Narrow", "Times New Roman", 14, false, false, Color.Black, false, null);
                b.EndRow();
                break;
            }
            num++;
        }
        b.EndTable();
        // Adds a paragraph after the table so that later writes do not go into its cells.
        b.Writeln();
    }

    // This section deals with the Excel report file

    internal static void WriteExcelTable(Worksheet b, string e, string i, string m, string p, string r, IEnumerable<(string, string, string)> s)
    {
        // Aspose.Cells indices start at zero, so row 1, column 1 places the title at B2. The
        // headers follow on row 3, and data from row 4.
        int n = 1;
        int num = 1;
        int num2 = (r != string.Empty) ? 4 : 3;
        // The title spans three columns, or four when r is given.
        b.Cells.Merge(n, num, 1, num2);
        Aspose.Cells.Style style = b.Cells[n, num].GetStyle();
        style.HorizontalAlignment = TextAlignmentType.Center;
        style.Font.Name = "Arial Narrow";
        style.Font.IsBold = true;
        style.SetBorder(BorderType.BottomBorder, CellBorderType.Medium, Color.Black);
        style.SetBorder(BorderType.TopBorder, CellBorderType.Medium, Color.Black);
        style.SetBorder(BorderType.LeftBorder, CellBorderType.Medium, Color.Black);
        style.SetBorder(BorderType.RightBorder, CellBorderType.Medium, Color.Black);
        // The style is applied to every cell of the merged range so that its border surrounds the
        // whole title.
        for (int j = 0; j < num2; j++)
        {
            b.Cells[n, num + j].SetStyle(style);
        }
        b.Cells[n, num].PutValue(e);
        // GetStyle returns a style object that only takes effect through SetStyle, so each header
        // cell is set explicitly.
        Aspose.Cells.Style style2 = b.Cells[n + 1, num].GetStyle();
        style2.HorizontalAlignment = TextAlignmentType.Center;
        style2.Font.Name = "Times New Roman";
        style2.Font.IsBold = true;
        style2.SetBorder(BorderType.BottomBorder, CellBorderType.Medium, Color.Black);
        style2.SetBorder(BorderType.TopBorder, CellBorderType.Medium, Color.Black);
        style2.SetBorder(BorderType.LeftBorder, CellBorderType.Medium, Color.Black);
        style2.SetBorder(BorderType.RightBorder, CellBorderType.Medium, Color.Black);
        b.Cells[n + 1, num].SetStyle(style2);
        b.Cells[n + 1, num].PutValue("ID");
        b.Cells[n + 1, num].SetStyle(style2);
        b.Cells[n + 1, num + 1].SetStyle(style2);
        b.Cells[n + 1, num + 1].PutValue(i);
        b.Cells[n + 1, num + 2].SetStyle(style2);
        b.Cells[n + 1, num + 2].PutValue(m);
        if (r != string.Empty)
        {
            b.Cells[n + 1, num + 3].SetStyle(style2);
            b.Cells[n + 1, num + 3].PutValue(r);
        }
        Aspose.Cells.Style style3 = b.Cells[n + 2, num].GetStyle();
        style3.BackgroundColor = Color.White;
        style3.Font.Name = "Arial Narrow";
        style3.SetBorder(BorderType.BottomBorder, CellBorderType.Medium, Color.Black);
        style3.SetBorder(BorderType.TopBorder, CellBorderType.Medium, Color.Black);
        style3.SetBorder(BorderType.LeftBorder, CellBorderType.Medium, Color.Black);
        style3.SetBorder(BorderType.RightBorder, CellBorderType.Medium, Color.Black);
        int num3 = 1;
        foreach ((string, string, string) value in s)
        {
            // Data row num3 goes to row n + num3 + 1, directly under the header. Passing true lets
            // Aspose convert text such as "12" into a number.
            b.Cells[n + num3 + 1, num].PutValue(num3.ToString(), true);
            b.Cells[n + num3 + 1, num].SetStyle(style3);
            b.Cells[n + num3 + 1, num + 1].PutValue(value.Item1, true);
            b.Cells[n + num3 + 1, num + 1].SetStyle(style3);
            b.Cells[n + num3 + 1, num + 2].PutValue(value.Item2, true);
            b.Cells[n + num3 + 1, num + 2].SetStyle(style3);
            if (r != string.Empty)
            {
                b.Cells[n + num3 + 1, num + 3].PutValue(value.Item3, true);
                b.Cells[n + num3 + 1, num + 3].SetStyle(style3);
            }
            // Same two-row cap as WriteRecordTable. The note goes in the row after the second data
            // row.
            if (num3 > 1 && WinMain.winMainThis._points[4] == 0)
            {
                b.Cells[n + num3 + 2, num].PutValue("Continued on next page", true);
                b.Cells[n + num3 + 2, num].SetStyle(style3);
                break;
            }
            num3++;
        }
        // Widens the columns to fit their content once all values are written.
        b.AutoFitColumns();
    }

    /// <summary>
    /// Writes a grey bold header row from e, then one white row per inner sequence, all at size 10.
    /// Each row gets as many cells as its sequence has items.
    /// </summary>
    internal static void WriteSimpleTable(DocumentBuilder b, IEnumerable<string> e, IEnumerable<IEnumerable<string>> i)
    {
        b.StartTable();
        b.CellFormat.Shading.BackgroundPatternColor = Color.LightGray;
        foreach (string text in e)
        {
            b.InsertCell();
            WriteFormattedText(b, text, "Arial Narrow", "Times New Roman", 10, true, false, Color.Black, false, null);
        }
        if (b.RowFormat.AllowBreakAcrossPages)
        {
            b.RowFormat.AllowBreakAcrossPages = false;
        }
        b.EndRow();
        b.CellFormat.Shading.BackgroundPatternColor = Color.White;
        foreach (IEnumerable<string> enumerable in i)
        {
            foreach (string text2 in enumerable)
            {
                b.InsertCell();
                WriteFormattedText(b, text2, "Arial Narrow", "Times New Roman", 10, false, false, Color.Black, false, null);
            }
            if (b.RowFormat.AllowBreakAcrossPages)
            {
                b.RowFormat.AllowBreakAcrossPages = false;
            }
            b.EndRow();
        }
        b.EndTable();
        b.Writeln();
    }
}
