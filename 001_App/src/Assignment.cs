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
