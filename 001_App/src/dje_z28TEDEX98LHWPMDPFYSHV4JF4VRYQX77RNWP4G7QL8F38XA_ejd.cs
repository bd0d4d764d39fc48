using System.Collections.Generic;

/// <summary>
/// The section overlay a scenario's property change hands to the section paper view
/// (ScenarioWindow.RefreshActiveProperties, WinScenario.StaticOnPropertyChanged): the body sets it
/// draws over the section, each red where its value is present and white where it is missing.
/// </summary>
internal interface dje_z28TEDEX98LHWPMDPFYSHV4JF4VRYQX77RNWP4G7QL8F38XA_ejd
{
    /// <summary>The body sets of the overlay, in drawing order.</summary>
    IEnumerable<BodySet> agfd();
}
