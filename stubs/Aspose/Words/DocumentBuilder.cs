// Stand-in for Aspose.Words (a paid library, not to be used): the cursor that 001_App writes its
// reports through. It adds paragraphs, runs, tables, pictures and fields to the in-memory document
// at the cursor, with the current font and formats, as the callers expect.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Aspose.Words.Drawing;
using Aspose.Words.Fields;
using Aspose.Words.Tables;

namespace Aspose.Words
{
    public sealed class DocumentBuilder
    {
        // The table being built, its current row and cell, and where the cursor was before it.
        private sealed class TableState
        {
            internal Table Table;
            internal Row Row;
            internal Cell Cell;
            internal CompositeNode OuterContainer;
            internal Paragraph OuterParagraph;
            internal CellFormat NextCellFormat;
            internal RowFormat NextRowFormat;
        }

        private readonly Stack<TableState> tables = new Stack<TableState>();
        private readonly CellFormat cellFormat = new CellFormat();
        private readonly RowFormat rowFormat = new RowFormat();
        private CompositeNode container;
        private Section section;

        public DocumentBuilder(Document doc)
        {
            Document = doc;
            MoveToDocumentEnd();
        }

        public Document Document { get; }

        /// <summary>The font of the text written next.</summary>
        public Font Font { get; } = new Font();

        public Paragraph CurrentParagraph { get; private set; }

        public ParagraphFormat ParagraphFormat => CurrentParagraph.ParagraphFormat;

        public PageSetup PageSetup => section.PageSetup;

        /// <summary>The format of the current cell; the next cell starts with a copy of it.</summary>
        public CellFormat CellFormat => tables.Count == 0 ? cellFormat : tables.Peek().Cell?.CellFormat ?? tables.Peek().NextCellFormat;

        /// <summary>The format of the current row; the next row starts with a copy of it.</summary>
        public RowFormat RowFormat => tables.Count == 0 ? rowFormat : tables.Peek().Row?.RowFormat ?? tables.Peek().NextRowFormat;

        public void Write(string text)
        {
            CurrentParagraph.AppendChild(new Run(text, Font.Clone()));
        }

        public void Writeln()
        {
            Writeln(string.Empty);
        }

        /// <summary>Writes the text and starts a new paragraph with the same format.</summary>
        public void Writeln(string text)
        {
            if (text.Length > 0)
            {
                Write(text);
            }
            var next = new Paragraph(ParagraphFormat.Clone());
            InsertAfter(next, CurrentParagraph);
            CurrentParagraph = next;
        }

        public void InsertBreak(BreakType breakType)
        {
            Write("\f");
        }

        /// <summary>Writes the text of an HTML fragment, a paragraph per block or line break.</summary>
        public void InsertHtml(string html)
        {
            string[] lines = Regex.Split(html, @"<br\s*/?>|</p>|</div>|</h\d>", RegexOptions.IgnoreCase);
            for (int i = 0; i < lines.Length; i++)
            {
                string text = WebUtility.HtmlDecode(Regex.Replace(lines[i], "<[^>]*>", string.Empty));
                if (i < lines.Length - 1)
                {
                    Writeln(text);
                }
                else if (text.Length > 0)
                {
                    Write(text);
                }
            }
        }

        /// <summary>Inserts the picture inline at its own size (96 dots per inch when it gives none).</summary>
        public Shape InsertImage(Image image)
        {
            return InsertImage(image, PointsOf(image.Width, image.HorizontalResolution), PointsOf(image.Height, image.VerticalResolution));
        }

        /// <summary>Inserts the picture inline, width and height in points.</summary>
        public Shape InsertImage(Image image, double width, double height)
        {
            var shape = new Shape(ToPng(image), width, height);
            CurrentParagraph.AppendChild(shape);
            return shape;
        }

        /// <summary>Inserts a floating picture; a width or height not above zero keeps the picture's own.</summary>
        public Shape InsertImage(Image image, RelativeHorizontalPosition horzPos, double left, RelativeVerticalPosition vertPos, double top, double width, double height, WrapType wrapType)
        {
            Shape shape = InsertImage(image,
                width > 0 ? width : PointsOf(image.Width, image.HorizontalResolution),
                height > 0 ? height : PointsOf(image.Height, image.VerticalResolution));
            shape.WrapType = wrapType;
            shape.RelativeHorizontalPosition = horzPos;
            shape.RelativeVerticalPosition = vertPos;
            shape.Left = left;
            shape.Top = top;
            return shape;
        }

