/*
 * Exposes a parameterless Changed event that RaiseChanged fires only when handlers exist.
 */
using System;

internal sealed class ChangeNotifier
{
    internal event Action Changed;

    internal void RaiseChanged()
    {
        if (Changed != null)
        {
            Changed();
        }
    }
}
