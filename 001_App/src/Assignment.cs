using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

/// <summary>
/// A block of a calculation sheet (a term, a comment, a column of a story table ...): a named
/// calculated object of a given block kind that writes its lines into a report and can be matched
/// against the terms of the sheet.
/// </summary>
[Serializable]
internal class Assignment : CalcerBase
{
    internal static readonly CalcerKey KindKey = Key3("Kind", typeof(object));
    internal static readonly CalcerKey ResultKey = Key3("Result", typeof(object));
    internal static readonly CalcerKey HandleKey = Key3("Handle", typeof(object));
    internal static readonly CalcerKey TargetKey = Key3("Target", typeof(object));
    internal static readonly CalcerKey RowKey = Key3("Row", typeof(object));
    internal static readonly CalcerKey FlagKey = Key3("Flag", typeof(object));
    internal static readonly CalcerKey TermsKey = Key3("Terms", typeof(object));
    internal static readonly CalcerKey MaterialProp = Key3("Material", typeof(object));
    internal static readonly CalcerKey RangeKey = Key3("Range", typeof(object));
    internal static readonly CalcerKey NamedKey = Key3("Named", typeof(object));
    internal static readonly CalcerKey ModeKey = Key3("Mode", typeof(object));
    internal static readonly CalcerKey LinkCalcer = Key3("Link", typeof(object));
    internal static readonly CalcerKey ExportProp = Key3("Export", typeof(bool));
    internal static readonly CalcerKey ExpectedKey = Key3("Expected", typeof(object));
    internal static readonly CalcerKey SourceCalcer = Key3("Source", typeof(object));
    internal static readonly CalcerKey ParentKey = Key3("Parent", typeof(object));
    internal static readonly CalcerKey FlagCalcer = Key3("FlagValue", typeof(object));

    private static CalcerKey Key3(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(Assignment), name, valueType);
    }

    internal Assignment(CalcerNode owner, AnnotationToolCommand command, string name, BlockKind kind, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(KindKey, false, kind);
    }

    internal static readonly CalcerKey FrozenKey = Key3("Frozen", typeof(bool));

    /// <summary>What the object held when it was frozen (per property item key), shown in place of its live items.</summary>
    private Dictionary<object, List<object>> frozenValues;

    /// <summary>A load case or combination of the model's command (the block kind is left at its default).</summary>
    internal Assignment(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : this(owner, command, name, default(BlockKind), hosts)
    {
    }

    /// <summary>The model command the object belongs to.</summary>
    internal AnnotationToolCommand GetTool()
    {
        return GetCommand();
    }

    /// <summary>The node that owns the object (the collection it is listed in).</summary>
    internal CalcerNode Parent => GetOwnerNode();

    /// <summary>A frozen object keeps the values it had when it was frozen (results applied); it takes no edits.</summary>
    internal bool IsFrozen()
    {
        return GetValue(FrozenKey) is bool frozen && frozen;
    }

    /// <summary>Freezes or thaws the object, as one undoable change.</summary>
    internal void SetFrozen(bool frozen)
    {
        SetCalcerLiteral(FrozenKey, true, frozen);
        if (!frozen)
        {
            frozenValues = null;
        }
    }

    internal Dictionary<object, List<object>> GetFrozenValues()
    {
        return frozenValues ?? (frozenValues = new Dictionary<object, List<object>>());
    }

    /// <summary>The frozen values stored under a key, ready to be shown as property rows.</summary>
    internal IEnumerable<KeyValuePair<CalcerKey, object>> GetFrozenProperties()
    {
        return GetFrozenValues().Where(entry => entry.Key is CalcerKey).Select(entry => new KeyValuePair<CalcerKey, object>((CalcerKey)entry.Key, entry.Value)).ToList();
    }

    /// <summary>Whether the user may edit the object now.</summary>
    internal virtual bool IsEditable()
    {
        return !IsFrozen();
    }

    /// <summary>Makes a copy of the object (each kind its own way).</summary>
    internal virtual void RefreshCalc()
    {
    }

    /// <summary>Applies the value given (results of a run) to the object; true when it was taken.</summary>
    internal virtual bool ApplyValue(bool apply, object value)
    {
        return apply;
    }

    /// <summary>Adds the object's own problems to the check report.</summary>
    internal virtual void ReportDependency(BuildOptions options)
    {
    }

    /// <summary>Brings the read-only state of the object's items in line with the object.</summary>
    internal virtual void SyncReadOnlyChildren()
    {
    }

    internal virtual bool IsReadOnly()
    {
        return IsFrozen();
    }

    /// <summary>Whether this object is contained in the other (it is the other or one of its parts).</summary>
    internal virtual bool IsHiddenIn(Assignment other)
    {
        return ReferenceEquals(this, other);
    }

    /// <summary>The text the object stands for in a formula: its caption.</summary>
    internal string GetDisplayText()
    {
        return GetCaptionOrName();
    }

    /// <summary>The name results are stored under for the object.</summary>
    internal string GetUnitStore()
    {
        return GetName();
    }

    /// <summary>The colour the case is drawn in: its display-colour literal (the (set, a, r, g, b) value ToColor reads).</summary>
    internal (bool, byte, byte, byte, byte)? GetColorCode()
    {
        return ((bool, byte, byte, byte, byte)?)GetValue(CalcerKeys2.DisplayColor);
    }

    internal BlockKind GetKind()
    {
        return GetValue(KindKey) is BlockKind kind ? kind : default(BlockKind);
    }

    internal virtual bool IsEvaluable()
    {
        return false;
    }

    internal virtual bool MatchesTerm(CalcerTerm term)
    {
        return false;
    }

    internal virtual void ApplyMatchingTerm(BuildOptions options)
    {
    }

    internal virtual void OnAttached(BuildOptions options)
    {
    }

    internal virtual void OnDetached(BuildOptions options)
    {
    }

    /// <summary>The report lines of the block (each subclass names this after what it writes).</summary>
    internal virtual IEnumerable<ChildItem> WriteReportLines(ReportBuilder report, RegionBuilder2 region, BuildContext context)
    {
        return Enumerable.Empty<ChildItem>();
    }

    internal virtual IEnumerable<ChildItem> BuildDescription(ReportBuilder report, RegionBuilder2 region, BuildContext context)
    {
        return WriteReportLines(report, region, context);
    }

    internal virtual IEnumerable<ChildItem> EvaluateInto(ReportBuilder report, RegionBuilder2 region, BuildContext context)
    {
        return BuildDescription(report, region, context);
    }
}
