/*
 * Drives an interactive tool that adds a sub-section to a multi-section object by collecting grip
 * points. StartAddSubSection resets the shared SectionGripModel, remembers the active tool and
 * stores the target section. Each GripPoint click then fills one of four grip slots: two on the
 * multi section and two on the used section. GetItems rebuilds the dialog items from whatever has
 * been filled so far, so its output changes as clicks arrive. ExecuteCommand calls AddSubSection
 * and stops once enough grips are set, either on a click or on OK, while Cancel restores the
 * earlier tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using devDept.Geometry;
using Dialogs;
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;

internal sealed class SectionGripEditor : ToolBase
{
    /// <summary>
    /// Replaced by ResetCore rather than cleared, and passed to each dialog item built by GetItems.
    /// </summary>
    internal SectionGripModel SectionState;
    private List<IDisplayItem> items;
    /// <summary>
    /// Holds the tool that was active when StartAddSubSection ran, and Cancel switches back to it.
    /// It stays null until that command runs, and ResetCore does not clear it.
    /// </summary>
    private int? PreviousTool;

    internal SectionGripEditor(ToolContext context) : base(context, context.GetTools())
    {
        // Makes sure SectionState exists before GetItems or ExecuteCommand reads it.
        ResetCore();
    }

    internal override IEnumerable<ICommand> GetCommands()
    {
        return new List<ICommand>
        {
            ComSection.StartAddSubSection,
            ComSection.GripPoint,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel
        };
    }

    internal override IEnumerable<IDisplayItem> GetItems()
    {
        items = new List<IDisplayItem>();
        // The drawing mode item and the section picker come first on every call. The picker offers
        // the drawing's entities except those that Matches the current multi section, and the
        // layout must be a StopLayout for the cast to yield a drawing.
        items.Add(new PropertyItem2(DrawMode.Draw));
        // まずセクション作成
        items.Add(new KeyedPropertyItem(StringDecoder.GetString(994762453),
            new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762471)),
                StringDecoder.GetString(994762453), StringDecoder.GetString(994762453), StringDecoder.GetString(994762392), null),
            SectionState,
            StringDecoder.GetString(994777387), typeof(NamedItem3),
            false, true,
            ((IEnumerable<NamedItem3>)(GetLayout() as StopLayout).GetDrawing().GetEntities()).Where(b =>
                !b.Matches(SectionState.sectionMulti)),
            false, StringDecoder.GetString(994812518), false));
        // その次断面作成
        if (SectionState.GripPointOfSectionSub1 != null &&
            SectionState.GripPointOfSectionMulti1 == null)
        {
            // Shown only after the used section's first grip is set and while the multi section's
            // first grip is still empty. It targets index 1 and passes the second multi grip
            // alongside.
            items.Add(new FilteredItem(StringDecoder.GetString(994762406),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994762425)),
                    StringDecoder.GetString(994762406), StringDecoder.GetString(994762406), StringDecoder.GetString(994762392), null),
                SectionState,
                StringDecoder.GetString(994777397), typeof(ICalcerHost),
                false, true, SectionState.sectionMulti, SectionState.GripPointOfSectionMulti2, 1, b =>
                    true, false));
        }

        if (SectionState.GripPointOfSectionSub2 != null &&
            SectionState.GripPointOfSectionMulti2 == null)
        {
            // Mirrors the previous item for the second grips: it is shown when the used section's
            // second grip is set and the multi section's second grip is empty, and it targets
            // index 2 with the first multi grip passed alongside.
            items.Add(new FilteredItem(StringDecoder.GetString(994746706),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994746725)),
                    StringDecoder.GetString(994746706), StringDecoder.GetString(994746706), StringDecoder.GetString(994762392), null),
                SectionState,
                StringDecoder.GetString(994777397), typeof(ICalcerHost),
                false, true, SectionState.sectionMulti, SectionState.GripPointOfSectionMulti1, 2, b =>
                    true, false));
        }

        // Previews the picked grips from BarPosition values, each evaluated for one grip on its
        // own section. The integer argument differs per case: 1 for the section start only, 0 for
        // the start plus the multi start, and 2 when the section end is known too. Unused
        // coordinates are left at 0.0.
        if (SectionState.sectionUsed != null && SectionState.gripPointOfSectionSub1 != null)
        {
            // セクションはクリックポイント（始終点ともに）
            Point2D SectionStartP = new EmptyDataSource(new ICalcerHost[] { SectionState.gripPointOfSectionSub1, SectionState.SectionUsed }).Evaluate(NamedItem3.BarPosition);

            if (SectionState.GripPointOfSectionMulti1 != null)
            {
                // 複数断面はクリックポイント（始終点ともに）
                Point2D MultiStartP = new EmptyDataSource(new ICalcerHost[] { SectionState.GripPointOfSectionMulti1, SectionState.SectionMulti }).Evaluate(NamedItem3.BarPosition);

                if (SectionState.GripPointOfSectionSub2 != null)
                {
                    // セクションの終点
                    Point2D SectionEndP = new EmptyDataSource(new ICalcerHost[] { SectionState.gripPointOfSectionSub2, SectionState.SectionUsed }).Evaluate(NamedItem3.BarPosition);

                    items.Add(new ItemSnapshot(StringDecoder.GetString(994746654),
                        new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994746646)),
                            StringDecoder.GetString(994746654), StringDecoder.GetString(994746654), StringDecoder.GetString(994762392), null),
                        false,
                        SectionState.sectionUsed,
                        SectionStartP.X, SectionStartP.Y, MultiStartP.X, MultiStartP.Y,
                        2,
                        SectionEndP.X, SectionEndP.Y));
                }
                else
                {
                    items.Add(new ItemSnapshot(StringDecoder.GetString(994746654),
                        new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994746827)),
                            StringDecoder.GetString(994746654), StringDecoder.GetString(994746654), StringDecoder.GetString(994762392), null),
                        false,
                        SectionState.sectionUsed,
                        SectionStartP.X, SectionStartP.Y, MultiStartP.X, MultiStartP.Y,
                        0,
                        0.0, 0.0));
                }
            }
            else
            {
                items.Add(new ItemSnapshot(StringDecoder.GetString(994746654),
                    new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994746876)),
                        StringDecoder.GetString(994746654), StringDecoder.GetString(994746654), StringDecoder.GetString(994762392), null),
                    false,
                    SectionState.sectionUsed,
                    SectionStartP.X, SectionStartP.Y, 0.0, 0.0,
                    1,
                    0.0, 0.0));
            }
        }

        if (SectionState.sectionUsed != null)
        {
            // Grip pickers for the used section, one per end. Each passes the grip held at the
            // other end and a predicate that returns false for that grip.
            items.Add(new FilteredItem(StringDecoder.GetString(994746769),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994746792)),
                    StringDecoder.GetString(994755957), StringDecoder.GetString(994746461), StringDecoder.GetString(994762392), null),
                SectionState,
                StringDecoder.GetString(994777595), typeof(ICalcerHost),
                false, true, SectionState.sectionUsed, SectionState.GripPointOfSectionSub2, 1,
                b => b != SectionState.GripPointOfSectionSub2, true));

            items.Add(new FilteredItem(StringDecoder.GetString(994746476),
                new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994746471)),
                    StringDecoder.GetString(994746392), StringDecoder.GetString(994746401), StringDecoder.GetString(994762392), null),
                SectionState,
                StringDecoder.GetString(994777502), typeof(ICalcerHost),
                false, true, SectionState.sectionUsed, SectionState.GripPointOfSectionSub1, 2,
                b => b != SectionState.GripPointOfSectionSub1, true));
        }

        {
            // 「OK」ボタン
            items.Add(new ActionItem2(StringDecoder.GetString(994777250)
                    , new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)),
                        StringDecoder.GetString(994777250), string.Empty, StringDecoder.GetString(994762392), null)
                    , false, CommonCommandsDa.Ok, null, ButtonStyle.Large, StringDecoder.GetString(994777250))
            );

            // 「Cancel」ボタン
            items.Add(new ActionItem2(StringDecoder.GetString(994777867)
                    , new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)),
                        StringDecoder.GetString(994777867), string.Empty, StringDecoder.GetString(994762392), null)
                    , false, CommonCommandsDa.Cancel, null, ButtonStyle.Large, StringDecoder.GetString(994777867))
            );
        }
        // The OK and Cancel buttons are always appended last, and the finished list also stays in
        // the items field until ResetCore clears it.
        return items;
    }

    internal override void ResetCore()
    {
        // A fresh model drops every grip and both sections at once. Items is cleared alongside,
        // and Refresh runs last so that it sees the new model.
        SectionState = new SectionGripModel(this);
        items = null;
        Refresh();
    }

    internal override bool CanExecuteCommand(CommandState e)
    {
        // Only StartAddSubSection is judged here, and only with an active CalcerKeys3 parameter;
        // every other command gets false from this method.
        if (e.GetCommand() == ComSection.StartAddSubSection && e.GetCommandParameter() is CalcerKeys3 b)
        {
            if (b.IsActive)
            {
                return true;
            }
        }

        return false;
    }

    internal bool CanConfirm(CommandState e)
    {
        // Unlike the OK rule in UpdateCommandState, which looks at just two grips, this defers to
        // the model's IsComplete.
        if (e.GetCommand() == CommonCommandsDa.Ok && SectionState.IsComplete())
            return true;

        return false;
    }

    internal override void UpdateCommandState(CommandState e)
    {
        // データを集める系はいつでも実行
        if (e.GetCommand() == ComSection.GripPoint || e.GetCommand() == CommonCommandsDa.Cancel)
        {
            e.SetEnabled(true);
            e.SetKeepOpen(true);
            return;
        }

        // OKのとき条件満たせば実行可能
        if (e.GetCommand() == CommonCommandsDa.Ok)
        {
            // OK is enabled once the first grips of both sections are set, the same grips
            // ExecuteCommand needs besides the two sections; otherwise the state is left
            // untouched.
            if (SectionState.GripPointOfSectionMulti1 != null && SectionState.GripPointOfSectionSub1 != null)
            {
                e.SetEnabled(true);
                e.SetKeepOpen(true);
                return;
            }
        }
    }

    internal override CommandResult ExecuteCommand(CommandState e)
    {
        if (e.GetCommand() == ComSection.StartAddSubSection)
            if (e.GetCommandParameter() is CalcerKeys3)
            {
                ResetCore();
                // Recorded after ResetCore, which leaves PreviousTool alone, so a later Cancel
                // returns to the tool that was active when this command arrived.
                PreviousTool = GetTools().GetActive();
                SectionState.sectionMulti = e.GetCommandParameter() as CalcerKeys3;
                e.SetEnabled(true);
                return CommandResult.Succ;
            }
        if (e.GetCommand() == ComSection.GripPoint)
        {
            // ここで取ったクリックのパラメータが何かによって断面系コマンドか
            // 追加断面系コマンドかが決まり、それぞれ断面とガイドラインが表示されるかが決まる。
            if (e.GetCommandParameter() is TaggedItem l)
            {
                // The clicked node and index pick one of four slots, and the multi section is
                // tested before the used section. A click on neither leaves all slots unchanged
                // but still runs the completion checks below.
                if (SectionState.sectionMulti != null && SectionState.sectionMulti == l.Node && l.Index == 1)
                    SectionState.GripPointOfSectionMulti1 = l.Host;

                else if (SectionState.sectionMulti != null && SectionState.sectionMulti == l.Node && l.Index == 2)
                    SectionState.GripPointOfSectionMulti2 = l.Host;

                else if (SectionState.sectionUsed != null && SectionState.SectionUsed == l.Node && l.Index == 1)
                    SectionState.GripPointOfSectionSub1 = l.Host;

                else if (SectionState.sectionUsed != null && SectionState.SectionUsed == l.Node && l.Index == 2)
                    SectionState.GripPointOfSectionSub2 = l.Host;

                // Early finish: when the first grip of each section is set and there is no second
                // multi grip, the sub-section is added at once if the used section has no second
                // grip or has the same grip twice. For example, clicking multi grip 1 and then
                // section grip 1 leaves Sub2 null and commits immediately, while a distinct Sub2
                // falls through and waits for Multi2.
                if (SectionState.SectionMulti != null && SectionState.SectionUsed != null &&
                    SectionState.GripPointOfSectionMulti1 != null && SectionState.GripPointOfSectionMulti2 == null &&
                    SectionState.GripPointOfSectionSub1 != null)
                {
                    if (SectionState.GripPointOfSectionSub2 == null ||
                        SectionState.GripPointOfSectionSub2 == SectionState.GripPointOfSectionSub1)
                    {
                        SectionState.sectionMulti.AddSubSection(SectionState.sectionUsed, SectionState.gripPointOfSectionSub1, SectionState.GripPointOfSectionSub2, SectionState.gripPointOfSectionMulti1, SectionState.GripPointOfSectionMulti2, 0.0, 1.0, false, 0.0, null);
                        e.SetEnabled(true);
                        return CommandResult.Stop;
                    }
                }

                // 追加断面が作れたのでこれでコマンドを終わる。
                if (SectionState.SectionMulti != null && SectionState.SectionUsed != null && SectionState.GripPointOfSectionMulti1 != null &&
                    SectionState.GripPointOfSectionMulti2 != null && SectionState.GripPointOfSectionSub1 != null &&
                    SectionState.GripPointOfSectionSub2 != null)
                {
                    // With all four grips set, the sub-section is added with both pairs and the
                    // tool stops.
                    SectionState.sectionMulti.AddSubSection(SectionState.sectionUsed, SectionState.gripPointOfSectionSub1, SectionState.GripPointOfSectionSub2, SectionState.gripPointOfSectionMulti1, SectionState.GripPointOfSectionMulti2, 0.0, 1.0, false, 0.0, null);

                    e.SetEnabled(true);
                    return CommandResult.Stop;
                }

                // There are not yet enough grips, so the tool stays active for the next click.
                e.SetEnabled(true);
                return CommandResult.Succ;
            }
        }
        // 断面系コマンドを終了するように作る
        if (e.GetCommand() == CommonCommandsDa.Ok)
        {
            // OK commits with the first grips. If either second grip is missing, both are cleared,
            // so AddSubSection gets both or neither; for example, Multi2 set with Sub2 null passes
            // null for both.
            if (SectionState.SectionMulti != null && SectionState.SectionUsed != null &&
                SectionState.GripPointOfSectionMulti1 != null &&
                SectionState.GripPointOfSectionSub1 != null)
            {
                if (SectionState.GripPointOfSectionMulti2 == null || SectionState.GripPointOfSectionSub2 == null)
                {
                    SectionState.GripPointOfSectionMulti2 = null;
                    SectionState.GripPointOfSectionSub2 = null;
                }

                SectionState.sectionMulti.AddSubSection(SectionState.sectionUsed, SectionState.gripPointOfSectionSub1, SectionState.GripPointOfSectionSub2, SectionState.gripPointOfSectionMulti1, SectionState.GripPointOfSectionMulti2, 0.0, 1.0, false, 0.0, null);

                e.SetEnabled(true);
                return CommandResult.Stop;
            }
        }

        if (e.GetCommand() == CommonCommandsDa.Cancel)
        {
            // Restores the tool remembered by StartAddSubSection, which is null if that command
            // never ran here.
            GetTools().SetActive(PreviousTool);
            e.SetEnabled(true);

            return CommandResult.Stop;
        }

        // Reached by unhandled commands, by a GripPoint without a TaggedItem, or by OK before its
        // grips are set.
        return CommandResult.Succ;
    }
}
