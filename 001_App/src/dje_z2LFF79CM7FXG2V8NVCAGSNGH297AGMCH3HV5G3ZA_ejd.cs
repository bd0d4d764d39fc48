using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The number kind of a model sheet's Dates column (ModelSheet.Dates): compared by its kind, the choices
/// are every kind (GetAll()).
/// </summary>
[Serializable]
internal sealed class dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd : IEquatable<dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd>
{
    internal dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd(NumberKind value)
    {
        Kind = value;
    }

    internal NumberKind Kind { get; }

    internal static dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd[] GetAll()
    {
        return Enum.GetValues(typeof(NumberKind)).Cast<NumberKind>().Select(v => new dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd(v)).ToArray();
    }

    public bool Equals(dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd other)
    {
        return other != null && EqualityComparer<NumberKind>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as dje_z2LFF79CM7FXG2V8NVCAGSNGH297AGMCH3HV5G3ZA_ejd);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
