/*
 * Places repeated copies of a selected set of objects on a grid set by an X/Y step and a level
 * step. A Copy command with a non-empty selection stores the targets and a restore point. After
 * that, either two PointTwoD picks set the step from their difference and place copies at once, or
 * Ok places copies from the values typed into the property panel. The five DoubleValueItem fields
 * are shared by the panel and both placement paths, and they return to their defaults after each
 * placement. Cancel rolls the model back to the restore point taken at Copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaDB.UI.PropertyItemValue;

internal sealed class CopyPlacementTool : ToolBase
{
    /// <summary>
    /// Cached panel items built by GetItems; it is set to null wherever the list must be rebuilt,
    /// such as after basePoint changes.
    /// </summary>
    List<Dialogs.IPropertyItem> propertyItems;
    /// <summary>
    /// Step per repeat along X; with offsetY it also sets the direction in which levels are
    /// stacked.
    /// </summary>
    DoubleValueItem offsetX;
    DoubleValueItem offsetY;
    /// <summary>
    /// Number of copies along the step; the loops run while the index is at most this value, so 2
    /// gives copies at one and two steps.
    /// </summary>
    DoubleValueItem repeatCount;
    /// <summary>
    /// Spacing between levels, applied at right angles to the X/Y step; a value of 0 limits
    /// placement to a single row.
    /// </summary>
    DoubleValueItem levelHeight;
    /// <summary>
    /// Number of extra levels beyond the base row; it is overwritten with 0 during placement when
    /// levelHeight is 0.
    /// </summary>
    DoubleValueItem levelCount;
    /// <summary>
    /// First picked point; it is null until the first PointTwoD pick after Copy and is cleared
    /// again by the second pick.
    /// </summary>
    ProfileSpec? basePoint;
    /// <summary>
    /// Selection captured at Copy; the placement loops act only on its SceneObject and
    /// CoordinateItem entries.
    /// </summary>
    IEnumerable<object> targets;

    internal CopyPlacementTool(ToolContext o) : base(o, o.nrt())
    {
        // These defaults match those restored by ResetState and after each placement: zero
        // offsets, one repeat, one level and zero level height.
        offsetX = new DoubleValueItem(0, AnnotationToolCommand.Standard);
        offsetY = new DoubleValueItem(0, AnnotationToolCommand.Standard);
        repeatCount = new DoubleValueItem(1, AnnotationToolCommand.Literal);
        levelCount = new DoubleValueItem(1, AnnotationToolCommand.Literal);
        levelHeight = new DoubleValueItem(0, AnnotationToolCommand.Standard);
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994774222);
    }

    /// <summary>
    /// Clears the base point and the cached panel and restores the input defaults; targets is left
    /// as it is, so only the next Copy replaces it.
    /// </summary>
    internal override void ResetState()
    {
        propertyItems = null;
        basePoint = null;
        offsetX.ValueDouble = 0;
        offsetY.ValueDouble = 0;
        repeatCount.ValueDouble = 1;
        levelHeight.ValueDouble = 0;
        levelCount.ValueDouble = 1;
        Refresh();
    }

    internal override IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        // The list is built once and cached. The base point item is added only if basePoint is set
        // when the list is built, so callers null propertyItems after changing basePoint.
        if (propertyItems == null)
        {
            propertyItems = new List<Dialogs.IPropertyItem>
                {
                    new PropertyItem2(DrawMode.Draw),
                    new PropertyItem(StringDecoder.GetString(994762801), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994754954)), StringDecoder.GetString(994762801), StringDecoder.GetString(994762801), StringDecoder.GetString(994774222), null), offsetX, string.Empty, typeof(IDoubleForUI), false, true),
                    new PropertyItem(StringDecoder.GetString(994763005), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755007)), StringDecoder.GetString(994763005), StringDecoder.GetString(994763005), StringDecoder.GetString(994774222), null), offsetY, string.Empty, typeof(IDoubleForUI), false, true),
                    new PropertyItem(StringDecoder.GetString(994815396), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994754640)), StringDecoder.GetString(994784846), StringDecoder.GetString(994784846), StringDecoder.GetString(994774222), null), repeatCount, string.Empty, typeof(IDoubleForUI), false, true),
                    new PropertyItem(StringDecoder.GetString(994754565), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994754588)), StringDecoder.GetString(994754565), StringDecoder.GetString(994754609), StringDecoder.GetString(994754788), null), levelHeight, string.Empty, typeof(IDoubleForUI), false, true),
                    new PropertyItem(StringDecoder.GetString(994754808), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994754803)), StringDecoder.GetString(994754808), StringDecoder.GetString(994754724), StringDecoder.GetString(994754788), null), levelCount, string.Empty, typeof(IDoubleForUI), false, true),

                    new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, DaDB.UI.Commands.CommonCommandsDa.Ok, null, ButtonStyle.Standard, StringDecoder.GetString(994777250)),
                    new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, DaDB.UI.Commands.CommonCommandsDa.Cancel, null, ButtonStyle.Standard, StringDecoder.GetString(994777867))
                };
            if (basePoint.HasValue)
            {
                propertyItems.Add(new TemplateItem(StringDecoder.GetString(994778319), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755419)), StringDecoder.GetString(994778319), StringDecoder.GetString(994778319), StringDecoder.GetString(994778354), null), false, basePoint.Value));
            }
        }
        return propertyItems;
    }

    internal override IEnumerable<System.Windows.Input.ICommand> GetCommands()
    {
        return new System.Windows.Input.ICommand[]
        {
                BuildingDB.Commands.Scenarios.ComCopy.Copy,
                BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,
                DaDB.UI.Commands.CommonCommandsDa.Ok,
                DaDB.UI.Commands.CommonCommandsDa.Cancel
        };
    }
    /// <summary>
    /// Only a Copy carrying a non-empty enumerable parameter returns true; every other command,
    /// including PointTwoD, Ok and Cancel, returns false.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == BuildingDB.Commands.Scenarios.ComCopy.Copy)
        {
            if (b.GetCommandParameter() is IEnumerable<object> a && a.Any())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copy is enabled only with a non-empty selection, while PointTwoD, Ok and Cancel are always
    /// enabled and keep the tool open; the state of any other command is left unchanged.
    /// </summary>
    internal override void UpdateCommandState(CommandState b)
    {
        bool enable = b.GetCommand() == BuildingDB.Commands.Scenarios.ComCopy.Copy
            && b.GetCommandParameter() is IEnumerable<object> a && a.Any();
        if (enable
            || b.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD
            || b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok
            || b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel
            )
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == BuildingDB.Commands.Scenarios.ComCopy.Copy)
        {
            if (b.GetCommandParameter() is IEnumerable<object> a && a.Any())
            {
                // ResetState runs first so that a previous base point or typed offsets do not
                // carry over to the new selection.
                ResetState();
                // The state is captured before anything moves, so that Cancel can restore it
                // through RestoreSnapshot. Picking a new selection replaces the captured state.
                StartRestorePoint = nrt().TakeRestorePoint();
                // ToArray fixes the selection, so every later pass over targets sees the same
                // elements even if the passed sequence is lazy.
                targets = a.ToArray();

                var p = targets.Where(r => r is SceneObject).FirstOrDefault() as SceneObject;
                BuildingElement storey = null;
                if (p != null)
                {
                    storey = p.GetSourceInfo();
                    foreach (var r in targets.Where(r => r is SceneObject))
                    {
                        if (((SceneObject)r).GetSourceInfo() != storey)
                        {
                            storey = null;
                            break;
                        }
                    }
                }

                b.SetEnabled(true);

                // Rerun keeps the tool active so it can wait for point picks or Ok.
                return CommandResult.Rerun;
            }
        }
        if (basePoint == null)
        {
            if (b.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
            {
                if (b.GetCommandParameter() is ProfileSpec c)
                {
                    // The first pick only records the base point; nulling propertyItems makes the
                    // next GetItems add the base point item.
                    basePoint = c;
                    b.SetEnabled(true);
                    propertyItems = null;
                    return CommandResult.Rerun;
                }
            }
        }
        else
        {
            if (b.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
            {
                if (b.GetCommandParameter() is ProfileSpec a)
                {
                    // The step is the second pick minus the base point, with GetWidth and
                    // GetHeight as X and Y: a base of (1000, 2000) and a pick of (4000, 2500) give
                    // offsetX 3000 and offsetY 500.
                    offsetX.ValueDouble = a.GetWidth() - basePoint.Value.GetWidth();
                    offsetY.ValueDouble = a.GetHeight() - basePoint.Value.GetHeight();
                    basePoint = null;

                    // Nothing is placed when repeatCount is not positive or both offsets are zero,
                    // even if a level height is set.
                    if (repeatCount.ValueDouble > 0)
                    {
                        if (offsetY.ValueDouble != 0 || offsetX.ValueDouble != 0)
                        {
                            // alpha is the direction of the step; levels are shifted along (-sin
                            // alpha, cos alpha), which is the step direction turned a quarter turn
                            // counterclockwise.
                            double alpha = Math.Atan2(offsetY.ValueDouble, offsetX.ValueDouble);

                            //dz変更不能の場合は、１段のみとする
                            if (levelHeight.ValueDouble == 0)
                            {
                                levelCount.ValueDouble = 0.0;
                            }

                            // Copies go to every (i, j) with i from 0 to repeatCount and j from 0
                            // to levelCount, skipping (0, 0), the original position: repeatCount 2
                            // and levelCount 1 give 3 × 2 − 1 = 5 copies.
                            for (int i = 0; i <= repeatCount.ValueDouble; i++)
                            {
                                for (int j = 0; j <= levelCount.ValueDouble; j++)
                                {
                                    if (i != 0 || j != 0)
                                    {
                                        // Offsets are measured from the original each time, not
                                        // from the previous copy, so step i moves i times the
                                        // step.
                                        var oldX = offsetX.ValueDouble * i;
                                        var oldY = offsetY.ValueDouble * i;

                                        var dz = levelHeight.ValueDouble * j;
                                        // With a step of (3000, 0), alpha is 0, so a levelHeight
                                        // of 300 at j = 1 gives dx 0 and dy 300, and the copy at i
                                        // = 1, j = 1 lands at (3000, 300).
                                        var dx = -dz * Math.Sin(alpha);
                                        var dy = dz * Math.Cos(alpha);
                                        // Distinct keeps an entry listed twice from being handled
                                        // twice at the same offset.
                                        foreach (var stirrop in targets.Where(r => r is SceneObject).Distinct())
                                        {
                                            ((SceneObject)stirrop).Calculate
                                                (
                                                oldX + dx,
                                                oldY + dy,
                                                ((SceneObject)stirrop).GetSourceInfo()
                                                );
                                        }

                                        foreach (var pt in targets.Where(r => r is CoordinateItem).Distinct())
                                        {
                                            // Coordinate items are not moved: their X, Y and Z
                                            // offset are read through ukf, and a new point at the
                                            // shifted X/Y with the same Z is added to the item's
                                            // storey element.
                                            var x = (double)(PrilaFens.WinMain.MBuilding.ukf((CoordinateItem)pt, CoordinateItem.XKey));
                                            var y = (double)(PrilaFens.WinMain.MBuilding.ukf((CoordinateItem)pt, CoordinateItem.YKey));
                                            var z = (double)(PrilaFens.WinMain.MBuilding.ukf((CoordinateItem)pt, CoordinateItem.OffsetZKey));

                                            ((CoordinateItem)pt).GetStoreyElement().AddPoint(x + oldX + dx, y + oldY + dy, z);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The inputs go back to their defaults, and the panel is rebuilt without the
                    // base point item, before Done is returned.
                    offsetX.ValueDouble = 0;
                    offsetY.ValueDouble = 0;
                    repeatCount.ValueDouble = 1;
                    levelHeight.ValueDouble = 0;
                    levelCount.ValueDouble = 1;
                    b.SetEnabled(true);
                    propertyItems = null;
                    return CommandResult.Done;
                }
            }
        }

        //OKボタンが押されたら作成する。
        if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
        {
            // Placement from the typed values runs inside a BeginBatch/EndBatch pair on the
            // building.
            PrilaFens.WinMain.Building.BeginBatch();

            // This is the same grid as the two-pick path, but each position is passed to
            // MoveObjects. Offsets are reset to zero after a two-pick placement, so an Ok right
            // after one places nothing unless new values are entered.
            if (repeatCount.ValueDouble > 0)
            {
                if (offsetY.ValueDouble != 0 || offsetX.ValueDouble != 0)
                {
                    double alpha = Math.Atan2(offsetY.ValueDouble, offsetX.ValueDouble);

                    //dz変更不能の場合は、１段のみとする
                    if (levelHeight.ValueDouble == 0)
                    {
                        levelCount.ValueDouble = 0.0;
                    }

                    for (int i = 0; i <= repeatCount.ValueDouble; i++)
                    {
                        for (int j = 0; j <= levelCount.ValueDouble; j++)
                        {
                            if (i != 0 || j != 0)
                            {
                                var oldX = offsetX.ValueDouble * i;
                                var oldY = offsetY.ValueDouble * i;

                                var dz = levelHeight.ValueDouble * j;
                                var dx = -dz * Math.Sin(alpha);
                                var dy = dz * Math.Cos(alpha);

                                MoveObjects(targets, oldX + dx, oldY + dy);
                            }

                        }
                    }
                }
            }

            PrilaFens.WinMain.Building.EndBatch(PrilaFens.WinMain.MBuilding);

            // The inputs are reset, but targets and the cached panel are kept, so another Ok with
            // new values copies the same selection again.
            offsetX.ValueDouble = 0;
            offsetY.ValueDouble = 0;
            repeatCount.ValueDouble = 1;
            levelHeight.ValueDouble = 0;
            levelCount.ValueDouble = 1;
            b.SetEnabled(true);

            return CommandResult.Done;
        }
        else if (b.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            // Rolls the model back to the restore point from the last Copy, undoing every
            // placement made since then by either path.
            nrt().RestoreSnapshot(StartRestorePoint);
            b.SetEnabled(true);
            return CommandResult.Done;
        }

        // Any other command, or a PointTwoD whose parameter is not a ProfileSpec, returns Done
        // without changes.
        return CommandResult.Done;
    }

    /// <summary>
    /// Applies one offset to the whole selection: scene objects other than annotations first, then
    /// annotations, then coordinate items, with each distinct entry handled once. The offset is
    /// used as given, so the caller passes the cumulative offset from the original.
    /// </summary>
    internal static void MoveObjects(IEnumerable<object> b, double dx, double dy)
    {
        foreach (var pt in b.Where(r => r is SceneObject && !(r is Annotation)).Distinct())
        {
            ((SceneObject)pt).Calculate
                (
                dx,
                dy,
                ((SceneObject)pt).GetSourceInfo()
                );
        }
        foreach (var w in b.Where(r => r is Annotation).Distinct())
        {
            ((SceneObject)w).Calculate
                (
                dx,
                dy,
                ((SceneObject)w).GetSourceInfo()
                );
        }
        foreach (var s in b.Where(r => r is CoordinateItem).Distinct())
        {
            // As in the two-pick path, each coordinate item gets a new point on its storey element
            // at its X/Y plus the offset, with its Z offset unchanged.
            var x = (double)(PrilaFens.WinMain.MBuilding.ukf((CoordinateItem)s, CoordinateItem.XKey));
            var y = (double)(PrilaFens.WinMain.MBuilding.ukf((CoordinateItem)s, CoordinateItem.YKey));
            var z = (double)(PrilaFens.WinMain.MBuilding.ukf((CoordinateItem)s, CoordinateItem.OffsetZKey));

            ((CoordinateItem)s).GetStoreyElement().AddPoint(x + dx, y + dy, z);
        }
    }
}
