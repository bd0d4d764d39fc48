/*
 * Runs an interactive tool that measures a plan direction from two picked points and writes it as
 * an angle onto a set of objects. The AssignLocalAngle command starts the tool when it carries a
 * non-empty object list: the tool resets its state, takes a restore point and keeps the list in
 * sources. The first PointTwoD pick is held in startPoint. The second pick computes the angle,
 * optionally rounds it, writes it to the qualifying sources and finishes. Cancel rolls the model
 * back to the restore point, Ok finishes without rollback, and clearing propertyItems makes
 * GetItems rebuild the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tool that assigns a local angle, picked as two plan points, to the selected members.
/// </summary>
sealed class AssignLocalAngleCommand : ToolBase
{
    /// <summary>
    /// Cached panel items built by GetItems; setting it to null makes the next GetItems call
    /// rebuild the list, so the start-point item appears or disappears along with startPoint.
    /// </summary>
    private System.Collections.Generic.List<Dialogs.IPropertyItem> propertyItems;
    /// <summary>
    /// First picked point; empty until the first PointTwoD pick, and cleared again once an angle
    /// has been written or the tool is reset.
    /// </summary>
    private System.Nullable<ProfileSpec> startPoint;
    /// <summary>
    /// Whether the computed angle is rounded; bound to the toggle in the panel and set back to
    /// false by ResetState.
    /// </summary>
    private ObservableFlag snapEnabled = new ObservableFlag(false);
    /// <summary>
    /// Number of decimal places used when rounding is on; ResetState does not touch it, so it keeps
    /// the last value entered in the panel.
    /// </summary>
    private DoubleValueItem snapDigits = new DoubleValueItem(0, AnnotationToolCommand.Literal);
    // Source objects for the assignment, set when the assign command is received.
    private System.Collections.Generic.IEnumerable<object> sources;
    /// <summary>
    /// Starts with no sources and no start point; rounding digits default to 2, so an angle of
    /// 33.690067 degrees becomes 33.69 once snapping is switched on.
    /// </summary>
    internal AssignLocalAngleCommand(ToolContext context)
        : base(context, context.nrt())
    {
        sources = null;
        startPoint = default(System.Nullable<ProfileSpec>);
        snapDigits.ValueDouble = 2;
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994774447);
    }

    /// <summary>
    /// Clears the cached items, the start point and the snap toggle, then refreshes; ExecuteCommand
    /// calls it when an assign command starts the tool, so each run begins with rounding off.
    /// </summary>
    internal override void ResetState()
    {
        this.propertyItems = null;
        startPoint = default(System.Nullable<ProfileSpec>);
        snapEnabled.Val = false;
        Refresh();
    }

    /// <summary>
    /// Builds the panel once and reuses it until propertyItems is cleared: draw mode, the snap
    /// toggle bound to snapEnabled, a digits field bound to snapDigits, wide Ok and Cancel buttons,
    /// and a template item for the start point while one is held.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        if (propertyItems == null)
        {
            propertyItems = new System.Collections.Generic.List<Dialogs.IPropertyItem>();

            propertyItems.Add(new PropertyItem2(DrawMode.Draw));
            propertyItems.Add(new PropertyItem
                (StringDecoder.GetString(994775727),
                 new CalcerDescriptor
                     (new ResourceKey((byte)1, StringDecoder.GetString(994763171)),
                      StringDecoder.GetString(994762836),
                      StringDecoder.GetString(994775727),
                      StringDecoder.GetString(994770797),
                      null), (object)snapEnabled, StringDecoder.GetString(994777145), typeof(bool), false, true));
            propertyItems.Add(new PropertyItem
                (StringDecoder.GetString(994777336),
                 new CalcerDescriptor
                     (new ResourceKey((byte)1, StringDecoder.GetString(994777225)),
                      StringDecoder.GetString(994770700),
                      StringDecoder.GetString(994777336),
                      StringDecoder.GetString(994770797),
                      null),
                 (object)snapDigits,
                 string.Empty,
                 typeof(DaDB.UI.PropertyItemValue.IDoubleForUI),
                 false,
                 true));

            propertyItems.Add(new ActionItem2
                (StringDecoder.GetString(994777250),
                 new CalcerDescriptor
                     (new ResourceKey((byte)1, StringDecoder.GetString(994777269)),
                      StringDecoder.GetString(994777250),
                      StringDecoder.GetString(994777966),
                      StringDecoder.GetString(994777977),
                      null),
                 false,
                 DaDB.UI.Commands.CommonCommandsDa.Ok,
                 null,
                 ButtonStyle.Wide,
                 StringDecoder.GetString(994777250)));

            propertyItems.Add(new ActionItem2
                (StringDecoder.GetString(994777867),
                 new CalcerDescriptor
                     (new ResourceKey((byte)1, StringDecoder.GetString(994777886)),
                      StringDecoder.GetString(994777867),
                      StringDecoder.GetString(994777907),
                      StringDecoder.GetString(994777977),
                      null),
                 false,
                 DaDB.UI.Commands.CommonCommandsDa.Cancel,
                 null,
                 ButtonStyle.Wide,
                 StringDecoder.GetString(994777867)));

            // True only between the first and second pick; ExecuteCommand clears propertyItems on
            // each pick, so this check is evaluated again on the next rebuild.
            if (startPoint.HasValue)
            {
                propertyItems.Add(new TemplateItem
                    (StringDecoder.GetString(994778319),
                     new CalcerDescriptor
                         (new ResourceKey((byte)1, StringDecoder.GetString(994770731)),
                          StringDecoder.GetString(994778319),
                          StringDecoder.GetString(994778319),
                          StringDecoder.GetString(994778354),
                          null),
                     false,
                     startPoint.Value));
            }
        }

        return propertyItems;
    }

    /// <summary>
    /// Lists the four commands this tool listens to; the query is an identity projection over the
    /// array.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Collections.Generic.IEnumerable<System.Windows.Input.ICommand> GetCommands()
    {
        return (from e in new System.Windows.Input.ICommand[]
                        {
                            BuildingDB.Commands.Scenarios.ComAssignLocalAngle.AssignLocalAngle,
                            BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,
                            DaDB.UI.Commands.CommonCommandsDa.Ok,
                            DaDB.UI.Commands.CommonCommandsDa.Cancel
                        }
                select e);
    }

    /// <summary>
    /// Reports only the assign command as executable, and only when its parameter is a non-empty
    /// sequence of objects; every other command gets false.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        if ((object)state.GetCommand() == (object)BuildingDB.Commands.Scenarios.ComAssignLocalAngle.AssignLocalAngle)
        {
            System.Collections.Generic.IEnumerable<object> items =
                state.GetCommandParameter() as System.Collections.Generic.IEnumerable<object>;
            if (items != null && items.Any())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Enables the assign command and keeps it open when it carries objects; PointTwoD, Ok and
    /// Cancel are enabled and kept open without any condition, and other commands are left
    /// untouched.
    /// </summary>
    internal override void UpdateCommandState(CommandState state)
    {
        bool isAssignWithSources = false;
        if ((object)state.GetCommand() == (object)BuildingDB.Commands.Scenarios.ComAssignLocalAngle.AssignLocalAngle)
        {
            System.Collections.Generic.IEnumerable<object> items =
                state.GetCommandParameter() as System.Collections.Generic.IEnumerable<object>;
            isAssignWithSources = items != null && items.Any();
        }

        if (isAssignWithSources
           || (object)state.GetCommand() == (object)BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD
           || (object)state.GetCommand() == (object)DaDB.UI.Commands.CommonCommandsDa.Ok
           || (object)state.GetCommand() == (object)DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Dispatches on the command in a fixed order: assign, first pick, second pick, Ok, Cancel. Any
    /// command that matches none of these ends with Done, including an assign whose parameter is
    /// empty or not an object sequence.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if ((object)state.GetCommand() == (object)BuildingDB.Commands.Scenarios.ComAssignLocalAngle.AssignLocalAngle)
        {
            var items = state.GetCommandParameter() as System.Collections.Generic.IEnumerable<object>;
            if (items != null && items.Any())
            {
                // ResetState runs before the restore point is taken, so a new assign discards any
                // half-finished pick left from an earlier run.
                ResetState();
                // Stores a snapshot from the context so Cancel can restore it via RestoreSnapshot.
                StartRestorePoint = nrt().TakeRestorePoint();
                sources = items;
                state.SetEnabled(true);
                return CommandResult.Continue;
            }
        }

        // First pick: only a ProfileSpec parameter is accepted. It becomes the start point and the
        // tool returns Continue to wait for the second pick.
        if (startPoint.HasValue == false && (object)state.GetCommand() == (object)BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
        {
            var csi = state.GetCommandParameter();
            if (csi is ProfileSpec csi2)
            {
                startPoint = new System.Nullable<ProfileSpec>(csi2);
                state.SetEnabled(true);
                this.propertyItems = null;
                return CommandResult.Continue;
            }
        }
        if (startPoint.HasValue && (object)state.GetCommand() == (object)BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
        {
            var csi = state.GetCommandParameter();
            if (csi is ProfileSpec csi2)
            {
                // A second pick within 0.1 of the start on both axes is ignored: the start point
                // stays and the tool keeps waiting. For example, start (5, 5) and pick (5.05,
                // 4.98) give deltas 0.05 and 0.02, so nothing is written.
                if (Math.Abs(csi2.GetHeight() - startPoint.Value.GetHeight()) < 0.1d && Math.Abs(csi2.GetWidth() - startPoint.Value.GetWidth()) < 0.1d)
                {
                    state.SetEnabled(true);
                    this.propertyItems = null;

                    return CommandResult.Continue;
                }

                // Height serves as the Y axis and width as X, so Atan2 measures the direction
                // counter-clockwise from the width axis. A start at (0, 0) and a pick with width 3
                // and height 2 give about 33.69 degrees before NormalizeDegrees.
                var deltaHeight = csi2.GetHeight() - startPoint.Value.GetHeight();
                var deltaWidth = csi2.GetWidth() - startPoint.Value.GetWidth();

                double num2
                    = AnnotationToolCommand.NormalizeDegrees(System.Math.Atan2(deltaHeight, deltaWidth) * 180.0 / System.Math.PI);

                // The digit count is clamped to at least 0 and cast to int before rounding; with 2
                // digits, 33.690067 becomes 33.69.
                if (snapEnabled.Val)
                {
                    num2 = System.Math.Round(num2, (int)System.Math.Max(0, snapDigits.ValueDouble));
                }

                // Folds by 180 rather than 360, treating a direction and its reverse as the same
                // axis; Atan2 already lies in -180..180, so these loops only matter after NormalizeDegrees or
                // rounding.
                while (num2 > 180)
                {
                    num2 -= 180;
                }

                while (num2 < -180)
                {
                    num2 += 180;
                }

                num2 = AnnotationToolCommand.NormalizeDegrees(num2);

                // The start point is cleared before writing, so the panel rebuilt after this pick
                // no longer shows it.
                startPoint = default(System.Nullable<ProfileSpec>);

                // Assign the angle only to the specific source objects.
                foreach (System.Object vob3
                    in sources.Where(b => b is NodeMerger).Distinct())
                {
                    // Sources are the NodeMerger entries, with repeats removed by Distinct. Each
                    // one is matched to the building item whose primary key is the same object
                    // reference, and only matches that are FramePlanItem columns receive the
                    // angle; entries with no match are skipped.
                    var target = (SceneObject)vob3;
                    var member = PrilaFens.WinMain.MBuilding.GetAllItemsWithChildren()
                        .FirstOrDefault(az => (object)az.GetPrimaryKey() == (object)target) as FramePlanItem;
                    if (member != null && member.IsColumn())
                    {
                        target.SetCalcerLiteral(NodeMerger.IsEnabledProperty, false, num2);
                    }
                }

                // Uses the same lookup for IFlaggedElement sources, but writes the angle under a
                // different property and only when the matching item is a single-level
                // DynamicValue.
                foreach (System.Object vob4 in sources.Where(b => b is IFlaggedElement).Distinct())
                {
                    var target = (SceneObject)vob4;
                    var member = PrilaFens.WinMain.MBuilding.GetAllItemsWithChildren()
                        .FirstOrDefault(az => (object)az.GetPrimaryKey() == (object)target) as DynamicValue;
                    if (member != null && member.IsSingleLevel())
                    {
                        target.SetCalcerLiteral(EntityRelation.OverrideRequestedTasks, false, num2);
                    }
                }

                state.SetEnabled(true);
                this.propertyItems = null;

                // Done ends the tool after a single angle has been assigned; the restore point is
                // left unused.
                return CommandResult.Done;
            }
        }

        // Ok keeps every change made since the tool started.
        if ((object)state.GetCommand() == (object)DaDB.UI.Commands.CommonCommandsDa.Ok)
        {
            state.SetEnabled(true);
            return CommandResult.Done;
        }

        if ((object)state.GetCommand() == (object)DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            // Undoes any angle written since the assign command started the tool.
            nrt().RestoreSnapshot(this.StartRestorePoint);
            state.SetEnabled(true);
            return CommandResult.Done;
        }

        return CommandResult.Done;
    }
}
