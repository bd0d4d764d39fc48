/*
 * Lets the user copy one scene object and paste its assignment onto others. CopyAssign stores the
 * single distinct SceneObject found in the command parameter in a field that lasts across
 * commands. PastAssign later calls MergeFrom on that stored object once for each other distinct
 * SceneObject in a new parameter. CanExecuteCommand applies the same selection tests that
 * ExecuteCommand repeats before acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;

internal sealed class CopyPasteAssignHandler : ToolBase
{
    /// <summary>
    /// Set only by CopyAssign. PastAssign reads it and is refused while it is null or while
    /// IsVerified returns true.
    /// </summary>
    private SceneObject copiedObject;

    #region 全般イベント

    internal CopyPasteAssignHandler(ToolContext context) : base(context, context.GetTools())
    {
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994755340);
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        return new List<ICommand>
        {
            ComCopyPastAssign.CopyAssign,
            ComCopyPastAssign.PastAssign
        };
    }

    internal override bool CanExecuteCommand(CommandState e)
    {
        if (e.GetCommand() == ComCopyPastAssign.CopyAssign)
        {
            if (e.GetCommandParameter() is IEnumerable<object> An)
            {
                if (An.Any())
                {
                    // Entries that are not SceneObjects are ignored and duplicates collapse, so
                    // [a, "x", a] counts as one object and qualifies, while [a, b] counts as two
                    // and does not.
                    if (An.Where(b => b is SceneObject).Distinct().Count() == 1)
                    {
                        return true;
                    }
                }
            }
        }

        if (e.GetCommand() == ComCopyPastAssign.PastAssign)
        {
            if (copiedObject != null && !copiedObject.IsVerified())
            {
                if (e.GetCommandParameter() is IEnumerable<object> An)
                {
                    // The copied object itself is excluded, so a selection holding only that
                    // object leaves nothing to paste onto.
                    if (An.Any() && An.Where(b => b is SceneObject && b != copiedObject).Distinct().Any())
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    internal override void UpdateCommandState(CommandState e)
    {
        // Both commands are enabled here whatever the selection is; the real checks are in
        // CanExecuteCommand and ExecuteCommand.
        if (e.GetCommand() == ComCopyPastAssign.CopyAssign || e.GetCommand() == ComCopyPastAssign.PastAssign)
        {
            e.SetEnabled(true);
            e.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState e)
    {
        if (e.GetCommand() == ComCopyPastAssign.CopyAssign)
        {
            if (e.GetCommandParameter() is IEnumerable<object> An)
            {
                if (An.Any())
                {
                    IEnumerable<object> ab = An.Where(x => x is SceneObject).Distinct();
                    if (ab.Count() == 1)
                    {
                        copiedObject = ab.FirstOrDefault() as SceneObject;
                    }
                }
            }
        }

        else if (e.GetCommand() == ComCopyPastAssign.PastAssign)
        {
            if (copiedObject != null && !copiedObject.IsVerified())
            {
                if (e.GetCommandParameter() is IEnumerable<object> An)
                {
                    if (An.Any())
                    {
                        IEnumerable<object> ab = An.Where(b => b is SceneObject && b != copiedObject).Distinct();
                        if (ab.Any())
                        {
                            foreach (SceneObject abi in ab)
                            {
                                copiedObject.MergeFrom(abi);
                            }
                        }
                    }
                }
            }
        }

        // Runs after either command, whether or not anything was copied or merged, and the result
        // is always Stop.
        ResetState();
        e.SetEnabled(true);
        return CommandResult.Stop;
    }

    #endregion
}
