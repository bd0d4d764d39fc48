/*
 * Lets the user turn selected line items into walls: a NodeMerger counts as a usable line only
 * when its start and end points differ in X or Y. One of the two add commands resets the panel and
 * picks a default section, calcer and level from the drawing. It then builds a fresh WallSetup,
 * seeds the offsets, takes a restore point and keeps the selection. GetItems builds a cached list
 * of property rows bound to wallPlacement and to the flag and value fields. Ok walks the kept
 * selection and calls MakeFloorObjectWPoints once per usable line, and Cancel restores the
 * snapshot, so an add command must run before Ok or Cancel.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using Dialogs;

#endregion

sealed class WallPlacementPanel : ToolBase
{
    #region Fields

    /// <summary>
    /// Bool row offered only when IsArchitectural is false; its value is passed unchanged to
    /// MakeFloorObjectWPoints on Ok.
    /// </summary>
    readonly ObservableFlag HasSelectedPointEditor = new ObservableFlag(false);

    /// <summary>
    /// When true, Ok passes each line's start and end endpoints as the last two arguments of
    /// MakeFloorObjectWPoints; when false, it passes null for both.
    /// </summary>
    readonly ObservableFlag HasIsCausedAnchorToBeLink = new ObservableFlag(false);

    /// <summary>
    /// Starts at 120, and the constructor and both add commands set it back to 120; ResetState
    /// leaves it alone, so edits made after an add command last until the next one.
    /// </summary>
    readonly DoubleValueItem ZShearheight = new DoubleValueItem(120, AnnotationToolCommand.Standard);

    /// <summary>
    /// Passed as a double on Ok and set back to 1 by ResetState; its row appears only when
    /// IsArchitectural is false.
    /// </summary>
    readonly DoubleValueItem Offset_DistInWallLineMarkingToTop = new DoubleValueItem(1, AnnotationToolCommand.Literal);

    /// <summary>
    /// On Ok this is cast to int and added to the end endpoint's cached level; the cast truncates
    /// toward zero. For example, with a cached level of 10, the shear default of -1 gives 9, and a
    /// typed -1.7 also gives 9.
    /// </summary>
    readonly DoubleValueItem Offset_FromInWallLineMarkingToTop = new DoubleValueItem(1, AnnotationToolCommand.Literal);

    /// <summary>
    /// Same cast as the top offset, but added to the start endpoint's cached level: with a start
    /// level of 4 and the arch default of 1 the result is 5.
    /// </summary>
    readonly DoubleValueItem Offset_FromInWallLineMarkingToBottom = new DoubleValueItem(1, AnnotationToolCommand.Literal);

    /// <summary>
    /// Starts at 0 and ResetState sets it back to 0; it is passed to MakeFloorObjectWPoints as a
    /// double.
    /// </summary>
    readonly DoubleValueItem Offset_MoveJoinJ1Top = new DoubleValueItem(0, AnnotationToolCommand.PoundCentimeterRatio);

    /// <summary>
    /// Null means GetItems must rebuild the rows; ResetState sets it back to null.
    /// </summary>
    List<IPropertyItem> _contentDialog;

    #region WallData

    /// <summary>
    /// Selection kept by the last add command that passed its check, stored unfiltered; Ok filters
    /// it again.
    /// </summary>
    IEnumerable<object> selectedPermWallLines;

    /// <summary>
    /// Target object of every keyed row and the source of section, cover, levels and mode on Ok.
    /// Each add command replaces it whole, so rows built for the old instance go stale, which is
    /// why the add commands call ResetState first. The constructor's placeholder exists so the
    /// first add command can read tfq.Mode.
    /// </summary>
    internal WallSetup wallPlacement;

    #endregion WallSection

    #endregion Fields

    internal WallPlacementPanel(ToolContext context) : base(context, context.nrt())
    {
        wallPlacement = new WallSetup(null, null, null, null, default);
        ZShearheight.ValueDouble = 120;
    }
    public override string ToString()
    {
        return StringDecoder.GetString(994769339);
    }

    /// <summary>
    /// Builds a row descriptor from four string ids: the first is wrapped in a ResourceKey with 1,
    /// and the fifth argument is always null. Callers often pass the same id for name and text, as
    /// the rows below show.
    /// </summary>
    static CalcerDescriptor CreateDescriptor(int keyId, int nameId, int textId, int groupId)
    {
        return new CalcerDescriptor(
            new ResourceKey(1, StringDecoder.GetString(keyId)),
            StringDecoder.GetString(nameId),
            StringDecoder.GetString(textId),
            StringDecoder.GetString(groupId),
            null);
    }

    #region Content Cached

    /// <summary>
    /// Clearing _contentDialog forces GetItems to rebuild the rows against the current
    /// wallPlacement. Only one of the three line-marking offsets is reset here; the top and bottom
    /// ones keep their values until an add command sets them.
    /// </summary>
    internal override void ResetState()
    {
        HasSelectedPointEditor.Val = false;
        HasIsCausedAnchorToBeLink.Val = false;
        _contentDialog = null;


        Offset_DistInWallLineMarkingToTop.ValueDouble = 1;
        Offset_MoveJoinJ1Top.ValueDouble = 0;
        Refresh();
    }
    /// <summary>
    /// The rows appear in the order they are added: running-command row, section, calcer, the two
    /// level rows, the optional axis and height rows, the offsets, the link flag, and finally the
    /// Ok and Cancel buttons.
    /// </summary>
    internal override IEnumerable<IPropertyItem> GetItems()
    {
            // The list is built once and cached; which rows it holds depends on wallPlacement.IsArchitectural
            // at build time, so ResetState must run whenever that changes.
            if (_contentDialog is null)
            {
                _contentDialog = new List<IPropertyItem>();
                // The first row is always the running-command row, in both modes.
                _contentDialog.Add(new PropertyItem2(DrawMode.RunningCommand));

                // Both branches bind the same property name on wallPlacement; they differ only in
                // the choices. Architectural mode lists PersistentItems followed by
                // ChartItemSource, and the other mode lists the items from CreateSecondCaseTable.
                if (wallPlacement.IsArchitectural)
                {
                    _contentDialog.Add(
                        new KeyedPropertyItem(
                            StringDecoder.GetString(994795934),
                            CreateDescriptor(994768971, 994795934, 994795934, 994769020),
                            wallPlacement,
                            StringDecoder.GetString(994795934),
                            typeof(NamedItem3),
                            false,
                            true,
                            (nry() as StopLayout).GetDrawing().PersistentItems
                                .Concat<PersistentBase>((nry() as StopLayout).GetDrawing().ChartItemSource),
                            false,
                            StringDecoder.GetString(994812518),
                            false)
                        );
                }
                else
                {
                    _contentDialog.Add(
                        new KeyedPropertyItem(
                            StringDecoder.GetString(994795934),
                            CreateDescriptor(994768971, 994795934, 994795934, 994769020),
                            wallPlacement,
                            StringDecoder.GetString(994795934),
                            typeof(NamedItem3),
                            false,
                            true,
                            (nry() as StopLayout).GetDrawing().CreateSecondCaseTable(),
                            false,
                            StringDecoder.GetString(994812518),
                            false)
                        );
                }

                // The point-editor flag, axis, height and the two extra offsets are offered only
                // when IsArchitectural is false; when IsArchitectural is true these keep their last values and are still
                // passed on Ok.
                if (!wallPlacement.IsArchitectural)
                {
                    _contentDialog.Add(
                        new PropertyItem(StringDecoder.GetString(994768905), CreateDescriptor(994768922, 994768905, 994768905, 994769020),
                            HasSelectedPointEditor, StringDecoder.GetString(994777145), typeof(bool), false, true));
                }

                // Choices are sorted by ReadName, so their order in the row doesn't follow the
                // order of CalcerListSource.
                _contentDialog.Add(
                    new KeyedPropertyItem(
                        StringDecoder.GetString(994763993),
                        CreateDescriptor(994769103, 994763993, 994763993, 994769020),
                        wallPlacement,
                        StringDecoder.GetString(994776580),
                        typeof(BandPlot),
                        false,
                        true,
                        (nry() as StopLayout).GetDrawing().CalcerListSource.OrderBy(w => w.ReadName()),
                        false,
                        StringDecoder.GetString(994812518),
                        false));

                // The two level rows list the drawing's Levels. Unlike the other keyed rows, they
                // pass true and a different string id as the ninth and tenth arguments.
                _contentDialog.Add(
                    new KeyedPropertyItem(
                        StringDecoder.GetString(994769120),
                        CreateDescriptor(994769143, 994769120, 994769064, 994769735),
                        wallPlacement,
                        StringDecoder.GetString(994777077),
                        typeof(BuildingLevel),
                        false,
                        true,
                        (nry() as StopLayout).GetDrawing().Levels,
                        true,
                        StringDecoder.GetString(994769784),
                        false));

                _contentDialog.Add(
                    new KeyedPropertyItem(
                        StringDecoder.GetString(994776630),
                        CreateDescriptor(994769667, 994776630, 994769064, 994769735),
                        wallPlacement,
                        StringDecoder.GetString(994776630),
                        typeof(BuildingLevel),
                        false,
                        true,
                        (nry() as StopLayout).GetDrawing().Levels,
                        true,
                        StringDecoder.GetString(994769784),
                        false));

                // Axis choices come from AxisInfo.GetAll rather than from the drawing.
                if (!wallPlacement.IsArchitectural)
                {
                    _contentDialog.Add(
                        new KeyedPropertyItem(
                            StringDecoder.GetString(994776596),
                            CreateDescriptor(994769716, 994769897, 994769897, 994769798),
                            wallPlacement,
                            StringDecoder.GetString(994776596),
                            typeof(AxisInfo),
                            false,
                            true,
                            AxisInfo.GetAll(),
                            false,
                            StringDecoder.GetString(994812518),
                            false));
                }

                if (!wallPlacement.IsArchitectural)
                {
                    _contentDialog.Add(
                        new PropertyItem(StringDecoder.GetString(994776610), CreateDescriptor(994769847, 994776610, 994769512, 994769798),
                            ZShearheight, string.Empty, typeof(IDoubleForUI), false, true));
                }

                // The top and bottom offsets are offered in both modes, unlike the height and the
                // other two offsets.
                _contentDialog.Add(
                    new PropertyItem(StringDecoder.GetString(994769525), CreateDescriptor(994769417, 994769525, 994769442, 994769735),
                        Offset_FromInWallLineMarkingToTop, string.Empty, typeof(IDoubleForUI), false, true));
                _contentDialog.Add(
                    new PropertyItem(StringDecoder.GetString(994769629), CreateDescriptor(994769617, 994769629, 994769442, 994769735),
                        Offset_FromInWallLineMarkingToBottom, string.Empty, typeof(IDoubleForUI), false, true));


                if (!wallPlacement.IsArchitectural)
                {
                    _contentDialog.Add(
                        new PropertyItem(StringDecoder.GetString(994769546), CreateDescriptor(994769557, 994770254, 994769546, 994769020),
                            Offset_DistInWallLineMarkingToTop, string.Empty, typeof(IDoubleForUI), false, true));
                    _contentDialog.Add(
                        new PropertyItem(StringDecoder.GetString(994770301), CreateDescriptor(994770177, 994770234, 994770301, 994769020),
                            Offset_MoveJoinJ1Top, string.Empty, typeof(IDoubleForUI), false, true));
                }


                // The link flag row is offered in both modes.
                _contentDialog.Add(
                    new PropertyItem(StringDecoder.GetString(994770387), CreateDescriptor(994770425, 994770322, 994770387, 994769020),
                        HasIsCausedAnchorToBeLink, StringDecoder.GetString(994777145), typeof(bool), false, true));

                // Ok and Cancel buttons bound to the same commands that GetCommands lists and that
                // UpdateCommandState always enables.
                _contentDialog.Add(
                    new ActionItem2(StringDecoder.GetString(994777250), CreateDescriptor(994777269, 994777250, 994777966, 994777977),
                        false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, StringDecoder.GetString(994777250)));
                _contentDialog.Add(
                    new ActionItem2(StringDecoder.GetString(994777867), CreateDescriptor(994777886, 994777867, 994777907, 994777977),
                        false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, StringDecoder.GetString(994777867)));
            }

            return _contentDialog;
        }
    internal override IEnumerable<System.Windows.Input.ICommand> GetCommands() => new ICommand[] {

        ComEleWall.AddNewWallShear,
        ComEleWall.AddNewWallArch,
        BuildingCommands.PointTwoD,
        CommonCommandsDa.Ok,
        CommonCommandsDa.Cancel,
    };
    #endregion

    /// <summary>
    /// Accepts only the two add commands, and only with an IEnumerable&lt;object&gt; parameter; the
    /// contents are checked later, in UpdateCommandState and ExecuteCommand. While a sub-dialog is
    /// open, every command is refused.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState b)
    {
        if (PrilaFens.WinMain.IsInSubDialogs)
            return false;

        if (b.GetCommand() is not null)
        {
            if (b.GetCommand() == ComEleWall.AddNewWallShear || b.GetCommand() == ComEleWall.AddNewWallArch)
            {
                if (b.GetCommandParameter() is IEnumerable<object>)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// An add command is enabled only if at least one selected item is a usable NodeMerger: a line
    /// from (0,0) to (5,0) qualifies, one from (2,3) to (2,3) does not. A selection with no usable
    /// line leaves the state as it was, since nothing here calls SetEnabled(false). Ok and Cancel
    /// are always enabled.
    /// </summary>
    internal override void UpdateCommandState(CommandState b)
    {
        if (b.GetCommand() is not null)
        {

            if (b.GetCommand() == ComEleWall.AddNewWallShear || b.GetCommand() == ComEleWall.AddNewWallArch)
            {
                if (b.GetCommandParameter() is IEnumerable<object> selected)
                {
                    if (selected.Any(i => i is NodeMerger a && (a.GetStartEndpoint().GetX() != a.GetEndEndpoint().GetX() || a.GetStartEndpoint().GetY() != a.GetEndEndpoint().GetY())))
                    {
                        b.SetEnabled(true);
                        b.SetKeepOpen(true);
                    }
                }
            }

            if (b.GetCommand() == CommonCommandsDa.Ok
                || b.GetCommand() == CommonCommandsDa.Cancel)
            {
                b.SetEnabled(true);
                b.SetKeepOpen(true);
            }
        }
    }
    /// <summary>
    /// Both add commands set the panel up and return CommandResult.TRUE. Ok and Cancel act on that
    /// setup and return CommandResult.FALSE.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState b)
    {
        if (b.GetCommand() is not null)
        {
            if (b.GetCommand() == ComEleWall.AddNewWallShear)
            {
                if (b.GetCommandParameter() is IEnumerable<object> selected)
                {
                    // Check validity
                    if (selected.Any(i => i is NodeMerger a && (a.GetStartEndpoint().GetX() != a.GetEndEndpoint().GetX() || a.GetStartEndpoint().GetY() != a.GetEndEndpoint().GetY())))
                    {
                        // Reset first, so the cached rows and flags from any earlier run don't
                        // survive into the new setup.
                        ResetState();

                        // The shear section comes from CreateSecondCaseTable by WallNameText; if
                        // no name matches, the first of PersistentItems is used instead.
                        BeamLoad oldsec = (nry() as StopLayout).GetDrawing().CreateSecondCaseTable()
                            .Where<PersistentBase>(w => w.GetName() == ComEleWall.WallNameText).FirstOrDefault();
                        if (oldsec == null)
                            oldsec = (nry() as StopLayout).GetDrawing().PersistentItems.First<PersistentBase>();

                        // Matched by WallLevelText; the FirstOrDefault fallback leaves osec null
                        // when CalcerListSource is empty.
                        BandPlot osec = (nry() as StopLayout).GetDrawing().CalcerListSource
                            .Where(w => w.ReadName() == ComEleWall.WallLevelText).FirstOrDefault();
                        if (osec == null)
                            osec = (nry() as StopLayout).GetDrawing().CalcerListSource.FirstOrDefault();

                        // Matched by WallThicknessText; the fallback uses First, which throws
                        // InvalidOperationException if Levels is empty.
                        BuildingLevel nsec = (nry() as StopLayout).GetDrawing().Levels
                            .Where(w => w.ReadName() == ComEleWall.WallThicknessText).FirstOrDefault();
                        if (nsec == null)
                            nsec = (nry() as StopLayout).GetDrawing().Levels.First();

                        // For shear walls the chosen section goes in the first slot and the second
                        // is null; the mode is carried over from the previous setup.
                        wallPlacement = new WallSetup(oldsec, null, osec, nsec, wallPlacement.tfq.Mode);
                        // Shear walls start with both line-marking offsets at -1; the arch command
                        // uses +1.
                        Offset_FromInWallLineMarkingToTop.ValueDouble = -1;
                        Offset_FromInWallLineMarkingToBottom.ValueDouble = -1;
                        ZShearheight.ValueDouble = 120;
                        // Taken after the panel values are set and before any wall is created, so
                        // Cancel returns the drawing to its state at this point.
                        StartRestorePoint = nrt().TakeRestorePoint();

                        selectedPermWallLines = selected;
                        b.SetEnabled(true);
                        return CommandResult.TRUE;
                    }
                }
            }

            if (b.GetCommand() == ComEleWall.AddNewWallArch)
            {
                if (b.GetCommandParameter() is IEnumerable<object> selected)
                {
                    if (selected.Any(i => i is NodeMerger a && (a.GetStartEndpoint().GetX() != a.GetEndEndpoint().GetX() || a.GetStartEndpoint().GetY() != a.GetEndEndpoint().GetY())))
                    {
                        ResetState();

                        // The arch section is matched by WallTitleText; unlike the shear branch,
                        // the fallback is the first item of CreateSecondCaseTable itself.
                        BeamLoad oldsec = (nry() as StopLayout).GetDrawing().CreateSecondCaseTable()
                            .Where(w => w.GetName() == ComEleWall.WallTitleText).FirstOrDefault();
                        if (oldsec == null)
                            oldsec = (nry() as StopLayout).GetDrawing().CreateSecondCaseTable().First();

                        BandPlot osec = (nry() as StopLayout).GetDrawing().CalcerListSource
                            .Where(w => w.ReadName() == ComEleWall.WallLevelText).FirstOrDefault();
                        if (osec == null)
                            osec = (nry() as StopLayout).GetDrawing().CalcerListSource.FirstOrDefault();

                        BuildingLevel nsec = (nry() as StopLayout).GetDrawing().Levels
                            .Where(w => w.ReadName() == ComEleWall.WallThicknessText).FirstOrDefault();
                        if (nsec == null)
                            nsec = (nry() as StopLayout).GetDrawing().Levels.First();

                        // For arch walls the section goes in the second slot and the first is
                        // null, the mirror of the shear setup.
                        wallPlacement = new WallSetup(null, oldsec, osec, nsec, wallPlacement.tfq.Mode);
                        Offset_FromInWallLineMarkingToTop.ValueDouble = 1;
                        Offset_FromInWallLineMarkingToBottom.ValueDouble = 1;
                        ZShearheight.ValueDouble = 120;
                        StartRestorePoint = nrt().TakeRestorePoint();

                        selectedPermWallLines = selected;
                        b.SetEnabled(true);
                        return CommandResult.TRUE;
                    }
                }
            }

            if (b.GetCommand() == CommonCommandsDa.Ok)
            {
                // The filter repeats the NodeMerger check, so items that aren't lines, and lines
                // whose two points share X and Y, are skipped silently.
                foreach (var item in selectedPermWallLines
                    .Where(w => w is NodeMerger a && (a.GetStartEndpoint().GetX() != a.GetEndEndpoint().GetX() || a.GetStartEndpoint().GetY() != a.GetEndEndpoint().GetY()))
                    .Cast<NodeMerger>())
                {
                    var section = wallPlacement.Section;
                    // A null Level or Level2 falls back to the start endpoint's cached head; the
                    // start and end heads passed below fall back to the window's CurrentLevel
                    // instead.
                    var level = wallPlacement.Level == null ? item.GetStartEndpoint().GetCachedHead() : wallPlacement.Level;
                    var level2 = wallPlacement.Level2 == null ? item.GetStartEndpoint().GetCachedHead() : wallPlacement.Level2;

                    // Arguments are grouped as section and cover, start point (X, Y, head, level),
                    // end point, the two levels with offset-adjusted heights, then mode, height,
                    // the two extra offsets and the flags.
                    item.GetSourceInfo().MakeFloorObjectWPoints(
                        section,
                        wallPlacement.WallCover,

                        item.GetStartEndpoint().GetX(),
                        item.GetStartEndpoint().GetY(),
                        item.GetStartEndpoint().GetCachedHead() ?? PrilaFens.WinMain.CurrentLevel,
                        item.GetStartEndpoint().GetCachedLevel(),

                        item.GetEndEndpoint().GetX(),
                        item.GetEndEndpoint().GetY(),
                        item.GetEndEndpoint().GetCachedHead() ?? PrilaFens.WinMain.CurrentLevel,
                        item.GetEndEndpoint().GetCachedLevel(),

                        level,
                        item.GetEndEndpoint().GetCachedLevel() + (int) Offset_FromInWallLineMarkingToTop.ValueDouble,
                        level2,
                        item.GetStartEndpoint().GetCachedLevel() + (int) Offset_FromInWallLineMarkingToBottom.ValueDouble,

                        wallPlacement.tfq.Mode,
                        ZShearheight.ValueDouble,
                        Offset_DistInWallLineMarkingToTop.ValueDouble,
                        Offset_MoveJoinJ1Top.ValueDouble,
                        HasSelectedPointEditor.Val,
                        false,
                        HasIsCausedAnchorToBeLink.Val ? item.GetStartEndpoint() : null,
                        HasIsCausedAnchorToBeLink.Val ? item.GetEndEndpoint() : null);
                }

                // The selection and the restore point are kept after Ok.
                b.SetEnabled(true);
                return CommandResult.FALSE;
            }

            if (b.GetCommand() == CommonCommandsDa.Cancel)
            {
                // Restores the state captured in StartRestorePoint when the add command ran; if Cancel came
                // before any add command, StartRestorePoint holds whatever it held before.
                nrt().RestoreSnapshot(StartRestorePoint);
                b.SetEnabled(true);
                return CommandResult.FALSE;
            }
        }

        // Reached by unhandled commands, or by an add command whose parameter holds no usable
        // line.
        return CommandResult.FALSE;
    }
}
