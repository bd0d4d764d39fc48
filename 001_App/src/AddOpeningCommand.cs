/*
 * Offers one command that is enabled when the selection holds an area with no openings, and that
 * asks each selected area to add an opening. Command parameters arrive as a sequence of objects,
 * and items that are not AreaRef are skipped throughout. The enablement check, the state update
 * and the execution each first compare the incoming command with the same AddOpening command, so
 * any other command falls through as disabled or as no result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

#region AddOpeningCommand
   /// <summary>
   ///     Tool that clears the openings of the selected areas
   /// </summary>
   internal sealed class AddOpeningCommand : ToolBase {
       #region Constructor

       /// <summary>
       /// The tool is built from the context together with the settings that the same context
       /// supplies.
       /// </summary>
       internal AddOpeningCommand(ToolContext context) : base(context, context.GetSettings()) {
       }

       #endregion

       #region Method

       public override string ToString() {
           return StringDecoder.GetString(994770754);
       }

       /// <summary>
       /// AddOpening is the only command this tool returns, which is why each method below tests
       /// for that command alone.
       /// </summary>
       internal override IEnumerable<ICommand> GetCommands() {
           return new ICommand[] { BuildingDB.Commands.Scenarios.ComAddOpening.AddOpening };
       }

       internal override bool CanExecuteCommand(CommandState command) {
           if (command.GetCommand() == BuildingDB.Commands.Scenarios.ComAddOpening.AddOpening) {
               IEnumerable<object> items = command.GetCommandParameter() as IEnumerable<object>;
               if (items != null) {
                   // Enabled when an area without openings is selected
                   if (items.Any(item => {
                       AreaRef area = item as AreaRef;
                       // An area counts only when its opening count is exactly zero, so a
                       // selection whose areas all have openings, or one with no areas, leaves the
                       // command disabled.
                       return area != null && area.Openings.GetCount() == 0;
                   })) {
                       return true;
                   }
               }
           }
           return false;
       }

       internal override void UpdateCommandState(CommandState command) {
           if (command.GetCommand() == BuildingDB.Commands.Scenarios.ComAddOpening.AddOpening) {
               // The state is enabled unconditionally here; the zero-opening test applies only in
               // CanExecuteCommand.
               command.SetEnabled(true);
               command.SetKeepOpen(true);
           }
       }

       internal override CommandResult ExecuteCommand(CommandState command) {
           if (command.GetCommand() == BuildingDB.Commands.Scenarios.ComAddOpening.AddOpening) {
               IEnumerable<object> items = command.GetCommandParameter() as IEnumerable<object>;
               if (items != null) {
                   if (items.Any(item => item is AreaRef)) {
                       // Every AreaRef in the selection is passed to SetOpening, whatever its
                       // current opening count.
                       foreach (AreaRef area in items.Where(item => item is AreaRef).Cast<AreaRef>()) {
                           // With no reference each selected area without an opening gets its
                           // first one.
                           area.SetOpening(null);
                       }
                   }
               }
               // The command is enabled again after the reset, and the result is None whether or
               // not any area was changed.
               ResetState();
               command.SetEnabled(true);
               return CommandResult.None;
           }
           return CommandResult.None;
       }

       #endregion
   }
#endregion
