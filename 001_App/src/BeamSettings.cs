/// <summary>
/// The switches of the beam-connection tool (BeamConnectionCommand.ToggleState): its three check
/// rows (PropertyItem bound by member name) write them, and the tool's run reads them.
/// </summary>
internal sealed class BeamSettings
{
    /// <summary>Whether the beams at the sides are connected too.</summary>
    public bool SideBeams { get; set; }

    /// <summary>Whether the new beams are aligned with the ones they meet.</summary>
    public bool AutoAlign { get; set; }

    /// <summary>Whether the original members are deleted.</summary>
    public bool DeleteOrigin { get; set; }
}
