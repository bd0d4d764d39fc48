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
    private List<IPropertyItem> items;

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

    /// <summary>Set by FixPosGhaleb: the formwork's chosen corner or side is held, not the column axis.</summary>
    private bool keepFormwork;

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

        Refresh();
    }

    internal override IEnumerable<IPropertyItem> GetItems()
    {
        // The list is built only once and then reused; only Reset clears it, so option rows added
        // here do not change until the next Reset.
        if (items == null)
        {
            items = new List<IPropertyItem>();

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
    /// Written as the sibling tools write theirs (PrilaFensGridColumnCommands, MirrorToolViewModel): the two fix commands take
    /// the columns (the picked ones; FixPosColumn with none picked takes every placed column) and a snapshot, a picked point
    /// becomes the centre the mirror and side choice work from, Ok writes and Cancel restores. Ok holds each column by a new
    /// insertion point without moving its section: FixPosColumn by its axis (centre), FixPosGhaleb by the formwork corner or
    /// side of the node option (agli: the outer side of the stack when side output is on, else the centre), mirrored on the far
    /// side of the centre when mirror is on, and moved outward by the offset. A later section change then grows the column
    /// from that point (FramePlanItem places the section from its insertion point). A stack with one fixed column is fixed whole.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComFixPosColumn.FixPosColumn || state.GetCommand() == ComFixPosColumn.FixPosGhaleb)
        {
            ResetCore();
            UndoSnapshot = GetContext().CreateSnapshot();
            keepFormwork = state.GetCommand() == ComFixPosColumn.FixPosGhaleb;
            selectedObjects = (state.GetCommandParameter() as IEnumerable<object>)?.ToArray() ?? new object[0];
            FramePlanItem[] columns = PrilaFens.WinMain.MBuilding.GetMembers()
                .Where(i => i is FramePlanItem frame && frame.IsColumn() && frame.GetPrimaryKey() is NodeMerger)
                .Cast<FramePlanItem>()
                .Distinct()
                .ToArray();
            primaryItems = columns.Where(c => selectedObjects.Contains(c) || selectedObjects.Contains(c.GetPrimaryKey())).ToArray();
            if (primaryItems.Length == 0 && !keepFormwork)
            {
                primaryItems = columns;
            }
            secondaryItems = columns.Except(primaryItems).ToArray();
            FramePlanItem[][] stacks = GroupByStack(columns);
            primaryGroups = stacks.Where(ContainsAnyPrimary).ToArray();
            secondaryGroups = stacks.Where(g => !ContainsAnyPrimary(g)).ToArray();
            state.SetEnabled(true);
            return CommandResult.Continue;
        }

        if (state.GetCommand() == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec point)
        {
            profile = point;
            // The template row shows the picked point once the list is rebuilt.
            items = null;
            state.SetEnabled(true);
            return CommandResult.Continue;
        }

        if (state.GetCommand() == CommonCommandsDa.Ok)
        {
            if (primaryGroups != null && primaryGroups.Length > 0)
            {
                // The centre: the picked point, else the middle of the columns being fixed.
                double centreX = profile.HasValue ? profile.Value.GetWidth() : primaryGroups.Average(g => g[0].GetStartPoint().X);
                double centreY = profile.HasValue ? profile.Value.GetHeight() : primaryGroups.Average(g => g[0].GetStartPoint().Y);
                placements = primaryGroups.Select(g => ChooseAnchor(g[0], centreX, centreY)).ToArray();
                PrilaFens.WinMain.Building.BeginBatch();
                for (int i = 0; i < primaryGroups.Length; i++)
                {
                    // A merger drawn in several analyses is written once.
                    foreach (FramePlanItem column in primaryGroups[i].GroupBy(c => c.GetPrimaryKey()).Select(g => g.First()))
                    {
                        HoldBy(column, placements[i]);
                    }
                }
                PrilaFens.WinMain.Building.EndBatch(PrilaFens.WinMain.MBuilding);
            }
            items = null;
            state.SetEnabled(true);
            return CommandResult.Done;
        }

        if (state.GetCommand() == CommonCommandsDa.Cancel)
        {
            GetContext().RestoreSnapshot(UndoSnapshot);
            state.SetEnabled(true);
            return CommandResult.Done;
        }

        return CommandResult.Done;
    }

    /// <summary>Columns standing on one plan point (insertion X and Y within 0.5), one group per stack.</summary>
    private FramePlanItem[][] GroupByStack(IEnumerable<FramePlanItem> columns)
    {
        var stacks = new List<List<FramePlanItem>>();
        foreach (FramePlanItem column in columns)
        {
            Point3D p = column.GetStartPoint();
            List<FramePlanItem> stack = stacks.FirstOrDefault(s =>
                AreNearlyEqual(new[] { s[0].GetStartPoint().X, p.X }) && AreNearlyEqual(new[] { s[0].GetStartPoint().Y, p.Y }));
            if (stack == null)
            {
                stacks.Add(new List<FramePlanItem> { column });
            }
            else
            {
                stack.Add(column);
            }
        }
        return stacks.Select(s => s.ToArray()).ToArray();
    }

    /// <summary>
    /// The insertion point a stack is held by, from the stack's first column: the centre for FixPosColumn; for FixPosGhaleb
    /// the node option, with agli taken as "by side" (the side of the column away from the centre, in its own axes) and the
    /// mirror turning left/right and bottom/top for columns past the centre.
    /// </summary>
    private DynamicResult19 ChooseAnchor(FramePlanItem column, double centreX, double centreY)
    {
        if (!keepFormwork)
        {
            return new DynamicResult19(ElementKindCode.MiddleCenter);
        }
        // The column's place from the centre, in its own axes.
        double dx = column.GetStartPoint().X - centreX;
        double dy = column.GetStartPoint().Y - centreY;
        double localX = dx * Math.Cos(column.RotationAngle) + dy * Math.Sin(column.RotationAngle);
        double localY = -dx * Math.Sin(column.RotationAngle) + dy * Math.Cos(column.RotationAngle);
        ElementKindCode kind = (nodeValue.Val as DynamicResult19)?.Kind ?? ElementKindCode.agli;
        int sideX;
        int sideY;
        if (kind == ElementKindCode.agli || kind == ElementKindCode.Frame)
        {
            if (!sideOutputFlag.Val)
            {
                return new DynamicResult19(ElementKindCode.MiddleCenter);
            }
            sideX = Math.Abs(localX) < 0.5 ? 0 : (localX < 0 ? -1 : 1);
            sideY = Math.Abs(localY) < 0.5 ? 0 : (localY < 0 ? -1 : 1);
        }
        else
        {
            (sideX, sideY) = SidesOf(kind);
            if (mirrorFlag.Val)
            {
                if (localX > 0.5)
                {
                    sideX = -sideX;
                }
                if (localY > 0.5)
                {
                    sideY = -sideY;
                }
            }
        }
        return new DynamicResult19(KindOf(sideX, sideY));
    }

    /// <summary>The sides of an insertion point: -1 left/bottom, 1 right/top, 0 middle.</summary>
    private static (int, int) SidesOf(ElementKindCode kind)
    {
        switch (kind)
        {
            case ElementKindCode.BottomLeft: return (-1, -1);
            case ElementKindCode.BottomCenter: return (0, -1);
            case ElementKindCode.BottomRight: return (1, -1);
            case ElementKindCode.MiddleLeft: return (-1, 0);
            case ElementKindCode.MiddleRight: return (1, 0);
            case ElementKindCode.TopLeft: return (-1, 1);
            case ElementKindCode.TopCenter: return (0, 1);
            case ElementKindCode.TopRight: return (1, 1);
            default: return (0, 0);
        }
    }

    private static ElementKindCode KindOf(int sideX, int sideY)
    {
        if (sideY < 0)
        {
            return sideX < 0 ? ElementKindCode.BottomLeft : sideX > 0 ? ElementKindCode.BottomRight : ElementKindCode.BottomCenter;
        }
        if (sideY > 0)
        {
            return sideX < 0 ? ElementKindCode.TopLeft : sideX > 0 ? ElementKindCode.TopRight : ElementKindCode.TopCenter;
        }
        return sideX < 0 ? ElementKindCode.MiddleLeft : sideX > 0 ? ElementKindCode.MiddleRight : ElementKindCode.MiddleCenter;
    }

    /// <summary>
    /// Writes the column's insertion point and the offsets that keep its section where it is: FramePlanItem puts the section
    /// centre at the offsets plus half the section toward the inside of the insertion point (bottom-left: +w/2, +h/2), so the
    /// offsets become the centre less that half; the offset option then moves the held point outward.
    /// </summary>
    private void HoldBy(FramePlanItem column, DynamicResult19 anchor)
    {
        (int sideX, int sideY) = SidesOf(anchor.Kind);
        double offset = offsetValue.ValueDouble;
        double offsetX = column.CenterX + sideX * column.SectionWidth / 2d + sideX * offset;
        double offsetY = column.CenterY + sideY * column.SectionHeight / 2d + sideY * offset;
        SceneObject merger = column.GetPrimaryKey();
        merger.SetCalcerLiteral(NodeMerger.TagProperty, false, anchor);
        merger.SetCalcerLiteral(NodeMerger.OffsetProperty, false, offsetX);
        merger.SetCalcerLiteral(NodeMerger.HeaderProperty, false, offsetY);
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
