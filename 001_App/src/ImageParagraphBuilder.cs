/*
 * Inserts one image as a paragraph through an Aspose.Words DocumentBuilder. The image can be
 * scaled to a target width and aligned, and the paragraph is kept with the next one when the base
 * setting is enabled.
 */
using System.Drawing;
using Aspose.Words;
using Aspose.Words.Drawing;

internal sealed class ImageParagraphBuilder : Block2
{
    private bool applyAlignment;
    private bool writeLine;
    private Image image;
    private double width;
    private ParagraphAlignment alignment;
    private WrapType wrapType;

    public ImageParagraphBuilder(Image image, double width, ParagraphAlignment alignment, bool writeLine, bool keepWithNext, WrapType wrapType = WrapType.Inline)
        : base(keepWithNext)
    {
        this.applyAlignment = true;
        this.writeLine = writeLine;
        this.image = image;
        this.width = width;
        this.alignment = alignment;
        this.wrapType = wrapType;
    }

    internal override void ApplyTo(DocumentBuilder builder, BuildContext context)
    {
        if (applyAlignment)
        {
            builder.ParagraphFormat.Alignment = alignment;
        }
        builder.ParagraphFormat.KeepWithNext = IsEnabled();
        // A width of zero or less keeps the image's own size. Otherwise both sides are scaled by
        // the same ratio: a 200×100 image with width 50 gives scale 0.25 and 50×25. The wrap type
        // is set only on this scaled path.
        if (width <= 0d)
        {
            builder.InsertImage(image);
        }
        else
        {
            double scale = width / image.Width;
            builder.InsertImage(image, image.Width * scale, image.Height * scale).WrapType = wrapType;
        }
        if (applyAlignment)
        {
            builder.ParagraphFormat.Alignment = alignment;
        }
        // Writeln ends the image paragraph, so the keep-with-next setting is applied again to the
        // paragraph it closes.
        if (writeLine)
        {
            builder.ParagraphFormat.KeepWithNext = IsEnabled();
            builder.Writeln();
        }
    }
}
