/*
 * Lists three view modes; None is zero, so it is the default.
 */
namespace App.Controls
{
    public enum ViewDimension
    {
        None,
        TreeD,
        Plane
    }
}
