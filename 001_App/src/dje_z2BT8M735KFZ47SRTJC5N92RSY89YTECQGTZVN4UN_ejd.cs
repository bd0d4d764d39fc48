using System;

/// <summary>
/// The rule state of a segment handle, kept under RefreshTarget.RuleStateKey: whether the handle has a
/// segment rule. ApplyRule makes the rule for a handle: StairPolyScenario stores the state, calls ApplyRule
/// and then reads the handle's rule back (GetRule) as a SegmentOffsetRule to set its switches.
/// </summary>
[Serializable]
internal sealed class dje_z2BT8M735KFZ47SRTJC5N92RSY89YTECQGTZVN4UN_ejd
{
    private readonly dje_zS34VW287WRT85DM5U3NNGBANV67TUDM5KZU9MF6Z_ejd state;

    internal dje_z2BT8M735KFZ47SRTJC5N92RSY89YTECQGTZVN4UN_ejd(dje_zS34VW287WRT85DM5U3NNGBANV67TUDM5KZU9MF6Z_ejd state)
    {
        this.state = state;
    }

    internal bool HasRule => state == dje_zS34VW287WRT85DM5U3NNGBANV67TUDM5KZU9MF6Z_ejd.True;

    /// <summary>
    /// Gives the handle a new segment rule (made as SegmentOffsetRule.ApplyState makes one for a
    /// handle, with its defaults) when the state asks for one, and removes it otherwise.
    /// </summary>
    internal void ApplyRule(RefreshTarget target, AnnotationToolCommand command)
    {
        target.SetRule(HasRule ? new SegmentOffsetRule(target.Topic, command, Array.Empty<Dialogs.ICalcerHost>()) : null);
        target.RefreshMarker();
    }
}
