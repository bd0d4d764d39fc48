/*
 * Holds a serializable map from two doubles and a string to a double, empty when constructed.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal sealed class KeyedValueStore
{
    /// <summary>
    /// Tuple keys compare by value, so an equal double pair and string find the same entry.
    /// </summary>
    internal Dictionary<ValueTuple<double, double, string>, double> Values;

    internal KeyedValueStore()
    {
        Values = new Dictionary<ValueTuple<double, double, string>, double>();
    }
}
