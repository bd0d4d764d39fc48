/*
 * Collects an ordered list of document blocks and turns it into an Aspose.Words document only when
 * it is rendered or saved. Each output call builds a fresh Document. When printable, it first
 * fills the first-page and other-page headers and footers with images and an optional
 * text-and-field line, then returns to the body. It then picks one font context, from the first
 * TextBlock2 block or a default, and calls ApplyTo on every block in list order before updating
 * fields. The Add methods only append blocks, so call order becomes document order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Drawing;
using System.Drawing;
using System;
using PrilaFens;

internal sealed class ReportBuilder
{
    /// <summary>
    /// Blocks in the order they will be applied. GetBlocks returns this same list, so changes made
    /// through it reach the next render or save.
    /// </summary>
    internal List<Block2> blocks;
    public ReportBuilder()
    {
        blocks = new List<Block2>();
    }
    /// <summary>
    /// Puts a PageSetupOptions block first, so page color, orientation, paper size and the four
    /// spacing values are applied before any content block added later.
    /// </summary>
    public ReportBuilder(Color color, Orientation orientation, PaperSize size, (int, int, int, int) spacing)
        : this()
    {
        this.blocks.Add(new PageSetupOptions(color, orientation, size, spacing));
    }
    internal List<Block2> GetBlocks()
    {
        return blocks;
    }
    internal void SetBlocks(List<Block2> blocks)
    {
        this.blocks = blocks;
    }
    /// <summary>
    /// Builds a new document from the blocks; header and footer work runs only when printable is
    /// true, otherwise the paths are ignored and only the body is written. The paths map as
    /// follows: firstpageheaderleft to the first-page header, evenpageheaderleft to the first-page
    /// footer, oddpageheaderleft to the other-page header and oddpageheaderright to the other-page
    /// footer.
    /// </summary>
    private DocumentBuilder createdoc(bool printable, PageRegion header_alignment, string firstpageheaderleft, string evenpageheaderleft, string oddpageheaderleft, string oddpageheaderright)
    {
        Document doc = new Document();
        DocumentBuilder builder = new DocumentBuilder(doc);
        //header images
        Image fp_header_left_image = null;
        // A null or empty path leaves the image null, so that slot gets no picture. A path that
        // fails to load for any reason falls back to an embedded bitmap, and both header slots
        // share that bitmap.
        if (printable && firstpageheaderleft != null && firstpageheaderleft != String.Empty)
        {
            try
            {
                fp_header_left_image = Image.FromFile(firstpageheaderleft);
            }
            catch
            {
                fp_header_left_image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994821400));
            }
        }
        Image odd_header_left_image = null;
        if (printable && evenpageheaderleft != null && evenpageheaderleft != String.Empty)
        {
            try
            {
                odd_header_left_image = Image.FromFile(evenpageheaderleft);
            }
            catch
            {
                // Both footer slots fall back to a second embedded bitmap, which is shared with
                // the oddpageheaderright slot.
                odd_header_left_image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994821425));
            }
        }
        Image even_header_left_image = null;
        if (printable && oddpageheaderleft != null && oddpageheaderleft != String.Empty)
        {
            try
            {
                even_header_left_image = Image.FromFile(oddpageheaderleft);
            }
            catch
            {
                even_header_left_image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994821400));
            }
        }
        Image even_header_right_image = null;
        if (printable && oddpageheaderright != null && oddpageheaderright != String.Empty)
        {
            try
            {
                even_header_right_image = Image.FromFile(oddpageheaderright);
            }
            catch
            {
                even_header_right_image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994821425));
            }
        }
        if (printable)
        {
            // HeaderDistance is in points. Turning on a different first page makes Word use
            // HeaderFirst and FooterFirst on page one and the Primary ones on every other page.
            builder.PageSetup.HeaderDistance = (20);
            builder.PageSetup.DifferentFirstPageHeaderFooter = true;   // This will make first page header different
            // Different header/footer for first page
            builder.MoveToHeaderFooter(HeaderFooterType.HeaderFirst);  // First page header
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            if (fp_header_left_image != null)
            {
                // The image is placed at the page's top-left corner with through wrapping and set
                // behind text, so it sits as a background and does not push header text down.
                Shape Header_FirstPage_Image = builder.InsertImage(
          fp_header_left_image,
          RelativeHorizontalPosition.Page, 0.0,
          RelativeVerticalPosition.Page, 0.0, 0.0, 0.0, WrapType.Through);
                Header_FirstPage_Image.BehindText = true;
            }
            builder.MoveToHeaderFooter(HeaderFooterType.HeaderPrimary);
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            if (even_header_left_image != null)
            {
                Shape Header_OddPage_Image = builder.InsertImage(
          even_header_left_image,
          RelativeHorizontalPosition.Page, 0.0,
          RelativeVerticalPosition.Page, 0.0, 0.0, 0.0, WrapType.Through);
                Header_OddPage_Image.BehindText = true;
            }
            // Justify serves as a marker for no header text. Only the left, center and right
            // regions change it, so footer regions and none skip the header line.
            ParagraphAlignment header_alignment_ = ParagraphAlignment.Justify;
            switch (header_alignment)
            {
                case PageRegion.left:
            header_alignment_ = ParagraphAlignment.Left;
                    break;
                case PageRegion.center:
                    header_alignment_ = ParagraphAlignment.Center;
                    break;
                case PageRegion.right:
                    header_alignment_ = ParagraphAlignment.Right;
                    break;
            }
            if (header_alignment_ != ParagraphAlignment.Justify)
            {
                // Writes a text run, a field and a closing run with the chosen alignment. The
                // field's result is filled in by UpdateFields at the end.
                DocumentHelpers.WriteFormattedText(builder, StringDecoder.GetString(994821614), StringDecoder.GetString(994832327), StringDecoder.GetString(994832184), 12, false, header_alignment_, false, Color.Black, false, null);
                builder.InsertField(StringDecoder.GetString(994821601), null);
                builder.Write(StringDecoder.GetString(994821626));
            }
            // Returns the cursor to the body so that later writes, including block output, do not
            // land in the header.
            builder.MoveToDocumentEnd();
        }
        if (printable)
        {
            builder.MoveToHeaderFooter(HeaderFooterType.FooterFirst); //first page footer
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            if (odd_header_left_image != null)
            {
                // Unlike the header images, footer images are anchored vertically to the line
                // instead of the page, while horizontally they still use the page edge.
                Shape Footer_First_Page_Image = builder.InsertImage(
          odd_header_left_image,
          RelativeHorizontalPosition.Page, 0.0,
          RelativeVerticalPosition.Line, 0.0, 0.0, 0.0, WrapType.Through);
                Footer_First_Page_Image.BehindText = true;
            }
            builder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            if (even_header_right_image != null)
            {
                Shape Footer_Odd_Page_Image = builder.InsertImage(
          even_header_right_image,
          RelativeHorizontalPosition.Page, 0.0,
          RelativeVerticalPosition.Line, 0.0, 0.0, 0.0, WrapType.Through);
                Footer_Odd_Page_Image.BehindText = true;
            }
            // The same marker scheme applies to the footer. For example, footerright maps to Right
            // here while the header switch above kept Justify, so the text appears only in the
            // footer.
            ParagraphAlignment header_alignment__ = ParagraphAlignment.Justify;
            switch (header_alignment)
            {
                case PageRegion.footerleft:
                    header_alignment__ = ParagraphAlignment.Left;
                    break;
                case PageRegion.footercenter:
                    header_alignment__ = ParagraphAlignment.Center;
                    break;
                case PageRegion.footerright:
                    header_alignment__ = ParagraphAlignment.Right;
                    break;
            }
            if (header_alignment__ != ParagraphAlignment.Justify)
            {
                // Starts a new paragraph so the footer text follows the paragraph that holds the
                // footer image.
                builder.Writeln();
                DocumentHelpers.WriteFormattedText(builder, StringDecoder.GetString(994821614), StringDecoder.GetString(994832327), StringDecoder.GetString(994832184), 12, false, header_alignment__, false, Color.Black, false, null);
                builder.InsertField(StringDecoder.GetString(994821601), null);
                builder.Write(StringDecoder.GetString(994821626));
            }
            builder.MoveToDocumentEnd();
        }
        // Only the first TextBlock2 in the list supplies the shared font context; later ones still
        // run as blocks but do not change it. With none, the fallback is 12 pt, bold, not italic,
        // justified and black.
        var fontspec = (TextBlock2)blocks.Where(x => x is TextBlock2).FirstOrDefault();
        BuildContext _fontspec = null;
        if (fontspec != null)
        {
            _fontspec = new BuildContext(fontspec.getfontfamily(), fontspec.getfonttypeface(), fontspec.getfontsize(), fontspec.getbold(), fontspec.getitalic(), fontspec.getalignment(), fontspec.getcolor());
        }
        else
        {
            // The fallback font family and typeface come from the same decoded pair used for the
            // header and footer text.
            _fontspec = new BuildContext(StringDecoder.GetString(994832184), StringDecoder.GetString(994832327), 12, true, false, ParagraphAlignment.Justify, Color.Black);
        }
        // Every block gets the same builder and context and continues from wherever the previous
        // block left the cursor, so list order is document order.
        foreach (Block2 block in blocks)
        {
          block.ApplyTo(builder, _fontspec);   //PROCESS EVERY ELEMENT WITH ITS CLASSES
        }
        // Computes field results, including the header or footer field, before the caller renders
        // or saves.
        doc.UpdateFields();
        return builder;
    }
    /// <summary>
    /// Runs the same steps as createdoc, but when printable the four slots always take the embedded
    /// bitmaps and no file paths are tried. The blocks are still applied.
    /// </summary>
    private DocumentBuilder create__empty_doc(bool printable, PageRegion header_alignment)
    {
        Document doc = new Document();
        DocumentBuilder builder = new DocumentBuilder(doc);
        //header images
        Image fp_header_left_image = null;
        Image odd_header_left_image = null;
        Image even_header_left_image = null;
        Image even_header_right_image = null;
        if (printable)
        {
            // The first-page header and the other-page header share one bitmap, and both footers
            // share the other.
            fp_header_left_image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994821400));
            odd_header_left_image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994821425));
            even_header_left_image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994821400));
            even_header_right_image = DocumentHelpers.LoadEmbeddedBitmap(StringDecoder.GetString(994821425));
        }
        if (printable)
        {
            // The header sits 20 points from the page top, as in createdoc.
            builder.PageSetup.HeaderDistance = (20);
            builder.PageSetup.DifferentFirstPageHeaderFooter = true;   // This will make first page header different
            // Different header/footer for first page
            builder.MoveToHeaderFooter(HeaderFooterType.HeaderFirst);  // First page header
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            if (fp_header_left_image != null)
            {
                Shape Header_FirstPage_Image = builder.InsertImage(
          fp_header_left_image,
          RelativeHorizontalPosition.Page, 0.0,
          RelativeVerticalPosition.Page, 0.0, 0.0, 0.0, WrapType.Through);
                Header_FirstPage_Image.BehindText = true;
            }
            builder.MoveToHeaderFooter(HeaderFooterType.HeaderPrimary);
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            if (even_header_left_image != null)
            {
                Shape Header_OddPage_Image = builder.InsertImage(
          even_header_left_image,
          RelativeHorizontalPosition.Page, 0.0,
          RelativeVerticalPosition.Page, 0.0, 0.0, 0.0, WrapType.Through);
                Header_OddPage_Image.BehindText = true;
            }
            ParagraphAlignment header_alignment_ = ParagraphAlignment.Justify;
            switch (header_alignment)
            {
                case PageRegion.left:
                    header_alignment_ = ParagraphAlignment.Left;
                    break;
                case PageRegion.center:
                    header_alignment_ = ParagraphAlignment.Center;
                    break;
                case PageRegion.right:
                    header_alignment_ = ParagraphAlignment.Right;
                    break;
            }
            if (header_alignment_ != ParagraphAlignment.Justify)
            {
                DocumentHelpers.WriteFormattedText(builder, StringDecoder.GetString(994821614), StringDecoder.GetString(994832327), StringDecoder.GetString(994832184), 12, false, header_alignment_, false, Color.Black, false, null);
                builder.InsertField(StringDecoder.GetString(994821601), null);
                builder.Write(StringDecoder.GetString(994821626));
            }
            builder.MoveToDocumentEnd();
        }
        if (printable)
        {
            builder.MoveToHeaderFooter(HeaderFooterType.FooterFirst); //first page footer
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            if (odd_header_left_image != null)
            {
                Shape Footer_First_Page_Image = builder.InsertImage(
          odd_header_left_image,
          RelativeHorizontalPosition.Page, 0.0,
          RelativeVerticalPosition.Line, 0.0, 0.0, 0.0, WrapType.Through);
                Footer_First_Page_Image.BehindText = true;
            }
            builder.MoveToHeaderFooter(HeaderFooterType.FooterPrimary);
            builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            if (even_header_right_image != null)
            {
                Shape Footer_Odd_Page_Image = builder.InsertImage(
          even_header_right_image,
          RelativeHorizontalPosition.Page, 0.0,
          RelativeVerticalPosition.Line, 0.0, 0.0, 0.0, WrapType.Through);
                Footer_Odd_Page_Image.BehindText = true;
            }
            ParagraphAlignment header_alignment__ = ParagraphAlignment.Justify;
            switch (header_alignment)
            {
                case PageRegion.footerleft:
                    header_alignment__ = ParagraphAlignment.Left;
                    break;
                case PageRegion.footercenter:
                    header_alignment__ = ParagraphAlignment.Center;
                    break;
                case PageRegion.footerright:
                    header_alignment__ = ParagraphAlignment.Right;
                    break;
            }
            if (header_alignment__ != ParagraphAlignment.Justify)
            {
                builder.Writeln();
                DocumentHelpers.WriteFormattedText(builder, StringDecoder.GetString(994821614), StringDecoder.GetString(994832327), StringDecoder.GetString(994832184), 12, false, header_alignment__, false, Color.Black, false, null);
                builder.InsertField(StringDecoder.GetString(994821601), null);
                builder.Write(StringDecoder.GetString(994821626));
            }
            builder.MoveToDocumentEnd();
        }
        var fontspec = (TextBlock2)blocks.Where(x => x is TextBlock2).FirstOrDefault();
        BuildContext _fontspec = null;
        if (fontspec != null)
        {
            _fontspec = new BuildContext(fontspec.getfontfamily(), fontspec.getfonttypeface(), fontspec.getfontsize(), fontspec.getbold(), fontspec.getitalic(), fontspec.getalignment(), fontspec.getcolor());
        }
        else
        {
            _fontspec = new BuildContext(StringDecoder.GetString(994832184), StringDecoder.GetString(994832327), 12, true, false, ParagraphAlignment.Justify, Color.Black);
        }
        foreach (Block2 block in blocks)
        {
            block.ApplyTo(builder, _fontspec);   //PROCESS EVERY ELEMENT WITH ITS CLASSES
        }
        doc.UpdateFields();
        return builder;
    }
    /// <summary>
    /// Rendering builds a non-printable document, so no headers, footers or header images appear.
    /// The mode and boundwidth values pass through as Aspose's page index and scale arguments.
    /// </summary>
    internal void RenderToScale(int mode, System.Drawing.Graphics graphics, float x, float y, float boundwidth)
    {
        DocumentBuilder builder = createdoc(false,PageRegion.none,null,null,null,null);
        builder.Document.RenderToScale(mode, graphics, x, y, boundwidth);
    }
    /// <summary>
    /// Unpacks the context into the full overload, where GetPrefix fills the font family slot and
    /// GetTitle the typeface slot; the arguments follow that overload's bold, alignment, italic
    /// order.
    /// </summary>
    internal void AddText(string text, BuildContext spec, bool prenextline, bool nextline, int spacingbetweenlines)
    {
        AddText(text, spec.GetPrefix(), spec.GetTitle(), spec.GetFontSize(), spec.GetBold(), spec.GetAlignment(), spec.GetItalic(), spec.GetColor(), prenextline, nextline, spacingbetweenlines);
    }
    /// <summary>
    /// This overload takes no alignment, and its line spacing is fixed at 0.
    /// </summary>
    internal void AddText(string text,string fontfamily,string fonttypeface,double fontsize,bool bold,bool italic,System.Drawing.Color color,bool prenextline, bool nextline)
    {
        blocks.Add(new ParagraphElement(text, fontfamily, fonttypeface, fontsize, bold, italic, color, prenextline, nextline, 0));
    }
        internal void AddText(string text, string fontfamily, string fonttypeface, double fontsize, bool bold,ParagraphAlignment alignment, bool italic, System.Drawing.Color color, bool prenextline, bool nextline,int spacingbetweenlines)
    {
        blocks.Add(new ParagraphElement(text, fontfamily, fonttypeface, fontsize, bold, alignment, italic, color, prenextline, nextline,spacingbetweenlines));
    }
    /// <summary>
    /// Accepts any Block2, and it is applied in the same loop as the blocks the other Add methods
    /// create.
    /// </summary>
    internal void AddBlock(Block2 block)
    {
        blocks.Add(block);
    }
    /// <summary>
    /// Like every Add method, this only appends a block; the image is used when a document is
    /// built.
    /// </summary>
    internal void AddImage(Image image, double size, ParagraphAlignment alignment, bool prenextline, bool nextline, Aspose.Words.Drawing.WrapType wt)
    {
        blocks.Add(new ImageParagraphBuilder(image, size, alignment, prenextline, nextline, wt));
    }
    internal void AddBreak(BreakType breaktype, bool prenextline)
    {
        blocks.Add(new BreakInsertion(breaktype, prenextline));
    }
    /// <summary>
    /// Builds a printable document with the given header region and image paths, then saves it.
    /// Each call rebuilds the document from the current blocks.
    /// </summary>
    internal void SaveToFile(string filepath, Aspose.Words.SaveFormat extension, PageRegion header_alignment, string firstpageheaderleft, string evenpageheaderleft, string oddpageheaderleft, string oddpageheaderright)
    {
        DocumentBuilder builder = createdoc(true,header_alignment, firstpageheaderleft, evenpageheaderleft, oddpageheaderleft, oddpageheaderright);
        // Save takes the output format from the extension argument, not from the file name.
        builder.Document.Save(filepath, extension);
    }
    /// <summary>
    /// Always printable, with embedded header and footer images and the text line in the right
    /// footer. The stream is disposed after ToArray copies its bytes.
    /// </summary>
    internal byte[] SaveToBytes(Aspose.Words.SaveFormat extension)
    {
        DocumentBuilder builder = create__empty_doc(true, PageRegion.footerright);
        using (MemoryStream ms = new MemoryStream())
        {
            builder.Document.Save(ms, extension);
            return ms.ToArray();
        }
    }
    /// <summary>
    /// Appends a HeadingBlock built from the named object, the context and both line-break flags.
    /// </summary>
    internal void AddLink(NamedObject t, BuildContext spec, bool prenextline, bool nextline)
    {
        blocks.Add(new HeadingBlock(t, spec, prenextline, nextline));
    }
}
