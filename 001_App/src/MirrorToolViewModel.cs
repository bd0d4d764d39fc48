/*
 * Runs an interactive mirror tool. A Mirror command with a non-empty selection starts a session:
 * it takes an undo snapshot, stores the selection and works out the story the selection shares.
 * Two PointTwoD points then set the mirror axis, the selection is mirrored, and the originals are
 * removed if Settings.DeleteOrigin is true. Ok mirrors about a fixed axis, and Cancel restores the
 * snapshot. The property list is cached and is set to null after each state change, so the next
 * GetItems call builds it again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using devDept.Geometry;
using Dialogs;

internal sealed class MirrorToolViewModel : ToolBase
{
    /// <summary>
    /// Cached property list. Null means GetItems must build it again, so code that changes
    /// _firstPoint also clears this field.
    /// </summary>
    private List<IPropertyEntry> _items;
    private DoubleValueItem _lengthItem;
    /// <summary>
    /// Holds the first axis point once it is picked. While it is null, the next PointTwoD is taken
    /// as the first point.
    /// </summary>
    private ProfileSpec? _firstPoint;
    internal TipStoryMoveOptions Settings;
    /// <summary>
    /// The selection is copied to an array when a session starts, so later changes to the command
    /// parameter do not affect it.
    /// </summary>
    private IEnumerable<object> _selection;

    internal MirrorToolViewModel(ToolContext context) : base(context, context.GetContext())
    {
        _lengthItem = new DoubleValueItem(0d, AnnotationToolCommand.LengthUnit);
        _selection = null;
        _firstPoint = null;
        Settings = new TipStoryMoveOptions(null);
    }

    public override string ToString()
    {
        return StringDecoder.GetString(994775590);
    }

    /// <summary>
    /// Clears the cached items and the first point and makes fresh settings, then marks the tool
    /// dirty so listeners rebuild the list.
    /// </summary>
    internal override void ResetCore()
    {
        _items = null;
        _firstPoint = null;
        Settings = new TipStoryMoveOptions(null);
        MarkDirty();
    }

    internal override IEnumerable<IPropertyEntry> GetItems()
    {
        // The list is built only once per null _items. Each state change that alters which items
        // appear must reset the field first.
        if (_items == null)
        {
            _items = new List<IPropertyEntry>();
            _items.Add(new PropertyItem2(DrawMode.Draw));
            _items.Add(new PropertyItem(StringDecoder.GetString(994755711),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755595)), StringDecoder.GetString(994755644), StringDecoder.GetString(994755644), StringDecoder.GetString(994775590), null),
                Settings, StringDecoder.GetString(994776830), typeof(bool), false, true));
            // The host is read as a StopLayout so that its drawing's containers are the choices
            // for the story element.
            _items.Add(new KeyedPropertyItem(StringDecoder.GetString(994755349),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755799)), StringDecoder.GetString(994755349), StringDecoder.GetString(994755349), StringDecoder.GetString(994775590), null),
                Settings, StringDecoder.GetString(994776715), typeof(BuildingElement), false, true,
                ((object)GetHost() as StopLayout).GetDrawing().Containers, false, StringDecoder.GetString(994812518), false));
            _items.Add(new ActionItem2(StringDecoder.GetString(994777867),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null),
                false, CommonCommandsDa.Cancel, null, ButtonStyle.Secondary, StringDecoder.GetString(994777867)));
            // The point item appears only after the first axis point is set, which is why _items
            // is cleared when that point is stored.
            if (_firstPoint.HasValue)
            {
                _items.Add(new TemplateItem(StringDecoder.GetString(994778319),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755720)), StringDecoder.GetString(994778319), StringDecoder.GetString(994778319), StringDecoder.GetString(994755773), null),
                    false, _firstPoint.Value));
            }
        }
        return _items;
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        return new ICommand[] { ComMirror.Mirror, BuildingCommands.PointTwoD, CommonCommandsDa.Ok, CommonCommandsDa.Cancel };
    }

    /// <summary>
    /// Only Mirror counts as executable here, and only with a non-empty IEnumerable&lt;object&gt;
    /// parameter. Other commands return false.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        return state.GetCommand() == ComMirror.Mirror
            && state.GetCommandParameter() is IEnumerable<object> selection
            && selection.Any();
    }

    internal override void UpdateCommandState(CommandState state)
    {
        bool mirrorWithSelection = state.GetCommand() == ComMirror.Mirror
            && state.GetCommandParameter() is IEnumerable<object> selection
            && selection.Any();
        // Enables these four commands and keeps the tool open for them. Any other command's state
        // is left as it is.
        if (mirrorWithSelection
            || state.GetCommand() == BuildingCommands.PointTwoD
            || state.GetCommand() == CommonCommandsDa.Ok
            || state.GetCommand() == CommonCommandsDa.Cancel)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComMirror.Mirror
            && state.GetCommandParameter() is IEnumerable<object> selection
            && selection.Any())
        {
            // Starting a session resets earlier state and takes the snapshot that Cancel restores.
            ResetCore();
            UndoSnapshot = GetContext().TakeSnapshot();
            _selection = selection.ToArray();
            // The story starts as the source of the first SceneObject. If any other SceneObject
            // has a source that is not the same reference, story becomes null. For example, two
            // walls on story A give A, while a wall on A and one on B give null.
            SceneObject first = _selection.Where(o => o is SceneObject).FirstOrDefault() as SceneObject;
            BuildingElement story = null;
            if (first != null)
            {
                story = first.GetSourceInfo();
                foreach (object item in _selection.Where(o => o is SceneObject))
                {
                    if (!ReferenceEquals(((SceneObject)item).GetSourceInfo(), story))
                    {
                        story = null;
                        break;
                    }
                }
            }
            Settings.TipStory = story;
            state.SetEnabled(true);
            return CommandResult.Continue;
        }

        // With no first point yet, a ProfileSpec PointTwoD only stores it and continues. Other
        // commands fall through to the Ok and Cancel checks.
        if (!_firstPoint.HasValue)
        {
            if (state.GetCommand() == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec point)
            {
                _firstPoint = point;
                state.SetEnabled(true);
                _items = null;
                return CommandResult.Continue;
            }
        }
        else if (state.GetCommand() == BuildingCommands.PointTwoD && state.GetCommandParameter() is ProfileSpec secondPoint)
        {
            ProfileSpec firstPoint = _firstPoint.Value;
            // The width and height of each ProfileSpec act as the x and y of the axis ends.
            Segment2D axis = new Segment2D(firstPoint.GetWidth(), firstPoint.GetHeight(), secondPoint.GetWidth(), secondPoint.GetHeight());
            ApplyMirror(_selection, Settings.TipStory, axis, false);
            if (Settings.DeleteOrigin)
            {
                DeleteOriginals();
            }
            // The first point is cleared after mirroring, so a new session starts again from the
            // first point.
            _firstPoint = null;
            state.SetEnabled(true);
            _items = null;
            return CommandResult.Finished;
        }

        if (state.GetCommand() == CommonCommandsDa.Ok)
        {
            // Ok mirrors about a fixed axis through (0,0) and (100,100), which is the line x = y.
            // The work is wrapped in a Building batch.
            Segment2D axis = new Segment2D(0d, 0d, 100d, 100d);
            PrilaFens.WinMain.Building.BeginBatch();
            ApplyMirror(_selection, Settings.TipStory, axis, false);
            PrilaFens.WinMain.Building.EndBatch(PrilaFens.WinMain.MBuilding);
            if (Settings.DeleteOrigin)
            {
                DeleteOriginals();
            }
            state.SetEnabled(true);
            return CommandResult.Finished;
        }
        // Cancel rolls the context back to the snapshot taken when Mirror started.
        if (state.GetCommand() == CommonCommandsDa.Cancel)
        {
            GetContext().RestoreSnapshot(UndoSnapshot);
            state.SetEnabled(true);
            return CommandResult.Finished;
        }
        // Any unhandled command also ends the tool.
        return CommandResult.Finished;
    }

    internal static void ApplyMirror(IEnumerable<object> items, BuildingElement story, Segment2D axis, bool option)
    {
        // Runs in three passes: annotations, then the other scene objects that are neither
        // Annotation nor AreaRef, then AreaRef objects. Distinct makes sure a duplicate in the
        // selection is mirrored once. A null story means each item keeps its own source.
        foreach (SceneObject item in items.Where(o => o is Annotation).Distinct())
        {
            item.CalculateOnSegment(axis, story ?? item.GetSourceInfo());
        }
        foreach (SceneObject item in items.Where(o => o is SceneObject && !(o is Annotation) && !(o is AreaRef)).Distinct())
        {
            item.CalculateOnSegment(axis, story ?? item.GetSourceInfo());
        }
        foreach (SceneObject item in items.Where(o => o is AreaRef).Distinct())
        {
            item.CalculateOnSegment(axis, story ?? item.GetSourceInfo());
        }
    }

    private void DeleteOriginals()
    {
        // The removable items are gathered into an array before any Remove call.
        foreach (object item in _selection.Where(IsRemovable).ToArray())
        {
            ((DatabaseObject)item).Remove();
        }
    }

    private static bool IsRemovable(object item)
    {
        DatabaseObject databaseObject = item as DatabaseObject;
        // Points and annotations are kept; other database objects are removed.
        return databaseObject != null && !databaseObject.IsPoint() && !(item is Annotation);
    }
}
