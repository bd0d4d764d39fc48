/*
 * Runs an interactive tool that adds foundation strips to a building model. In point mode the user
 * picks the strip's points one by one; in the plus mode a line is cast through one picked point
 * until it meets existing foundation elements on both sides. A start command resets the state
 * through ResetState, records an undo snapshot and chooses the mode; after that, point picks, Ok,
 * Cancel and right clicks arrive through ExecuteCommand. Picked points gather in Selection, and
 * the cached panel list um is cleared after each change so GetItems rebuilds it with the current
 * points and mode. StripBuilder supplies the section and layer each new strip uses, while value
 * items hold breadth, angle and depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Input;

using PrilaFens;

using BuildingDB.Commands;
using DaDB.UI;
using DaDB.UI.Commands;
using DaDB.UI.PropertyItemValue;
using devDept.Geometry;

using Dialogs;

namespace BuildingDB.Commands.Scenarios
{

    /// <summary>
    /// Derives from ToolBase, which supplies GetHistory, GetLayout, Refresh and the UndoSnapshot
    /// and RedoSnapshot members used below.
    /// </summary>
    internal sealed class FoundStripScenario : ToolBase
    {



        /// <summary>
        /// Points picked so far for the strip being drawn in point mode; the first entry fixes the
        /// story that later picks are measured against, and the list is emptied after each finished
        /// strip.
        /// </summary>
        List<ProfileSpec> Selection;


        /// <summary>
        /// Cached panel list returned by GetItems; setting it to null forces a rebuild, which is
        /// how a new pick or a mode change shows up in the panel.
        /// </summary>
        List<IPropertyItem> um;



        /// <summary>
        /// Bound to two keyed panel items, so choices made there feed the section and layer passed
        /// to AddStrip.
        /// </summary>
        internal StripSelection StripBuilder;

        /// <summary>
        /// True after AddNewFoundStripPlus: each pick then places a whole strip, and the angle and
        /// depth fields appear in the panel.
        /// </summary>
        bool plusMode;

        /// <summary>
        /// Strip breadth passed to every AddStrip call; ResetState puts it back to 100.
        /// </summary>
        DoubleValueItem fchbreadth = new DoubleValueItem(100, AnnotationToolCommand.LengthUnit);

        /// <summary>
        /// Strip direction in degrees for the plus mode, converted to radians before use;
        /// ResetState leaves it unchanged, so it carries over between runs.
        /// </summary>
        DoubleValueItem stripAngle = new DoubleValueItem(0, AnnotationToolCommand.AngleUnit);

        /// <summary>
        /// Offset of the plus-mode line from the picked point, measured across the strip direction;
        /// ResetState sets it back to 0.
        /// </summary>
        DoubleValueItem focbzdeph = new DoubleValueItem(0, AnnotationToolCommand.LengthUnit);


        /// <summary>
        /// Gives StripBuilder a placeholder with no contour or level, so the field is never null
        /// before the first ResetState.
        /// </summary>
        internal FoundStripScenario(ToolContext b):base(b,b.GetHistory())
        {
                

            StripBuilder = new StripSelection(null, null, new BoundaryOwner(ElementKind.None));
        }


        public override string ToString()
        {
            return StringDecoder.GetString(994764849);
        }




        /// <summary>
        /// Clears the picks and the cached panel, restores breadth and depth, and chooses the
        /// default contour and level for new strips by name.
        /// </summary>
        internal override void ResetState()
        {
            um = null;
            Selection = new List<ProfileSpec>();

           fchbreadth.ValueDouble = 100;

            focbzdeph.ValueDouble = 0;
         




            Contour Sp1 = (Contour)(GetLayout() as StopLayout).GetDrawing().AreaList.Where(p => p.GetName() == ComEleFoundStrip.FoundStripNameText).FirstOrDefault();



            // With no area of that name the first area is used, so the drawing needs at least one
            // area or First throws.
            if (Sp1 == null)
            {
                Sp1 = (Contour)(GetLayout() as StopLayout).GetDrawing().AreaList.First();
            }


            BuildingLevel Elm1 = (GetLayout() as StopLayout).GetDrawing().DeflectionRules.
            Where(p => p.GetName() == ComEleFoundStrip.FoundStripTitleText).FirstOrDefault();
            // The level falls back in the same way to the first deflection rule when none is named
            // FoundStripTitleText.
            if (Elm1==null)
            {
                Elm1 = (GetLayout() as StopLayout).GetDrawing().DeflectionRules.First();
            }
       


            // A fresh StripSelection per run, so section and layer choices start from these
            // defaults each time.
            StripBuilder = new StripSelection(Sp1, Elm1, ComEleDesignStripPoly.StripPolyAnchor);




            Refresh();



        }




       


        /// <summary>
        /// Builds the panel once and reuses it until um is cleared: Draw mode, section, optional
        /// angle and depth, breadth, layer, Ok and Cancel buttons, then the picked points.
        /// </summary>
        internal override IEnumerable<IPropertyItem> GetItems()
        {
            if (um == null)
            {

                um = new List<IPropertyItem>();

                um.Add(new PropertyItem2(DrawMode.Draw));





                um.Add(new KeyedPropertyItem(StringDecoder.GetString(994795934), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765023)), StringDecoder.GetString(994795934), StringDecoder.GetString(994795934), StringDecoder.GetString(994765040), null), StripBuilder, StringDecoder.GetString(994795934), typeof(NamedItem3), false, true, (GetLayout() as StopLayout).GetDrawing().CreateTreeGroup(), false, StringDecoder.GetString(994812518), false));



                // Angle and depth are shown only in the plus mode; plusMode must already be set
                // when the list is rebuilt, which ExecuteCommand ensures by setting it right after
                // ResetState clears um.
                if (plusMode)
                {
                    um.Add(new PropertyItem(StringDecoder.GetString(994811276), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994764945)), StringDecoder.GetString(994811276), StringDecoder.GetString(994811276), StringDecoder.GetString(994778409), null), stripAngle, string.Empty, typeof(IDoubleForUI), false, true));
                    um.Add(new PropertyItem(StringDecoder.GetString(994802098), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765642)), StringDecoder.GetString(994802098), StringDecoder.GetString(994802098), StringDecoder.GetString(994778409), null), focbzdeph, string.Empty, typeof(IDoubleForUI), false, true));
                }

                um.Add(new PropertyItem(StringDecoder.GetString(994807373), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765695)), StringDecoder.GetString(994807373), StringDecoder.GetString(994807373), StringDecoder.GetString(994807373), null), fchbreadth, string.Empty, typeof(IDoubleForUI), false, true));

                um.Add(new KeyedPropertyItem(StringDecoder.GetString(994776254), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765584)), StringDecoder.GetString(994776254), StringDecoder.GetString(994776254), StringDecoder.GetString(994765040), null), StripBuilder, StringDecoder.GetString(994776254), typeof(BoundaryOwner), false, true, BoundaryOwner.GetAll(), false, StringDecoder.GetString(994812518), false));

                um.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Ok, null, ButtonStyle.Large, StringDecoder.GetString(994777250)));
                um.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977), null), false, CommonCommandsDa.Cancel, null, ButtonStyle.Large, StringDecoder.GetString(994777867)));


                // The point list appears only once a pick exists; it receives an array copy of
                // Selection, so the cache must be dropped after each pick for new points to show.
                if (Selection.Count > 0)
                {
                    um.Add(new CommandItem(StringDecoder.GetString(994778013), new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994765765)), StringDecoder.GetString(994765822), StringDecoder.GetString(994765822), StringDecoder.GetString(994765704), null), false, false, Selection.ToArray(), false));
                }
            }

            return um;

        }







        /// <summary>
        /// Commands routed to this tool: the three starts, point picks, and Ok, Cancel and right
        /// click.
        /// </summary>
        internal override IEnumerable<ICommand> GetCommands()
        {
            return new ICommand[] {


            ComEleFoundStrip.AddNewFoundStrip,
            ComEleFoundStrip.AddNewFoundStripMagic,
            ComEleFoundStrip.AddNewFoundStripPlus,

            BuildingCommands.PointTwoD,
            CommonCommandsDa.Ok,
            CommonCommandsDa.Cancel,
            CommonCommandsDa.RightClick
            };
        }

        /// <summary>
        /// Only the three start commands can open the tool, and only when their parameter is a
        /// StoryInfo; every other command is refused here.
        /// </summary>
        internal override bool CanExecuteCommand(CommandState b)
        {
            if (b.GetCommand() == ComEleFoundStrip.AddNewFoundStripMagic && b.GetCommandParameter() is StoryInfo)
            {
                return true;
            }
            if (b.GetCommand() == ComEleFoundStrip.AddNewFoundStrip && b.GetCommandParameter() is StoryInfo)
            {
                return true;
            }
            if (b.GetCommand() == ComEleFoundStrip.AddNewFoundStripPlus && b.GetCommandParameter() is StoryInfo)
            {
                return true;
            }
            return false;

        }


        /// <summary>
        /// Keeps picks, Ok, Cancel and right click enabled and the tool open between them; other
        /// commands keep whatever state they had.
        /// </summary>
        internal override void UpdateCommandState(CommandState b)
        {
            if (b.GetCommand() == BuildingCommands.PointTwoD || b.GetCommand() == CommonCommandsDa.Ok || b.GetCommand() == CommonCommandsDa.Cancel || b.GetCommand() == CommonCommandsDa.RightClick)
            {
                b.SetEnabled(true);
                b.SetKeepOpen(true);
            }


        }


        /// <summary>
        /// Handles the start commands, then dispatches picks and buttons by mode and by whether
        /// points are already picked; any case not matched ends the tool with Done.
        /// </summary>
        internal override CommandResult ExecuteCommand(CommandState b)
        {
            // The magic start draws its strips point by point, as AddNewFoundStrip does.
            if ((b.GetCommand() == ComEleFoundStrip.AddNewFoundStrip || b.GetCommand() == ComEleFoundStrip.AddNewFoundStripMagic) && b.GetCommandParameter() is StoryInfo)
            {
                // ResetState runs before the snapshot is taken, so Cancel later restores the model
                // as it was at this start.
                ResetState();
                plusMode = false;
                // UndoSnapshot is what Cancel returns to; RedoSnapshot starts equal to it and
                // moves forward after each finished point-mode strip.
                UndoSnapshot = GetHistory().TakeSnapshot();
                RedoSnapshot = UndoSnapshot;
                StripBuilder.stripLayer = new BoundaryOwner(ElementKind.None);
                b.SetEnabled(true);
                return CommandResult.Continue;
            }
            // Same start as above, but turns on the plus mode.
            if (b.GetCommand() == ComEleFoundStrip.AddNewFoundStripPlus && b.GetCommandParameter() is StoryInfo)
            {
                ResetState();
                plusMode = true;
                UndoSnapshot = GetHistory().TakeSnapshot();
                RedoSnapshot = UndoSnapshot;
                StripBuilder.stripLayer = new BoundaryOwner(ElementKind.None);
                b.SetEnabled(true);
                return CommandResult.Continue;
            }

            // In the plus mode each pick places a whole strip; picks without a first kind, or that
            // are not a ProfileSpec, fall through to the point-mode handling below.
            if (plusMode && b.GetCommand() == BuildingCommands.PointTwoD)
            {
                if (b.GetCommandParameter() is ProfileSpec target)
                {
                    if (target.GetFirstKind() != null)
                    {
                        // Worked example: angle 0 gives xxx = 0 and yyy = 1, so with depth 50 the
                        // picked point (x, y) moves to (x, y + 50), and the cast line runs along
                        // the x axis.
                        double Angle99 = stripAngle.ValueDouble * Math.PI / 180;

                        double xxx = -Math.Sin(Angle99); double yyy = Math.Cos(Angle99);

                        double Xf1 = target.GetWidth() + xxx * focbzdeph.ValueDouble;
                        double Yf1 = target.GetHeight() + yyy * focbzdeph.ValueDouble;

                        // The pick's own level is used when it has one, otherwise the current
                        // level.
                        BuildingLevel level = target.GetSecondKind() ?? PrilaFens.WinMain.CurrentLevel;

                        if (target.GetFirstKind() != null)
                        {
                            FrameAnalysis frame = PrilaFens.WinMain.MBuilding.GetFrameAnalyses().Where(p => p.Spec == target.GetFirstKind()).FirstOrDefault();

                            // Gathers the FoundationElement objects under the frame's owner node;
                            // below, each pair of consecutive nodes becomes one segment, so an
                            // element with n nodes gives n - 1 segments and one with a single node
                            // gives none.
                            IEnumerable<FoundationElement> founds = frame.GetSpec().GetOwnerNode().GetSceneObjects().Where(p => p is FoundationElement).Cast<FoundationElement>();

                            List<(FoundationElement, Segment2D)> segggggg = new List<(FoundationElement, Segment2D)>();

                            foreach (FoundationElement sd in founds)
                            {
                                PlacementCalcer[] nodes = sd.GetNodes().Cast<PlacementCalcer>().ToArray();
                                for (int cunt = 0; cunt < nodes.Length - 1; cunt++)
                                {
                                    segggggg.Add((sd, new Segment2D(nodes[cunt].GetX(frame, PrilaFens.WinMain.ApplyReshapers), nodes[cunt].GetY(frame, PrilaFens.WinMain.ApplyReshapers), nodes[cunt + 1].GetX(frame, PrilaFens.WinMain.ApplyReshapers), nodes[cunt + 1].GetY(frame, PrilaFens.WinMain.ApplyReshapers))));
                                }
                            }

                            // With a as the angle in radians, l1 runs from (Xf1 - cos a, Yf1 - sin
                            // a) to (Xf1 + cos a, Yf1 + sin a): a segment of length 2 through the
                            // shifted point in the strip direction.
                            Segment2D l1 = new Segment2D(Xf1 - yyy, Yf1 + xxx, Xf1 + yyy, Yf1 - xxx);

                            Vector3D v2 = new Vector3D(l1.Tan().X, l1.Tan().Y);

                            // Two rays leave the shifted point: s1 runs back past P0 and s2
                            // forward past P1, each reaching 2000 tangent lengths beyond the ends
                            // of l1.
                            Point2D start = new Point2D(Xf1, Yf1);
                            Point2D PN1 = l1.P0.Clone() as Point2D;
                            Point2D PN2 = l1.P1.Clone() as Point2D;
                            double rr = 2000;
                            PN1.TransformBy(new Translation(-rr * v2));
                            PN2.TransformBy(new Translation(rr * v2));

                            Segment2D s1 = new Segment2D(start, PN1);
                            Segment2D s2 = new Segment2D(start, PN2);


                            // Among all segments, keeps the crossing of s2 with the smallest
                            // rtest1, accepting only hits where rtest1 is not negative and rr1
                            // lies in 0..1; pn stays null if no segment qualifies.
                            double sssss4 = double.MaxValue;
                            Point2D pn = null;
                            foreach ((FoundationElement, Segment2D) ddt1 in segggggg)
                            {
                                Segment2D ff1 = ddt1.Item2;
                                Segment2D.IntersectionLineInternal(s2, ff1, out double rtest1, out double rr1, out Point2D pn5);

                                if (!(rtest1 < 0) && !(rr1 < 0) && !(rr1 > 1) && rtest1 < sssss4)
                                {
                                    sssss4 = rtest1;
                                    pn = pn5;
                                }
                            }

                            // The same search along s1 gives pn2, the crossing on the other side.
                            double sssss42 = double.MaxValue;
                            Point2D pn2 = null;
                            foreach ((FoundationElement, Segment2D) ddt1 in segggggg)
                            {
                                Segment2D ff1 = ddt1.Item2;
                                Segment2D.IntersectionLineInternal(s1, ff1, out double rtest1, out double rr1, out Point2D pn5);

                                if (!(rtest1 < 0) && !(rr1 < 0) && !(rr1 > 1) && rtest1 < sssss42)
                                {
                                    sssss42 = rtest1;
                                    pn2 = pn5;
                                }
                            }


                            // A strip is added only when both sides hit a foundation segment, and
                            // it runs from pn2 to pn at the chosen level; a miss on either side
                            // adds nothing, but the tool stays open.
                            if (pn2 != null && pn != null)
                            {
                                target.GetFirstKind().GetOwnerNode().AddStrip(StripBuilder.section, fchbreadth.ValueDouble, StripBuilder.StripLayer.Item,
                                    new WeightedEntry[]
                                    { new WeightedEntry(pn2.X, pn2.Y, level, 0), new WeightedEntry(pn.X, pn.Y, level, 0)
                                    }
                                    );
                            }
                        }

                        b.SetEnabled(true);
                        um = null;
                        return CommandResult.Continue;
                    }
                }
            }

            // In the plus mode a right click ends the tool at once, since each strip was already
            // added on its pick.
            if (plusMode && b.GetCommand() == CommonCommandsDa.RightClick)
            {
                b.SetEnabled(true);
                return CommandResult.Done;
            }

            // Point mode with no picks yet: the first pick is stored as given, with the current
            // level filled in when it has none.
            if (Selection.Count < 1)
            {
                if (b.GetCommand() == BuildingCommands.PointTwoD)
                {
                    if (b.GetCommandParameter() is ProfileSpec o1)
                    {
                        if (o1.GetFirstKind() != null)
                        {
                            if (o1.GetSecondKind() == null)
                            {
                                Selection.Add(new ProfileSpec(o1.GetWidth(), o1.GetHeight(), o1.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, o1.GetCount(), o1.GetItems()));
                            }
                            else
                            {
                                Selection.Add(o1);
                            }
                            b.SetEnabled(true);
                            um = null;
                            return CommandResult.Continue;
                        }
                    }
                }
                // Ok or right click with no points ends the tool and keeps any strips already
                // added; Cancel restores the start snapshot and so removes them.
                if (b.GetCommand() == CommonCommandsDa.Ok)
                {
                    b.SetEnabled(true);
                    return CommandResult.Done;
                }
                if (b.GetCommand() == CommonCommandsDa.Cancel)
                {
                    GetHistory().RestoreSnapshot(UndoSnapshot);
                    b.SetEnabled(true);
                    return CommandResult.Done;
                }
                if (b.GetCommand() == CommonCommandsDa.RightClick)
                {
                    b.SetEnabled(true);
                    return CommandResult.Done;
                }
            }
            else
            {
                if (b.GetCommand() == BuildingCommands.PointTwoD)
                {
                    if (b.GetCommandParameter() is ProfileSpec o1)
                    {
                        if (o1.GetFirstKind() != null)
                        {
                            // The offset rebases the pick onto the first pick's story: a first
                            // count of 2, a pick count of 3 and a distance of 1 give 3 - 2 + 1 =
                            // 2.
                            int offset = o1.GetCount() - Selection[0].GetCount() + Selection[0].GetFirstKind().GetDistanceTo(o1.GetFirstKind());
                            // Every later pick is stored against this ancestor of the first pick,
                            // so all points of one strip share a reference story.
                            StoryInfo story = Selection[0].GetFirstKind().GetAncestor(Selection[0].GetCount());
                            if (o1.GetSecondKind() == null)
                            {
                                Selection.Add(new ProfileSpec(o1.GetWidth(), o1.GetHeight(), story, PrilaFens.WinMain.CurrentLevel, offset, o1.GetItems()));
                            }
                            else
                            {
                                Selection.Add(new ProfileSpec(o1.GetWidth(), o1.GetHeight(), story, o1.GetSecondKind(), offset, o1.GetItems()));
                            }
                            b.SetEnabled(true);
                            um = null;
                            return CommandResult.Continue;
                        }
                    }
                }
                if (b.GetCommand() == CommonCommandsDa.RightClick || b.GetCommand() == CommonCommandsDa.Ok)
                {
                    // A strip needs at least two points; with only one, Ok and right click fall
                    // through to the final Done without adding anything.
                    if (Selection.Count > 1)
                    {
                        try
                        {
                            StoryInfo story = Selection[0].GetFirstKind().GetAncestor(Selection[0].GetCount());
                            // When the last pick's items include the reference story, the strip
                            // goes to each distinct owner of those items; otherwise it goes to the
                            // story's own owner, and with no story nothing is added.
                            if (Selection.Last().GetItems().Contains(story))
                            {
                                foreach (BuildingElement element in Selection.Last().GetItems().Select(p => p.GetOwnerNode()).Distinct())
                                {
                                    // Each point becomes a WeightedEntry that takes the pick's
                                    // width and height as x and y, together with its level.
                                    element.AddStrip(StripBuilder.section, fchbreadth.ValueDouble, StripBuilder.StripLayer.Item, Selection.Select(p => new WeightedEntry(p.GetWidth(), p.GetHeight(), p.GetSecondKind(), 0)).ToArray());
                                }
                            }
                            else if (story != null)
                            {
                                story.GetOwnerNode().AddStrip(StripBuilder.section, fchbreadth.ValueDouble, StripBuilder.StripLayer.Item, Selection.Select(p => new WeightedEntry(p.GetWidth(), p.GetHeight(), p.GetSecondKind(), 0)).ToArray());
                            }
                            // RedoSnapshot records the model after this strip, so a later failure
                            // rolls back only to this point.
                            RedoSnapshot = GetHistory().TakeSnapshot();
                            um = null;
                            Selection = new List<ProfileSpec>();
                        }
                        catch
                        {
                            // Any exception rolls the model back to the last good snapshot and
                            // ends the tool.
                            GetHistory().RestoreSnapshot(RedoSnapshot);
                            b.SetEnabled(true);
                            return CommandResult.Done;
                        }
                        b.SetEnabled(true);
                        // A right click keeps the tool open for the next strip, while Ok ends it.
                        if (b.GetCommand() == CommonCommandsDa.RightClick)
                        {
                            return CommandResult.Continue;
                        }
                        return CommandResult.Done;
                    }
                }
                // Cancel undoes everything since the start command, including strips finished with
                // a right click.
                if (b.GetCommand() == CommonCommandsDa.Cancel)
                {
                    GetHistory().RestoreSnapshot(UndoSnapshot);
                    b.SetEnabled(true);
                    return CommandResult.Done;
                }
            }




            // Reached by unmatched commands, including Ok or right click with a single pick, which
            // drops that pick without adding a strip.
            return CommandResult.Done;
        }
    }
}
