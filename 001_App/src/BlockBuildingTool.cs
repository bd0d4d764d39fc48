/*
 * Lets the user turn a set of scene objects into block inserts that can be rolled back. The
 * build-block command resets the tool, captures a restore point and keeps the SceneObjects from
 * its parameter. Ok or a right click then groups those objects by source info and creates one
 * BlockInsertCommand per group. Cancel rolls the model back to the captured point. The side menu
 * is built lazily and cached in menuItems, and Options outlives resets, so its two boolean
 * settings carry over between runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using Dialogs;
using static DaDB.UI.Commands.CommonCommandsDa;

/// <summary>
/// Tool that collects the scene objects passed with the build-block command and, on Ok, creates one
/// block insert per group that shares the same GetSourceInfo() key.
/// </summary>
internal sealed class BlockBuildingTool : ToolBase
{
    /// <summary>
    /// Array of the objects taken from the build-block parameter; null after each reset, and it
    /// stays null if that parameter held no SceneObject.
    /// </summary>
    private IEnumerable<SceneObject> selectedObjects;
    /// <summary>
    /// Cached menu; setting it to null makes GetItems rebuild it on the next call.
    /// </summary>
    private List<IPropertyItem> menuItems;
    /// <summary>
    /// Holds the two boolean settings the menu edits; ResetCore keeps it and recreates it only when
    /// it is null.
    /// </summary>
    internal ImportOptions Options;

    internal BlockBuildingTool(ToolContext context) : base(context, context.nrt())
    {
        Options = new ImportOptions();
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994770908);
    }

    internal override void ResetCore()
    {
        selectedObjects = null;
        if (Options == null)
        {
            Options = new ImportOptions();
        }
        menuItems = null;
        StartRestorePoint = null;
        Refresh();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[]
        {
            ComBuildBlock.BuildBlock,
            BuildingCommands.PointTwoD,
            Ok,
            Cancel,
            RightClick
        };
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override IEnumerable<IPropertyItem> GetItems()
    {
        // Built once and reused until ExecuteCommand clears menuItems after BuildBlock or Ok; the
        // two PropertyItems bind to boolean members of Options, and the two action buttons fire Ok
        // and Cancel.
        if (menuItems == null)
        {
            menuItems = new List<IPropertyItem>();
            menuItems.Add(new PropertyItem2(DrawMode.Select));
            menuItems.Add(new PropertyItem(StringDecoder.GetString(994770926),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994770821)),
                StringDecoder.GetString(994770878), StringDecoder.GetString(994770549), StringDecoder.GetString(994770494), null)
                , Options, StringDecoder.GetString(994776773), typeof(bool), false, true));
            menuItems.Add(new PropertyItem(StringDecoder.GetString(994770629),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994770665)),
                StringDecoder.GetString(994770562), StringDecoder.GetString(994770549), StringDecoder.GetString(994770494), null)
                , Options, StringDecoder.GetString(994776784), typeof(bool), false, true));
            menuItems.Add(new ActionItem2(StringDecoder.GetString(994777250),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)),
                StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null),
                false, Ok, null, ButtonStyle.Standard, StringDecoder.GetString(994777250)));
            menuItems.Add(new ActionItem2(StringDecoder.GetString(994777867),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)),
                StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null),
                false, Cancel, null, ButtonStyle.Standard, StringDecoder.GetString(994777867)));
        }
        return menuItems;
    }

    internal override bool CanExecuteCommand(CommandState state)
    {
        // Claims only the build-block command, and only when its parameter is a non-empty sequence
        // whose first element is a SceneObject; any later non-SceneObject elements are filtered
        // out in ExecuteCommand.
        if (state.GetCommandParameter() is IEnumerable<object> items && items.Any() && items.First() is SceneObject && state.GetCommand() == ComBuildBlock.BuildBlock)
        {
            return true;
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState state)
    {
        // The picking, Ok, Cancel and right-click commands stay enabled and keep the tool open
        // while it is active.
        if (state.GetCommand() == BuildingCommands.PointTwoD || state.GetCommand() == Ok || state.GetCommand() == Cancel || state.GetCommand() == RightClick)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState state)
    {
        // Reset must run before StartRestorePoint is captured, because Reset nulls StartRestorePoint. Cancel later hands the
        // captured StartRestorePoint back to RestoreSnapshot.
        if (state.GetCommand() == ComBuildBlock.BuildBlock)
        {
            ResetCore();
            StartRestorePoint = nrt().TakeRestorePoint();
            if (state.GetCommandParameter() is IEnumerable<object> items)
            {
                if (items.Any(x => x is SceneObject))
                {
                    // ToArray copies the filtered objects, so later changes to the command
                    // parameter do not alter the selection; with no SceneObjects, selectedObjects
                    // stays null from the reset.
                    selectedObjects = items.Where(x => x is SceneObject).Cast<SceneObject>().ToArray();
                }
            }
            state.SetEnabled(true);
            menuItems = null;
            return CommandResult.None_Cancel;
        }
        else if (state.GetCommand() == Ok || state.GetCommand() == RightClick)
        {
            // With nothing collected, Ok still returns None_Ok without creating any command.
            if (selectedObjects != null && selectedObjects.Any())
            {
                // Objects are grouped by GetSourceInfo(), so two objects with the same key produce one
                // BlockInsertCommand between them.
                foreach (var gbase in selectedObjects.GroupBy(x => x.GetSourceInfo()))
                {
                    // Example: A and B share key K1 and C has K2, so two commands are created, one
                    // for [A, B] and one for [C]; the command objects are not kept after
                    // construction.
                    new BlockInsertCommand(gbase.Key, gbase.Key.GetPropertyContext(), gbase.ToArray(), false);
                }
            }
            state.SetEnabled(true);
            menuItems = null;
            return CommandResult.None_Ok;
        }
        else if (state.GetCommand() == Cancel)
        {
            // Rolls back to the point taken by the last build-block command; selectedObjects is
            // left as it was.
            nrt().RestoreSnapshot(StartRestorePoint);
            state.SetEnabled(true);
            return CommandResult.None_Ok;
        }
        return CommandResult.None_Ok;
    }
}
