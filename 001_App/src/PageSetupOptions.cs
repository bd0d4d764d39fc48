/*
 * Stores page color, orientation, paper size and four integer margins, and writes them to an
 * Aspose.Words DocumentBuilder when ApplyTo runs. Page color is set on the whole document; the
 * other values go to the builder's current page setup.
 */
using System.Drawing;
using Aspose.Words;

internal sealed class PageSetupOptions : Block2 {
    private Color color;
    private Orientation orientation;
    private PaperSize paperSize;
    private (int top, int bottom, int left, int right) margins;

    public PageSetupOptions(
      Color color,
      Orientation orientation,
      PaperSize paperSize,
      (int top, int bottom, int left, int right) margins)
      : base(false) {
        this.color = color;
        this.orientation = orientation;
        this.paperSize = paperSize;
        // The tuple is copied element by element in top, bottom, left, right order, so callers
        // must pass margins in that order.
        this.margins = (margins.top, margins.bottom, margins.left, margins.right);
    }

    internal override void ApplyTo(DocumentBuilder b, BuildContext e) {
        b.Document.PageColor = this.color;
        b.PageSetup.Orientation = this.orientation;
        b.PageSetup.PaperSize = this.paperSize;
        // Integer margins are widened to double, since Aspose.Words margins are double values in
        // points.
        b.PageSetup.TopMargin = (double)this.margins.top;
        b.PageSetup.BottomMargin = (double)this.margins.bottom;
        b.PageSetup.LeftMargin = (double)this.margins.left;
        b.PageSetup.RightMargin = (double)this.margins.right;
    }
}
