using System.Collections.Generic;

/// <summary>
/// The section overlay a scenario's property change hands to the section paper view
/// (ScenarioWindow.RefreshActiveProperties, WinScenario.StaticOnPropertyChanged): the body sets it
/// draws over the section, each red where its value is present and white where it is missing.
/// </summary>
internal interface ISectionOverlay
{
    /// <summary>The body sets of the overlay, in drawing order.</summary>
    IEnumerable<BodySet> agfd();
}
