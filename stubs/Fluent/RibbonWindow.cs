// Stand-in for Fluent.RibbonWindow of the Fluent.Ribbon control library, which no registry serves here:
// a plain WPF Window, nothing more.
namespace Fluent
{
    public class RibbonWindow : System.Windows.Window
    {
    }
}
