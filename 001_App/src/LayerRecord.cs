using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The column layout a binding source is shown with, as a value of a key (compared by its layout).</summary>
[Serializable]
internal sealed class LayerRecord : IEquatable<LayerRecord>
{
    internal LayerRecord(ColumnSpec value)
    {
        Value = value;
    }

    internal ColumnSpec Value { get; }

    internal static IEnumerable<LayerRecord> GetAllValues()
    {
        return Enum.GetValues(typeof(ColumnSpec)).Cast<ColumnSpec>().Select(v => new LayerRecord(v)).ToArray();
    }

    public bool Equals(LayerRecord other)
    {
        return other != null && EqualityComparer<ColumnSpec>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as LayerRecord);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
