/*
 * Runs an interactive rotate-copy of the selected objects about a 2D centre, taking a step angle
 * in degrees and a repeat count. A Rotate command with a non-empty selection starts it. That step
 * resets the tool, records a history mark, snapshots the selection, and stores the source element
 * if all selected scene objects share one. PointTwoD can then fill the centre from a ProfileSpec's
 * width and height. Ok applies the rotations inside a building batch, optionally deletes the
 * unlocked originals, and resets the count. Cancel rolls history back to the recorded mark. The
 * property list is built lazily and cached, and dropping the cache forces a rebuild against the
 * current value objects.
 */
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using devDept.Geometry;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

sealed class RotateCopyTool : ToolBase
{
    private List<IItem> items;
    private DoubleValueItem locationX;
    private DoubleValueItem locationY;
    private DoubleValueItem angle;
    private DoubleValueItem count;
    internal TipStoryImportOptions options;
    private IEnumerable<object> selection;
    /// <summary>
    /// This is the history position taken when Rotate starts. Cancel restores it, which undoes
    /// everything done since then.
    /// </summary>
    private int historyMark;

    /// <summary>
    /// The defaults are centre (0, 0), angle 0 and count 1. The selection stays null until a Rotate
    /// command supplies one.
    /// </summary>
    internal RotateCopyTool(ToolContext context) : base(context, context.GetHistory())
    {
        locationX = new DoubleValueItem(0, AnnotationToolCommand.Length);
        locationY = new DoubleValueItem(0, AnnotationToolCommand.Length);
        angle = new DoubleValueItem(0, AnnotationToolCommand.Angle);
        count = new DoubleValueItem(1, AnnotationToolCommand.Literal);
        selection = null;
        options = new TipStoryImportOptions(null);
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994775704);
    }

    /// <summary>
    /// Options is replaced here, and the cached items still point at the old options instance.
    /// Clearing items at the same time makes the next GetItems bind to the new one.
    /// </summary>
    internal override void ResetCore()
    {
        items = null;
        options = new TipStoryImportOptions(null);
    }

    /// <summary>
    /// The property items are given the tool's own locationX, locationY, angle, count and options
    /// objects. Values edited in the panel therefore land in the fields that ExecuteCommand reads.
    /// </summary>
    internal override IEnumerable<IItem> GetItems()
    {
            if (items == null)
            {
                items = new List<IItem>();

                items.Add(new PropertyItem2(DrawMode.Draw));
                items.Add(new PropertyItem(StringDecoder.GetString(994761860), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994761877)), StringDecoder.GetString(994761860), StringDecoder.GetString(994761860), StringDecoder.GetString(994762574), null), locationX, string.Empty, typeof(IDoubleForUI), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994762535), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762548)), StringDecoder.GetString(994762535), StringDecoder.GetString(994762535), StringDecoder.GetString(994762574), null), locationY, string.Empty, typeof(IDoubleForUI), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994811276), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762729)), StringDecoder.GetString(994811276), StringDecoder.GetString(994811276), StringDecoder.GetString(994762626), null), angle, string.Empty, typeof(IDoubleForUI), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994755711), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762657)), StringDecoder.GetString(994755644), StringDecoder.GetString(994755644), StringDecoder.GetString(994775704), null), options, StringDecoder.GetString(994776830), typeof(bool), false, true));
                items.Add(new PropertyItem(StringDecoder.GetString(994815396), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762330)), StringDecoder.GetString(994784846), StringDecoder.GetString(994784846), StringDecoder.GetString(994775704), null), count, string.Empty, typeof(IDoubleForUI), false, true));

                // GetLayout() must return a StopLayout here, because the drop-down lists the
                // containers of that layout's drawing.
                items.Add(new KeyedPropertyItem(StringDecoder.GetString(994755349), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762255)), StringDecoder.GetString(994755349), StringDecoder.GetString(994755349), StringDecoder.GetString(994775704), null), options, StringDecoder.GetString(994776715), typeof(BuildingElement), false, true, (GetLayout() as StopLayout).GetDrawing().Containers, false, StringDecoder.GetString(994812518), false));

                // The Ok and Cancel buttons are bound to the same commands that ExecuteCommand
                // handles below.
                items.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Ok, null, ButtonStyle.Standard, StringDecoder.GetString(994777250)));
                items.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Standard, StringDecoder.GetString(994777867)));
            }
            return items;
        }

    internal override IEnumerable<ICommand> GetCommands()
    {
            return new ICommand[]
                {
                     ComRotate.Rotate,
                     BuildingCommands.PointTwoD,
                     CommonCommandsDa.Ok,
                     CommonCommandsDa.Cancel
                };
        }

    /// <summary>
    /// This returns true only for Rotate whose parameter is a sequence with at least one element.
    /// Every other command, including Ok and Cancel, returns false here.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState args)
    {
        if (args.GetCommand() == ComRotate.Rotate)
        {
            if (args.GetCommandParameter() is IEnumerable<object> enumerable && enumerable.Any())
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Rotate is enabled only with a non-empty sequence. PointTwoD, Ok and Cancel are enabled
    /// unconditionally, and the state of any other command is left untouched.
    /// </summary>
    internal override void UpdateCommandState(CommandState args)
    {
        if ((args.GetCommand() == ComRotate.Rotate && args.GetCommandParameter() is IEnumerable<object> objs && objs.Any()) ||
            args.GetCommand() == BuildingCommands.PointTwoD || args.GetCommand() == CommonCommandsDa.Ok || args.GetCommand() == CommonCommandsDa.Cancel)
        {
            args.SetEnabled(true);
            args.SetKeepOpen(true);
        }
    }
    internal override CommandResult ExecuteCommand(CommandState args)
    {
        if (args.GetCommand() == ComRotate.Rotate && args.GetCommandParameter() is IEnumerable<object> vs && vs.Any())
        {
            ResetCore();
            // The mark is taken after the reset and before any change, so Cancel returns exactly
            // to the state at the start.
            historyMark = GetHistory().GetMark();
            BuildingElement MItem = null;

            // ToArray freezes the selection, so later changes to the command parameter do not
            // affect Ok or Cancel.
            selection = vs.ToArray();
            // This finds a common source element. With sources A, A, A it keeps A, and with A, A,
            // B it drops to null at B. With no scene objects at all it stays null.
            if (selection.Where(by => by is SceneObject)
                                              .FirstOrDefault() is SceneObject first)
            {
                MItem = first.GetSourceInfo();
                foreach (var item1 in selection.Where(by => by is SceneObject))
                {
                    if ((item1 as SceneObject).GetSourceInfo() != MItem)
                    {
                        MItem = null;
                        break;
                    }
                }
            }
            options.TipStory = MItem;

            args.SetEnabled(true);

            return CommandResult.Continue;
        }
        else if (args.GetCommand() == BuildingCommands.PointTwoD)
        {
            // Only a ProfileSpec parameter sets the centre. Clearing items rebuilds the panel so
            // that it shows the new values. Any other parameter falls through to the final
            // Finished.
            if (args.GetCommandParameter() is ProfileSpec PresetData)
            {
                locationX.ValueDouble = PresetData.GetWidth();
                locationY.ValueDouble = PresetData.GetHeight();
                args.SetEnabled(true);
                items = null;

                return CommandResult.Continue;
            }
        }
        else if (args.GetCommand() == CommonCommandsDa.Ok)
        {
            Point2D origin = new Point2D(locationX.ValueDouble, locationY.ValueDouble);

            // The begin and end batch calls bracket the rotations, and they run even when the
            // count produces no steps.
            PrilaFens.WinMain.Building.BeginBatch();

            // The loop runs while i is at most count, so a fractional count of 2.5 gives two
            // steps, and zero or a negative count gives none. Each step uses a cumulative angle:
            // an angle of 90 with count 3 passes π/2, π and 3π/2 radians.
            if (count.ValueDouble > 0)
            {
                for (int i = 1; i <= count.ValueDouble; i++)
                {
                    RotateSelection(selection, options.TipStory, origin, i * angle.ValueDouble * Math.PI / 180);
                }
            }

            PrilaFens.WinMain.Building.EndBatch(PrilaFens.WinMain.MBuilding);

            // Only unlocked drawing entities that are not annotations are removed. ToArray
            // collects every candidate before the first Delete runs.
            if (options.DeleteOrigin)
            {
                foreach (var item in selection.Where(by => by is DrawingEntity cav && !cav.IsLocked() &&
                                                           !(by is Annotation))
                                              .ToArray())
                {
                    ((DrawingEntity)item).Delete();
                }
            }

            // Only the count is reset for the next run. The centre, angle and options keep their
            // values.
            count.ValueDouble = 1;


            args.SetEnabled(true);
            return CommandResult.Finished;
        }
        else if (args.GetCommand() == CommonCommandsDa.Cancel)
        {
            GetHistory().RestoreMark(historyMark);

            args.SetEnabled(true);
            return CommandResult.Finished;
        }

        // Reached by any unhandled command and by PointTwoD without a ProfileSpec, so the tool
        // ends.
        return CommandResult.Finished;
    }
    /// <summary>
    /// Applies CalculateAt in three passes with a fixed order: annotations first, then other scene
    /// objects except annotations and AreaRef, then AreaRef. Distinct keeps an object from being
    /// handled twice within a pass. When item is null, each object uses its own source element.
    /// </summary>
    internal static void RotateSelection(IEnumerable<object> objs, BuildingElement item, Point2D origin, double angle)
    {
        foreach (SceneObject item3 in objs.Where(y => y is Annotation).Distinct())
        {
            item3.CalculateAt(origin, angle, item == null ? item3.GetSourceInfo() : item);
        }

        foreach (SceneObject item4 in objs.Where(iaj => iaj is SceneObject && !(iaj is Annotation) &&
                                                        !(iaj is AreaRef)).Distinct())
        {
            item4.CalculateAt(origin, angle, item == null ? item4.GetSourceInfo() : item);
        }

        foreach (SceneObject item5 in objs.Where(z => z is AreaRef).Distinct())
        {
            item5.CalculateAt(origin, angle, item == null ? item5.GetSourceInfo() : item);
        }
    }
}
