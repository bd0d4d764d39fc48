/*
 * Places rectangular mats at clicked points and lets the user cancel all placements made since the
 * command started. AddNewRectMat resets the tool to default settings and takes a model snapshot.
 * Each PointTwoD click builds a rectangle from the width and height fields around the clicked
 * point and passes it to BuildFoundMat. Ok and RightClick end the tool and keep the mats, while
 * Cancel restores the snapshot. The Selection, width, height and thickness fields are shared
 * between the cached property panel, which edits them, and ExecuteCommand, which reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrilaFens;

internal sealed class MaterialPlacementTool : ToolBase

{

    /// <summary>
    /// Cached panel items built by GetItems; set to null wherever Selection or the drawing changes,
    /// so the next call rebuilds them against current state.
    /// </summary>
    private List<Dialogs.IPropertyItem> menuItems;

    /// <summary>
    /// Model state captured when AddNewRectMat runs; Cancel hands it back to RestoreSnapshot.
    /// </summary>
    private Snapshot Snapshot;

    /// <summary>
    /// Chosen contour and level bound to the panel; SectionData must be non-null before a click
    /// places anything.
    /// </summary>
    internal SectionViewModel Selection;

    /// 幅値
    private DoubleValueItem width = new DoubleValueItem(200, AnnotationToolCommand.SizeUnit);

    /// 高さ
    private DoubleValueItem height = new DoubleValueItem(200, AnnotationToolCommand.SizeUnit);

    /// 厚み
    private DoubleValueItem thickness = new DoubleValueItem(0, AnnotationToolCommand.ThicknessUnit);

    /// <summary>
    /// Selection starts empty here and only receives real contour and level values when ResetCore
    /// runs.
    /// </summary>
    internal MaterialPlacementTool(ToolContext b) : base(b, b.GetModel())
    {
        Selection = new SectionViewModel(null, null);
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994767337);
    }

    internal override void ResetCore()
    {

        // Thickness goes back to 0 on every reset, but width and height keep their last values
        // across resets.
        thickness.ValueDouble = 0;

        // Dropping the cache matters because Selection is replaced below and the old
        // KeyedPropertyItem would still point at the previous object.
        menuItems = null;

        Snapshot = null;

        string typeName = BuildingDB.Commands.Scenarios.ComEleFoundMat.FoundMatNameText;

        // Prefers the contour whose name matches the mat name text, taking the first such contour
        // in AreaList order.
        Contour Mat = ((StopLayout)GetLayout()).GetDrawing().AreaList.Where(a => a is Contour && a.GetName() == typeName).Cast<Contour>().FirstOrDefault();

        if (Mat == null)
        {
            // Falls back to the first contour of any name; Mat is still null if the drawing has no
            // contour at all.
            Mat = ((StopLayout)GetLayout()).GetDrawing().AreaList.Where(a => a is Contour).Cast<Contour>().FirstOrDefault();
        }

        BuildingLevel Level = ((StopLayout)GetLayout()).GetDrawing().DeflectionRules.Where(a => a.GetName() == BuildingDB.Commands.Scenarios.ComEleBeam.BeamBraceNameText).FirstOrDefault();

        if (Level == null)
        {
            // First() throws InvalidOperationException when DeflectionRules is empty, so a drawing
            // needs at least one rule once the named one is missing.
            Level = ((StopLayout)GetLayout()).GetDrawing().DeflectionRules.First();
        }

        Selection = new SectionViewModel(Mat, Level);

        Refresh();
    }

    internal override System.Collections.Generic.IEnumerable<System.Windows.Input.ICommand> GetCommands()
    {
        return new System.Windows.Input.ICommand[]{
                BuildingDB.Commands.Scenarios.ComRectMat.AddNewRectMat,
                BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,
                DaDB.UI.Commands.CommonCommandsDa.Ok,
                DaDB.UI.Commands.CommonCommandsDa.Cancel,
                DaDB.UI.Commands.CommonCommandsDa.RightClick
                                        };
    }
    /// <summary>
    /// Builds the panel once and then returns the cached list. The width and height items wrap the
    /// same objects that PointTwoD reads, so edits in the panel apply to the next click. The keyed
    /// item lists the drawing's tree groups sorted by name.
    /// </summary>
    internal override System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        if (menuItems == null)
        {
            menuItems = new List<Dialogs.IPropertyItem>
            {
                new PropertyItem2(DrawMode.Draw),

                new KeyedPropertyItem(
                    StringDecoder.GetString(994795934),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994767349)), StringDecoder.GetString(994795934), StringDecoder.GetString(994795934), StringDecoder.GetString(994767278), default),
                    Selection,
                    StringDecoder.GetString(994795934),
                    typeof(Contour),
                    false,
                    true,
                    ((StopLayout)GetLayout()).GetDrawing().CreateTreeGroup().OrderBy(a => a.GetName()),
                    false,
                    StringDecoder.GetString(994812518),
                    false
                ),

                new PropertyItem(StringDecoder.GetString(994764519), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994764542)), StringDecoder.GetString(994764519), StringDecoder.GetString(994764519), StringDecoder.GetString(994764474), default), width, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true),

                new PropertyItem(StringDecoder.GetString(994765130), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765149)), StringDecoder.GetString(994765130), StringDecoder.GetString(994765130), StringDecoder.GetString(994764474), default), height, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true),

                new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), default), false, DaDB.UI.Commands.CommonCommandsDa.Ok,null, ButtonStyle.Large, StringDecoder.GetString(994777250)),

                new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), default), false, DaDB.UI.Commands.CommonCommandsDa.Cancel,null, ButtonStyle.Large, StringDecoder.GetString(994777867))
            };
        }

        return menuItems;
    }
    internal override bool CanExecuteCommand(CommandState b)
    {
        // Only AddNewRectMat can start the tool; the other four commands are enabled through
        // UpdateCommandState once it runs.
        if (b.GetCommand() == BuildingDB.Commands.Scenarios.ComRectMat.AddNewRectMat)
        {
            return true;
        }

        return false;
    }
    internal override void UpdateCommandState(CommandState b)
    {
        if (b.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD ||
            b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok ||
            b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel ||
            b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
        {
            // SetKeepOpen keeps the tool active after each of these commands runs.
            b.SetEnabled(true);

            b.SetKeepOpen(true);
        }
    }
    internal override CommandResult ExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == BuildingDB.Commands.Scenarios.ComRectMat.AddNewRectMat)
        {
            // 現在の一覧を綺麗にする
            ResetCore();

            // The snapshot has to be taken after ResetCore, which clears Snapshot. Taking it
            // before any click means Cancel undoes every mat placed in this session.
            Snapshot = GetModel().CreateSnapshot();

            b.SetEnabled(true);

            return CommandResult.Continue;
        }

        if (b.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
        {
            object x = b.GetCommandParameter();

            // If the parameter is not a ProfileSpec or SectionData is null, control falls through
            // to the final return and the tool finishes.
            if (x is ProfileSpec t)
            {
                if (Selection.SectionData != null)
                {


                    // 座標を取得
                    WeightedEntry n1 = new WeightedEntry(t.GetWidth() - width.ValueDouble / 2, t.GetHeight() - height.ValueDouble / 2, WinMain.CurrentLevel, 0);
                    // The clicked X and Y come from GetWidth and GetHeight and are used as the
                    // rectangle center. For example, at point (1000, 500) with width 200 and
                    // height 200, the corners run counter-clockwise as (900,400), (1100,400),
                    // (1100,600) and (900,600) on the current level.
                    WeightedEntry n2 = new WeightedEntry(t.GetWidth() + width.ValueDouble / 2, t.GetHeight() - height.ValueDouble / 2, WinMain.CurrentLevel, 0);
                    WeightedEntry n3 = new WeightedEntry(t.GetWidth() + width.ValueDouble / 2, t.GetHeight() + height.ValueDouble / 2, WinMain.CurrentLevel, 0);
                    WeightedEntry n4 = new WeightedEntry(t.GetWidth() - width.ValueDouble / 2, t.GetHeight() + height.ValueDouble / 2, WinMain.CurrentLevel, 0);

                    if (t.GetItems() != null)
                    {
                        // When the selected items include the first kind, a mat is built on each
                        // owner node. Distinct stops a node shared by several items from receiving
                        // duplicate mats.
                        if (t.GetItems().Contains(t.GetFirstKind()))
                        {
                            // 一気に作る
                            foreach (var q in t.GetItems().Select(a => a.GetOwnerNode()).Distinct())
                            {
                                q.BuildFoundMat(Selection.Section, thickness.ValueDouble, ArgKind.Default, new WeightedEntry[] { n1, n2, n3, n4 });
                            }
                        }
                        else
                        {
                            // 作成
                            t.GetFirstKind().GetOwnerNode().BuildFoundMat(Selection.Section, thickness.ValueDouble, ArgKind.Default, new WeightedEntry[] { n1, n2, n3, n4 });
                        }
                    }
                    else
                    {
                        // 作成
                        t.GetFirstKind().GetOwnerNode().BuildFoundMat(Selection.Section, thickness.ValueDouble, ArgKind.Default, new WeightedEntry[] { n1, n2, n3, n4 });
                    }



                    b.SetEnabled(true);

                    // Clearing the cache makes the next GetItems call rebuild the panel, so the
                    // tree group list reflects the mats just added.
                    menuItems = null;

                    return CommandResult.Continue;
                }
            }
        }

        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
        {
            b.SetEnabled(true);

            // Ok and RightClick both finish without touching the snapshot, so the placed mats stay
            // in the model.
            return CommandResult.Finish;
        }

        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
        {
            b.SetEnabled(true);

            return CommandResult.Finish;
        }

        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            // Rolls the model back to the state captured by AddNewRectMat.
            GetModel().RestoreSnapshot(Snapshot);

            b.SetEnabled(true);

            return CommandResult.Finish;
        }

        return CommandResult.Finish;
    }
}
