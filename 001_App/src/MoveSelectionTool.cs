/*
 * Runs an interactive move of a selection. A Move command carrying a non-empty collection resets
 * the tool, stores the collection as the targets and snapshots the object set. An offset then
 * comes either from two picked points or from the X and Y values in the panel, and is added to
 * each grip point, scene-object node and coordinate item in the targets. Two PointTwoD clicks
 * compute the offset as second minus first and apply it at once. Ok applies whatever offset x and
 * y hold, and Cancel restores the snapshot. GetItems builds the panel lazily, so nulling
 * p_PropertyItems is how each step gets the panel rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;


/// <summary>
/// Tool that moves the selected objects by a picked or typed offset.
/// </summary>
sealed class MoveSelectionTool : ToolBase {
    /// <summary>
    /// Cached panel items. Null means GetItems must rebuild them, and several ExecuteCommand
    /// branches set it to null after changing state.
    /// </summary>
    private List<IPropertyItem> p_PropertyItems;
    /// <summary>
    /// Offsets along X and Y, both starting at 0. The same objects are handed to the panel items
    /// and read by the Ok and second-click branches.
    /// </summary>
    private DoubleValueItem x;
    private DoubleValueItem y;
    /// <summary>
    /// First picked point of a two-click move. While this is null, the next PointTwoD is treated as
    /// the first click.
    /// </summary>
    private ProfileSpec? OrigPoint;
    /// <summary>
    /// Objects to move, taken from the Move command parameter. It may mix GripPoint, SceneObject
    /// and CoordinateItem entries, and the move passes ignore other kinds.
    /// </summary>
    private IEnumerable<object> SetDrags;
    /// <summary>
    /// Handle returned by NewCopyForLocalProcess when the move starts, and passed back to
    /// RestoreFrom by Cancel.
    /// </summary>
    private int? OrigBuildingObjectSet;

    #region Constructors (1)
    /// <summary>
    /// Constructor.
    /// </summary>
    internal MoveSelectionTool(ToolContext context)
        : base(context, context.GetObjectSet()) {
        x = new DoubleValueItem(0d, AnnotationToolCommand.Distance);
        y = new DoubleValueItem(0d, AnnotationToolCommand.Distance);
        SetDrags = null;
        OrigPoint = null;
    }
    #endregion Constructors

    #region Overriders (1)
    /// <summary>
    /// ToString.
    /// </summary>
    public override string ToString() {
        return "Move";
    }
    #endregion Overriders

    #region Methods (6)
    /// <summary>
    /// Zeroes both offsets and drops the first click and the panel cache, then refreshes. The
    /// selection and the snapshot are kept.
    /// </summary>
    internal override void ResetCore() {
        x.ValueDouble = 0d;
        y.ValueDouble = 0d;
        p_PropertyItems = null;
        OrigPoint = null;

        Refresh();
    }
    /// <summary>
    /// Built once and reused until p_PropertyItems is set back to null.
    /// </summary>
    internal override IEnumerable<IPropertyItem> GetItems() {
        if (p_PropertyItems == null) {
            p_PropertyItems = new List<IPropertyItem>();

            p_PropertyItems.Add(new PropertyItem2(DrawMode.Draw));
            p_PropertyItems.Add(new PropertyItem(
                "By how much in X?",
                new CalcerDescriptor(
                    new ResourceKey(1, "By how much in X? (meters.)"),
                    "By how much in X?",
                    "By how much in X?",
                    "Move",
                    ((bool, byte, byte, byte, byte)?)null),
                x,
                string.Empty,
                typeof(IDoubleForUI),
                false,
                true)
                );

            p_PropertyItems.Add(new PropertyItem(
                "By how much in Y?",
                new CalcerDescriptor(
                    new ResourceKey(1, "By how much in Y?  (meters.)"),
                    "By how much in Y?",
                    "By how much in Y?",
                    "Move",
                    ((bool, byte, byte, byte, byte)?)null),
                y,
                string.Empty,
                typeof(IDoubleForUI),
                false,
                true)
                );


            p_PropertyItems.Add(new ActionItem2("Ok", new CalcerDescriptor(new ResourceKey(1, "Ok"), "Ok", "Ok", "", ((bool, byte, byte, byte, byte)?)null),
                false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, "Ok"));

            p_PropertyItems.Add(new ActionItem2("Cancel",
                new CalcerDescriptor(new ResourceKey(1, "Cancel"), "Cancel", "Cancel", "", ((bool, byte, byte, byte, byte)?)null),
                false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, "Cancel"));
            // The description item appears only between the two clicks. The first-click branch
            // nulls the cache so that this check runs again.
            if (OrigPoint.HasValue) {
                p_PropertyItems.Add(new TemplateItem("description", new CalcerDescriptor(new ResourceKey(1, "Press Ok to accept the geometric transformation values showed in the geometry. Press Close or Cancel button to close the properties window."), "description", "description", "", ((bool, byte, byte, byte, byte)?)null), false, OrigPoint.Value));
            }

        }
        return p_PropertyItems;
    }
    internal override IEnumerable<ICommand> GetCommands() {
        return new ICommand[] {
      ComMove.Move,
      BuildingCommands.PointTwoD,

      CommonCommandsDa.Ok,
      CommonCommandsDa.Cancel
    };
    }
    /// <summary>
    /// Only Move can execute here, and only when its parameter is a non-empty
    /// IEnumerable&lt;object&gt;. For PointTwoD, Ok and Cancel this returns false, even though
    /// UpdateCommandState enables them.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState s) {
        if (s.GetCommand() == ComMove.Move) {
            if ((s.GetCommandParameter() is IEnumerable<object>)
                && ((IEnumerable<object>)s.GetCommandParameter()).Any()
                ) {
                return true;
            } else {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Enables and keeps open the four listed commands, with Move only when it carries a non-empty
    /// collection. The state of any other command is left as it is.
    /// </summary>
    internal override void UpdateCommandState(CommandState s) {
        if ((s.GetCommand() == ComMove.Move
                && (s.GetCommandParameter() is IEnumerable<object>)
                && ((IEnumerable<object>)s.GetCommandParameter()).Any())
            || s.GetCommand() == BuildingCommands.PointTwoD
            || s.GetCommand() == CommonCommandsDa.Ok
            || s.GetCommand() == CommonCommandsDa.Cancel) {
            s.SetEnabled(true);
            s.SetKeepOpen(true);
        }
    }
    internal override CommandResult ExecuteCommand(CommandState s) {
        if (s.GetCommand() == ComMove.Move) {
            if ((s.GetCommandParameter() is IEnumerable<object>)
                && ((IEnumerable<object>)s.GetCommandParameter()).Any()
                ) {

                // Checkings and execute
                ResetCore();

                // The snapshot is taken after ResetCore and before any point is picked, so Cancel
                // returns objects to their state at the start of this move.
                OrigBuildingObjectSet = GetObjectSet().NewCopyForLocalProcess();

                // Report
                SetDrags = (IEnumerable<object>)s.GetCommandParameter();

                // Finish action
                s.SetEnabled(true);
                return CommandResult.Continue;
            }

        }
        // Routes PointTwoD clicks. The first click stores OrigPoint and returns Continue, and the
        // second computes and applies the offset.
        if (!OrigPoint.HasValue) {
            if ((s.GetCommand() == BuildingCommands.PointTwoD)
                && s.GetCommandParameter() is ProfileSpec) {
                // Remember the first click.
                OrigPoint = (ProfileSpec)s.GetCommandParameter();

                // Finish action
                s.SetEnabled(true);

                // Forced update
                p_PropertyItems = null;
                return CommandResult.Continue;
            }
        } else if ((s.GetCommand() == BuildingCommands.PointTwoD)
            && s.GetCommandParameter() is ProfileSpec) {
            // Cast the parameter to Point.
            ProfileSpec ans = (ProfileSpec)s.GetCommandParameter();

            // Good! You can move.
            x.ValueDouble = ans.GetWidth() - OrigPoint.Value.GetWidth();
            // The offset is the second point minus the first, with GetWidth as X and GetHeight as
            // Y. First (2, 3) and second (5, 1) give x = 3 and y = -2, so a grip at (10, 10) moves
            // to (13, 8).
            y.ValueDouble = ans.GetHeight() - OrigPoint.Value.GetHeight();

            // Forget about the first click.
            OrigPoint = null;

            // Avoid error choice.
            if (x.ValueDouble == 0d && y.ValueDouble == 0d) {
                // Finish action
                s.SetEnabled(true);

                // Forced update
                p_PropertyItems = null;
                return CommandResult.Continue;
            }

            // Tracks each grip already moved, so a node selected on its own and also through its
            // owning SceneObject is shifted only once.
            List<GripPoint> idrags = new List<GripPoint>();
            // Distinct drops repeated selections. A grip owned by a SceneObject moves relative to
            // the Spec of the first frame analysis whose children cache contains that object's
            // source info. Other grips get a null spec.
            foreach (GripPoint qyd in SetDrags.Where(a => a is GripPoint).Distinct()) {
                CalcerBase idrag = qyd.GetOwner();
                if (idrag is SceneObject) {
                    var qs = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().Where(ej => ej.Spec.GetChildrenCache().Contains(((SceneObject)idrag).GetSourceInfo())).FirstOrDefault();
                    qyd.MoveTo(qs.Spec, qyd.GetX() + x.ValueDouble, qyd.GetY() + y.ValueDouble);
                    idrags.Add(qyd);

                } else {
                    qyd.MoveTo(null, qyd.GetX() + x.ValueDouble, qyd.GetY() + y.ValueDouble);
                    idrags.Add(qyd);
                }
            }

            foreach (SceneObject item in SetDrags.Where(a => a is SceneObject).Distinct()) {
                var qs = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().Where(ej => ej.Spec.GetChildrenCache().Contains(item.GetSourceInfo())).FirstOrDefault();

                // The loop walks a copy of the node list taken before any MoveTo call.
                foreach (GripPoint drag in item.GetNodes().ToArray()) {
                    if (!idrags.Contains(drag)) {
                        drag.MoveTo(qs.Spec, drag.GetX() + x.ValueDouble, drag.GetY() + y.ValueDouble);
                        idrags.Add(drag);
                    }
                }


            }

            // Each coordinate item is shifted by reading its current X and Y through the
            // building's calcer values and writing the sums back as literals.
            foreach (CoordinateItem layer in SetDrags.Where(a => a is CoordinateItem).Distinct()) {
                double _X = PrilaFens.WinMain.MBuilding.GetCalcerValue(layer, new CalcerKey[] { CoordinateItem.XKey });
                double _Y = PrilaFens.WinMain.MBuilding.GetCalcerValue(layer, new CalcerKey[] { CoordinateItem.YKey });
                layer.SetCalcerLiteral(CoordinateItem.XKey, false, _X + x.ValueDouble);
                layer.SetCalcerLiteral(CoordinateItem.YKey, false, _Y + y.ValueDouble);
            }

            // Finish action
            s.SetEnabled(true);

            // Forced Update
            p_PropertyItems = null;
            return CommandResult.None;
        }
        // Applies the offset currently in x and y, using the same three passes as the second
        // click. A zero offset leaves everything unchanged and returns Continue.
        if (s.GetCommand() == CommonCommandsDa.Ok) {
            // Avoid error choice.
            if (x.ValueDouble == 0d && y.ValueDouble == 0d) {
                // Finish action
                s.SetEnabled(true);

                // Forced update
                p_PropertyItems = null;
                return CommandResult.Continue;
            }

            List<GripPoint> idrags = new List<GripPoint>();
            foreach (GripPoint qyd in SetDrags.Where(a => a is GripPoint).Distinct()) {
                CalcerBase idrag = qyd.GetOwner();
                if (idrag is SceneObject) {
                    var qs = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().Where(ej => ej.Spec.GetChildrenCache().Contains(((SceneObject)idrag).GetSourceInfo())).FirstOrDefault();
                    qyd.MoveTo(qs.Spec, qyd.GetX() + x.ValueDouble, qyd.GetY() + y.ValueDouble);
                    idrags.Add(qyd);

                } else {
                    qyd.MoveTo(null, qyd.GetX() + x.ValueDouble, qyd.GetY() + y.ValueDouble);
                    idrags.Add(qyd);
                }
            }

            foreach (SceneObject item in SetDrags.Where(a => a is SceneObject).Distinct()) {
                var qs = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().Where(ej => ej.Spec.GetChildrenCache().Contains(item.GetSourceInfo())).FirstOrDefault();

                foreach (GripPoint drag in item.GetNodes().ToArray()) {
                    if (!idrags.Contains(drag)) {
                        drag.MoveTo(qs.Spec, drag.GetX() + x.ValueDouble, drag.GetY() + y.ValueDouble);
                        idrags.Add(drag);
                    }
                }


            }
            foreach (CoordinateItem layer in SetDrags.Where(a => a is CoordinateItem).Distinct()) {
                double _X = PrilaFens.WinMain.MBuilding.GetCalcerValue(layer, new CalcerKey[] { CoordinateItem.XKey });
                double _Y = PrilaFens.WinMain.MBuilding.GetCalcerValue(layer, new CalcerKey[] { CoordinateItem.YKey });
                layer.SetCalcerLiteral(CoordinateItem.XKey, false, _X + x.ValueDouble);
                layer.SetCalcerLiteral(CoordinateItem.YKey, false, _Y + y.ValueDouble);
            }
            // Forget about...
            s.SetEnabled(true);
            return CommandResult.None;
        }
        // Restores the object set from the snapshot taken by the Move command. This undoes moves
        // made by clicks or by Ok since then.
        if (s.GetCommand() == CommonCommandsDa.Cancel) {
            GetObjectSet().RestoreFrom(OrigBuildingObjectSet);

            // Forget about...
            s.SetEnabled(true);
            return CommandResult.None;
        }
        // Unhandled commands fall through to None, and so does a PointTwoD whose parameter is not
        // a ProfileSpec.
        return CommandResult.None;
    }
    #endregion Methods
}
