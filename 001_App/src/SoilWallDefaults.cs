/*
 * A settings item with no state of its own beyond its base.
 */
using System.Windows;

internal sealed class SoilWallDefaults : ItemBase
{
    internal SoilWallDefaults() : base(true, true)
    {
    }

}
