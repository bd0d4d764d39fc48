/*
 * Places points on building elements, shifted by user-entered X and Y offsets and set at a chosen
 * elevation, and also defines a 2D line segment with perpendicular offsetting and a mutable
 * pairing of a FrameAnalysis with a CommandDescriptor. The tool starts when AddNewDimension
 * arrives with a StoryInfo parameter. It then zeroes its offsets and takes a restore point. Each
 * PointTwoD command adds a point using the current offsets, which are read from DoubleValueItem
 * fields shared with the property items built in GetItems. Ok and RightClick end the tool and keep
 * the added points, while Cancel rolls the model back to the restore point.
 */
using System;
using devDept.Geometry;

/// <summary>
/// Immutable 2D segment whose direction angle is computed once in the constructor, so Offset and
/// PointAt never recompute it from the endpoints.
/// </summary>
internal struct LineSegment
{
    internal LineSegment(double startX, double startY, double endX, double endY)
    {
        this.startX = startX;
        this.startY = startY;
        this.endX = endX;
        this.endY = endY;
        // For a zero-length segment Atan2(0, 0) returns 0, so offsets from such a segment move
        // along +Y.
        this.angle = Math.Atan2(endY - startY, endX - startX);
    }

    internal double GetStartX()
    {
        return this.startX;
    }

    internal double GetStartY()
    {
        return this.startY;
    }

    internal double GetEndX()
    {
        return this.endX;
    }

    internal double GetEndY()
    {
        return this.endY;
    }

    internal double GetAngle()
    {
        return this.angle;
    }

    /// <summary>
    /// Shifts both endpoints along the left-hand normal (-sin, cos), so a positive distance moves
    /// the segment to the left of the start-to-end direction; e.g. (0,0)-(10,0) offset by 2 becomes
    /// (0,2)-(10,2), with the same angle.
    /// </summary>
    internal LineSegment Offset(double distance)
    {
        double num = -Math.Sin(this.angle) * distance;
        double num2 = Math.Cos(this.angle) * distance;
        return new LineSegment(this.startX + num, this.startY + num2, this.endX + num, this.endY + num2);
    }

    /// <summary>
    /// Interpolates linearly from start (t = 0) to end (t = 1), extrapolating outside that range,
    /// then shifts along the same normal as Offset; e.g. segment (0,0)-(10,0) with t = 0.5 and
    /// offset 1 gives (5, 1, z).
    /// </summary>
    internal Point3D PointAt(double t, double offset, double z)
    {
        double num = -Math.Sin(this.angle) * offset;
        double num2 = Math.Cos(this.angle) * offset;
        return new Point3D(this.startX + t * (this.endX - this.startX) + num, this.startY + t * (this.endY - this.startY) + num2, z);
    }

    private double startX;

    private double startY;

    private double endX;

    private double endY;

    private double angle;
}

/// <summary>
/// Mutable pair: both references can be replaced after construction, and neither the constructor
/// nor the setters check for null.
/// </summary>
internal sealed class SourceBinding
{
    internal SourceBinding(FrameAnalysis source, CommandDescriptor target)
    {
        this.source = source;
        this.target = target;
    }

    internal CommandDescriptor GetTarget()
    {
        return this.target;
    }

    internal void SetTarget(CommandDescriptor target)
    {
        this.target = target;
    }

    internal FrameAnalysis GetSource()
    {
        return this.source;
    }

    internal void SetSource(FrameAnalysis source)
    {
        this.source = source;
    }

    private FrameAnalysis source;

    private CommandDescriptor target;
}

/// <summary>
/// The sequence runs AddNewDimension, then any number of PointTwoD commands, then Ok, RightClick or
/// Cancel. State lives in the cached items list, the three value fields and StartRestorePoint.
/// </summary>
internal sealed class DimensionOffsetTool : ToolBase
{
    internal DimensionOffsetTool(ToolContext context) : base(context, context.nrt())
    {
    }

    public override string ToString()
    {
        return global::StringDecoder.GetString(994764053);
    }

