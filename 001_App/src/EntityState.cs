using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The state of a layout, as the value of ArgumentFlags.StateKey: compared by its kind, the choices
/// are every kind.
/// </summary>
[Serializable]
internal sealed class EntityState : IEquatable<EntityState>
{
    internal EntityState(StateKind status)
    {
        Status = status;
    }

    internal StateKind Status { get; }

    internal static EntityState[] GetValues()
    {
        return Enum.GetValues(typeof(StateKind)).Cast<StateKind>().Select(v => new EntityState(v)).ToArray();
    }

    public bool Equals(EntityState other)
    {
        return other != null && EqualityComparer<StateKind>.Default.Equals(Status, other.Status);
    }

    public override bool Equals(object obj) => Equals(obj as EntityState);

    public override int GetHashCode() => Status.GetHashCode();

    public override string ToString() => Status.ToString();
}
