using System.Windows;
using System.Windows.Controls;

namespace Views;

internal sealed class DirectionalTextBlock : TextBlock
{
    public DirectionalTextBlock()
    {
        this.DataContextChanged += DirectionalTextBlock_DataContextChanged;
    }

    private void DirectionalTextBlock_DataContextChanged(object sender,
        DependencyPropertyChangedEventArgs e)
    {
        // A null DataContext leaves the current direction and alignment unchanged.
        if (this.DataContext != null)
        {
            // Right-to-left text is flowed right to left and aligned Left, which that flow mirrors,
            // so it begins at the right edge of the block.
            if (RtlHelper.IsRightToLeft(DataContext.ToString()))
            {
                this.FlowDirection = FlowDirection.RightToLeft;
                this.TextAlignment = TextAlignment.Left;
            }
            else
            {
                this.FlowDirection = FlowDirection.LeftToRight;
                this.TextAlignment = TextAlignment.Left;
            }
        }
    }
}
