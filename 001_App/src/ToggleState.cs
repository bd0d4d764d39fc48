/*
 * Serializable holder for one private flag, which starts false on construction.
 */
using System;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

[System.Serializable()]
internal sealed class ToggleState
{
    public ToggleState()
    {
    }

    private bool isSet;
}