    /// <summary>
    /// Drops the cached items so GetItems rebuilds them, and clears the restore point. Elevation is
    /// not reset, so its last value carries into the next run.
    /// </summary>
    internal override void ResetCore()
    {
        this.offsetX.ValueDouble = 0.0;
        this.offsetY.ValueDouble = 0.0;
        this.items = null;
        this.StartRestorePoint = null;
        this.Refresh();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal override global::System.Collections.Generic.IEnumerable<global::System.Windows.Input.ICommand> GetCommands()
    {
        return new global::System.Windows.Input.ICommand[]
        {
            global::BuildingDB.Commands.Scenarios.ComEDimension.AddNewDimension,
            global::BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,
            global::DaDB.UI.Commands.CommonCommandsDa.Ok,
            global::DaDB.UI.Commands.CommonCommandsDa.Cancel,
            global::DaDB.UI.Commands.CommonCommandsDa.RightClick
        };
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal override global::System.Collections.Generic.IEnumerable<global::Dialogs.IPropertyItem> GetItems()
    {
        bool flag = this.items == null;
        global::System.Collections.Generic.IEnumerable<global::Dialogs.IPropertyItem> result;
        if (flag)
        {
            this.items = new global::System.Collections.Generic.List<global::Dialogs.IPropertyItem>();
            this.items.Add(new global::PropertyItem2(global::DrawMode.Draw));
            this.items.Add(new global::PropertyItem(global::StringDecoder.GetString(994826535), new global::CalcerDescriptor(new global::ResourceKey(1, global::StringDecoder.GetString(994764064)), global::StringDecoder.GetString(994826535), global::StringDecoder.GetString(994826535), global::StringDecoder.GetString(994764245), null), this.offsetX, string.Empty, typeof(global::DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
            this.items.Add(new global::PropertyItem(global::StringDecoder.GetString(994826559), new global::CalcerDescriptor(new global::ResourceKey(1, global::StringDecoder.GetString(994764164)), global::StringDecoder.GetString(994826559), global::StringDecoder.GetString(994826559), global::StringDecoder.GetString(994764245), null), this.offsetY, string.Empty, typeof(global::DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
            this.items.Add(new global::PropertyItem(global::StringDecoder.GetString(994811276), new global::CalcerDescriptor(new global::ResourceKey(1, global::StringDecoder.GetString(994764217)), global::StringDecoder.GetString(994811276), global::StringDecoder.GetString(994811276), global::StringDecoder.GetString(994763858), null), this.elevation, string.Empty, typeof(global::DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
            this.items.Add(new global::ActionItem2(global::StringDecoder.GetString(994777250), new global::CalcerDescriptor(new global::ResourceKey(1, global::StringDecoder.GetString(994777269)), global::StringDecoder.GetString(994777250), global::StringDecoder.GetString(994777966), global::StringDecoder.GetString(994777977), null), false, global::DaDB.UI.Commands.CommonCommandsDa.Ok, null, global::ButtonStyle.Standard, global::StringDecoder.GetString(994777250)));
            this.items.Add(new global::ActionItem2(global::StringDecoder.GetString(994777867), new global::CalcerDescriptor(new global::ResourceKey(1, global::StringDecoder.GetString(994777886)), global::StringDecoder.GetString(994777867), global::StringDecoder.GetString(994777907), global::StringDecoder.GetString(994777977), null), false, global::DaDB.UI.Commands.CommonCommandsDa.Cancel, null, global::ButtonStyle.Standard, global::StringDecoder.GetString(994777867)));
            result = this.items;
        }
        else
        {
            result = this.items;
        }
        return result;
    }

    /// <summary>
    /// Only AddNewDimension with a StoryInfo parameter can start the tool. Every other command is
    /// reported as not executable here.
    /// </summary>
    internal override bool CanExecuteCommand(global::CommandState state)
    {
        bool flag = state.GetCommand() == global::BuildingDB.Commands.Scenarios.ComEDimension.AddNewDimension && state.GetCommandParameter() is global::StoryInfo;
        return flag;
    }

    /// <summary>
    /// Enables and keeps open only the four commands used while the tool runs. The state of other
    /// commands is left unchanged.
    /// </summary>
    internal override void UpdateCommandState(global::CommandState state)
    {
        bool flag = state.GetCommand() == global::BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD || state.GetCommand() == global::DaDB.UI.Commands.CommonCommandsDa.Ok || state.GetCommand() == global::DaDB.UI.Commands.CommonCommandsDa.Cancel || state.GetCommand() == global::DaDB.UI.Commands.CommonCommandsDa.RightClick;
        if (flag)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// Dispatches by command. Every path except start and a valid PointTwoD returns Cancel, which
    /// ends the tool.
    /// </summary>
    internal override global::CommandResult ExecuteCommand(global::CommandState state)
    {
        bool flag = state.GetCommand() == global::BuildingDB.Commands.Scenarios.ComEDimension.AddNewDimension && state.GetCommandParameter() is global::StoryInfo;
        global::CommandResult result;
        if (flag)
        {
            // Reset runs before the StartRestorePoint capture, so the state saved for Cancel is taken after the
            // offsets are zeroed and the cached items dropped.
            this.ResetCore();
            this.StartRestorePoint = this.nrt().TakeRestorePoint();
            state.SetEnabled(true);
            result = global::CommandResult.Continue;
        }
        else
        {
            bool flag2 = state.GetCommand() == global::BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD;
            if (flag2)
            {
                object obj = state.GetCommandParameter();
                // spec keeps its default value only when the parameter is not a ProfileSpec, and
                // in that case the check below takes the Cancel branch, so the default is never
                // used.
                global::ProfileSpec spec = obj is global::ProfileSpec picked ? picked : default(global::ProfileSpec);
                if (obj is global::ProfileSpec)
                {
                    // The list path is used only when the items collection exists and contains the
                    // first kind. Otherwise only the first kind's owner node gets a point.
                    if (spec.GetItems() != null && System.Linq.Enumerable.Contains(spec.GetItems(), spec.GetFirstKind()))
                    {
                        global::System.Collections.Generic.IEnumerable<global::BuildingElement> enumerable = System.Linq.Enumerable.Select(spec.GetItems(), (global::StoryInfo b) => b.GetOwnerNode());
                        // Several stories can map to the same BuildingElement, and Distinct keeps
                        // one AddPoint call per element so none is annotated twice at the same spot.
                        foreach (global::BuildingElement element in System.Linq.Enumerable.Distinct(enumerable))
                        {
                            // Coordinates are the spec's width and height plus the offsets; e.g.
                            // width 3, height 2, offsetX 0.5, offsetY -1 and elevation 4 give
                            // AddPoint(3.5, 1, 4).
                            element.AddPoint(spec.GetWidth() + this.offsetX.ValueDouble, spec.GetHeight() + this.offsetY.ValueDouble, this.elevation.ValueDouble);
                        }
                    }
                    else
                    {
                        spec.GetFirstKind().GetOwnerNode().AddPoint(spec.GetWidth() + this.offsetX.ValueDouble, spec.GetHeight() + this.offsetY.ValueDouble, this.elevation.ValueDouble);
                    }
                    state.SetEnabled(true);
                    // Clearing the cache makes the next GetItems call build fresh property items
                    // after each placement.
                    this.items = null;
                    result = global::CommandResult.Continue;
                }
                else
                {
                    result = global::CommandResult.Cancel;
                }
            }
            else
            {
                bool flag3 = state.GetCommand() == global::DaDB.UI.Commands.CommonCommandsDa.Ok;
                if (flag3)
                {
                    // Ok ends the tool without restoring the snapshot, so points added in this run
                    // remain.
                    state.SetEnabled(true);
                    result = global::CommandResult.Cancel;
                }
                else
                {
                    bool flag4 = state.GetCommand() == global::DaDB.UI.Commands.CommonCommandsDa.RightClick;
                    if (flag4)
                    {
                        state.SetEnabled(true);
                        result = global::CommandResult.Cancel;
                    }
                    else
                    {
                        bool flag5 = state.GetCommand() == global::DaDB.UI.Commands.CommonCommandsDa.Cancel;
                        if (flag5)
                        {
                            // Rolls back to the snapshot taken when the tool started, undoing
                            // every point added since then.
                            this.nrt().RestoreSnapshot(this.StartRestorePoint);
                            state.SetEnabled(true);
                            result = global::CommandResult.Cancel;
                        }
                        else
                        {
                            // Any command not handled above ends the tool without touching the
                            // model.
                            result = global::CommandResult.Cancel;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Null until GetItems is first called, and set back to null on reset and after each point.
    /// </summary>
    private global::System.Collections.Generic.List<global::Dialogs.IPropertyItem> items;

    private global::DoubleValueItem offsetX = new global::DoubleValueItem(0.0, global::AnnotationToolCommand.Standard);

    private global::DoubleValueItem offsetY = new global::DoubleValueItem(0.0, global::AnnotationToolCommand.Standard);

    /// <summary>
    /// Uses a different unit argument from the two offsets. ResetCore does not zero it.
    /// </summary>
    private global::DoubleValueItem elevation = new global::DoubleValueItem(0.0, global::AnnotationToolCommand.DegreeUnit);
}
