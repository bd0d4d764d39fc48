using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The kind of a load pattern's variation (a live-load change, a record category, a load type ...)
/// as a value of a key. The code makes it from several kinds of choice and reads it back as the
/// kind it was made from; compared by its value.
/// </summary>
[Serializable]
internal sealed class ChangeRecord : IEquatable<ChangeRecord>
{
    private readonly Enum value;

    internal ChangeRecord(Enum value)
    {
        this.value = value;
    }

    internal ChangeKind Kind => value is ChangeKind kind ? kind : default(ChangeKind);

    internal RecordCategory Category => value is RecordCategory category ? category : default(RecordCategory);

    internal LoadDirection Direction => value is LoadDirection direction ? direction : default(LoadDirection);

    internal dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd PatternType => value is dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd type ? type : default(dje_z94TALD2F7RUUCMN6F24AQ7DGGL3XSGCJ72_ejd);

    /// <summary>True unless the choice is the first (none) value of its kind.</summary>
    internal bool HasValue() => value != null && Convert.ToInt64(value) != 0;

    /// <summary>Every change kind.</summary>
    internal static IEnumerable<ChangeRecord> GetAllOptions() => All<ChangeKind>();

    /// <summary>The change kinds an active state offers: none only.</summary>
    internal static IEnumerable<ChangeRecord> GetActiveOptions() => new[] { new ChangeRecord(ChangeKind.None) };

    internal static IEnumerable<ChangeRecord> GetOptions() => All<ChangeKind>();

    internal static IEnumerable<ChangeRecord> GetChoices() => All<RecordCategory>();

    private static IEnumerable<ChangeRecord> All<T>() where T : Enum
    {
        return Enum.GetValues(typeof(T)).Cast<Enum>().Select(v => new ChangeRecord(v)).ToArray();
    }

    public bool Equals(ChangeRecord other)
    {
        return other != null && Equals(value, other.value);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ChangeRecord);
    }

    public override int GetHashCode()
    {
        return value == null ? 0 : value.GetHashCode();
    }

    public override string ToString()
    {
        return value?.ToString() ?? string.Empty;
    }
}
