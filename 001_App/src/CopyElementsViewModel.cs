/*
 * Runs an interactive copy tool that repeats a selection of building objects at a picked offset
 * onto chosen levels. A copy command with a non-empty selection resets the tool, saves a
 * user-interface backup and snapshots the selection. Two later point picks set the offset and
 * apply it at once, Ok applies the stored offset again, and Cancel restores the backup. The
 * property list is cached in `_Items` and rebuilt after each state change, so the panel gains or
 * loses the extra item that shows the first picked point.
 */
using static PrilaFens.WinMain;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

internal sealed class CopyElementsViewModel : ToolBase {

    /// <summary>
    /// Cached property items; null forces `GetItems` to rebuild them on its next call.
    /// </summary>
    List<IPropertyItem> _Items;
    DoubleValueItem BrandItemX;
    DoubleValueItem BrandItemY;
    DoubleValueItem ArrayWidth;
    /// <summary>
    /// First picked point while waiting for the second; null means the next `PointTwoD` pick is the
    /// base point.
    /// </summary>
    ProfileSpec? _Diri;
    internal TipStoryProvider Scene;
    /// <summary>
    /// Array snapshot of the command parameter, so later enumerations see the same objects.
    /// </summary>
    IEnumerable<object> _Selection;
    /// <summary>
    /// Token from `ToBackUp`, handed back to `BackUp` on Cancel.
    /// </summary>
    int? _BackUpTipping;

    /// <summary>
    /// Offsets start at zero and the repeat count at one, so a run with no picks copies once with
    /// no shift.
    /// </summary>
    internal CopyElementsViewModel(ToolContext context) : base(context, context.GetUserInterface()) {
        BrandItemX = new DoubleValueItem(0.0, AnnotationToolCommand.Length);
        BrandItemY = new DoubleValueItem(0.0, AnnotationToolCommand.Length);
        ArrayWidth = new DoubleValueItem(1.0, AnnotationToolCommand.Literal);
        _Selection = null;
        _Diri = null;
        Scene = new TipStoryProvider(null);
    }

