using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The curve density of a result option (ResultOption.Density): compared by its mode, the choices are
/// every mode.
/// </summary>
[Serializable]
internal sealed class Handle : IEquatable<Handle>
{
    internal Handle(CurveMode value)
    {
        Kind = value;
    }

    internal CurveMode Kind { get; }

    internal static Handle[] GetOptions()
    {
        return Enum.GetValues(typeof(CurveMode)).Cast<CurveMode>().Select(v => new Handle(v)).ToArray();
    }

    public bool Equals(Handle other)
    {
        return other != null && EqualityComparer<CurveMode>.Default.Equals(Kind, other.Kind);
    }

    public override bool Equals(object obj) => Equals(obj as Handle);

    public override int GetHashCode() => Kind.GetHashCode();

    public override string ToString() => Kind.ToString();
}
