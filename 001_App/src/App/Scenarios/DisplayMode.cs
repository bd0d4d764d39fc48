/*
 * Names the display modes; None is value zero, so an unset field of this type defaults to it.
 */
namespace App.Scenarios
{
    public enum DisplayMode
    {
        None,
        TreeD,
        Plane
    }
}
