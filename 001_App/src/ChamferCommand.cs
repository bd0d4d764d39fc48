/*
 * Runs an interactive chamfer tool. A Chamfer command carrying a non-empty selection stores that
 * selection and a restore point. The property panel exposes two distances plus Ok and Cancel
 * buttons. Ok cuts the corners of each selected shape by turning each corner into two points
 * offset along its adjacent edges, passing the outline through a Region, and handing the points by
 * reflection to the shape's source object. Cancel rolls the model back to the stored restore
 * point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using ChamferShape = MatFoundationElement;
using ShapeVertex = PlacementCalcer;

internal sealed class ChamferCommand : ToolBase
{
    /// <summary>
    /// Cached panel rows, built on the first GetItems call and dropped by ResetState so they are
    /// rebuilt next time.
    /// </summary>
    private System.Collections.Generic.List<Dialogs.IPropertyItem> _items;

    /// <summary>
    /// Distance cut back toward the previous corner; it also gates Ok, which leaves the geometry
    /// alone unless this value exceeds 1.
    /// </summary>
    private DoubleValueItem _mainTop;
    /// <summary>
    /// Distance cut toward the next corner; unlike the top value, it is not checked against any
    /// lower bound.
    /// </summary>
    private DoubleValueItem _mainBottom;

    /// <summary>
    /// Objects passed with the last Chamfer command; Ok filters shapes and corner vertices out of
    /// it. Null until a Chamfer command runs.
    /// </summary>
    private IEnumerable<object> _prevSelectionIeoBg;

    internal ChamferCommand(ToolContext context) : base(context, context.nrt())
    {
        // Both distances start at 100.
        _mainTop = new DoubleValueItem(100d, AnnotationToolCommand.Standard);
        _mainBottom = new DoubleValueItem(100d, AnnotationToolCommand.Standard);
        _prevSelectionIeoBg = null;
    }

    /// <summary>
    /// Fixed label, independent of the current distances.
    /// </summary>
    public override string ToString()
    {
        return "View Result";

    }

    internal override void ResetState()
    {
        _items = null;
        Refresh();
    }

    internal override IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        // Builds the list once; later calls return the same instance until ResetState clears it.
        if (_items == null)
        {
            _items = new();
            _items.Add(new PropertyItem2(DrawMode.RunningCommand));


            // Two numeric rows bound to the distance items, so edits in the panel change the
            // values that Ok reads.
            _items.Add(new PropertyItem(StringDecoder.GetString(994765081), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994754905)), StringDecoder.GetString(994754930), StringDecoder.GetString(994754845), StringDecoder.GetString(994754845), null), _mainTop, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));
            _items.Add(new PropertyItem(StringDecoder.GetString(994765081), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994754872)), StringDecoder.GetString(994755053), StringDecoder.GetString(994754845), StringDecoder.GetString(994754845), null), _mainBottom, string.Empty, typeof(DaDB.UI.PropertyItemValue.IDoubleForUI), false, true));

            // Buttons bound to the Ok and Cancel commands, which ExecuteCommand handles.
            _items.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Ok, null, ButtonStyle.Normal, StringDecoder.GetString(994777250)));
            _items.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Normal, StringDecoder.GetString(994777867)));


        }

        return _items;
    }

    internal override IEnumerable<System.Windows.Input.ICommand> GetCommands()
    {
        // PointTwoD is listed and enabled but has no branch in ExecuteCommand, so it gets the
        // default result.
        return  [ComChamfer.Chamfer,BuildingCommands.PointTwoD,CommonCommandsDa.Ok,CommonCommandsDa.Cancel];
    }

    internal override bool CanExecuteCommand(CommandState b)
    {
        // Only a Chamfer command whose parameter is a non-empty enumerable can execute here; Ok
        // and Cancel are enabled through UpdateCommandState instead.
        if (b.GetCommand() == ComChamfer.Chamfer && b.GetCommandParameter() is IEnumerable<object> ie && ie.Any())
        {
            return true;
        }

        return false;
    }

    internal override void UpdateCommandState(CommandState b)
    {
        // Commands outside these cases keep whatever state they already had.
        if ((b.GetCommand() == ComChamfer.Chamfer && b.GetCommandParameter() is IEnumerable<object> ie && ie.Any()) || b.GetCommand() == BuildingCommands.PointTwoD || b.GetCommand() == CommonCommandsDa.Ok || b.GetCommand() == CommonCommandsDa.Cancel)
        {
            b.SetEnabled(true);
            b.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState b)
    {
        if (b.GetCommand() == ComChamfer.Chamfer && b.GetCommandParameter() is IEnumerable<object> Cc && Cc.Any())
        {
            // Clears cached rows before capturing the restore point, so Cancel can undo everything
            // done after this.
            ResetState();
            StartRestorePoint = nrt().TakeRestorePoint();
            _prevSelectionIeoBg = Cc;
            b.SetEnabled(true);

            // Continue keeps the tool active so the user can set distances and press Ok.
            return CommandResult.Continue;
        }

        if (b.GetCommand() == CommonCommandsDa.Ok)
        {
            if (_mainTop.ValueDouble > 1)

            {
                #region 提取

                // Selected corner points; if CollectionHelpers.dnc is false for this array, every
                // corner of each shape is chamfered.
                var selectedVertices = _prevSelectionIeoBg.Where(o => o is ShapeVertex).Distinct().Cast<ShapeVertex>().ToArray();

                foreach (ChamferShape cur in _prevSelectionIeoBg.Where(o => o is ChamferShape).Distinct().ToArray())
                {
                    // The story is the first element rule whose children cache contains this
                    // shape's source object; the matching model supplies corner coordinates
                    // through GetNodeStates.
                    var story = (nry() as StopLayout).GetDrawing().ElementRules.FirstOrDefault(pp => pp.GetChildrenCache().Contains<object>(cur.GetSourceInfo()));

                    // First throws InvalidOperationException if no entry's Spec equals the story.
                    var model = PrilaFens.WinMain.MBuilding.ujj().First(analysis => analysis.Spec == story);

                    // Outline of the new shape, built corner by corner in CornerPoints order.
                    var four = new List<Point3D>();

                    var pointIndices = new List<ShapeVertex>(cur.CornerPoints);
                    var count = pointIndices.Count;

                    var i = 0;
                    foreach (ShapeVertex vertex in pointIndices)
                    {
                        // A corner that matches no selected vertex by geometry is kept as is.
                        if (CollectionHelpers.dnc(selectedVertices) && !selectedVertices.Any(sd => sd.IsSameGeometry(vertex)))
                        {
                            four.Add(new Point3D(model.GetNodeStates()[vertex].X, model.GetNodeStates()[vertex].Y));
                        }

                        else
                        {

                            // A chamfered corner becomes two points: one moved toward the previous
                            // corner by the top distance, then one toward the next corner by the
                            // bottom distance, which keeps the outline order. Example: corner
                            // (0,0), previous (0,500), next (500,0), both distances 100, gives
                            // (0,100) then (100,0).
                            if (i > 0)
                            {
                                var seg = new Segment2D(model.GetNodeStates()[vertex].X, model.GetNodeStates()[vertex].Y, model.GetNodeStates()[pointIndices[i - 1]].X, model.GetNodeStates()[pointIndices[i - 1]].Y);

                                var stan = seg.Tan();
                                stan.Normalize();

                                Point2D add = seg.P0;
                                add.TransformBy(new Translation(stan * _mainTop.ValueDouble));
                                four.Add(new Point3D(add.X, add.Y));
                            }
                            else
                            {
                                // For the first corner, the previous neighbour wraps to the last
                                // index, count - 1.
                                var seg = new Segment2D(model.GetNodeStates()[vertex].X, model.GetNodeStates()[vertex].Y, model.GetNodeStates()[pointIndices[i + count - 1]].X, model.GetNodeStates()[pointIndices[i + count - 1]].Y);

                                var stan = seg.Tan();
                                stan.Normalize();

                                Point2D add = seg.P0;
                                add.TransformBy(new Translation(stan * _mainTop.ValueDouble));
                                four.Add(new Point3D(add.X, add.Y));
                            }


                            if (i < count - 1)
                            {
                                var seg = new Segment2D(model.GetNodeStates()[vertex].X, model.GetNodeStates()[vertex].Y, model.GetNodeStates()[pointIndices[ i + 1]].X, model.GetNodeStates()[pointIndices[ i + 1]].Y);

                                var stan = seg.Tan();
                                stan.Normalize();

                                Point2D add = seg.P0;
                                add.TransformBy(new Translation(stan * _mainBottom.ValueDouble));
                                four.Add(new Point3D(add.X, add.Y));
                            }
                            else
                            {
                                // For the last corner, the next neighbour wraps to index 0.
                                var seg = new Segment2D(model.GetNodeStates()[vertex].X, model.GetNodeStates()[vertex].Y, model.GetNodeStates()[pointIndices[ 0]].X, model.GetNodeStates()[pointIndices[ 0]].Y);

                                var stan = seg.Tan();
                                stan.Normalize();

                                Point2D add = seg.P0;
                                add.TransformBy(new Translation(stan * _mainBottom.ValueDouble));
                                four.Add(new Point3D(add.X, add.Y));
                            }





                        }
                        i += 1;
                    }

                    // Closes the polygon by repeating the first point.
                    four.Add(four.First());

                    Region r = new Region(new LinearPath(four));

                    r.Regen(1);
                    // Take keeps one point fewer than the closed outline. Example: a square with
                    // one chamfered corner gives 5 points plus the repeat, so 5 are kept. Each
                    // entry takes the first corner's cached head and a trailing 0.
                    var s = r.GetPointsForBb().Select(p => new WeightedEntry(p.X, p.Y, pointIndices[0].GetCachedHead(), 0)).Take(four.Count - 1);

                    // Calls a named method on the source object by reflection, passing the section
                    // property value, the new points and fixed extra arguments.
                    var res = InvokeByName(cur.GetSourceInfo(), StringDecoder.GetString(994755068), cur.SectionPropertyRow().Value, 0, default(ArgKind), s.ToArray());

                    if (res != null)
                    {
                        // A null result leaves the shape unchanged; otherwise the result goes to a
                        // named member of the shape, and the shape is recalculated.
                        InvokeByName(cur, StringDecoder.GetString(994755057), res);
                        cur.Recalculate();
                    }
                }



                #endregion
            }

            // Edits are kept; only the panel state is cleared.
            ResetState();
            b.SetEnabled(true);

            return default(CommandResult);
        }


        if (b.GetCommand() == CommonCommandsDa.Cancel)
        {
            // Rolls back to the restore point taken by the Chamfer command, undoing any Ok edits
            // made since then.
            nrt().RestoreSnapshot(StartRestorePoint);


            b.SetEnabled(true);


            return default(CommandResult);
        }




        return default(CommandResult);
    }

    private static object InvokeByName(object target, string name, params object[] args)
    {
        // Searches public and non-public instance methods by name. Type.InvokeMember throws
        // MissingMethodException when none matches and wraps exceptions from the call in
        // TargetInvocationException.
        return target.GetType().InvokeMember(name, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, target, args);
    }
}
