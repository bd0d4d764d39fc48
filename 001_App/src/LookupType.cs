/*
 * Serializable class that holds a single private integer value.
 */
using System;

[Serializable]
internal sealed class LookupType {
    private int value;
}
