/*
 * Lets the user merge other MatFoundationElement areas into one chosen area, or cut them out of
 * it, by clicking inside them. UnionAdd or UnionRemove starts a session: it sets the mode, resets
 * state, takes a restore point and picks the target area from the selection. Each PointTwoD click
 * rebuilds the target and every sibling area as Eyeshot regions from their corner offsets, finds
 * the areas containing the click and applies Region.Union or Region.Difference. New elements are
 * then built from the resulting outlines through late-bound calls. Ok and RightClick end the
 * session keeping edits, while Cancel rolls the model back to the restore point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

internal sealed class RegionUnionTool : ToolBase
{
    /// <summary>
    /// The area being edited; set from the selection when a session starts, cleared by ResetCore,
    /// and replaced by the newly created element after each successful union so later clicks grow
    /// the merged result.
    /// </summary>
    private MatFoundationElement targetArea;

    /// <summary>
    /// Chosen by the starting command: true for UnionAdd, false for UnionRemove. ResetCore does not
    /// touch it, so it holds for the whole session.
    /// </summary>
    private bool isUnion;

    private System.Collections.Generic.List<Dialogs.IPropertyItem> ribbonItems;

    /// <summary>
    /// Settings read during clicks; its deleteOriginEnabled flag decides whether the clicked area
    /// is also recalculated after an edit.
    /// </summary>
    internal MoveSettings options;

    private readonly DoubleValueItem valueItem = new DoubleValueItem(100.0, AnnotationToolCommand.Standard);

    /// <summary>
    /// Options are created up front so GetItems can bind to them before any session starts.
    /// </summary>
    internal RegionUnionTool(ToolContext context) : base(context, context.nrt())
    {
        this.options = new MoveSettings();
    }

    /// <summary>
    /// 对象的字符串表示形式。
    /// </summary>
    public override string ToString()
    {
        return StringDecoder.GetString(994747211);
    }

    internal override void ResetCore()
    {
        this.targetArea = null;
        // Options survive resets and are only recreated when missing, so the user's choice carries
        // over from one session to the next.
        if (options == null)
        {
            this.options = new MoveSettings();
        }
        // Dropping the cache makes the next GetItems call rebuild the ribbon items.
        this.ribbonItems = null;
        this.StartRestorePoint = null;
        this.Refresh();
    }

    /// <summary>
    /// 获取命令集合中的命令列表。
    /// </summary>
    internal override System.Collections.Generic.IEnumerable<System.Windows.Input.ICommand> GetCommands()
    {
        return new System.Windows.Input.ICommand[]
        {
            BuildingDB.Commands.Scenarios.ComUnion.UnionAdd,
            BuildingDB.Commands.Scenarios.ComUnion.UnionRemove,
            BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD,
            DaDB.UI.Commands.CommonCommandsDa.Ok,
            DaDB.UI.Commands.CommonCommandsDa.Cancel,
            DaDB.UI.Commands.CommonCommandsDa.RightClick
        };
    }

    /// <summary>
    /// 获取当前激活的命令集合中的命令按钮集合，用于在命令面板中显示。
    /// </summary>
    internal override System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> GetItems()
    {
        // Items are built once and cached; ResetCore and each handled PointTwoD click set the
        // cache to null to force a rebuild on the next call.
        if (ribbonItems == null)
        {
            this.ribbonItems = new System.Collections.Generic.List<Dialogs.IPropertyItem>();
            this.ribbonItems.Add(new PropertyItem2(DrawMode.Select));
            // The property item is given this.options and a bool type, tying this ribbon control
            // to the settings object that ExecuteCommand reads.
            this.ribbonItems.Add(new PropertyItem(StringDecoder.GetString(994747231), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994747239)), StringDecoder.GetString(994747160), StringDecoder.GetString(994747160), StringDecoder.GetString(994747195), null), this.options, StringDecoder.GetString(994776830), typeof(bool), false, true));
            // The two action buttons are wired to the Ok and Cancel commands, so pressing them
            // reaches the same ExecuteCommand branches as those commands.
            this.ribbonItems.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, DaDB.UI.Commands.CommonCommandsDa.Ok, null, ButtonStyle.hO, StringDecoder.GetString(994777250)));
            this.ribbonItems.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, DaDB.UI.Commands.CommonCommandsDa.Cancel, null, ButtonStyle.hO, StringDecoder.GetString(994777867)));
        }
        return this.ribbonItems;
    }

    /// <summary>
    /// 指示当前命令是否可用。
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        // UnionAdd and UnionRemove run only when the parameter is a sequence holding exactly one
        // MatFoundationElement, whatever else it holds: [other item, area] counts 1 and passes,
        // [area, area] counts 2 and fails. A parameter that is not an IEnumerable<object> also
        // fails, and every other command returns false here.
        return state.GetCommandParameter() is System.Collections.Generic.IEnumerable<object> enumerable && enumerable.Where((object i) => i is MatFoundationElement).Count((object oi) => oi != null) == 1 && (state.GetCommand() == BuildingDB.Commands.Scenarios.ComUnion.UnionAdd || state.GetCommand() == BuildingDB.Commands.Scenarios.ComUnion.UnionRemove);
    }

    internal override void UpdateCommandState(CommandState state)
    {
        // Only the in-session commands are forced enabled and kept open here; the two starting
        // commands get their availability from CanExecuteCommand.
        if (state.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD || state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok || state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel || state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }

    /// <summary>
    /// 处理命令执行事件。
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        // Starting commands set the mode, reset state and capture the model before any edit is
        // made.
        if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComUnion.UnionAdd || state.GetCommand() == BuildingDB.Commands.Scenarios.ComUnion.UnionRemove)
        {
            if (state.GetCommand() == BuildingDB.Commands.Scenarios.ComUnion.UnionRemove)
            {
                this.isUnion = false;
            }
            else
            {
                this.isUnion = true;
            }
            // ResetCore must run before the restore point is taken, because it sets
            // StartRestorePoint to null.
            this.ResetCore();
            // Cancel restores this snapshot, so every union or difference made during the session
            // is undone together.
            this.StartRestorePoint = nrt().TakeRestorePoint();
            if (state.GetCommandParameter() is System.Collections.Generic.IEnumerable<object> enumerable && enumerable.Any())
            {
                // The first area in the selection becomes the target, even when other items come
                // before it.
                if (enumerable.OfType<MatFoundationElement>().FirstOrDefault() is MatFoundationElement area)
                {
                    this.targetArea = area;
                }
            }
            state.SetEnabled(true);
            return CommandResult.fj;
        }
        if (state.GetCommand() == BuildingDB.Commands.Scenarios.BuildingCommands.PointTwoD)
        {
            // A click is handled only when the parameter is a ProfileSpec with a first kind;
            // otherwise no later branch matches PointTwoD and the method ends with fd.
            if (state.GetCommandParameter() is ProfileSpec profile && profile.GetFirstKind() != null)
            {
                StoryInfo storyInfo = profile.GetFirstKind().GetAncestor(profile.GetCount());
                // The click position uses the profile's width and height as X and Y on the z = 0
                // plane. It is the point tested against each candidate region.
                devDept.Geometry.Point3D point3D = new devDept.Geometry.Point3D(profile.GetWidth(), profile.GetHeight(), 0.0);
                if (storyInfo != null)
                {
                    // The frame is the first one from ujj() that passes ContainsTargetElement.
                    // Every corner offset below is computed against this same frame, so all
                    // outlines share one coordinate basis.
                    FrameAnalysis frame = PrilaFens.WinMain.MBuilding.ujj().Where(ContainsTargetElement).FirstOrDefault();
                    System.Collections.Generic.List<devDept.Geometry.Point3D> list = new System.Collections.Generic.List<devDept.Geometry.Point3D>(targetArea.CornerPoints.Select((PlacementCalcer point) => new devDept.Geometry.Point3D(point.ComputeOffsetX(frame, PrilaFens.WinMain.ApplyReshapers), point.ComputeOffsetY(frame, PrilaFens.WinMain.ApplyReshapers))));
                    // Repeating the first point closes the outline: corners A, B, C, D become A,
                    // B, C, D, A, five points, before the LinearPath becomes a Region.
                    list.Add(list.First());
                    devDept.Eyeshot.Entities.Region region = new devDept.Eyeshot.Entities.Region(new devDept.Eyeshot.Entities.LinearPath(list));
                    // Regen is run with 1.0 on each region before it is used in the point test and
                    // the boolean operation.
                    region.Regen(1.0);
                    // Candidates are every MatFoundationElement child of the story's owner node
                    // except the target itself, visited in child order.
                    foreach (MatFoundationElement other in storyInfo.GetOwnerNode().GetChildren().Where(delegate (SceneObject sceneObject)
                    {
                        MatFoundationElement area = sceneObject as MatFoundationElement;
                        return area != null && area != targetArea;
                    }).Cast<MatFoundationElement>())
                    {
                        List<PlacementCalcer> points = other.CornerPoints;
                        List<devDept.Geometry.Point3D> list2 = new List<devDept.Geometry.Point3D>(points.Select((PlacementCalcer point) => new devDept.Geometry.Point3D(point.ComputeOffsetX(frame, PrilaFens.WinMain.ApplyReshapers), point.ComputeOffsetY(frame, PrilaFens.WinMain.ApplyReshapers))));
                        list2.Add(list2.First());
                        devDept.Eyeshot.Entities.Region region2 = new devDept.Eyeshot.Entities.Region(new devDept.Eyeshot.Entities.LinearPath(list2));
                        region2.Regen(1.0);
                        // Areas whose outline does not contain the click are skipped.
                        if (!region2.IsPointInside(point3D))
                        {
                            continue;
                        }
                        if (isUnion)
                        {
                            devDept.Eyeshot.Entities.Region[] array = devDept.Eyeshot.Entities.Region.Union(region, region2);
                            // A result with more than one region, or with none, means the two
                            // shapes did not merge into a single outline. This area is then left
                            // alone and the loop tries the next one.
                            if (array.Length != 1)
                            {
                                continue;
                            }
                            // Each vertex of the merged outline becomes a WeightedEntry with its X
                            // and Y, the cached head of the target's first corner as the third
                            // value, and 0 as the last.
                            IEnumerable<WeightedEntry> enumerable2 = from ly in array[0].GetPointsForBb()
                                                                     select new WeightedEntry(ly.X, ly.Y, targetArea.CornerPoints.First().GetCachedHead(), 0);
                            // A member named through StringDecoder is invoked late-bound on the
                            // target's source info. It receives the section property value, two
                            // zero constants and the new vertices, and returns the new element or
                            // null.
                            object created = DynamicCallSites.invokeTransformSite.Target(DynamicCallSites.invokeTransformSite, targetArea.GetSourceInfo(), targetArea.SectionPropertyRow().Value, 0, 0, enumerable2.ToArray());
                            // Together the two sites evaluate created != null under dynamic
                            // binding; only a non-null result is added and adopted.
                            if (DynamicCallSites.isTrueSite.Target(DynamicCallSites.isTrueSite, DynamicCallSites.notEqualSite.Target(DynamicCallSites.notEqualSite, created, null)))
                            {
                                // A second late-bound member call on the target receives the new
                                // element; its return value is discarded.
                                DynamicCallSites.addItemSite.Target(DynamicCallSites.addItemSite, targetArea, created);
                                targetArea.Recalculate();
                                // With deleteOriginEnabled set, the clicked area is recalculated
                                // as well; otherwise it is left untouched.
                                if (options.deleteOriginEnabled)
                                {
                                    other.Recalculate();
                                }
                                // The target switches to the new element, converted back to
                                // MatFoundationElement, and the loop stops, so one click merges at
                                // most one area.
                                targetArea = DynamicCallSites.convertSite.Target(DynamicCallSites.convertSite, created);
                                break;
                            }
                        }
                        else
                        {
                            // In removal mode the first area that contains the click ends the
                            // loop. The target minus that area may come back as several pieces,
                            // and each piece goes through the same create-then-apply steps using
                            // the remove site.
                            devDept.Eyeshot.Entities.Region[] array2 = devDept.Eyeshot.Entities.Region.Difference(region, region2);
                            foreach (devDept.Eyeshot.Entities.Region region3 in array2)
                            {
                                IEnumerable<WeightedEntry> enumerable3 = from ly in region3.GetPointsForBb()
                                                                         select new WeightedEntry(ly.X, ly.Y, targetArea.CornerPoints.First().GetCachedHead(), 0);
                                object created2 = DynamicCallSites.invokeTransformSite2.Target(DynamicCallSites.invokeTransformSite2, targetArea.GetSourceInfo(), targetArea.SectionPropertyRow().Value, 0, 0, enumerable3.ToArray());
                                if (DynamicCallSites.isTrueSite2.Target(DynamicCallSites.isTrueSite2, DynamicCallSites.notEqualSite2.Target(DynamicCallSites.notEqualSite2, created2, null)))
                                {
                                    DynamicCallSites.removeItemSite.Target(DynamicCallSites.removeItemSite, targetArea, created2);
                                    if (options.deleteOriginEnabled)
                                    {
                                        other.Recalculate();
                                    }
                                }
                            }
                            // The target is recalculated once, after all the pieces. This path
                            // returns fd, unlike the union path and clicks that hit no area, which
                            // return fj.
                            targetArea.Recalculate();
                            state.SetEnabled(true);
                            ribbonItems = null;
                            return CommandResult.fd;
                        }
                    }
                }
                // Reached after a union, a failed union or a click inside no other area; the
                // ribbon cache is dropped and fj is returned.
                state.SetEnabled(true);
                ribbonItems = null;
                return CommandResult.fj;
            }
        }
        if (state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Ok)
        {
            // Ok keeps all edits made since the restore point.
            state.SetEnabled(true);
            return CommandResult.fd;
        }
        if (state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.Cancel)
        {
            // Rolls the model back to the snapshot taken when the session started, undoing every
            // edit.
            nrt().RestoreSnapshot(StartRestorePoint);
            state.SetEnabled(true);
            return CommandResult.fd;
        }
        // RightClick ends like Ok, without restoring.
        if (state.GetCommand() == DaDB.UI.Commands.CommonCommandsDa.RightClick)
        {
            state.SetEnabled(true);
            return CommandResult.fd;
        }
        // Any other command returns fd.
        return CommandResult.fd;
    }

    /// <summary>
    /// Predicate for the frame search: true when the frame's cached children include the target's
    /// source info. It reads the field, so targetArea must be set before it runs.
    /// </summary>
    private bool ContainsTargetElement(FrameAnalysis frame)
    {
        return frame.Spec.GetChildrenCache().Contains(targetArea.GetSourceInfo());
    }

    /// <summary>
    /// Dynamic call sites, each created once when the class is first used and reused on every
    /// click, so the binder's cached rules carry over between calls.
    /// </summary>
    private static class DynamicCallSites
    {
        /// <summary>
        /// Built from a different name id than invokeTransformSite2; the union path uses this site
        /// and the difference path uses the other.
        /// </summary>
        public static readonly CallSite<Func<CallSite, BuildingElement, object, int, ArgKind, WeightedEntry[], object>> invokeTransformSite = CreateInvokeSite(994747336);

        public static readonly CallSite<Func<CallSite, object, object, object>> notEqualSite = CreateNotEqualSite();

        public static readonly CallSite<Func<CallSite, object, bool>> isTrueSite = CreateIsTrueSite();

        public static readonly CallSite<Action<CallSite, MatFoundationElement, object>> addItemSite = CreateItemSite(994747357);

        /// <summary>
        /// Converts the dynamic result to MatFoundationElement so it can be stored in targetArea.
        /// The runtime binder throws if the value is not one.
        /// </summary>
        public static readonly CallSite<Func<CallSite, object, MatFoundationElement>> convertSite = CallSite<Func<CallSite, object, MatFoundationElement>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(MatFoundationElement), typeof(RegionUnionTool)));

        public static readonly CallSite<Func<CallSite, BuildingElement, object, int, ArgKind, WeightedEntry[], object>> invokeTransformSite2 = CreateInvokeSite(994747350);

        public static readonly CallSite<Func<CallSite, object, object, object>> notEqualSite2 = CreateNotEqualSite();

        public static readonly CallSite<Func<CallSite, object, bool>> isTrueSite2 = CreateIsTrueSite();

        public static readonly CallSite<Action<CallSite, MatFoundationElement, object>> removeItemSite = CreateItemSite(994747371);

        /// <summary>
        /// The receiver and the vertex array are bound by their compile-time types and the section
        /// value by its run-time type. The two integer arguments are marked as constants, matching
        /// the 0, 0 literals at the call.
        /// </summary>
        private static CallSite<Func<CallSite, BuildingElement, object, int, ArgKind, WeightedEntry[], object>> CreateInvokeSite(int nameId)
        {
            return CallSite<Func<CallSite, BuildingElement, object, int, ArgKind, WeightedEntry[], object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(nameId), null, typeof(RegionUnionTool), new CSharpArgumentInfo[]
            {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
            }));
        }

        /// <summary>
        /// Binds != between a dynamic value and a constant, used with null to test the created
        /// element.
        /// </summary>
        private static CallSite<Func<CallSite, object, object, object>> CreateNotEqualSite()
        {
            return CallSite<Func<CallSite, object, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.NotEqual, typeof(RegionUnionTool), new CSharpArgumentInfo[]
            {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant, null)
            }));
        }

        /// <summary>
        /// Turns the dynamic comparison result into a bool for the if test.
        /// </summary>
        private static CallSite<Func<CallSite, object, bool>> CreateIsTrueSite()
        {
            return CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, ExpressionType.IsTrue, typeof(RegionUnionTool), new CSharpArgumentInfo[]
            {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
            }));
        }

        /// <summary>
        /// Builds a method call on a MatFoundationElement with one dynamic argument, flagged
        /// ResultDiscarded so the call is used as a statement. Both the add site and the remove
        /// site come from here.
        /// </summary>
        private static CallSite<Action<CallSite, MatFoundationElement, object>> CreateItemSite(int nameId)
        {
            return CallSite<Action<CallSite, MatFoundationElement, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(nameId), null, typeof(RegionUnionTool), new CSharpArgumentInfo[]
            {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
            }));
        }
    }
}
