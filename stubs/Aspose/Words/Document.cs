// Stand-in for Aspose.Words (a paid library, not to be used): the in-memory document. Save writes
// it for real: Word files through DocumentFormat.OpenXml, PDF through PDFsharp (the text of
// paragraphs and table cells, in order); picture output (Jpeg) is a plain stand-in that draws the
// text lines on a blank page.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public sealed class Document : CompositeNode
    {
        /// <summary>A blank document: one empty section.</summary>
        public Document()
        {
            AppendChild(new Section());
        }

        /// <summary>
        /// Opens a Word file in the Office Open XML (.docx) format; its paragraphs, with their text,
        /// become the body. Older binary Word files (.doc) cannot be read and throw.
        /// </summary>
        public Document(string fileName)
            : this()
        {
            Story body = Sections.First().Body;
            using (WordprocessingDocument word = WordprocessingDocument.Open(fileName, false))
            {
                foreach (W.Paragraph source in word.MainDocumentPart.Document.Body.Descendants<W.Paragraph>())
                {
                    var paragraph = new Paragraph(new ParagraphFormat());
                    string text = string.Concat(source.Descendants<W.Text>().Select(t => t.Text));
                    if (text.Length > 0)
                    {
                        paragraph.AppendChild(new Run(text, new Font()));
                    }
                    body.AppendChild(paragraph);
                }
            }
        }

        public StyleCollection Styles { get; } = new StyleCollection();

        public Color PageColor { get; set; } = Color.Empty;

        internal IEnumerable<Section> Sections => Children.OfType<Section>();

        public override Node Clone(bool isCloneChildren)
        {
            var copy = new Document { PageColor = PageColor };
            if (isCloneChildren)
            {
                copy.Children.Clear();
                CloneChildrenInto(copy, true);
            }
            return copy;
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            {
                Save(stream, saveFormat);
            }
        }

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            switch (saveFormat)
            {
                case SaveFormat.Docx:
                    DocxWriter.Write(this, stream);
                    break;
                case SaveFormat.Pdf:
                    PdfWriter.Write(this, stream);
                    break;
                default:
                    PageSetup setup = Sections.First().PageSetup;
                    using (var bitmap = new Bitmap((int)(setup.PageWidth * 96 / 72), (int)(setup.PageHeight * 96 / 72)))
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.Clear(Color.White);
                        graphics.PageUnit = GraphicsUnit.Point;
                        RenderToScale(0, graphics, 0f, 0f, 1f);
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fields keep the text they were given; Word files mark them for updating when opened, as
        /// page numbers need the page layout, which this replacement does not make.
        /// </summary>
        public void UpdateFields()
        {
        }

        /// <summary>
        /// Plain stand-in for page rendering: draws the text of the paragraphs and table cells of
        /// the body, a line each, from (x, y) at the given scale, in the graphics' units.
        /// </summary>
        public void RenderToScale(int pageIndex, Graphics graphics, float x, float y, float scale)
        {
            PageSetup setup = Sections.First().PageSetup;
            float top = y + (float)setup.TopMargin * scale;
            foreach (Run run in Sections.SelectMany(s => s.Body.Children).SelectMany(Runs))
            {
                using (var font = new System.Drawing.Font(FontFamily.GenericSansSerif, (float)run.Font.Size * scale, run.Font.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point))
                using (var brush = new SolidBrush(run.Font.Color.IsEmpty ? Color.Black : run.Font.Color))
                {
                    graphics.DrawString(run.Text, font, brush, x + (float)setup.LeftMargin * scale, top);
                    top += font.GetHeight(graphics);
                }
            }
        }

        private static IEnumerable<Run> Runs(Node node)
        {
            return node is Run run ? new[] { run } : node is CompositeNode composite ? composite.Children.SelectMany(Runs) : Enumerable.Empty<Run>();
        }
    }
}
