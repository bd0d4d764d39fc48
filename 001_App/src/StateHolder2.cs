/*
 * A serializable class holding one private flag, with an empty constructor.
 */
#pragma warning disable 1591

using System;

[System.SerializableAttribute()]
internal sealed class StateHolder2 {
    private bool isSet;
    public StateHolder2() {
    }
}
#pragma warning restore 1591
