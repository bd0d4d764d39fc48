/*
 * Defines a stateless serializable class whose only member is an empty public constructor.
 */
using System;

[Serializable]
internal sealed class DefaultMarker
{
    public DefaultMarker()
    { }
}
