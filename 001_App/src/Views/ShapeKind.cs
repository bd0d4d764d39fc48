/*
 * Lists the shape choices; None comes first, so it is the enum's default value.
 */
using Views;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using WF = System.Windows.Forms;
using WM = System.Windows.Media;

namespace Views
{
    public enum ShapeKind
    {
        None,
        TreeD,
        Plane
    }
}
