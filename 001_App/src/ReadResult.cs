using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The row kind of a comment block's title, as the value of Comment.TitleCalcer: compared by its kind,
/// the choices are every kind.
/// </summary>
[Serializable]
internal sealed class ReadResult : IEquatable<ReadResult>
{
    internal ReadResult(RowKind value)
    {
        Mode = value;
    }

    internal RowKind Mode { get; }

    internal static ReadResult[] GetOptions()
    {
        return Enum.GetValues(typeof(RowKind)).Cast<RowKind>().Select(v => new ReadResult(v)).ToArray();
    }

    public bool Equals(ReadResult other)
    {
        return other != null && EqualityComparer<RowKind>.Default.Equals(Mode, other.Mode);
    }

    public override bool Equals(object obj) => Equals(obj as ReadResult);

    public override int GetHashCode() => Mode.GetHashCode();

    public override string ToString() => Mode.ToString();
}
