using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using devDept.Geometry;
using Dialogs;

/// <summary>
/// Property-panel tool for fixing column positions: holds the mirror, offset, side-output and node
/// options and builds their editor rows once per reset.
/// </summary>
internal sealed class PropertyEditorModel : ToolBase
{
    private List<DUPI> items;

    private ObservableFlag mirrorFlag;

    private DoubleValueItem offsetValue;

    private ObservableFlag sideOutputFlag;

    private KeyValueItem nodeValue;

    private ProfileSpec? profile;

    private IEnumerable<object> selectedObjects;

    private FramePlanItem[] primaryItems = null;


    private FramePlanItem[][] primaryGroups;


    private FramePlanItem[] secondaryItems = null;


    private FramePlanItem[][] secondaryGroups;


    /// <summary>
    /// Placements and the primary/secondary item arrays start null; ContainsAnyPrimary needs
    /// primaryItems set before it is called.
    /// </summary>
    private DynamicResult19[] placements = null;

    internal PropertyEditorModel(ToolContext context) : base(context, context.nrt())
    {
        offsetValue = new DoubleValueItem(0.0, AnnotationToolCommand.Standard);
        nodeValue = new KeyValueItem(new DynamicResult19(ElementKindCode.agli),
            Guid.NewGuid());
        mirrorFlag = new ObservableFlag(true);
        sideOutputFlag = new ObservableFlag(true);
        selectedObjects = null;
        profile = null;
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994775892);
    }

    /// <summary>
    /// Restores the constructor defaults and drops the cached item list so the next BuildItems call
    /// rebuilds it against the cleared profile.
    /// </summary>
    internal override void ResetCore()
    {
        offsetValue.ValueDouble = 0.0;
        nodeValue.Val = new DynamicResult19(ElementKindCode.agli);
        mirrorFlag.Val = true;
        sideOutputFlag.Val = true;
        items = null;
        profile = null;

        nrw();
    }

    internal override IEnumerable<DUPI> GetItems()
    {
        // The list is built only once and then reused; only Reset clears it, so option rows added
        // here do not change until the next Reset.
        if (items == null)
        {
            items = new List<DUPI>();

            items.Add(new PropertyItem2(DrawMode.Draw));

            items.Add(new PropertyItem(StringDecoder.GetString(994824524), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755152)),
                StringDecoder.GetString(994755077), StringDecoder.GetString(994824524), StringDecoder.GetString(994778409), null),
                mirrorFlag, StringDecoder.GetString(994777145), typeof(bool), false, true));

            items.Add(new PropertyItem(StringDecoder.GetString(994755134), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755273)),
                StringDecoder.GetString(994755298), StringDecoder.GetString(994755134), StringDecoder.GetString(994778409), null),
               offsetValue, string.Empty, typeof(IDoubleForUI), false, true));

            items.Add(new PropertyItem(StringDecoder.GetString(994755207), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755241)),
                StringDecoder.GetString(994755906), StringDecoder.GetString(994755207), StringDecoder.GetString(994755957), null),
                sideOutputFlag, StringDecoder.GetString(994777145), typeof(bool), false, true));

            items.Add(new PropertyItem(StringDecoder.GetString(994755868), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755883)),
                StringDecoder.GetString(994756060), StringDecoder.GetString(994755868), StringDecoder.GetString(994755957), null),
                nodeValue, StringDecoder.GetString(994777145), typeof(DynamicResult19), false, true));

            items.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)),
                StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null),
                false, CommonCommandsDa.Ok, null, ButtonStyle.huj, StringDecoder.GetString(994777250)));

            items.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)),
                StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null),
                false, CommonCommandsDa.Cancel, null, ButtonStyle.huj, StringDecoder.GetString(994777867)));

            // The template row is added only when a profile is set at build time; a profile set
            // later stays hidden until Reset rebuilds the list.
            if (profile.HasValue)
            {
                items.Add(new TemplateItem(StringDecoder.GetString(994778319), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994770731)),
                    StringDecoder.GetString(994778319), StringDecoder.GetString(994778319), StringDecoder.GetString(994778354), null),
                    false, profile.Value));
            }
        }

        return items;
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        return new List<ICommand>
        {
            ComFixPosColumn.FixPosColumn,
            ComFixPosColumn.FixPosGhaleb,
            BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel
        };
    }

    /// <summary>
    /// Only the two fix-position commands report as executable here; the point, OK and Cancel
    /// commands return false.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComFixPosColumn.FixPosColumn ||
            state.GetCommand() == ComFixPosColumn.FixPosGhaleb)
            return true;

        return false;
    }

    internal override void UpdateCommandState(CommandState state)
    {
        // FixPosGhaleb is enabled only with a non-empty object sequence as its parameter; the
        // other listed commands are enabled unconditionally. Enabled commands also keep the tool
        // open.
        if (state.GetCommand() == ComFixPosColumn.FixPosColumn ||
        (state.GetCommand() == ComFixPosColumn.FixPosGhaleb && state.GetCommandParameter() is IEnumerable<object> parameter && parameter.Any()) ||
            (state.GetCommand() == BuildingCommands.PointTwoD ||
            state.GetCommand() == CommonCommandsDa.Ok ||
            state.GetCommand() == CommonCommandsDa.Cancel))
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// True when every value lies within 0.5 of the first, e.g. {10, 10.3, 9.6} gives a max gap of
    /// 0.4. An empty array makes Max throw.
    /// </summary>
    private bool AreNearlyEqual(double[] inputList)
    {
        return inputList.Select(d => Math.Abs(d - inputList[0])).Max() < 0.5;
    }


    /// <summary>
    /// Casts a line through the point (horizontal when useXAxis, otherwise vertical), spanning
    /// ±1000, and meets it with the segment. It returns the distance to the hit and the offset
    /// along the axis rounded to a whole number. With no hit it returns (0, 0), which cannot be
    /// told apart from a point on the segment.
    /// </summary>
    private (double distToRef, double nearestCoo) GetNearestOffset(bool useXAxis, Point3D point, Segment2D segment)
    {
        if (useXAxis)
        {
            // Points more than 1000 from the origin along this axis fall outside the probe line
            // and get no hit.
            Segment2D horizontal = new Segment2D(-1000.0, point.Y, 1000.0, point.Y);

            var intersection = AnnotationToolCommand.IntersectLines(segment.P0, segment.P1, horizontal.P0, horizontal.P1, false, false, 0.0, 0.0);
            if (intersection.HasValue && intersection.Value.Item2 != null)
                return (distToRef: intersection.Value.Item2.DistanceTo(point), nearestCoo: Math.Round(point.X - intersection.Value.Item2.X));
        }
        else
        {
            Segment2D vertical = new Segment2D(point.X, -1000.0, point.X, 1000.0);

            var intersection = AnnotationToolCommand.IntersectLines(segment.P0, segment.P1, vertical.P0, vertical.P1, false, false, 0.0, 0.0);
            if (intersection.HasValue && intersection.Value.Item2 != null)
                return (distToRef: intersection.Value.Item2.DistanceTo(point), nearestCoo: Math.Round(point.Y - intersection.Value.Item2.Y));
        }

        return (distToRef: 0.0, nearestCoo: 0.0);
    }

    /// <summary>
    /// Same probe as GetNearestOffset but returns only the signed offset, rounded to 5 decimals.
    /// For example, point X 12.3 against a hit at X 10 gives 2.3. With no hit it returns 0.
    /// </summary>
    private double GetOffsetToSegment(bool useXAxis, Point3D point, Segment2D segment)
    {
        if (useXAxis)
        {
            Segment2D horizontal = new Segment2D(-1000.0, point.Y, 1000.0, point.Y);
            
            var intersection = AnnotationToolCommand.IntersectLines(segment.P0, segment.P1, horizontal.P0, horizontal.P1, false, false, 0.0, 0.0);
            if (intersection.HasValue && intersection.Value.Item2 != null)
                return Math.Round(point.X - intersection.Value.Item2.X, 5);

        }
        else
        {
            Segment2D vertical = new Segment2D(point.X, -1000.0, point.X, 1000.0);

            var intersection = AnnotationToolCommand.IntersectLines(segment.P0, segment.P1, vertical.P0, vertical.P1, false, false, 0.0, 0.0);
            if (intersection.HasValue && intersection.Value.Item2 != null)
                return Math.Round(point.Y - intersection.Value.Item2.Y, 5);
        }

        return 0.0;
    }

    private bool ContainsAnyPrimary(FramePlanItem[] candidates)
    {
        return candidates.Any(item => primaryItems.Contains(item));
    }
}
