// Stand-in for Xceed.Wpf.Toolkit.MessageBox, which no registry serves here. 001_App imports it (using static and
// an alias in WinMain.WallDesignRequest) and calls nothing of it: a plain WPF control with no members of its own.
namespace Xceed.Wpf.Toolkit
{
    public class MessageBox : System.Windows.Controls.Control
    {
    }
}
