using System;

/// <summary>
/// A uniform load on a frame member, as an entry of a load case: the direction it acts in, whether
/// it is a force or a moment (the state), and the value of each per length. Built like the point
/// load (EditCommand) without a position; the frame reads it back through these keys.
/// </summary>
[Serializable]
internal sealed class RenameCommand : SerializedLoadCase
{
    internal RenameCommand(CalcerNode b, AnnotationToolCommand e, string i, LoadCaseElement m, EditTarget p, params Dialogs.ICalcerHost[] r) : base(b, e, i, m, r)
    {
        SetCalcerLiteral(DirectionProperty, false, new ChangeRecord(p));
        // The default state is a force; a moment is the active state, as for the point load.
        SetCalcerLiteral(LoadTypeProperty, false, new StateCalcer(default(StateKind2)));
        SetCalcerLiteral(ForceProperty, false, 0d);
        SetCalcerLiteral(MomentProperty, false, 0d);
        // Registered last, so the source table receives an entry whose values are already set.
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    internal static readonly CalcerKey DirectionProperty = CalcerKey.Framework(typeof(RenameCommand), "Direction", typeof(ChangeRecord));

    internal static readonly CalcerKey LoadTypeProperty = CalcerKey.Framework(typeof(RenameCommand), "LoadType", typeof(StateCalcer));

    internal static readonly TypedValueNode ForceProperty = CalcerKey.FrameworkValue(typeof(RenameCommand), "Force", AnnotationToolCommand.Standard4);

    internal static readonly TypedValueNode MomentProperty = CalcerKey.FrameworkValue(typeof(RenameCommand), "Moment", AnnotationToolCommand.Standard5);
}
