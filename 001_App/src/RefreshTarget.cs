using System;
using Dialogs;

/// <summary>
/// The handle at the end of one segment of a marker line (ConstraintKind). Besides its index and
/// size it holds the segment rule (a SolidCalcerBase such as SegmentOffsetRule) that SegmentProfile
/// asks to update and to collect the segment's edges; RefreshMarker() refreshes the marker after a change.
/// </summary>
[Serializable]
internal class RefreshTarget : CalcerBase
{
    internal static readonly CalcerKey WidthKey = CalcerKey.Framework(typeof(RefreshTarget), "Width", typeof(double));
    internal static readonly CalcerKey HeightKey = CalcerKey.Framework(typeof(RefreshTarget), "Height", typeof(double));
    /// <summary>The rule state of the segment.</summary>
    internal static readonly CalcerKey RuleStateKey = CalcerKey.Framework(typeof(RefreshTarget), "auwo", typeof(object));

    internal readonly ConstraintKind Marker;
    internal readonly int Index;
    private SolidCalcerBase rule;

    internal RefreshTarget(CalcerNode owner, AnnotationToolCommand command, ConstraintKind marker, int index, double width, double height, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        Marker = marker;
        Index = index;
        SetCalcerLiteral(WidthKey, false, width);
        SetCalcerLiteral(HeightKey, false, height);
    }

    /// <summary>The node a segment rule made for this handle belongs to.</summary>
    internal CalcerNode Topic => this;

    /// <summary>The slot holding the segment's rule (the handle itself).</summary>
    internal RefreshTarget RuleSlot => this;

    /// <summary>The segment's rule, or null when none is set.</summary>
    internal SolidCalcerBase GetRule() => rule;

    internal void SetRule(SolidCalcerBase value)
    {
        rule = value;
    }

    /// <summary>Takes over the size and the rule of the other handle.</summary>
    internal void CopyFrom(RefreshTarget source)
    {
        CopyValue(source, this, WidthKey);
        CopyValue(source, this, HeightKey);
        CopyValue(source, this, RuleStateKey);
        if (source.rule != null)
        {
            source.rule.ApplyState(this);
        }
    }

    /// <summary>Recomputes the marker the handle belongs to.</summary>
    internal void RefreshMarker()
    {
        Invalidate();
        Marker?.Invalidate();
    }
}
