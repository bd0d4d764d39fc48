using Fluent;

namespace PriteTro
{
    public partial class WinMain : RibbonWindow
    {
    }
}