    public override string ToString() => StringDecoder.GetString(994774269);
    /// <summary>
    /// Clears the picked point, offsets and level choice but leaves `ArrayWidth`, which is set back
    /// to one after each apply instead.
    /// </summary>
    internal override void ResetCore() {
        _Items = null;
        _Diri = null;
        BrandItemX.ValueDouble = 0.0;
        BrandItemY.ValueDouble = 0.0;
        Scene = new TipStoryProvider(null);
        Refresh();
    }
    internal override IEnumerable<IPropertyItem> GetItems() {
        // Candidate levels are rebuilt on every call, but the set only reaches the property items
        // when the cache is rebuilt.
        HashSet<BuildingElement> HQS = new HashSet<BuildingElement>();
        HQS.UnionWith((GetHost() as StopLayout).GetDrawing().ElementRules.OrderBy(b => -b.GetOrder()).Select(b => b.GetOwnerNode()));
        HQS.UnionWith((GetHost() as StopLayout).GetDrawing().Containers);
        if (_Items == null) {
            _Items = new List<IPropertyItem>();
            _Items.Add(new PropertyItem2(DrawMode.RunningCommand));
            _Items.Add(new KeyedPropertyItem(StringDecoder.GetString(994755349),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994755365)),
                StringDecoder.GetString(994804792),
                StringDecoder.GetString(994804792), StringDecoder.GetString(994755550), null), Scene, StringDecoder.GetString(994776715), typeof(BuildingElement), false, true, HQS, false, string.Empty, true));
            _Items.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Ok, null, ButtonStyle.Normal, StringDecoder.GetString(994777250)));
            _Items.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Normal, StringDecoder.GetString(994777867)));
            // The point item is added only while a base point is pending, which is why the first
            // pick clears `_Items`.
            if (_Diri != null) {
                _Items.Add(new TemplateItem(StringDecoder.GetString(994778319),
                    new CalcerDescriptor(
                    new ResourceKey(1, StringDecoder.GetString(994755419)),
                    StringDecoder.GetString(994778319),
                    StringDecoder.GetString(994778319), StringDecoder.GetString(994778354), null), false, _Diri.Value));
            }
        }
        return _Items;
    }

    internal override IEnumerable<ICommand> GetCommands() {
        return new ICommand[] { ComCopyToStory.CopyToStory, BuildingCommands.PointTwoD, CommonCommandsDa.Ok, CommonCommandsDa.Cancel };
    }

    /// <summary>
    /// Only the copy command with a non-empty parameter can execute; every other command reports
    /// false here.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState par) {
        if (par.GetCommand() == ComCopyToStory.CopyToStory) {
            var vcr = par.GetCommandParameter() as IEnumerable<object>;
            if (vcr != null && vcr.Any()) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Enables the copy command only for a non-empty parameter, and always enables the point, Ok
    /// and Cancel commands. All enabled commands are kept open so the tool stays active between
    /// picks.
    /// </summary>
    internal override void UpdateCommandState(CommandState par) {
        bool isCopy = false;
        if (par.GetCommand() == ComCopyToStory.CopyToStory) {
            var vcr = par.GetCommandParameter() as IEnumerable<object>;
            if (vcr != null && vcr.Any()) {
                isCopy = true;
            }
        }
        if (isCopy || par.GetCommand() == BuildingCommands.PointTwoD || par.GetCommand() == CommonCommandsDa.Ok || par.GetCommand() == CommonCommandsDa.Cancel) {
            par.SetEnabled(true);
            par.SetKeepOpen(true);
        }
    }

    internal override CommandResult ExecuteCommand(CommandState par) {
        if (par.GetCommand() == ComCopyToStory.CopyToStory) {
            var vcr = par.GetCommandParameter() as IEnumerable<object>;
            if (vcr != null && vcr.Any()) {
                // Reset runs before the backup is taken, so Cancel returns to the state at the
                // start of this copy.
                ResetCore();
                _BackUpTipping = GetUserInterface().ToBackUp();
                _Selection = vcr.ToArray();
                BuildingElement merm = null;
                SceneObject first = _Selection.Where(b => b is SceneObject).FirstOrDefault() as SceneObject;
                if (first != null) {
                    merm = first.GetSourceInfo();
                    foreach (var ysia in _Selection.Where(b => b is SceneObject)) {
                        if ((ysia as SceneObject).GetSourceInfo() != merm) {
                            merm = null;
                            break;
                        }
                    }
                }
                // A fresh empty list drops any level choice from an earlier run.
                Scene.TipStory = new List<ValueTuple<object, System.Collections.IList>>();
                par.SetEnabled(true);
                return CommandResult.PassAll;
            }
        }
        // The first `PointTwoD` pick is stored as the base point. The second pick is handled in
        // the branch below and uses it.
        if (_Diri == null) {
            if (par.GetCommand() == BuildingCommands.PointTwoD) {
                var yla = par.GetCommandParameter();
                if (yla is ProfileSpec) {
                    _Diri = (ProfileSpec)yla;
                    par.SetEnabled(true);
                    _Items = null;
                    return CommandResult.PassAll;
                }
            }
        } else if (par.GetCommand() == BuildingCommands.PointTwoD) {
            var yla = par.GetCommandParameter();
            if (yla is ProfileSpec) {
                ProfileSpec target = (ProfileSpec)yla;
                // The offset is the second pick minus the first, using width and height as x and
                // y. For example, a base of (2,3) and a target of (5,7) give an offset of (3,4).
                BrandItemX.ValueDouble = target.GetWidth() - _Diri.Value.GetWidth();
                BrandItemY.ValueDouble = target.GetHeight() - _Diri.Value.GetHeight();
                // Clearing the base point here means the next pick starts a new offset pair.
                _Diri = null;
                if (ArrayWidth.ValueDouble > 0) {
                    // Copy i is placed at i times the offset. With the offset (3,4) and a count of
                    // 3, copies land at (3,4), (6,8) and (9,12). A count of 2.5 gives two copies,
                    // and zero or a negative count gives none.
                    for (int javM = 1; javM <= ArrayWidth.ValueDouble; javM++) {
                        var lacgX = BrandItemX.ValueDouble * javM;
                        var lacgY = BrandItemY.ValueDouble * javM;
                        foreach (SceneObject element in _Selection.Where(sd => sd is SceneObject && !(sd is Annotation))) {
                            foreach (BuildingElement level in Scene.items) {
                                element.Calculate(lacgX, lacgY, level);
                            }
                        }
                        foreach (SceneObject annotation in _Selection.Where(b => b is Annotation).Distinct()) {
                            foreach (BuildingElement level in Scene.items) {
                                annotation.Calculate(lacgX, lacgY, level);
                            }
                        }
                        // Coordinate items are not moved. A new point is added to each level at
                        // the shifted x and y, and z is kept.
                        foreach (CoordinateItem point in _Selection.Where(b => b is CoordinateItem).Distinct()) {
                            double pointX = MBuilding.GetParameter(point, CoordinateItem.XKey);
                            double pointY = MBuilding.GetParameter(point, CoordinateItem.YKey);
                            double pointZ = MBuilding.GetParameter(point, CoordinateItem.ZKey);
                            foreach (BuildingElement level in Scene.items) {
                                level.AddPoint(pointX + lacgX, pointY + lacgY, pointZ);
                            }
                        }
                    }
                }
                // The repeat count returns to one after every apply, so an array count does not
                // carry over to the next placement.
                ArrayWidth.ValueDouble = 1.0;
                par.SetEnabled(true);
                _Items = null;
                return CommandResult.Undefined;
            }
        }
        // Ok repeats the same array placement using the offsets stored by the last point pair.
        // `ApplyCopyOffset` fixes the order in which object kinds are copied.
        if (par.GetCommand() == CommonCommandsDa.Ok) {
            if (ArrayWidth.ValueDouble > 0) {
                for (int javM = 1; javM <= ArrayWidth.ValueDouble; javM++) {
                    var lacgX = BrandItemX.ValueDouble * javM;
                    var lacgY = BrandItemY.ValueDouble * javM;
                    foreach (BuildingElement bdfgC in Scene.items) {
                        ApplyCopyOffset(_Selection, bdfgC, lacgX, lacgY);
                    }
                }
            }
            ArrayWidth.ValueDouble = 1.0;
            par.SetEnabled(true);
            return CommandResult.Undefined;
        }
        if (par.GetCommand() == CommonCommandsDa.Cancel) {
            // Restores the user interface to the token saved when the copy started.
            GetUserInterface().BackUp(_BackUpTipping);
            par.SetEnabled(true);
            return CommandResult.Undefined;
        }
        return CommandResult.Undefined;
    }
    /// <summary>
    /// Copies each object kind in turn: annotations first, then other scene objects except
    /// `AreaRef`, then `AreaRef` objects, and last coordinate items as new points. `Distinct` stops
    /// an object listed twice from being copied twice in one pass.
    /// </summary>
    internal static void ApplyCopyOffset(IEnumerable<object> elements, BuildingElement level, double offsetX, double offsetY) {
        foreach (SceneObject s in elements.Where(b => b is Annotation).Distinct()) {
            // With a null level, each object is copied relative to its own source element instead
            // of a chosen level.
            s.Calculate(offsetX, offsetY, level == null ? s.GetSourceInfo() : level);
        }
        foreach (SceneObject s in elements.Where(b => b is SceneObject && !(b is Annotation) && !(b is AreaRef)).Distinct()) {
            s.Calculate(offsetX, offsetY, level == null ? s.GetSourceInfo() : level);
        }
        foreach (SceneObject s in elements.Where(b => b is AreaRef).Distinct()) {
            s.Calculate(offsetX, offsetY, level == null ? s.GetSourceInfo() : level);
        }
        foreach (CoordinateItem r in elements.Where(da => da is CoordinateItem).Distinct()) {
            double rfIII = MBuilding.GetParameter(r, CoordinateItem.XKey);
            double rfII = MBuilding.GetParameter(r, CoordinateItem.YKey);
            double rfI = MBuilding.GetParameter(r, CoordinateItem.ZKey);
            // Coordinate items always add their point to the given level, so this loop needs
            // `level` to be non-null.
            level.AddPoint(rfIII + offsetX, rfII + offsetY, rfI);
        }
    }
}
