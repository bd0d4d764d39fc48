using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Where a wall's extensions are measured from (NodeMerger's direction, read by RegionBuilder2): compared
/// by its reference, the choices are every reference.
/// </summary>
[Serializable]
internal sealed class OffsetSpec : IEquatable<OffsetSpec>
{
    internal OffsetSpec(OffsetReference value)
    {
        Reference = value;
    }

    internal OffsetReference Reference { get; }

    internal static OffsetSpec[] GetValues()
    {
        return Enum.GetValues(typeof(OffsetReference)).Cast<OffsetReference>().Select(v => new OffsetSpec(v)).ToArray();
    }

    public bool Equals(OffsetSpec other)
    {
        return other != null && EqualityComparer<OffsetReference>.Default.Equals(Reference, other.Reference);
    }

    public override bool Equals(object obj) => Equals(obj as OffsetSpec);

    public override int GetHashCode() => Reference.GetHashCode();

    public override string ToString() => Reference.ToString();
}
