/*
 * Offset-edge tool that supplies its command set and a cached panel: a mode entry, an
 * offset-distance field bound to the offset value, and OK and Cancel action buttons. Only the
 * offset-edge command reports itself executable, while point input, OK, Cancel and right-click are
 * enabled and kept open. ResetState drops the cached items and the selection, then refreshes, so
 * the next GetItems call builds the panel again.
 */
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;
using System.Collections.Generic;
using System.Windows.Input;

#region OffsetEdgeTool
internal sealed partial class OffsetEdgeTool : ToolBase
{
    #region Black
    internal CopySettings commandHandler;
    /// <summary>
    /// Starts at 100 and is created once per tool. ResetState does not recreate it, so a rebuilt
    /// item list binds to the same object and the entered distance survives a reset.
    /// </summary>
    DoubleValueItem offset = new DoubleValueItem(100d,
      AnnotationToolCommand.OffsetDistance);
    internal OffsetEdgeTool(ToolContext context) :
      base(context, context.GetCallingSubWorkingSpace())
    {
        commandHandler = new CopySettings();
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994757125);
    }

    internal override void ResetState()
    {
        // The handler is replaced only when it is missing, so an existing one keeps its settings
        // across resets.
        if (commandHandler == null)
        {
            commandHandler = new CopySettings();
        }
        // Clearing the cache before Refresh makes the next GetItems call rebuild the list.
        _itemKits = null;
        _Selection = null;
        Refresh();
    }
    #endregion

    #region Page
    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[]
        {
      ComOffsetEdge.OffsetEdge,
      BuildingCommands.PointTwoD,
      CommonCommandsDa.Ok, CommonCommandsDa.Cancel, CommonCommandsDa.RightClick
        };
    }

    List<IToolItem> _itemKits = null;

    internal override IEnumerable<IToolItem> GetItems()
    {
        // The list is built lazily once and returned as the same instance until ResetState clears
        // it.
        if (_itemKits == null)
        {
            _itemKits = new List<IToolItem>()
      {
          new PropertyItem2(DrawMode.Offset),
          new PropertyItem(StringDecoder.GetString(994757142), new CalcerDescriptor(new ResourceKey(1,
                          StringDecoder.GetString(994757152)), StringDecoder.GetString(994757142),
                          StringDecoder.GetString(994757333), StringDecoder.GetString(994757142), null), offset,
                          string.Empty, typeof(IDoubleForUI), false,
                          true),
          new ActionItem2(StringDecoder.GetString(994777250),
              new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)),
                  StringDecoder.GetString(994777250), StringDecoder.GetString(994777966),
                  StringDecoder.GetString(994777977), null),
              false, CommonCommandsDa.Ok, null, ButtonStyle.Group, StringDecoder.GetString(994777250)),
          new ActionItem2(StringDecoder.GetString(994777867),
              new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)),
                  StringDecoder.GetString(994777867), StringDecoder.GetString(994777907),
                  StringDecoder.GetString(994777977), null),
              false, CommonCommandsDa.Cancel, null, ButtonStyle.Group, StringDecoder.GetString(994777867)),
      };
        }
        return _itemKits;
    }

    internal override bool CanExecuteCommand(CommandState parameter)
    {
        // Every other command, OK and Cancel included, returns false here; their enabled state is
        // set in UpdateCommandState instead.
        if (parameter.GetCommand() == ComOffsetEdge.OffsetEdge)
        {
            return true;
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState parameter)
    {
        // OffsetEdge and any unlisted command pass through untouched, so their state stays as the
        // caller left it.
        if ((parameter.GetCommand() == BuildingCommands.PointTwoD)
          || (parameter.GetCommand() == CommonCommandsDa.Ok)
          || (parameter.GetCommand() == CommonCommandsDa.Cancel)
          || (parameter.GetCommand() == CommonCommandsDa.RightClick))
        {
            parameter.SetEnabled(true);
            parameter.SetKeepOpen(true);
        }
    }
    #endregion
}
#endregion
