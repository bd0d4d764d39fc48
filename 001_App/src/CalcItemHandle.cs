using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The kind of a load case as a value of the load case's kind key: one handle per action kind,
/// equal to every other handle of the same kind (so lists of handles are searched with Contains),
/// with the code, label and category the imported tables name the kind by, and the run state of
/// the case (checked, unchecked, excluded).
/// </summary>
[Serializable]
internal sealed class CalcItemHandle : IEquatable<CalcItemHandle>
{
    internal readonly ActionKind Kind;

    /// <summary>Whether the case takes part in the next run.</summary>
    internal CheckStatus State;

    /// <summary>The kind of the loads the case carries.</summary>
    internal CalcItemType ItemType;

    /// <summary>The kind of member the case's loads act on.</summary>
    internal MemberKind dje_zA63YNQGH5R4CQHA_ejd;

    internal CalcItemHandle(ActionKind kind)
    {
        Kind = kind;
    }

    /// <summary>One handle per action kind, in the kinds' order.</summary>
    internal static IEnumerable<CalcItemHandle> GetAll()
    {
        return Enum.GetValues(typeof(ActionKind)).Cast<ActionKind>().Select(kind => new CalcItemHandle(kind)).ToList();
    }

    internal static IEnumerable<CalcItemHandle> GetAllKinds()
    {
        return GetAll();
    }

    /// <summary>The kinds whose period comes from a dynamic case.</summary>
    internal static IEnumerable<CalcItemHandle> GetDynamicKinds()
    {
        return new[] { ActionKind.PeriodFromDynamicAA, ActionKind.PeriodFromDynamicByMRSAA, ActionKind.PeriodFromDynamicBySBAA }.Select(kind => new CalcItemHandle(kind)).ToList();
    }

    /// <summary>The kinds that carry a modifier (a state and a child case).</summary>
    internal static IEnumerable<CalcItemHandle> GetSupportedKinds()
    {
        return GetDynamicKinds().Concat(new[] { new CalcItemHandle(ActionKind.CombinedShearFactor) }).ToList();
    }

    /// <summary>The code the analysis tables name the kind by.</summary>
    internal string GetCode()
    {
        return Kind.ToString();
    }

    /// <summary>The key the kind is stored under in a file.</summary>
    internal string GetStorageKey()
    {
        return Kind.ToString();
    }

    internal string GetLabel()
    {
        return Kind.ToString();
    }

    internal string GetCategory()
    {
        return Kind.ToString();
    }

    public bool Equals(CalcItemHandle other)
    {
        return other != null && other.Kind == Kind;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CalcItemHandle);
    }

    public override int GetHashCode()
    {
        return Kind.GetHashCode();
    }

    public override string ToString()
    {
        return GetLabel();
    }
}
