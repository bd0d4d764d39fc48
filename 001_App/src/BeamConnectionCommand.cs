/*
 * Builds a command's property panel, lists the commands it offers, and says which of them can run
 * or stay enabled. GetItems builds the panel rows once and caches them: an offset row, a numeric
 * row, three boolean rows bound to the shared ToggleState object, and Ok and Cancel buttons.
 * ResetState clears that cache, so the next GetItems call rebuilds the rows. Only the offset
 * command reports as executable, while the point, Ok, Cancel and right-click commands are marked
 * enabled and kept open.
 */
using System.Collections.Generic;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;

internal sealed partial class BeamConnectionCommand : ToolBase
{
    #region [Variables]
    #region Title
    /// <summary>
    /// Cached panel rows; null means the next GetItems call builds them again.
    /// </summary>
    List<IPropertyItem> panelItems;
    /// <summary>
    /// One settings object bound to all three boolean rows, each row naming a different string for
    /// it; ResetState keeps an existing instance, so toggle values survive a reset.
    /// </summary>
    internal BeamSettings ToggleState;
    /// <summary>
    /// Starts at 100.0 in the annotation tool's default unit; ResetState never recreates it, so an
    /// edited value carries over into rebuilt panels.
    /// </summary>
    private DoubleValueItem numericRange = new DoubleValueItem(100.0, AnnotationToolCommand.DefaultUnit);
    #endregion Title
    /// <summary>
    /// Its length picks the branch taken for the first panel row in GetItems.
    /// </summary>
    NodeMerger[] emptyDescriptors = new NodeMerger[0];
    #endregion

    // ______________________

    #region [Constructor]
    internal BeamConnectionCommand(ToolContext b) : base(b, b.GetViewport())
    {
        // Created up front so the boolean rows have an object to bind to.
        ToggleState = new BeamSettings();
    }
    // ______________________
    public override string ToString()
    {
        return StringDecoder.GetString(994802098);
    }
    #endregion

    #region [Followers]

    // ______________________

    internal override void ResetState()
    {
        emptyDescriptors = new NodeMerger[0];
        // Recreated only when missing, so current toggle values are kept.
        if (ToggleState == null)
        {
            ToggleState = new BeamSettings();
        }
        // Dropping the cache makes the next GetItems call build fresh rows.
        panelItems = null;
        StartRestorePoint = null;
        // Runs after the state is cleared, so the refresh sees the emptied panel.
        Refresh();
    }

    // ______________________

    internal override IEnumerable<System.Windows.Input.ICommand> GetCommands()
    {
        return new System.Windows.Input.ICommand[]
        {
            ComOffset.Offset,
            BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel,
            CommonCommandsDa.RightClick
        };
    }

    // ______________________

    internal override System.Collections.Generic.IEnumerable<IPropertyItem> GetItems()
    {
        if (panelItems == null)
        {
            panelItems = new List<IPropertyItem>();
            // The offset-mode row is always added first, whichever branch runs.
            if (emptyDescriptors.Length == 0)
                panelItems.Add(new PropertyItem2(DrawMode.Offset));
            else
                panelItems.Add(new PropertyItem2(DrawMode.Offset));
            // Numeric row bound to numericRange with an empty second name string and the
            // IDoubleForUI type.
            panelItems.Add(
            new PropertyItem(StringDecoder.GetString(994802098),
            new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756861)),
            StringDecoder.GetString(994802098), StringDecoder.GetString(994802098), StringDecoder.GetString(994802098), null),
                numericRange,
                string.Empty,
            typeof(IDoubleForUI),
            false, true
            ));
            // First of three bool rows that all bind to the same ToggleState instance.
            panelItems.Add(new PropertyItem(StringDecoder.GetString(994756758),
            new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994756769)),
            StringDecoder.GetString(994757466), StringDecoder.GetString(994757389), StringDecoder.GetString(994802098), null),
                ToggleState,
                StringDecoder.GetString(994777470),
            typeof(bool),
            false, true
            ));
            panelItems.Add(new PropertyItem(StringDecoder.GetString(994757418),
            new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994757430)),
            StringDecoder.GetString(994757611), StringDecoder.GetString(994757534), StringDecoder.GetString(994802098), null),
                ToggleState,
                StringDecoder.GetString(994777358),
            typeof(bool),
            false, true
            ));
            panelItems.Add(new PropertyItem(StringDecoder.GetString(994755711),
            new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994757555)),
            StringDecoder.GetString(994757220), StringDecoder.GetString(994757220), StringDecoder.GetString(994802098), null),
                ToggleState,
                StringDecoder.GetString(994776830),
            typeof(bool),
            false, true
            ));
            // Accent-styled button that issues the Ok command.
            panelItems.Add(new ActionItem2(
            StringDecoder.GetString(994777250),
            new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994777269)),
                StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null),
                false,
                CommonCommandsDa.Ok,
                null,
                ButtonStyle.Accent,
                StringDecoder.GetString(994777250)));
            // Matching button that issues the Cancel command.
            panelItems.Add(new ActionItem2(
                StringDecoder.GetString(994777867),
                new CalcerDescriptor(new ResourceKey((byte)1, StringDecoder.GetString(994777886)),
                    StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null),
                false,
                CommonCommandsDa.Cancel,
                null,
                ButtonStyle.Accent,
                StringDecoder.GetString(994777867)));
        }
        // The same list instance is returned on later calls until ResetState clears it.
        return panelItems;
    }

    internal override bool CanExecuteCommand(CommandState b)
    {
        // Only the offset command is executable here; any other command returns false.
        if (b.GetCommand() == ComOffset.Offset)
            return true;
        else
            return false;
    }

    internal override void UpdateCommandState(CommandState b)
    {
        // These four commands are enabled and kept open; the method leaves all other commands
        // unchanged.
        if (b.GetCommand() == BuildingCommands.PointTwoD
            || b.GetCommand() == CommonCommandsDa.Ok
            || b.GetCommand() == CommonCommandsDa.Cancel
            || b.GetCommand() == CommonCommandsDa.RightClick)
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);
        }
    }
    #endregion
}
