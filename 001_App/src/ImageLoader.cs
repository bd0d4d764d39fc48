using System;
using System.Drawing;
using System.IO;
using Aspose.Words;
using Dialogs;

/// <summary>
/// A booklet block that writes an image file (the booklet window's "add image" button): the
/// picture, centred, across the text width.
/// </summary>
[Serializable]
internal sealed class ImageLoader : FileBlock
{
    internal ImageLoader(BlockOwner owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts) : base(owner, command, binder, hosts)
    {
    }

    internal override BaseNode CreateCopy(BlockOwner owner, AnnotationToolCommand command, BinderBase binder)
    {
        return CreateInstance(owner, command, binder);
    }

    internal static BaseNode CreateInstance(BlockOwner owner, AnnotationToolCommand command, BinderBase binder)
    {
        return new ImageLoader(owner, command, binder, Array.Empty<ICalcerHost>());
    }

    protected override void WriteFile(ReportBuilder builder, string path, BuildContext context)
    {
        // The bytes are read first so the file is not kept open while the report is built.
        using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
        {
            // A copy, since an image read from a stream needs the stream for as long as it lives.
            Image image;
            using (Image read = Image.FromStream(stream))
            {
                image = new Bitmap(read);
            }
            // 450 points is the text width of an A4 page with one-inch margins.
            builder.AddImage(image, 450d, ParagraphAlignment.Center, true, false, Aspose.Words.Drawing.WrapType.Inline);
        }
        builder.AddText(string.Empty, context, true, false, 0);
    }
}
