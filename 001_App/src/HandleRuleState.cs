using System;

/// <summary>
/// The rule state of a segment handle, kept under RefreshTarget.auwo: whether the handle has a
/// segment rule. agfi makes the rule for a handle: StairPolyScenario stores the state, calls agfi
/// and then reads the handle's rule back (ajiv) as a SegmentOffsetRule to set its switches.
/// </summary>
[Serializable]
internal sealed class HandleRuleState
{
    private readonly SegmentRuleState state;

    internal HandleRuleState(SegmentRuleState state)
    {
        this.state = state;
    }

    internal bool HasRule => state == SegmentRuleState.True;

    /// <summary>
    /// Gives the handle a new segment rule (made as SegmentOffsetRule.ApplyState makes one for a
    /// handle, with its defaults) when the state asks for one, and removes it otherwise.
    /// </summary>
    internal void agfi(RefreshTarget target, AnnotationToolCommand command)
    {
        target.SetRule(HasRule ? new SegmentOffsetRule(target.Topic, command, Array.Empty<Dialogs.ICalcerHost>()) : null);
        target.auwu();
    }
}