        public Field InsertField(FieldType fieldType, bool updateField)
        {
            var field = new FieldTC();
            CurrentParagraph.AppendChild(field);
            return field;
        }

        /// <summary>Inserts a field from its code, showing the given text (or none) until it is updated.</summary>
        public Field InsertField(string fieldCode, string fieldValue)
        {
            var field = new Field(fieldCode, fieldValue);
            CurrentParagraph.AppendChild(field);
            return field;
        }

        public Table StartTable()
        {
            var state = new TableState
            {
                Table = new Table(), OuterContainer = container, OuterParagraph = CurrentParagraph,
                NextCellFormat = CellFormat.Clone(), NextRowFormat = RowFormat.Clone(),
            };
            // A table goes before an empty paragraph and after one that holds something.
            if (CurrentParagraph.Children.Count == 0)
            {
                InsertBefore(state.Table, CurrentParagraph);
            }
            else
            {
                InsertAfter(state.Table, CurrentParagraph);
            }
            tables.Push(state);
            return state.Table;
        }

        public Cell InsertCell()
        {
            TableState state = tables.Peek();
            if (state.Row == null)
            {
                state.Row = new Row(state.NextRowFormat.Clone());
                state.Table.AppendChild(state.Row);
            }
            state.Cell = new Cell((state.Cell?.CellFormat ?? state.NextCellFormat).Clone());
            state.Row.AppendChild(state.Cell);
            container = state.Cell;
            CurrentParagraph = new Paragraph(CurrentParagraph.ParagraphFormat.Clone());
            state.Cell.AppendChild(CurrentParagraph);
            return state.Cell;
        }

        public Row EndRow()
        {
            TableState state = tables.Peek();
            Row row = state.Row;
            state.NextRowFormat = row.RowFormat.Clone();
            state.NextCellFormat = state.Cell.CellFormat.Clone();
            state.Row = null;
            state.Cell = null;
            return row;
        }

        /// <summary>Closes the table; the cursor goes to the paragraph after it.</summary>
        public Table EndTable()
        {
            TableState state = tables.Pop();
            container = state.OuterContainer;
            CurrentParagraph = state.OuterParagraph;
            int index = container.Children.IndexOf(state.Table);
            if (index + 1 < container.Children.Count && container.Children[index + 1] == CurrentParagraph)
            {
                return state.Table;
            }
            var next = new Paragraph(CurrentParagraph.ParagraphFormat.Clone());
            InsertAfter(next, state.Table);
            CurrentParagraph = next;
            return state.Table;
        }

        /// <summary>Moves the cursor to the end of that header or footer of the current section.</summary>
        public void MoveToHeaderFooter(HeaderFooterType headerFooterType)
        {
            tables.Clear();
            MoveTo(section.GetHeaderFooter(headerFooterType));
        }

        public void MoveToDocumentEnd()
        {
            tables.Clear();
            section = Document.Sections.Last();
            MoveTo(section.Body);
        }

        private void MoveTo(Story story)
        {
            container = story;
            CurrentParagraph = story.Children.OfType<Paragraph>().LastOrDefault();
            if (CurrentParagraph == null)
            {
                CurrentParagraph = new Paragraph(new ParagraphFormat());
                story.AppendChild(CurrentParagraph);
            }
        }

        private static void InsertAfter(Node node, Node reference)
        {
            node.ParentNode = reference.ParentNode;
            reference.ParentNode.Children.Insert(reference.ParentNode.Children.IndexOf(reference) + 1, node);
        }

        private static void InsertBefore(Node node, Node reference)
        {
            node.ParentNode = reference.ParentNode;
            reference.ParentNode.Children.Insert(reference.ParentNode.Children.IndexOf(reference), node);
        }

        private static double PointsOf(int pixels, float dotsPerInch)
        {
            return pixels * 72.0 / (dotsPerInch > 0 ? dotsPerInch : 96.0);
        }

        private static byte[] ToPng(Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
