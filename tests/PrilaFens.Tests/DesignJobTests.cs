using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace PrilaFens.Tests
{
    /// <summary>
    /// The design and report handlers. Under Mono only the calculation booklet's save runs: the other handlers
    /// compute in WinMain or its nested classes, and the booklet's chapter tree is a calcer tree (CalcerDescriptor);
    /// both need PresentationFramework.
    /// </summary>
    public class DesignJobTests
    {
        [Fact]
        public void BookletSaveWritesThePageSetupAndTheBlocksInOrder()
        {
            // As Win_Daftarcheh.ExportToFile: a white portrait A4 builder with margins of 72, holding the blocks the
            // booklet's Render adds for two chapters (title, page break, title). The header image paths are empty: the
            // booklet's default "0" falls back to embedded bitmaps, which need PresentationCore.
            var builder = new ReportBuilder(System.Drawing.Color.White, Aspose.Words.Orientation.Portrait, Aspose.Words.PaperSize.A4, (72, 72, 72, 72));
            builder.AddText("1. Loads", "Arial", "Arial", 14, true, Aspose.Words.ParagraphAlignment.Left, false, System.Drawing.Color.Black, true, false, 0);
            builder.AddBreak(Aspose.Words.BreakType.PageBreak, false);
            builder.AddText("2. Drifts", "Arial", "Arial", 14, true, Aspose.Words.ParagraphAlignment.Left, false, System.Drawing.Color.Black, true, false, 0);
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            try
            {
                builder.SaveToFile(file, Aspose.Words.SaveFormat.Docx, PageRegion.Footer, string.Empty, string.Empty, string.Empty, string.Empty);

                using var doc = WordprocessingDocument.Open(file, false);
                var body = doc.MainDocumentPart.Document.Body;
                var order = body.Descendants().Where(e => e is W.Text || e is W.Break)
                    .Select(e => e is W.Text t ? t.Text : "<page>").ToArray();
                Assert.Equal(new[] { "1. Loads", "<page>", "2. Drifts" }, order);
                var page = body.Descendants<W.SectionProperties>().Last();
                Assert.Equal(11906u, page.GetFirstChild<W.PageSize>().Width.Value);
                Assert.Equal(1440, page.GetFirstChild<W.PageMargin>().Top.Value);
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void BookletParagraphOfTwoLinesStaysOnOnePage()
        {
            // As a booklet's paragraph block (ParagraphElement, through DocumentHelpers.WriteFormattedText): the typed
            // lines of one paragraph are parted by a line break, not a page break.
            var builder = new ReportBuilder(System.Drawing.Color.White, Aspose.Words.Orientation.Portrait, Aspose.Words.PaperSize.A4, (72, 72, 72, 72));
            builder.AddText("Dead load\r\nLive load", "Arial", "Arial", 12, false, Aspose.Words.ParagraphAlignment.Left, false, System.Drawing.Color.Black, false, false, 0);
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            try
            {
                builder.SaveToFile(file, Aspose.Words.SaveFormat.Docx, PageRegion.Footer, string.Empty, string.Empty, string.Empty, string.Empty);

                using var doc = WordprocessingDocument.Open(file, false);
                var body = doc.MainDocumentPart.Document.Body;
                var order = body.Descendants().Where(e => e is W.Text || e is W.Break)
                    .Select(e => e is W.Text t ? t.Text : ((W.Break)e).Type == null ? "<line>" : "<page>").ToArray();
                Assert.Equal(new[] { "Dead load", "<line>", "Live load" }, order);
            }
            finally { File.Delete(file); }
        }

        // The booklet's wall strip loads (ComputeStripLoads): a strip whose end station lies before its start
        // keeps every load at zero, but still has the clay kind its sheet (BuildItems) prints and picks its image by.
        [Fact]
        public void ReversedStripKeepsTheClayKindItsSheetPrints()
        {
            var load = new PressureLoad(string.Empty, null, 1d, null, 300, 200, 0, 10, 1.8, 30, 40, 0, new DirectionInfo(CategoryKind.Clay), 1, 0);

            Assert.Equal(CategoryKind.StiffClay, load.Classification.Kind);
            Assert.Equal(0, load.Total);
        }
    }
}
