using System;
using Dialogs;

/// <summary>
/// A building case of the main window's case list (listBoxBuildingCases1; AnnotationToolCommand.ElementChecks, the
/// selected one is GetSelectedEntry): a named, checked object whose values fall back to the building's general rule
/// host. The region builders take it as the drawing they build (RegionBuilder2: ElementCheck, DrawingSource).
/// </summary>
[Serializable]
internal sealed class CheckTarget : CalcerBase
{
    private readonly ICalcerHost provider;

    /// <summary>The group the case is limited to; null applies it to every group of the building.</summary>
    internal FilterContext dje_zAJR4CMYNNAM2DF2_ejd;

    internal CheckTarget(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command, name, new ICalcerHost[] { command.GetKey01() })
    {
        provider = command.GetKey01();
    }

    /// <summary>Copy constructor: the source's values, group and host under a new name, as Duplicate builds its copy.</summary>
    internal CheckTarget(CalcerNode owner, AnnotationToolCommand command, string name, CheckTarget source) : base(owner, command, name, source, source.provider)
    {
        provider = source.provider;
        dje_zAJR4CMYNNAM2DF2_ejd = source.dje_zAJR4CMYNNAM2DF2_ejd;
    }

    internal override void Duplicate()
    {
        new CheckTarget(GetParent(), GetCommand(), AnnotationToolCommand.GetUniqueName((ItemCollection<CheckTarget>)GetParent(), GetName() + StringDecoder.GetString(994823885), 1, false, false, string.Empty), this);
    }

    /// <summary>The host the case's values fall back to (the building's general rule host, owner key = the building).</summary>
    internal ICalcerHost GetProvider()
    {
        return provider;
    }
}
