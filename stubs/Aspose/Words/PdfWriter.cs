// Part of the stand-in for Aspose.Words (a paid library, not to be used): writes the in-memory
// document as PDF through PDFsharp. It lays out the text of the body's paragraphs and table cells,
// in order, with their font size, boldness, colour and alignment, word-wrapped on pages of the
// section's size and margins, plus the inline pictures; no Word-like layout beyond that.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Aspose.Words
{
    internal sealed class PdfWriter
    {
        private readonly PdfDocument pdf = new PdfDocument();
        private PageSetup setup;
        private XGraphics graphics;
        private double y;

        private double Left => setup.LeftMargin;
        private double Width => setup.PageWidth - setup.LeftMargin - setup.RightMargin;
        private double Bottom => setup.PageHeight - setup.BottomMargin;

        internal static void Write(Document doc, Stream stream)
        {
            SystemFontResolver.Install();
            var writer = new PdfWriter();
            foreach (Section section in doc.Sections)
            {
                writer.setup = section.PageSetup;
                writer.NewPage();
                foreach (Node node in section.Body.Children)
                {
                    writer.DrawBlock(node);
                }
            }
            writer.graphics?.Dispose();
            writer.pdf.Save(stream, false);
        }

        private void NewPage()
        {
            graphics?.Dispose();
            PdfPage page = pdf.AddPage();
            page.Width = XUnit.FromPoint(setup.PageWidth);
            page.Height = XUnit.FromPoint(setup.PageHeight);
            graphics = XGraphics.FromPdfPage(page);
            y = setup.TopMargin;
        }

        private void DrawBlock(Node node)
        {
            if (node is Table table)
            {
                DrawTable(table);
            }
            else if (node is Paragraph paragraph)
            {
                foreach (Line line in Layout(paragraph, Width, true))
                {
                    if (line.PageBreak || y + line.Height > Bottom)
                    {
                        NewPage();
                    }
                    DrawLine(line, Left, Width, y);
                    y += line.Height;
                }
            }
        }

        // Equal columns across the text width; a row goes to the next page when it does not fit.
        private void DrawTable(Table table)
        {
            int columns = table.Rows.Select(r => r.Cells.Count).DefaultIfEmpty(0).Max();
            if (columns == 0)
            {
                return;
            }
            double columnWidth = Width / columns;
            var pen = new XPen(XColor.FromArgb(table.BorderColor.ToArgb()), Math.Max(0.1, table.BorderWidth));
            foreach (Row row in table.Rows)
            {
                var cells = row.Cells.Select(c => (cell: c, lines: CellLines(c, columnWidth))).ToList();
                double height = cells.Select(c => c.lines.Sum(l => l.Height) + 4).DefaultIfEmpty(0).Max();
                if (y + height > Bottom && y > setup.TopMargin)
                {
                    NewPage();
                }
                double x = Left;
                foreach (var (cell, lines) in cells)
                {
                    Color fill = cell.CellFormat.Shading.BackgroundPatternColor;
                    if (!fill.IsEmpty && fill.ToArgb() != Color.White.ToArgb())
                    {
                        graphics.DrawRectangle(new XSolidBrush(XColor.FromArgb(fill.ToArgb())), x, y, columnWidth, height);
                    }
                    if (table.BorderStyle != LineStyle.None)
                    {
                        graphics.DrawRectangle(pen, x, y, columnWidth, height);
                    }
                    double lineTop = y + 2;
                    foreach (Line line in lines)
                    {
                        DrawLine(line, x + 2, columnWidth - 4, lineTop);
                        lineTop += line.Height;
                    }
                    x += columnWidth;
                }
                y += height;
            }
        }

        private List<Line> CellLines(Cell cell, double width)
        {
            var lines = new List<Line>();
            foreach (Node node in cell.Children)
            {
                if (node is Paragraph paragraph)
                {
                    lines.AddRange(Layout(paragraph, width - 4, false));
                }
                else if (node is Table inner)
                {
                    // A table inside a cell is shown as its cells' text, a line each.
                    lines.AddRange(inner.Rows.SelectMany(r => r.Cells).SelectMany(c => CellLines(c, width)));
                }
            }
            return lines;
        }

        private sealed class Piece
        {
            internal string Text;
            internal XFont Font;
            internal XBrush Brush;
            internal XImage Image;
            internal double Width;
            internal double Height;
        }

        private sealed class Line
        {
            internal readonly List<Piece> Pieces = new List<Piece>();
            internal ParagraphAlignment Alignment;
            internal bool PageBreak;
            internal double Height;
            internal double Width => Pieces.Sum(p => p.Width);
        }

        // Splits the paragraph into words and pictures and fills lines of the given width. A form
        // feed starts a new page in the body and a new line in a cell; a vertical tab a new line.
        private List<Line> Layout(Paragraph paragraph, double width, bool allowPageBreak)
        {
            var lines = new List<Line>();
            var line = new Line { Alignment = paragraph.ParagraphFormat.Alignment };
            double emptyHeight = 12 * 1.2;
            void Close(bool pageBreak)
            {
                line.Height = line.Pieces.Count == 0 ? emptyHeight : line.Pieces.Max(p => p.Height);
                lines.Add(line);
                line = new Line { Alignment = paragraph.ParagraphFormat.Alignment, PageBreak = pageBreak };
            }
            void Add(Piece piece)
            {
                if (line.Pieces.Count > 0 && line.Width + piece.Width > width)
                {
                    Close(false);
                    if (piece.Text == " ")
                    {
                        return;
                    }
                }
                line.Pieces.Add(piece);
            }
            foreach (Node node in paragraph.Children)
            {
                if (node is Shape shape)
                {
                    double scale = Math.Min(1, Math.Min(width / Math.Max(1, shape.Width), (Bottom - setup.TopMargin) / Math.Max(1, shape.Height)));
                    Add(new Piece { Image = XImage.FromStream(new MemoryStream(shape.ImageBytes)), Width = shape.Width * scale, Height = shape.Height * scale });
                    continue;
                }
                string text = node.GetText();
                if (text.Length == 0)
                {
                    continue;
                }
                Font font = (node as Run)?.Font ?? new Font();
                var xfont = new XFont(font.Name, font.Size > 0 ? font.Size : 12, font.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
                XBrush brush = new XSolidBrush(font.Color.IsEmpty ? XColors.Black : XColor.FromArgb(font.Color.ToArgb()));
                emptyHeight = xfont.Size * 1.2;
                string[] pages = text.Split('\f', '\v');
                for (int i = 0, at = 0; i < pages.Length; at += pages[i].Length + 1, i++)
                {
                    if (i > 0)
                    {
                        Close(allowPageBreak && text[at - 1] == '\f');
                    }
                    foreach (string word in System.Text.RegularExpressions.Regex.Split(pages[i], "( )").Where(w => w.Length > 0))
                    {
                        Add(new Piece { Text = word, Font = xfont, Brush = brush, Width = graphics.MeasureString(word, xfont).Width, Height = xfont.Size * 1.2 });
                    }
                }
            }
            Close(false);
            return lines;
        }

        private void DrawLine(Line line, double left, double width, double top)
        {
            double x = line.Alignment == ParagraphAlignment.Center ? left + (width - line.Width) / 2
                : line.Alignment == ParagraphAlignment.Right ? left + width - line.Width
                : left;
            foreach (Piece piece in line.Pieces)
            {
                if (piece.Image != null)
                {
                    graphics.DrawImage(piece.Image, x, top, piece.Width, piece.Height);
                }
                else
                {
                    graphics.DrawString(piece.Text, piece.Font, piece.Brush, x, top + piece.Font.Size, XStringFormats.Default);
                }
                x += piece.Width;
            }
        }
    }
}
