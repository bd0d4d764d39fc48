using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Whether a relation takes the imported load case's raw results (EntityRelation.UseImportCaseRaw):
/// compared by its state, the choices are off and on.
/// </summary>
[Serializable]
internal sealed class DynamicResult26 : IEquatable<DynamicResult26>
{
    internal DynamicResult26(ToggleKind value)
    {
        Kind = value;
    }

    internal ToggleKind Kind { get; }

    internal static DynamicResult26[] GetChoices()
    {
        return Enum.GetValues(typeof(ToggleKind)).Cast<ToggleKind>().Select(v => new DynamicResult26(v)).ToArray();
    }

    public bool Equals(DynamicResult26 other)
    {
        return other != null && EqualityComparer<ToggleKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as DynamicResult26);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
