// Stand-in for Aspose.Words.Drawing (a paid library, not to be used): a picture placed in the
// in-memory document by DocumentBuilder.InsertImage, kept as PNG bytes with its size in points.
namespace Aspose.Words.Drawing
{
    public enum WrapType { None, Inline, Square, Through }

    public enum RelativeHorizontalPosition { Page }

    public enum RelativeVerticalPosition { Page, Line }

    public sealed class Shape : Node
    {
        internal Shape(byte[] png, double width, double height)
        {
            ImageBytes = png;
            Width = width;
            Height = height;
        }

        internal byte[] ImageBytes { get; }
        internal double Width { get; }
        internal double Height { get; }
        public WrapType WrapType { get; set; } = WrapType.Inline;
        public bool BehindText { get; set; }
        internal RelativeHorizontalPosition RelativeHorizontalPosition { get; set; }
        internal RelativeVerticalPosition RelativeVerticalPosition { get; set; }
        internal double Left { get; set; }
        internal double Top { get; set; }

        public override Node Clone(bool isCloneChildren) => (Shape)MemberwiseClone();
    }
}
