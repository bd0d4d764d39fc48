/*
 * Holds small value holders and a tool that turns two picked 2D points into the four limit values
 * of the annotation border style. ExecuteCommand drives the tool as a state machine keyed on
 * firstPoint. The Limits command clears state and captures the view. The first point command
 * stores the point. The second builds a segment and, if it is longer than 100, writes its ends as
 * min and max limits. Ok writes a fixed box instead, and Cancel restores the captured view.
 * GetItems caches its menu in menuItems, so every step that changes firstPoint sets menuItems to
 * null to force a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// Label whose extents come only from scale. Its bound range is never left inverted.
/// </summary>
internal sealed class ScaledLabel : ProfileItem
{
    private double rotation;

    private double lowerBound;

    private double upperBound;

    private double scale;

    private bool flagged;

    public ScaledLabel(double value, string text, double x, double y, double size, Color color, double rotation, double lowerBound, double upperBound, double scale, bool flagged)
        : base(value, text, x, y, size, color)
    {
        this.rotation = rotation;
        this.lowerBound = lowerBound;
        this.upperBound = upperBound;
        // An inverted range collapses onto lowerBound: lower 5 and upper 3 both become 5.
        if (this.upperBound < this.lowerBound)
        {
            this.upperBound = this.lowerBound;
        }
        this.scale = scale;
        this.flagged = flagged;
    }

    protected override (double, double) GetExtents()
    {
        // Text, size and rotation play no part here: scale 2 gives extents (7, 8).
        return (scale * 3.5, scale * 4.0);
    }
}
internal sealed class ItemsChangedArgs : EventArgs
{
    internal readonly IEnumerable<IPropertyItem> Items;

    internal ItemsChangedArgs(IEnumerable<IPropertyItem> items)
    {
        Items = items;
    }
}
/// <summary>
/// A null source gives an empty list. A non-null source is copied into a new list, so later changes
/// to the source do not reach the store.
/// </summary>
internal sealed class ObjectListStore
{
    private List<object> items;

    internal ObjectListStore()
        : this(null)
    {
    }

    internal ObjectListStore(IEnumerable<object> source)
    {
        if (source != null)
        {
            items = new List<object>(source);
        }
        else
        {
            items = new List<object>();
        }
    }

    /// <summary>
    /// Returns the stored list itself, so callers that change it change the store's contents.
    /// </summary>
    internal List<object> GetItems()
    {
        return items;
    }

    internal void SetItems(List<object> value)
    {
        items = value;
    }
}
/// <summary>
/// Coordinates are readonly and Position is built from them once, so it stays in step with X, Y and
/// Z. Owner, Category, Level, Start and End can be reassigned freely.
/// </summary>
internal sealed class SpatialPoint
{
    internal PointOwner Owner;
    internal readonly double X;
    internal readonly double Y;

    internal readonly double Z;

    internal BuildingLevel Category;

    internal int Level;

    internal readonly object Payload;

    internal FrameAnalysis Start;

    internal FrameAnalysis End;

    internal Point3D Position;

    public SpatialPoint(PointOwner owner, double x, double y, double z, BuildingLevel category, int level, object payload, FrameAnalysis start, FrameAnalysis end)
    {
        Owner = owner;
        X = x;
        Y = y;
        Z = z;
        Category = category;
        Level = level;
        Payload = payload;
        Start = start;
        End = end;
        Position = new Point3D(x, y, z);
    }

    /// <summary>
    /// Unpacks the tuple in order as x, y and z.
    /// </summary>
    public SpatialPoint(PointOwner owner, (double, double, double) coordinates, BuildingLevel category, int level, object payload, FrameAnalysis start, FrameAnalysis end)
        : this(owner, coordinates.Item1, coordinates.Item2, coordinates.Item3, category, level, payload, start, end)
    {
    }

    internal double GetX()
    {
        return X;
    }

    internal double GetY()
    {
        return Y;
    }

    internal double GetZ()
    {
        return Z;
    }
}
internal sealed class BlankTextProvider : NamedItem
{
    public BlankTextProvider()
    {
    }

    /// <summary>
    /// Ignores scope and gives the same empty label for every call.
    /// </summary>
    internal override string GetLabel(Scope2 scope)
    {
        return string.Empty;
    }
}
internal sealed class KeyValueItem : ItemBase, IPropertyItem
{
    private object key;

    private object value;

    /// <summary>
    /// Takes the value first and the key second, the reverse of how the properties read.
    /// </summary>
    internal KeyValueItem(object value, object key)
    : base(true, true)
    {
        this.value = value;
        this.key = key;
    }

    public object Val
    {
        get
        {
            return value;
        }
        set
        {
            // The != on object compares references, so two separately boxed equal numbers still
            // count as a change and raise the notification.
            if (this.value != value)
            {
                this.value = value;
                OnPropertyChanged(StringDecoder.GetString(994777145));
            }
        }
    }

    public object Key => key;
}
internal sealed class MeasureDistanceCommands : ToolBase
{
    /// <summary>
    /// Cached menu. Null means GetItems rebuilds it on its next call.
    /// </summary>
    private List<IPropertyItem> menuItems;

    private DoubleValueItem distanceValue;

    /// <summary>
    /// Null until the first point is picked. Its state picks which branch of ExecuteCommand handles
    /// a point.
    /// </summary>
    private ProfileSpec? firstPoint;

    /// <summary>
    /// Set by the Limits command and handed back on Cancel. It is null if Cancel comes before
    /// Limits.
    /// </summary>
    private int? savedViewState;

    internal MeasureDistanceCommands(ToolContext context)
        : base(context, context.GetView())
    {
        distanceValue = new DoubleValueItem(0.0, AnnotationToolCommand.Distance);
        firstPoint = null;
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994775626);
    }

    /// <summary>
    /// Clears the cache along with the point, so the next menu leaves out the pending-point item.
    /// </summary>
    internal override void ResetState()
    {
        menuItems = null;
        firstPoint = null;
        base.ResetState();
    }

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (menuItems == null)
        {
            menuItems = new List<IPropertyItem>();
            menuItems.Add(new PropertyItem2(DrawMode.Draw));
            menuItems.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, DaDB.UI.Commands.CommonCommandsDa.Cancel, null, ButtonStyle.Cancel, StringDecoder.GetString(994777867)));
            // The template item appears only while a first point is waiting for its partner.
            if (firstPoint.HasValue)
            {
                menuItems.Add(new TemplateItem(StringDecoder.GetString(994778319), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994756090)), StringDecoder.GetString(994778319), StringDecoder.GetString(994778319), StringDecoder.GetString(994756015), null), false, firstPoint.Value));
            }
        }
        return menuItems;
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[4]
        {
                ComLimits.Limits,
                BuildingCommands.PointTwoD,
                DaDB.UI.Commands.CommonCommandsDa.Ok,
                DaDB.UI.Commands.CommonCommandsDa.Cancel
        };
    }

    internal override bool CanExecuteCommand(CommandState b)
    {
        // Only Limits reports as executable. The other three commands are just enabled and kept
        // open in UpdateCommandState.
        if (b.GetCommand() == ComLimits.Limits)
        {
            return true;
        }
        return false;
    }

    internal override void UpdateCommandState(CommandState b)
    {
        if (b.GetCommand() == ComLimits.Limits || b.GetCommand() == BuildingCommands.PointTwoD || b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok || b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == ComLimits.Limits)
        {
            ResetState();
            savedViewState = GetView().CaptureViewState();
            b.SetEnabled(true);
            return CommandResult.Continue;
        }
        // A PointTwoD whose parameter is not a ProfileSpec falls through to the Ok and Cancel
        // checks, then to the final return, and ends as Finished.
        if (!firstPoint.HasValue)
        {
            if (b.GetCommand() == BuildingCommands.PointTwoD)
            {
                object obj = b.GetCommandParameter();
                if (obj is ProfileSpec value)
                {
                    firstPoint = value;
                    b.SetEnabled(true);
                    menuItems = null;
                    return CommandResult.Continue;
                }
            }
        }
        else
        {
            if (b.GetCommand() == BuildingCommands.PointTwoD)
            {
                object obj2 = b.GetCommandParameter();
                if (obj2 is ProfileSpec secondPoint)
                {
                    // Width serves as the x coordinate and height as the y coordinate of each
                    // point.
                    double x = firstPoint.Value.GetWidth();
                    ProfileSpec value2 = firstPoint.Value;
                    Segment2D segment2D = new Segment2D(x, value2.GetHeight(), secondPoint.GetWidth(), secondPoint.GetHeight());
                    // The limit is strict. A first point (0, 0) and second (60, 80) give length
                    // exactly 100, so no limits are written, yet the tool still finishes and
                    // clears the point.
                    if (segment2D.Length > 100.0)
                    {
                        // P0 always goes to the minima and P1 to the maxima, with no swapping. A
                        // second point left of the first therefore makes LimitMinX larger than
                        // LimitMaxX.
                        GetAnnotationCommand().GetBorderStyle().SetCalcerLiteral(TimerState.LimitMinX, false, segment2D.P0.X);
                        GetAnnotationCommand().GetBorderStyle().SetCalcerLiteral(TimerState.LimitMinY, false, segment2D.P0.Y);
                        GetAnnotationCommand().GetBorderStyle().SetCalcerLiteral(TimerState.LimitMaxX, false, segment2D.P1.X);
                        GetAnnotationCommand().GetBorderStyle().SetCalcerLiteral(TimerState.LimitMaxY, false, segment2D.P1.Y);
                    }
                    firstPoint = null;
                    b.SetEnabled(true);
                    menuItems = null;
                    return CommandResult.Finished;
                }
            }
        }
        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
        {
            // The box runs from (-1000, -1000) to (1000, 1000), about 2828 long, so this check
            // always passes.
            Segment2D segment2D2 = new Segment2D(-1000.0, -1000.0, 1000.0, 1000.0);
            if (segment2D2.Length > 100.0)
            {
                GetAnnotationCommand().GetBorderStyle().SetCalcerLiteral(TimerState.LimitMinX, false, segment2D2.P0.X);
                GetAnnotationCommand().GetBorderStyle().SetCalcerLiteral(TimerState.LimitMinY, false, segment2D2.P0.Y);
                GetAnnotationCommand().GetBorderStyle().SetCalcerLiteral(TimerState.LimitMaxX, false, segment2D2.P1.X);
                GetAnnotationCommand().GetBorderStyle().SetCalcerLiteral(TimerState.LimitMaxY, false, segment2D2.P1.Y);
            }
            b.SetEnabled(true);
            return CommandResult.Finished;
        }
        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            // Uses whatever Limits captured. No new capture is taken here.
            GetView().RestoreViewState(savedViewState);
            b.SetEnabled(true);
            return CommandResult.Finished;
        }
        // Any command not matched above also ends the tool.
        return CommandResult.Finished;
    }
}
