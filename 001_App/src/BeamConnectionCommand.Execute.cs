/*
 * Runs an interactive tool that moves a beam's centre line to a parallel offset in plan and can
 * reconnect the beams that meet its ends. An Offset command opens a session: it takes a restore
 * point, records any preselected beams in emptyDescriptors and seeds the signed distance held in
 * numericRange. Each PointTwoD pick then finds the beam nearest the pick or walks the
 * preselection, builds the offset line, optionally trims, extends or links side beams, and merges
 * a rebuilt beam into the original with MergeFrom. Cancel returns the model to the restore point,
 * while Ok and RightClick keep the edits.
 */
using BuildingDB.Commands.Scenarios;
using DaDB.UI.Commands;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using static PrilaFens.WinMain;

internal sealed partial class BeamConnectionCommand : ToolBase
{
    /// <summary>
    /// The command is chosen by comparing em.GetCommand() against five known values in turn, and
    /// every handled branch calls em.SetEnabled(true) before it returns. State carried from one
    /// call to the next lives in fields: StartRestorePoint from Offset, emptyDescriptors for the
    /// preselection and numericRange for the offset value that each pick reads. A PointTwoD call
    /// whose parameter is not a ProfileSpec drops out of its branch, matches none of the later
    /// checks and reaches the final return without changing anything.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState em)
    {
        // Offset opens a session. ResetState runs before anything else here, so the restore point,
        // the preselection and the offset value set below are the ones that later picks and Cancel
        // work with.
        if (em.GetCommand() == ComOffset.Offset)
        {
            ResetState();
            // Takes the restore point that Cancel hands back to RestoreSnapshot. It must be taken before any
            // pick edits the model, or Cancel could not undo the edits made during the tool.
            StartRestorePoint = nrt().TakeRestorePoint();
            // When the parameter is an object sequence it is treated as the current selection.
            // Only items passing IsActiveFrameObject are kept, and Cast<NodeMerger> requires each
            // kept item to be a NodeMerger: ToArray throws InvalidCastException on any other type.
            if (em.GetCommandParameter() is IEnumerable<object> param1)
            {
                var beams = param1.Where(AngleFilters.Shared.IsActiveFrameObject).Cast<NodeMerger>().ToArray();
                // emptyDescriptors selects the pick mode for the whole session: an empty array
                // sends each pick to the nearest-beam search, and a non-empty one makes every pick
                // move exactly these beams.
                emptyDescriptors = beams;
                // With a preselection the value is forced to 0, because that mode adds the pick's
                // distance to the value, so 0 moves each beam by exactly that distance. Without
                // one, both nearest-beam paths need a magnitude of at least 1, so a stored 0 would
                // make every pick do nothing; it becomes 100 instead, and any other stored value
                // is left as it is. Example: a stored −50 stays −50, a stored 0 becomes 100.
                if (beams.Length > 0)
                {
                    numericRange.ValueDouble = 0;
                }
                else if (numericRange.ValueDouble == 0)
                {
                    numericRange.ValueDouble = 100;
                }
            }
            else if (numericRange.ValueDouble == 0)
            {
                // Same rule when the parameter is not a sequence: emptyDescriptors is not assigned
                // on this branch, and a zero value becomes 100 so that picks have a distance to
                // apply.
                numericRange.ValueDouble = 100;
            }
            em.SetEnabled(true);
            return CommandResult.Continue;
        }
        // A pick in plan. The ProfileSpec supplies the pick coordinates through GetWidth and
        // GetHeight, and the storey through GetFirstKind().GetAncestor(GetCount()); GetFirstKind()
        // is called again for the storey after the null test.
        if (em.GetCommand() == BuildingCommands.PointTwoD)
        {
            var param = em.GetCommandParameter();
            if (param is ProfileSpec entity)
            {
                // With GetFirstKind() null nothing is read or edited and the branch returns
                // Continue, the same result as Offset. Once it is not null the pick is always
                // answered with Normal, even when no beam qualifies and the model is unchanged.
                if (entity.GetFirstKind() != null)
                {
                    // story may be null. In nearest-beam mode a null story means no candidates are
                    // searched, and in preselection mode the branch guard fails, so either way the
                    // pick edits nothing but still returns Normal.
                    var story = entity.GetFirstKind().GetAncestor(entity.GetCount());
                    // testPoint2D is the pick in plan; every distance, side test, foot point and
                    // ray below is measured from it.
                    var testPoint2D = new Point2D(entity.GetWidth(), entity.GetHeight());
                    // Nearest-beam mode: with no preselection, the beam to move is the one the
                    // pick lies closest to.
                    if (emptyDescriptors.Length == 0)
                    {
                        // context carries the chosen beam to the helper objects below. Its entity
                        // stays null until some beam passes the distance test, and a null entity
                        // skips both edit branches that follow the loop.
                        var context = new ModelContext { owner = this, entity = null };
                        if (story != null)
                        {
                            // Candidates are the active children of the story's owner node, cast
                            // to NodeMerger; an active child of another type makes the cast throw
                            // while the loop enumerates.
                            var lst = story.GetOwnerNode().GetChildren().Where(AngleFilters.Shared.IsActiveItem).Cast<NodeMerger>();
                            // Search radius: only beams strictly closer than 500 can be chosen.
                            // With a beam from (0,0) to (1000,0), a pick at (400,300) is 300 away
                            // and qualifies, while a pick at (400,600) is 600 away, leaves
                            // context.entity null and edits nothing.
                            var minDist = 500.0;
                            foreach (var beam in lst)
                            {
                                // Each beam's storey is the first entry of MBuilding.ujj() that
                                // candidate.ContainsTarget accepts, and ComputeOffsetX and
                                // ComputeOffsetY turn the two endpoints into plan coordinates for
                                // that storey with ApplyReshapers. Every plan segment in this
                                // method is built the same way, from a storey and both endpoints.
                                var candidate = new ElementCandidate { target = beam };
                                var currStory = MBuilding.ujj().Where(candidate.ContainsTarget).FirstOrDefault();
                                var beamSegment = new Segment2D(beam.GetStartEndpoint().ComputeOffsetX(currStory, ApplyReshapers), beam.GetStartEndpoint().ComputeOffsetY(currStory, ApplyReshapers),
                                    beam.GetEndEndpoint().ComputeOffsetX(currStory, ApplyReshapers), beam.GetEndEndpoint().ComputeOffsetY(currStory, ApplyReshapers));
                                // Distance and projection are both taken against the plan segment.
                                // A beam replaces the current best only when it is strictly closer
                                // and the pick projects strictly inside it, so for equal distances
                                // the beam enumerated first wins, and a beam whose projection
                                // parameter is 0, 1 or outside that range is never chosen, even
                                // when it is the nearest.
                                var distance = testPoint2D.DistanceTo(beamSegment);
                                var closestUParameter = beamSegment.Project(testPoint2D);
                                if (distance < minDist && closestUParameter > 0 && closestUParameter < 1)
                                {
                                    minDist = distance;
                                    context.entity = beam;
                                }
                            }
                        }
                        // The rebuild below runs only when the picked items contain the story
                        // itself. When they do not, the else branch repeats the search over a
                        // wider candidate set instead.
                        if (context.entity != null && entity.GetItems() != null && entity.GetItems().Contains(story))
                        {
                            // Each distinct storey of the picked items is handled once. Its anchor
                            // is the child that IsSameEntity matches against context, so a storey
                            // without such a child is skipped and edits nothing.
                            foreach (var selBeam in entity.GetItems().Select(AngleFilters.Shared.GetStoryOf).Distinct())
                            {
                                var candidate = new ConnectionCandidate { Context = context };
                                candidate.Anchor = selBeam.GetChildren().Where(candidate.Context.IsSameEntity).Cast<NodeMerger>().FirstOrDefault();
                                // siblings, the active nodes of the same storey, supply both the
                                // side beams and the brothers used below. Like the other LINQ
                                // queries on children, it is lazy and is enumerated again each
                                // time it is filtered.
                                var siblings = selBeam.GetChildren().Where(AngleFilters.Shared.IsActiveNode).Cast<NodeMerger>();
                                if (candidate.Anchor != null)
                                {
                                    // trim ties the candidate to its storey (scene) and to the
                                    // anchor's plan segment (segment); its matching and trimming
                                    // methods read these fields, so both are set before any of
                                    // them is used.
                                    var trim = new SegmentTrimContext { owner = candidate };
                                    trim.scene = MBuilding.ujj().Where(trim.owner.IsMemberOfGroup).FirstOrDefault();
                                    var anchor = trim.owner.Anchor;
                                    trim.segment = new Segment2D(anchor.GetStartEndpoint().ComputeOffsetX(trim.scene, ApplyReshapers), anchor.GetStartEndpoint().ComputeOffsetY(trim.scene, ApplyReshapers),
                                        anchor.GetEndEndpoint().ComputeOffsetX(trim.scene, ApplyReshapers), anchor.GetEndEndpoint().ComputeOffsetY(trim.scene, ApplyReshapers));
                                    var firstBeam = trim.segment;
                                    // tan is the anchor's direction lifted into 3D with Z = 0, so
                                    // it can take part in Vector3D.Cross.
                                    var tan = new Vector3D(firstBeam.Tan().X, firstBeam.Tan().Y);

                                    var distVec = new Vector3D(testPoint2D.X - firstBeam.P0.X, testPoint2D.Y - firstBeam.P0.Y);
                                    // cross = tan × (pick − P0) has only a Z part; after Normalize
                                    // it is +1 when the pick lies left of the P0→P1 direction and
                                    // −1 when it lies right. Example: anchor (0,0)→(1000,0) and
                                    // pick (400,300) give Z = 1·300 − 0·400 = 300, normalised to
                                    // +1, while a pick at (400,−300) gives −1.
                                    var cross = Vector3D.Cross(tan, distVec);
                                    cross.Normalize();
                                    // A value whose magnitude is under 1 counts as no offset, and
                                    // the pick changes nothing; values of exactly 1 or −1 pass
                                    // this gate.
                                    if (!(Math.Abs(numericRange.ValueDouble) < 1))
                                    {
                                        // The signed distance passed to Offset is −Z·value, so the
                                        // side follows the pick and the value only sets its size,
                                        // while a negative value sends the copy the other way.
                                        // With value 100, a pick on the left gives −100 and one on
                                        // the right gives +100.
                                        var newBeamOffset = firstBeam.Offset(-cross.Z * numericRange.ValueDouble);
                                        (NodeMerger, bool, double, Segment2D) upBeam = default, upRightBeam = default, rightBeam = default,
                                            leftBeam = default;
                                        // Each side role is a tuple of a beam, a flag set by the
                                        // helper that built it, an angle in radians and the beam's
                                        // plan segment. A role stays default, with Item1 null,
                                        // when nothing qualifies, and every later use tests Item1
                                        // first; with SideBeams off, all four stay default.
                                        if (ToggleState.SideBeams)
                                        {
                                            // others are the siblings that IsSameFloorNeighbor
                                            // accepts, each paired with its plan segment. Four
                                            // tests sort them into start-side hits (startHits,
                                            // startEndHits) and end-side hits (endStartHits,
                                            // endHits), and the matching Create methods turn each
                                            // hit into the tuple form with its angle in Item3.
                                            var others = siblings.Where(trim.owner.IsSameFloorNeighbor).Select(trim.ToSegmentPair).ToArray();
                                            var startHits = others.Where(trim.IsStartMatch).Select(trim.CreateStartTrim).ToArray();
                                            var startEndHits = others.Where(trim.IsStartToEndMatch).Select(trim.CreateEndTrim).ToArray();
                                            var endStartHits = others.Where(trim.IsEndToStartMatch).Select(trim.CreateStartTrimFromEnd).ToArray();
                                            var endHits = others.Where(trim.IsEndMatch).Select(trim.CreateEndTrimFromStart).ToArray();

                                            // The start-side roles: upBeam is the first, after
                                            // ordering by ReadAngleA, of the hits
                                            // IsInPositiveDiagonal accepts, and upRightBeam is the
                                            // last, after ordering by ReadAngleB, of those
                                            // IsInNegativeDiagonal accepts. An empty set leaves
                                            // the default tuple.
                                            upBeam = startHits.Concat(startEndHits).Where(AngleFilters.Shared.IsInPositiveDiagonal).OrderBy(AngleFilters.Shared.ReadAngleA).FirstOrDefault();
                                            upRightBeam = startHits.Concat(startEndHits).Where(AngleFilters.Shared.IsInNegativeDiagonal).OrderBy(AngleFilters.Shared.ReadAngleB).LastOrDefault();
                                            // The end-side roles use the angle in Item3 directly.
                                            // rightBeam needs an angle strictly between π/4 and
                                            // 3π/4 (about 0.785 to 2.356) and is the last by
                                            // ReadAngleC; leftBeam needs one strictly between
                                            // −3π/4 and −π/4 and is the hit with the smallest
                                            // angle. An angle of π/2 fits rightBeam and −π/2 fits
                                            // leftBeam, while 0, ±π/4 or π fit neither.
                                            rightBeam = endStartHits.Concat(endHits).Where(p => p.Item3 > Math.PI / 4.0 && p.Item3 < 3 * Math.PI / 4).OrderBy(AngleFilters.Shared.ReadAngleC).LastOrDefault();
                                            leftBeam = endStartHits.Concat(endHits).Where(p => p.Item3 < -Math.PI / 4.0 && p.Item3 > -3 * Math.PI / 4).OrderBy(p => p.Item3).FirstOrDefault();

                                            // The roles above are read as if the pick lay on one
                                            // side of the anchor. ang is the signed angle from the
                                            // anchor's direction to the line from P0 to the pick,
                                            // and a negative ang means the pick is on the other
                                            // side, so up is exchanged with upRight and right with
                                            // left.
                                            var selBeamTan = firstBeam.Tan();
                                            var testTan = new Segment2D(firstBeam.P0, testPoint2D).Tan();
                                            selBeamTan.Normalize();
                                            testTan.Normalize();
                                            var ang = Vector2D.SignedAngleBetween(selBeamTan, testTan);
                                            if (ang < 0)
                                            {
                                                var temp = upBeam;
                                                upBeam = upRightBeam;
                                                upRightBeam = temp;
                                                var temp2 = rightBeam;
                                                rightBeam = leftBeam;
                                                leftBeam = temp2;
                                            }
                                        }
                                        // AutoAlign builds the new centre line from intersections
                                        // rather than from the plain offset copy. Each end follows
                                        // the offset line outward from the pick's foot until it
                                        // meets a brother or an extended side beam, and falls back
                                        // to the matching end of newBeamOffset when nothing is
                                        // met.
                                        if (ToggleState.AutoAlign)
                                        {
                                            // nPt is the foot of the pick on the anchor:
                                            // ClosestPointTo gives its parameter, and PointAt
                                            // turns that back into a point.
                                            var param5 = firstBeam.ClosestPointTo(testPoint2D);
                                            var nPt = firstBeam.PointAt(param5);
                                            // crossTemp = tan × cross lies in plan at right angles
                                            // to the anchor, and moving nPt by −value·crossTemp
                                            // shifts it toward the pick's side. Example: tan
                                            // (1,0,0) and cross (0,0,1) give crossTemp (0,−1,0),
                                            // so with value 100 the foot (400,0) moves to
                                            // (400,100), toward a pick at (400,300); with cross
                                            // (0,0,−1), crossTemp is (0,1,0) and the foot moves to
                                            // (400,−100).
                                            var crossTemp = Vector3D.Cross(tan, cross);
                                            crossTemp.Normalize();
                                            nPt.TransformBy(new Translation(-numericRange.ValueDouble * crossTemp));
                                            var seg1 = nPt.Clone() as Point2D;
                                            var seg2 = nPt.Clone() as Point2D;
                                            // exD sets how far the search rays reach from nPt:
                                            // twice the anchor's length, but never less than 1000.
                                            // A 3000-long anchor gives 6000, and a 200-long anchor
                                            // gives 1000.
                                            var exD = Math.Max(2 * firstBeam.Length, 1000);
                                            seg1.TransformBy(new Translation(-exD * tan));
                                            seg2.TransformBy(new Translation(exD * tan));
                                            // segOfOffest runs from nPt against the tangent,
                                            // toward the anchor's start, and yields the new start
                                            // nF; segOfOffest2 runs along the tangent toward the
                                            // end and yields the new end nRF.
                                            var segOfOffest = new Segment2D(nPt, seg1);
                                            var segOfOffest2 = new Segment2D(nPt, seg2);

                                            // brothers are the siblings that IsSameLineNeighbor
                                            // accepts, each paired with a plan segment in Item2. A
                                            // ray that stops on a brother leaves the side beam at
                                            // that end untouched.
                                            var brothers = siblings.Where(trim.owner.IsSameLineNeighbor).Select(trim.ToSegmentPairFromEntity).ToArray();

                                            // pBeam and nRBeam record the brother that stopped the
                                            // start and end rays. They stay null when a side-beam
                                            // extension gave the nearest hit or nothing was hit,
                                            // and only a null value lets the side beams at that
                                            // end be edited below.
                                            NodeMerger pBeam = null;
                                            NodeMerger nRBeam = null;
                                            // ming holds the best distT found so far on the end
                                            // ray. A hit counts when distT is not negative, u lies
                                            // within [0,1] and distT is strictly below ming, so
                                            // the brother with the smallest distT wins. Example:
                                            // brothers hit at distT 120 and 80 leave 80 and that
                                            // brother in nRBeam.
                                            var ming = double.MaxValue;
                                            Point2D nRF = null;
                                            foreach (var brother in brothers)
                                            {
                                                Segment2D.IntersectionLineInternal(segOfOffest2, brother.Item2, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                                {
                                                    ming = distT;
                                                    nRF = ip;
                                                    nRBeam = brother.Item1;
                                                }
                                            }
                                            // One side beam at the end side competes with the
                                            // brothers: rightBeam when present, and leftBeam only
                                            // otherwise. Its segment is lengthened by 1000 at the
                                            // end chosen by Item2, so the ray can meet it beyond
                                            // its current end; if that hit is nearer than every
                                            // brother it wins and nRBeam is cleared. Example:
                                            // after a brother at 80, a side hit at 50 wins, while
                                            // one at 90 does not.
                                            if (rightBeam.Item1 != null)
                                            {
                                                var extLine = (Segment2D)rightBeam.Item4.Clone();
                                                if (rightBeam.Item2)
                                                {
                                                    extLine.ExtendBy(1000, 0);
                                                }
                                                else
                                                {
                                                    extLine.ExtendBy(0, 1000);
                                                }
                                                Segment2D.IntersectionLineInternal(segOfOffest2, extLine, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                                {
                                                    ming = distT;
                                                    nRF = ip;
                                                    nRBeam = null;
                                                }
                                            }
                                            else if (leftBeam.Item1 != null)
                                            {
                                                // For leftBeam the flag maps to the opposite
                                                // ExtendBy argument from rightBeam: true lengthens
                                                // through the second argument, and false through the
                                                // first.
                                                var extLine = (Segment2D)leftBeam.Item4.Clone();
                                                if (leftBeam.Item2)
                                                {
                                                    extLine.ExtendBy(0, 1000);
                                                }
                                                else
                                                {
                                                    extLine.ExtendBy(1000, 0);
                                                }
                                                Segment2D.IntersectionLineInternal(segOfOffest2, extLine, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                                {
                                                    ming = distT;
                                                    nRF = ip;
                                                    nRBeam = null;
                                                }
                                            }
                                            // With no accepted hit nRF is still null, so the end
                                            // of the plain offset copy is taken and the rebuild
                                            // below always has both points.
                                            if (nRF == null)
                                            {
                                                nRF = newBeamOffset.P1;
                                            }

                                            // The start ray repeats the search on segOfOffest with
                                            // its own best distance mina, and records the winning
                                            // brother in pBeam.
                                            var mina = double.MaxValue;
                                            Point2D nF = null;
                                            foreach (var brother in brothers)
                                            {
                                                Segment2D.IntersectionLineInternal(segOfOffest, brother.Item2, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                                {
                                                    mina = distT;
                                                    nF = ip;
                                                    pBeam = brother.Item1;
                                                }
                                            }
                                            // On the start side upBeam is tried first and
                                            // upRightBeam only when upBeam is absent, with the
                                            // same 1000 lengthening and the same rule that the hit
                                            // must be nearer than every brother.
                                            if (upBeam.Item1 != null)
                                            {
                                                var extLine = (Segment2D)upBeam.Item4.Clone();
                                                if (upBeam.Item2)
                                                {
                                                    extLine.ExtendBy(1000, 0);
                                                }
                                                else
                                                {
                                                    extLine.ExtendBy(0, 1000);
                                                }
                                                Segment2D.IntersectionLineInternal(segOfOffest, extLine, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                                {
                                                    mina = distT;
                                                    nF = ip;
                                                    pBeam = null;
                                                }
                                            }
                                            else if (upRightBeam.Item1 != null)
                                            {
                                                // upRightBeam takes the reversed flag mapping, as
                                                // leftBeam does at the end side.
                                                var extLine = (Segment2D)upRightBeam.Item4.Clone();
                                                if (upRightBeam.Item2)
                                                {
                                                    extLine.ExtendBy(0, 1000);
                                                }
                                                else
                                                {
                                                    extLine.ExtendBy(1000, 0);
                                                }
                                                Segment2D.IntersectionLineInternal(segOfOffest, extLine, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                                {
                                                    mina = distT;
                                                    nF = ip;
                                                    pBeam = null;
                                                }
                                            }
                                            // With no hit, the new start is P0 of the offset copy.
                                            if (nF == null)
                                            {
                                                nF = newBeamOffset.P0;
                                            }

                                            // Side beams are edited at the start only when no
                                            // brother stopped the start ray. An upBeam node moves
                                            // to nF only when nF projects at its ends: at or
                                            // before 0 with Item2 set, or at or beyond 1. With
                                            // Item2 clear, a point before 0 moves nothing, and a
                                            // point projecting strictly inside (0,1) moves neither
                                            // node.
                                            if (upBeam.Item1 != null && pBeam == null)
                                            {
                                                // Example: for upBeam on (0,0)–(0,1000) with Item2
                                                // set, nF at (0,−100) lies before the start, so
                                                // ClosestPointTo gives 0 or less and the start node
                                                // moves to (0,−100); nF at (0,1100) gives 1 or more
                                                // and moves the end node instead; nF at (0,500)
                                                // leaves the beam as it is.
                                                if (upBeam.Item2 && upBeam.Item4.ClosestPointTo(new Point2D(nF.X, nF.Y)) <= 0)
                                                {
                                                    // SetPosition moves a node to the given plan point on this
                                                    // storey. The first node is moved for a start-side
                                                    // joint and the second node otherwise.
                                                    upBeam.Item1.GetStartEndpoint().SetPosition(trim.scene.Spec, nF.X, nF.Y);
                                                }
                                                else if (upBeam.Item4.ClosestPointTo(new Point2D(nF.X, nF.Y)) >= 1)
                                                {
                                                    upBeam.Item1.GetEndEndpoint().SetPosition(trim.scene.Spec, nF.X, nF.Y);
                                                }
                                            }
                                            else if (upBeam.Item1 == null && upRightBeam.Item1 != null && pBeam == null)
                                            {
                                                // With no upBeam but an upRightBeam, BuildBeam on
                                                // selBeam makes a beam from the anchor's old start
                                                // P0 to nF, taking upRightBeam's cached end heads
                                                // and the anchor's first connection rule, and
                                                // MergeFrom puts it into upRightBeam. firstBeam was
                                                // taken before any merge, so P0 is the unmoved
                                                // start.
                                                var sVb = selBeam.BuildBeam(firstBeam.P0.X, firstBeam.P0.Y, nF.X, nF.Y, upRightBeam.Item1.GetStartEndpoint().GetCachedHead(), upRightBeam.Item1.GetEndEndpoint().GetCachedHead(),
                                                    0, 0, anchor.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                                upRightBeam.Item1.MergeFrom(sVb);
                                            }
                                            // The same trim or extend step at the far end, moving
                                            // the matching node of the side beam onto the new end.
                                            if (rightBeam.Item1 != null && nRBeam == null)
                                            {
                                                // As at the start, rightBeam changes only when nRF
                                                // projects at or past one of its ends, and a point
                                                // strictly inside leaves both of its nodes where
                                                // they are.
                                                if (rightBeam.Item2 && rightBeam.Item4.ClosestPointTo(new Point2D(nRF.X, nRF.Y)) <= 0)
                                                {
                                                    rightBeam.Item1.GetStartEndpoint().SetPosition(trim.scene.Spec, nRF.X, nRF.Y);
                                                }
                                                else if (rightBeam.Item4.ClosestPointTo(new Point2D(nRF.X, nRF.Y)) >= 1)
                                                {
                                                    rightBeam.Item1.GetEndEndpoint().SetPosition(trim.scene.Spec, nRF.X, nRF.Y);
                                                }
                                            }
                                            else if (rightBeam.Item1 == null && leftBeam.Item1 != null && nRBeam == null)
                                            {
                                                // Without a rightBeam, leftBeam receives a beam from
                                                // the anchor's old end P1 to nRF, mirroring the
                                                // upRightBeam case at the start.
                                                var sVb = selBeam.BuildBeam(firstBeam.P1.X, firstBeam.P1.Y, nRF.X, nRF.Y, leftBeam.Item1.GetStartEndpoint().GetCachedHead(), leftBeam.Item1.GetEndEndpoint().GetCachedHead(),
                                                    0, 0, anchor.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                                leftBeam.Item1.MergeFrom(sVb);
                                            }
                                            {
                                                // The anchor is rebuilt last, from nF to nRF with
                                                // its own cached end heads, and this step runs
                                                // whether or not any side beam was edited. If
                                                // neither ray met anything, the anchor simply spans
                                                // newBeamOffset from P0 to P1.
                                                var sVb = selBeam.BuildBeam(nF.X, nF.Y, nRF.X, nRF.Y, anchor.GetStartEndpoint().GetCachedHead(), anchor.GetEndEndpoint().GetCachedHead(),
                                                    0, 0, anchor.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                                anchor.MergeFrom(sVb);
                                            }
                                        }
                                        else
                                        {
                                            // Without AutoAlign the anchor is rebuilt on the
                                            // offset copy from P0 to P1, and the side roles found
                                            // under SideBeams are not used at all.
                                            var sVb = selBeam.BuildBeam(newBeamOffset.P0.X, newBeamOffset.P0.Y, newBeamOffset.P1.X, newBeamOffset.P1.Y, anchor.GetStartEndpoint().GetCachedHead(), anchor.GetEndEndpoint().GetCachedHead(),
                                                0, 0, anchor.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                            anchor.MergeFrom(sVb);
                                        }
                                        // Recalculate runs on the anchor only with DeleteOrigin
                                        // on, after its merge, for both the aligned rebuild and
                                        // the plain one.
                                        if (ToggleState.DeleteOrigin)
                                        {
                                            anchor.Recalculate();
                                        }
                                    }
                                }
                            }
                        }
                        else if (story != null && context.entity != null)
                        {
                            // Fallback when the picked items do not include the story but the
                            // first search found a beam. The search runs again over the story's
                            // children that are NodeMerger and HasSameKey, this time with no
                            // distance limit.
                            var nearest = new NearestSelection { Context = context };
                            // The type test inside the filter means Cast<NodeMerger> cannot throw.
                            // candidates stays a lazy query, and it is enumerated again by the
                            // loop and by each side and brother query below.
                            var candidates = story.GetOwnerNode().GetChildren().Where(item => item is NodeMerger node && node.HasSameKey()).Cast<NodeMerger>();
                            nearest.Anchor = null;
                            // Starting from double.MaxValue accepts any distance; the projection
                            // must still lie strictly inside (0,1).
                            var nearestDist = double.MaxValue;
                            foreach (var beam in candidates)
                            {
                                var element = new CandidateElement { entity = beam };
                                var currStory = MBuilding.ujj().Where(element.IsInSelection).FirstOrDefault();
                                var beamSegment = new Segment2D(beam.GetStartEndpoint().ComputeOffsetX(currStory, ApplyReshapers), beam.GetStartEndpoint().ComputeOffsetY(currStory, ApplyReshapers),
                                    beam.GetEndEndpoint().ComputeOffsetX(currStory, ApplyReshapers), beam.GetEndEndpoint().ComputeOffsetY(currStory, ApplyReshapers));
                                var distance = testPoint2D.DistanceTo(beamSegment);
                                var closestUParameter = beamSegment.Project(testPoint2D);
                                if (distance < nearestDist && closestUParameter > 0 && closestUParameter < 1)
                                {
                                    nearestDist = distance;
                                    nearest.Anchor = beam;
                                }
                            }
                            // Three gates: a beam was found, the pick lies more than 1e-05 from
                            // it, and the value's magnitude is strictly above 1, so ±1 is refused
                            // here. With the pick off the beam line, tan × (pick − P0) is not
                            // zero, so Normalize below has a direction to work with.
                            if (nearest.Anchor != null && nearestDist > 1e-05 && Math.Abs(numericRange.ValueDouble) > 1)
                            {
                                // matcher plays the part that trim has in the first path: Storey
                                // is the first ujj entry that IsInSameGroup accepts, and Reference
                                // is the anchor's plan segment, both set before its helpers run.
                                var matcher = new ConnectionMatcher { Owner = nearest };
                                matcher.Storey = MBuilding.ujj().Where(matcher.Owner.IsInSameGroup).FirstOrDefault();
                                var anchor = matcher.Owner.Anchor;
                                matcher.Reference = new Segment2D(anchor.GetStartEndpoint().ComputeOffsetX(matcher.Storey, ApplyReshapers), anchor.GetStartEndpoint().ComputeOffsetY(matcher.Storey, ApplyReshapers),
                                    anchor.GetEndEndpoint().ComputeOffsetX(matcher.Storey, ApplyReshapers), anchor.GetEndEndpoint().ComputeOffsetY(matcher.Storey, ApplyReshapers));
                                var firstBeam = matcher.Reference;
                                var tan = new Vector3D(firstBeam.Tan().X, firstBeam.Tan().Y);

                                var distVec = new Vector3D(testPoint2D.X - firstBeam.P0.X, testPoint2D.Y - firstBeam.P0.Y);
                                var cross = Vector3D.Cross(tan, distVec);
                                cross.Normalize();
                                // Same side rule as in the first path: the signed distance is
                                // −Z·value, so a value of 250 with the pick on the right offsets
                                // by +250.
                                var newBeamOffset = firstBeam.Offset(-cross.Z * numericRange.ValueDouble);
                                (NodeMerger, bool, double, Segment2D) upBeam = default, upRightBeam = default, rightBeam = default,
                                    leftBeam = default;
                                // Side roles are gathered from the candidates that
                                // IsNeighborOnSameFloor accepts, with matcher's helpers building
                                // the tuples; the B-suffixed filters with ReadAngleD and
                                // ReadAngleE pick upBeam and upRightBeam.
                                if (ToggleState.SideBeams)
                                {
                                    var others = candidates.Where(matcher.Owner.IsNeighborOnSameFloor).Select(matcher.BuildEntryWithSegment).ToArray();
                                    var startHits = others.Where(matcher.StartPointMatches).Select(matcher.AngleAtStart).ToArray();
                                    var startEndHits = others.Where(matcher.StartMatchesEnd).Select(matcher.ReversedAngleAtStart).ToArray();
                                    var endStartHits = others.Where(matcher.EndPointMatches).Select(matcher.AngleAtEnd).ToArray();
                                    var endHits = others.Where(matcher.EndMatchesEnd).Select(matcher.ReversedAngleAtEnd).ToArray();

                                    upBeam = startHits.Concat(startEndHits).Where(AngleFilters.Shared.IsInPositiveDiagonalB).OrderBy(AngleFilters.Shared.ReadAngleD).FirstOrDefault();
                                    upRightBeam = startHits.Concat(startEndHits).Where(AngleFilters.Shared.IsInNegativeDiagonalB).OrderBy(AngleFilters.Shared.ReadAngleE).LastOrDefault();
                                    // rightBeam orders directly by Item3 here, so it is the
                                    // end-side hit with the largest angle in (π/4, 3π/4); an angle
                                    // of 2.0 beats one of 1.0. leftBeam comes through
                                    // IsInNegativeDiagonalC and ReadAngleF.
                                    rightBeam = endStartHits.Concat(endHits).Where(p => p.Item3 > Math.PI / 4.0 && p.Item3 < 3 * Math.PI / 4).OrderBy(p => p.Item3).LastOrDefault();
                                    leftBeam = endStartHits.Concat(endHits).Where(AngleFilters.Shared.IsInNegativeDiagonalC).OrderBy(AngleFilters.Shared.ReadAngleF).FirstOrDefault();

                                    var selBeamTan = firstBeam.Tan();
                                    var testTan = new Segment2D(firstBeam.P0, testPoint2D).Tan();
                                    selBeamTan.Normalize();
                                    testTan.Normalize();
                                    var ang = Vector2D.SignedAngleBetween(selBeamTan, testTan);
                                    // A negative signed angle exchanges up with upRight and right
                                    // with left, as in the first path.
                                    if (ang < 0)
                                    {
                                        var temp = upBeam;
                                        upBeam = upRightBeam;
                                        upRightBeam = temp;
                                        var temp2 = rightBeam;
                                        rightBeam = leftBeam;
                                        leftBeam = temp2;
                                    }
                                }
                                // The AutoAlign construction matches the first path: the foot
                                // moves by value toward the pick, the rays reach max(2·length,
                                // 1000) both ways, and the brothers come from candidates through
                                // IsNeighborOnSameLine.
                                if (ToggleState.AutoAlign)
                                {
                                    var param5 = firstBeam.ClosestPointTo(testPoint2D);
                                    var nPt = firstBeam.PointAt(param5);
                                    var crossTemp = Vector3D.Cross(tan, cross);
                                    crossTemp.Normalize();
                                    nPt.TransformBy(new Translation(-numericRange.ValueDouble * crossTemp));
                                    var seg1 = nPt.Clone() as Point2D;
                                    var seg2 = nPt.Clone() as Point2D;
                                    var exD = Math.Max(2 * firstBeam.Length, 1000);
                                    seg1.TransformBy(new Translation(-exD * tan));
                                    seg2.TransformBy(new Translation(exD * tan));
                                    var segOfOffest = new Segment2D(nPt, seg1);
                                    var segOfOffest2 = new Segment2D(nPt, seg2);

                                    var brothers = candidates.Where(matcher.Owner.IsNeighborOnSameLine).Select(matcher.BuildEntryForSegment).ToArray();

                                    NodeMerger pBeam = null;
                                    NodeMerger nRBeam = null;
                                    var ming = double.MaxValue;
                                    Point2D nRF = null;
                                    // End-ray search as before; a hit exactly at nPt, with distT
                                    // 0, is accepted, because only negative values are refused.
                                    foreach (var brother in brothers)
                                    {
                                        Segment2D.IntersectionLineInternal(segOfOffest2, brother.Item2, out var distT, out var u, out var ip);
                                        if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                        {
                                            ming = distT;
                                            nRF = ip;
                                            nRBeam = brother.Item1;
                                        }
                                    }
                                    // Only one side beam is tried at the end side; leftBeam is
                                    // consulted only when rightBeam is absent, whatever their
                                    // distances.
                                    if (rightBeam.Item1 != null)
                                    {
                                        var extLine = (Segment2D)rightBeam.Item4.Clone();
                                        if (rightBeam.Item2)
                                        {
                                            extLine.ExtendBy(1000, 0);
                                        }
                                        else
                                        {
                                            extLine.ExtendBy(0, 1000);
                                        }
                                        Segment2D.IntersectionLineInternal(segOfOffest2, extLine, out var distT, out var u, out var ip);
                                        if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                        {
                                            ming = distT;
                                            nRF = ip;
                                            nRBeam = null;
                                        }
                                    }
                                    else if (leftBeam.Item1 != null)
                                    {
                                        var extLine = (Segment2D)leftBeam.Item4.Clone();
                                        if (leftBeam.Item2)
                                        {
                                            extLine.ExtendBy(0, 1000);
                                        }
                                        else
                                        {
                                            extLine.ExtendBy(1000, 0);
                                        }
                                        Segment2D.IntersectionLineInternal(segOfOffest2, extLine, out var distT, out var u, out var ip);
                                        if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                        {
                                            ming = distT;
                                            nRF = ip;
                                            nRBeam = null;
                                        }
                                    }
                                    // With no accepted hit, nRF falls back to P1 of newBeamOffset.
                                    if (nRF == null)
                                    {
                                        nRF = newBeamOffset.P1;
                                    }

                                    var mina = double.MaxValue;
                                    Point2D nF = null;
                                    // The start ray uses mina and pBeam exactly as the end ray
                                    // uses ming and nRBeam.
                                    foreach (var brother in brothers)
                                    {
                                        Segment2D.IntersectionLineInternal(segOfOffest, brother.Item2, out var distT, out var u, out var ip);
                                        if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                        {
                                            mina = distT;
                                            nF = ip;
                                            pBeam = brother.Item1;
                                        }
                                    }
                                    // upBeam is tried first and upRightBeam only without it; a
                                    // winning extension hit clears pBeam, which opens the side
                                    // edits below.
                                    if (upBeam.Item1 != null)
                                    {
                                        var extLine = (Segment2D)upBeam.Item4.Clone();
                                        if (upBeam.Item2)
                                        {
                                            extLine.ExtendBy(1000, 0);
                                        }
                                        else
                                        {
                                            extLine.ExtendBy(0, 1000);
                                        }
                                        Segment2D.IntersectionLineInternal(segOfOffest, extLine, out var distT, out var u, out var ip);
                                        if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                        {
                                            mina = distT;
                                            nF = ip;
                                            pBeam = null;
                                        }
                                    }
                                    else if (upRightBeam.Item1 != null)
                                    {
                                        var extLine = (Segment2D)upRightBeam.Item4.Clone();
                                        if (upRightBeam.Item2)
                                        {
                                            extLine.ExtendBy(0, 1000);
                                        }
                                        else
                                        {
                                            extLine.ExtendBy(1000, 0);
                                        }
                                        Segment2D.IntersectionLineInternal(segOfOffest, extLine, out var distT, out var u, out var ip);
                                        if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                        {
                                            mina = distT;
                                            nF = ip;
                                            pBeam = null;
                                        }
                                    }
                                    if (nF == null)
                                    {
                                        nF = newBeamOffset.P0;
                                    }

                                    // Node moves here pass matcher.Storey.Spec to SetPosition, the
                                    // storey found for the anchor.
                                    if (upBeam.Item1 != null && pBeam == null)
                                    {
                                        if (upBeam.Item2 && upBeam.Item4.ClosestPointTo(new Point2D(nF.X, nF.Y)) <= 0)
                                        {
                                            upBeam.Item1.GetStartEndpoint().SetPosition(matcher.Storey.Spec, nF.X, nF.Y);
                                        }
                                        else if (upBeam.Item4.ClosestPointTo(new Point2D(nF.X, nF.Y)) >= 1)
                                        {
                                            upBeam.Item1.GetEndEndpoint().SetPosition(matcher.Storey.Spec, nF.X, nF.Y);
                                        }
                                    }
                                    else if (upBeam.Item1 == null && upRightBeam.Item1 != null && pBeam == null)
                                    {
                                        // Here the link beam is built by the beam's own owner
                                        // (GetSourceInfo), not by the storey loop variable as in the first
                                        // path.
                                        var sVb = anchor.GetSourceInfo().BuildBeam(firstBeam.P0.X, firstBeam.P0.Y, nF.X, nF.Y, upRightBeam.Item1.GetStartEndpoint().GetCachedHead(), upRightBeam.Item1.GetEndEndpoint().GetCachedHead(),
                                            0, 0, anchor.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                        upRightBeam.Item1.MergeFrom(sVb);
                                    }
                                    // End-side edits are guarded by nRBeam being null, just as the
                                    // start side is guarded by pBeam.
                                    if (rightBeam.Item1 != null && nRBeam == null)
                                    {
                                        if (rightBeam.Item2 && rightBeam.Item4.ClosestPointTo(new Point2D(nRF.X, nRF.Y)) <= 0)
                                        {
                                            rightBeam.Item1.GetStartEndpoint().SetPosition(matcher.Storey.Spec, nRF.X, nRF.Y);
                                        }
                                        else if (rightBeam.Item4.ClosestPointTo(new Point2D(nRF.X, nRF.Y)) >= 1)
                                        {
                                            rightBeam.Item1.GetEndEndpoint().SetPosition(matcher.Storey.Spec, nRF.X, nRF.Y);
                                        }
                                    }
                                    else if (rightBeam.Item1 == null && leftBeam.Item1 != null && nRBeam == null)
                                    {
                                        // leftBeam's link runs from the anchor's old end P1 to
                                        // nRF.
                                        var sVb = anchor.GetSourceInfo().BuildBeam(firstBeam.P1.X, firstBeam.P1.Y, nRF.X, nRF.Y, leftBeam.Item1.GetStartEndpoint().GetCachedHead(), leftBeam.Item1.GetEndEndpoint().GetCachedHead(),
                                            0, 0, anchor.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                        leftBeam.Item1.MergeFrom(sVb);
                                    }
                                    {
                                        // The anchor is rebuilt from nF to nRF by its
                                        // GetSourceInfo() builder, keeping its cached end heads
                                        // and its first connection rule.
                                        var sVb = anchor.GetSourceInfo().BuildBeam(nF.X, nF.Y, nRF.X, nRF.Y, anchor.GetStartEndpoint().GetCachedHead(), anchor.GetEndEndpoint().GetCachedHead(),
                                            0, 0, anchor.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                        anchor.MergeFrom(sVb);
                                    }
                                }
                                else
                                {
                                    // Plain rebuild on the offset copy when AutoAlign is off.
                                    var sVb = anchor.GetSourceInfo().BuildBeam(newBeamOffset.P0.X, newBeamOffset.P0.Y, newBeamOffset.P1.X, newBeamOffset.P1.Y, anchor.GetStartEndpoint().GetCachedHead(), anchor.GetEndEndpoint().GetCachedHead(),
                                        0, 0, anchor.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                    anchor.MergeFrom(sVb);
                                }
                                // With DeleteOrigin on, Recalculate runs after the merge.
                                if (ToggleState.DeleteOrigin)
                                {
                                    anchor.Recalculate();
                                }
                            }
                        }
                    }
                    else if (story != null && emptyDescriptors.Length != 0)
                    {
                        // Preselection mode: the stored beams are moved relative to the pick. all
                        // is a lazy query over MBuilding.GetAllItems(), mapped through GetLevelOf
                        // and filtered by IsActiveItemB, so each Where over it below walks the
                        // model again at that moment, and the Cast throws if an accepted item is
                        // not a NodeMerger.
                        var all = MBuilding.GetAllItems().Select(AngleFilters.Shared.GetLevelOf).Where(AngleFilters.Shared.IsActiveItemB).Cast<NodeMerger>();
                        foreach (var selected in emptyDescriptors)
                        {
                            // host wraps the stored beam, connection takes as its storey the first
                            // ujj entry that HasMatchingKind accepts, and beam is read back
                            // through connection.Resolver.
                            var host = new ElementHost { owner = this, entity = selected };
                            var connection = new ElementConnection { Resolver = host };
                            connection.Storey = MBuilding.ujj().Where(connection.Resolver.HasMatchingKind).FirstOrDefault();
                            var beam = connection.Resolver.entity;
                            // When the picked items contain story, the full rebuild runs inside
                            // the loop below; otherwise the else branch does the same work once
                            // for this beam, using connection.Storey.
                            if (beam != null && entity.GetItems() != null && entity.GetItems().Contains(story))
                            {
                                // The body runs once per distinct owner node of the picked items,
                                // each time reading the beam's plan segment through
                                // connector.Builder.Storey.
                                foreach (var element in entity.GetItems().Select(item => item.GetOwnerNode()).Distinct())
                                {
                                    var connector = new EndpointConnector { Builder = connection };
                                    var storey = connector.Builder.Storey;
                                    var d = new Segment2D(beam.GetStartEndpoint().ComputeOffsetX(storey, ApplyReshapers), beam.GetStartEndpoint().ComputeOffsetY(storey, ApplyReshapers),
                                        beam.GetEndEndpoint().ComputeOffsetX(storey, ApplyReshapers), beam.GetEndEndpoint().ComputeOffsetY(storey, ApplyReshapers));

                                    // dist is the unsigned distance from the pick to the beam, and
                                    // dist + value is the total shift. Example: beam on y = 0 and
                                    // pick (400,300): value 0 gives 300, equal to the pick's
                                    // distance; value 100 gives 400; value −300 gives 0, which the
                                    // gate below refuses.
                                    var dist = testPoint2D.DistanceTo(d);
                                    // A total shift under 1 in magnitude skips the beam. Unlike
                                    // nearest-beam mode, the value here is added to the pick's
                                    // distance rather than used alone.
                                    if (!(Math.Abs(dist + numericRange.ValueDouble) < 1))
                                    {
                                        connector.Reference = new Segment2D(beam.GetStartEndpoint().ComputeOffsetX(storey, ApplyReshapers), beam.GetStartEndpoint().ComputeOffsetY(storey, ApplyReshapers),
                                            beam.GetEndEndpoint().ComputeOffsetX(storey, ApplyReshapers), beam.GetEndEndpoint().ComputeOffsetY(storey, ApplyReshapers));
                                        var firstBeam = connector.Reference;
                                        var tan = new Vector3D(firstBeam.Tan().X, firstBeam.Tan().Y);

                                        var distVec = new Vector3D(testPoint2D.X - firstBeam.P0.X, testPoint2D.Y - firstBeam.P0.Y);
                                        var cross = Vector3D.Cross(tan, distVec);
                                        cross.Normalize();
                                        // The side sign is the same −Z rule, now applied to dist +
                                        // value: with the pick on the left and a total of 400,
                                        // Offset receives −400.
                                        var newBeamOffset = firstBeam.Offset(-cross.Z * (dist + numericRange.ValueDouble));
                                        (NodeMerger, bool, double, Segment2D) upBeam = default, upRightBeam = default, rightBeam = default,
                                            leftBeam = default;
                                        if (ToggleState.SideBeams)
                                        {
                                            // Side candidates are the items of all that
                                            // IsOtherSameKindAndSubKind accepts, paired with
                                            // segments by MakeSegmentFromStarts; connector's
                                            // helpers then sort them into the four hit sets.
                                            var others = all.Where(connection.Resolver.IsOtherSameKindAndSubKind).Select(connection.MakeSegmentFromStarts).ToArray();
                                            var startHits = others.Where(connector.StartMatchesStart).Select(connector.AngleAtStart).ToArray();
                                            var startEndHits = others.Where(connector.StartMatchesEnd).Select(connector.ReversedAngleAtStart).ToArray();
                                            var endStartHits = others.Where(connector.EndMatchesStart).Select(connector.AddMidpointHit).ToArray();
                                            var endHits = others.Where(connector.IsStartMatch).Select(connector.AddEndHit).ToArray();

                                            // upBeam orders by Item3 directly, so it is the
                                            // accepted start-side hit with the smallest angle; the
                                            // other three roles use their own filters with
                                            // ReadAngleG, ReadAngleH and ReadAngleI.
                                            upBeam = startHits.Concat(startEndHits).Where(AngleFilters.Shared.IsInPositiveDiagonalC).OrderBy(p => p.Item3).FirstOrDefault();
                                            upRightBeam = startHits.Concat(startEndHits).Where(AngleFilters.Shared.IsInNegativeDiagonalD).OrderBy(AngleFilters.Shared.ReadAngleG).LastOrDefault();
                                            rightBeam = endStartHits.Concat(endHits).Where(AngleFilters.Shared.IsInPositiveDiagonalD).OrderBy(AngleFilters.Shared.ReadAngleH).LastOrDefault();
                                            leftBeam = endStartHits.Concat(endHits).Where(AngleFilters.Shared.IsInNegativeDiagonalE).OrderBy(AngleFilters.Shared.ReadAngleI).FirstOrDefault();

                                            var selBeamTan = firstBeam.Tan();
                                            var testTan = new Segment2D(firstBeam.P0, testPoint2D).Tan();
                                            selBeamTan.Normalize();
                                            testTan.Normalize();
                                            // Same swap rule; it runs only inside SideBeams, so
                                            // with SideBeams off the roles stay default whatever
                                            // the angle.
                                            var ang = Vector2D.SignedAngleBetween(selBeamTan, testTan);
                                            if (ang < 0)
                                            {
                                                var temp = upBeam;
                                                upBeam = upRightBeam;
                                                upRightBeam = temp;
                                                var temp2 = rightBeam;
                                                rightBeam = leftBeam;
                                                leftBeam = temp2;
                                            }
                                        }
                                        // The aligned construction shifts the foot by dist +
                                        // value, so with value 0 nPt lands at the pick's distance
                                        // on the pick's side: foot (400,0) and pick (400,300) give
                                        // nPt (400,300).
                                        if (ToggleState.AutoAlign)
                                        {
                                            var param5 = firstBeam.ClosestPointTo(testPoint2D);
                                            var nPt = firstBeam.PointAt(param5);
                                            var crossTemp = Vector3D.Cross(tan, cross);
                                            crossTemp.Normalize();
                                            nPt.TransformBy(new Translation(-(dist + numericRange.ValueDouble) * crossTemp));
                                            var seg1 = nPt.Clone() as Point2D;
                                            var seg2 = nPt.Clone() as Point2D;
                                            var exD = Math.Max(2 * firstBeam.Length, 1000);
                                            seg1.TransformBy(new Translation(-exD * tan));
                                            seg2.TransformBy(new Translation(exD * tan));
                                            var segOfOffest = new Segment2D(nPt, seg1);
                                            var segOfOffest2 = new Segment2D(nPt, seg2);

                                            // brothers here are the items of all that both
                                            // IsSameKind and IsOtherSubKind accept, paired with
                                            // plan segments by MakeSegmentFromStartEnds.
                                            var brothers = all.Where(connection.Resolver.IsSameKind).Where(connection.Resolver.IsOtherSubKind)
                                                .Select(connection.MakeSegmentFromStartEnds).ToArray();

                                            NodeMerger pBeam = null;
                                            NodeMerger nRBeam = null;
                                            var ming = double.MaxValue;
                                            Point2D nRF = null;
                                            // The end ray keeps the nearest brother as in the
                                            // other paths; with two hits at distT 40, the one
                                            // enumerated first stays, since a tie is not strictly
                                            // smaller.
                                            foreach (var brother in brothers)
                                            {
                                                Segment2D.IntersectionLineInternal(segOfOffest2, brother.Item2, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                                {
                                                    ming = distT;
                                                    nRF = ip;
                                                    nRBeam = brother.Item1;
                                                }
                                            }
                                            // rightBeam is tried before leftBeam, lengthened by
                                            // 1000 at the end chosen by Item2.
                                            if (rightBeam.Item1 != null)
                                            {
                                                var extLine = (Segment2D)rightBeam.Item4.Clone();
                                                if (rightBeam.Item2)
                                                {
                                                    extLine.ExtendBy(1000, 0);
                                                }
                                                else
                                                {
                                                    extLine.ExtendBy(0, 1000);
                                                }
                                                Segment2D.IntersectionLineInternal(segOfOffest2, extLine, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                                {
                                                    ming = distT;
                                                    nRF = ip;
                                                    nRBeam = null;
                                                }
                                            }
                                            else if (leftBeam.Item1 != null)
                                            {
                                                var extLine = (Segment2D)leftBeam.Item4.Clone();
                                                if (leftBeam.Item2)
                                                {
                                                    extLine.ExtendBy(0, 1000);
                                                }
                                                else
                                                {
                                                    extLine.ExtendBy(1000, 0);
                                                }
                                                Segment2D.IntersectionLineInternal(segOfOffest2, extLine, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                                {
                                                    ming = distT;
                                                    nRF = ip;
                                                    nRBeam = null;
                                                }
                                            }
                                            // Fallback end: P1 of the offset copy.
                                            if (nRF == null)
                                            {
                                                nRF = newBeamOffset.P1;
                                            }

                                            var mina = double.MaxValue;
                                            Point2D nF = null;
                                            // The start ray repeats the search with mina and
                                            // pBeam.
                                            foreach (var brother in brothers)
                                            {
                                                Segment2D.IntersectionLineInternal(segOfOffest, brother.Item2, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                                {
                                                    mina = distT;
                                                    nF = ip;
                                                    pBeam = brother.Item1;
                                                }
                                            }
                                            // upBeam first, upRightBeam only without it, each with
                                            // the 1000 lengthening.
                                            if (upBeam.Item1 != null)
                                            {
                                                var extLine = (Segment2D)upBeam.Item4.Clone();
                                                if (upBeam.Item2)
                                                {
                                                    extLine.ExtendBy(1000, 0);
                                                }
                                                else
                                                {
                                                    extLine.ExtendBy(0, 1000);
                                                }
                                                Segment2D.IntersectionLineInternal(segOfOffest, extLine, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                                {
                                                    mina = distT;
                                                    nF = ip;
                                                    pBeam = null;
                                                }
                                            }
                                            else if (upRightBeam.Item1 != null)
                                            {
                                                var extLine = (Segment2D)upRightBeam.Item4.Clone();
                                                if (upRightBeam.Item2)
                                                {
                                                    extLine.ExtendBy(0, 1000);
                                                }
                                                else
                                                {
                                                    extLine.ExtendBy(1000, 0);
                                                }
                                                Segment2D.IntersectionLineInternal(segOfOffest, extLine, out var distT, out var u, out var ip);
                                                if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                                {
                                                    mina = distT;
                                                    nF = ip;
                                                    pBeam = null;
                                                }
                                            }
                                            if (nF == null)
                                            {
                                                nF = newBeamOffset.P0;
                                            }

                                            // Node moves here use storey.Spec, the storey that
                                            // connection found for the stored beam.
                                            if (upBeam.Item1 != null && pBeam == null)
                                            {
                                                if (upBeam.Item2 && upBeam.Item4.ClosestPointTo(new Point2D(nF.X, nF.Y)) <= 0)
                                                {
                                                    upBeam.Item1.GetStartEndpoint().SetPosition(storey.Spec, nF.X, nF.Y);
                                                }
                                                else if (upBeam.Item4.ClosestPointTo(new Point2D(nF.X, nF.Y)) >= 1)
                                                {
                                                    upBeam.Item1.GetEndEndpoint().SetPosition(storey.Spec, nF.X, nF.Y);
                                                }
                                            }
                                            else if (upBeam.Item1 == null && upRightBeam.Item1 != null && pBeam == null)
                                            {
                                                // Links and the final rebuild come from the stored
                                                // beam's GetSourceInfo() builder, with its first
                                                // connection rule.
                                                var sVb = beam.GetSourceInfo().BuildBeam(firstBeam.P0.X, firstBeam.P0.Y, nF.X, nF.Y, upRightBeam.Item1.GetStartEndpoint().GetCachedHead(), upRightBeam.Item1.GetEndEndpoint().GetCachedHead(),
                                                    0, 0, beam.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                                upRightBeam.Item1.MergeFrom(sVb);
                                            }
                                            if (rightBeam.Item1 != null && nRBeam == null)
                                            {
                                                if (rightBeam.Item2 && rightBeam.Item4.ClosestPointTo(new Point2D(nRF.X, nRF.Y)) <= 0)
                                                {
                                                    rightBeam.Item1.GetStartEndpoint().SetPosition(storey.Spec, nRF.X, nRF.Y);
                                                }
                                                else if (rightBeam.Item4.ClosestPointTo(new Point2D(nRF.X, nRF.Y)) >= 1)
                                                {
                                                    rightBeam.Item1.GetEndEndpoint().SetPosition(storey.Spec, nRF.X, nRF.Y);
                                                }
                                            }
                                            else if (rightBeam.Item1 == null && leftBeam.Item1 != null && nRBeam == null)
                                            {
                                                var sVb = beam.GetSourceInfo().BuildBeam(firstBeam.P1.X, firstBeam.P1.Y, nRF.X, nRF.Y, leftBeam.Item1.GetStartEndpoint().GetCachedHead(), leftBeam.Item1.GetEndEndpoint().GetCachedHead(),
                                                    0, 0, beam.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                                leftBeam.Item1.MergeFrom(sVb);
                                            }
                                            {
                                                // The stored beam is rebuilt from nF to nRF with its
                                                // own cached end heads.
                                                var sVb = beam.GetSourceInfo().BuildBeam(nF.X, nF.Y, nRF.X, nRF.Y, beam.GetStartEndpoint().GetCachedHead(), beam.GetEndEndpoint().GetCachedHead(),
                                                    0, 0, beam.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                                beam.MergeFrom(sVb);
                                            }
                                        }
                                        else
                                        {
                                            // Plain rebuild on the offset copy when AutoAlign is
                                            // off.
                                            var sVb = beam.GetSourceInfo().BuildBeam(newBeamOffset.P0.X, newBeamOffset.P0.Y, newBeamOffset.P1.X, newBeamOffset.P1.Y, beam.GetStartEndpoint().GetCachedHead(), beam.GetEndEndpoint().GetCachedHead(),
                                                0, 0, beam.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                            beam.MergeFrom(sVb);
                                        }
                                        // With DeleteOrigin on, Recalculate runs on the stored
                                        // beam after its merge.
                                        if (ToggleState.DeleteOrigin)
                                        {
                                            beam.Recalculate();
                                        }
                                    }
                                }
                            }
                            else if (story != null)
                            {
                                // Picked items without story: the stored beam is still moved,
                                // once, using connection.Storey directly; edge then stands in for
                                // connector and reaches the resolver through owner.
                                var storey = connection.Storey;
                                var d = new Segment2D(beam.GetStartEndpoint().ComputeOffsetX(storey, ApplyReshapers), beam.GetStartEndpoint().ComputeOffsetY(storey, ApplyReshapers),
                                    beam.GetEndEndpoint().ComputeOffsetX(storey, ApplyReshapers), beam.GetEndEndpoint().ComputeOffsetY(storey, ApplyReshapers));

                                // Same distance and gate as the loop above: dist + value must
                                // reach 1 in magnitude.
                                var dist = testPoint2D.DistanceTo(d);
                                if (!(Math.Abs(dist + numericRange.ValueDouble) < 1))
                                {
                                    var edge = new EdgeFrameContext { owner = connection };
                                    edge.segment = new Segment2D(beam.GetStartEndpoint().ComputeOffsetX(storey, ApplyReshapers), beam.GetStartEndpoint().ComputeOffsetY(storey, ApplyReshapers),
                                        beam.GetEndEndpoint().ComputeOffsetX(storey, ApplyReshapers), beam.GetEndEndpoint().ComputeOffsetY(storey, ApplyReshapers));
                                    var firstBeam = edge.segment;
                                    var tan = new Vector3D(firstBeam.Tan().X, firstBeam.Tan().Y);

                                    var distVec = new Vector3D(testPoint2D.X - firstBeam.P0.X, testPoint2D.Y - firstBeam.P0.Y);
                                    var cross = Vector3D.Cross(tan, distVec);
                                    cross.Normalize();
                                    var newBeamOffset = firstBeam.Offset(-cross.Z * (dist + numericRange.ValueDouble));
                                    (NodeMerger, bool, double, Segment2D) upBeam = default, upRightBeam = default, rightBeam = default,
                                        leftBeam = default;
                                    if (ToggleState.SideBeams)
                                    {
                                        // Side candidates pass IsOtherSameKindAndSubKindCheck and
                                        // get segments from MakeSegmentFromEndStarts; edge's
                                        // helpers sort them into the four hit sets.
                                        var others = all.Where(edge.owner.Resolver.IsOtherSameKindAndSubKindCheck).Select(edge.owner.MakeSegmentFromEndStarts).ToArray();
                                        var startHits = others.Where(edge.IsStartMatch).Select(edge.CreateStartTrim).ToArray();
                                        var startEndHits = others.Where(edge.IsStartEndMatch).Select(edge.CreateEndTrim).ToArray();
                                        var endStartHits = others.Where(edge.IsEndStartMatch).Select(edge.CreateStartTrimRepeat).ToArray();
                                        var endHits = others.Where(edge.IsEndMatch).Select(edge.CreateEndTrimRepeat).ToArray();

                                        upBeam = startHits.Concat(startEndHits).Where(AngleFilters.Shared.IsInPositiveDiagonalE).OrderBy(AngleFilters.Shared.ReadAngleJ).FirstOrDefault();
                                        // upRightBeam orders directly by Item3 here, so it is the
                                        // start-side hit with the largest angle that
                                        // IsInNegativeDiagonalF accepts.
                                        upRightBeam = startHits.Concat(startEndHits).Where(AngleFilters.Shared.IsInNegativeDiagonalF).OrderBy(p => p.Item3).LastOrDefault();
                                        rightBeam = endStartHits.Concat(endHits).Where(AngleFilters.Shared.IsInPositiveDiagonalF).OrderBy(AngleFilters.Shared.ReadAngleK).LastOrDefault();
                                        // leftBeam needs an angle strictly between −3π/4 and −π/4,
                                        // about −2.356 to −0.785, and is the first after ordering
                                        // by ReadAngleL.
                                        leftBeam = endStartHits.Concat(endHits).Where(p => p.Item3 < -Math.PI / 4.0 && p.Item3 > -3 * Math.PI / 4).OrderBy(AngleFilters.Shared.ReadAngleL).FirstOrDefault();

                                        var selBeamTan = firstBeam.Tan();
                                        var testTan = new Segment2D(firstBeam.P0, testPoint2D).Tan();
                                        selBeamTan.Normalize();
                                        testTan.Normalize();
                                        var ang = Vector2D.SignedAngleBetween(selBeamTan, testTan);
                                        if (ang < 0)
                                        {
                                            var temp = upBeam;
                                            upBeam = upRightBeam;
                                            upRightBeam = temp;
                                            var temp2 = rightBeam;
                                            rightBeam = leftBeam;
                                            leftBeam = temp2;
                                        }
                                    }
                                    // AutoAlign as above, with the foot shifted by dist + value
                                    // toward the pick.
                                    if (ToggleState.AutoAlign)
                                    {
                                        var param5 = firstBeam.ClosestPointTo(testPoint2D);
                                        var nPt = firstBeam.PointAt(param5);
                                        var crossTemp = Vector3D.Cross(tan, cross);
                                        crossTemp.Normalize();
                                        nPt.TransformBy(new Translation(-(dist + numericRange.ValueDouble) * crossTemp));
                                        var seg1 = nPt.Clone() as Point2D;
                                        var seg2 = nPt.Clone() as Point2D;
                                        var exD = Math.Max(2 * firstBeam.Length, 1000);
                                        seg1.TransformBy(new Translation(-exD * tan));
                                        seg2.TransformBy(new Translation(exD * tan));
                                        var segOfOffest = new Segment2D(nPt, seg1);
                                        var segOfOffest2 = new Segment2D(nPt, seg2);

                                        // brothers pass IsSameKindCheck and IsOtherSubKindCheck
                                        // and get their segments from MakeSegmentFromEnds.
                                        var brothers = all.Where(edge.owner.Resolver.IsSameKindCheck).Where(edge.owner.Resolver.IsOtherSubKindCheck)
                                            .Select(edge.owner.MakeSegmentFromEnds).ToArray();

                                        NodeMerger pBeam = null;
                                        NodeMerger nRBeam = null;
                                        var ming = double.MaxValue;
                                        Point2D nRF = null;
                                        // End-ray search: smallest non-negative distT with u in
                                        // [0,1].
                                        foreach (var brother in brothers)
                                        {
                                            Segment2D.IntersectionLineInternal(segOfOffest2, brother.Item2, out var distT, out var u, out var ip);
                                            if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                            {
                                                ming = distT;
                                                nRF = ip;
                                                nRBeam = brother.Item1;
                                            }
                                        }
                                        if (rightBeam.Item1 != null)
                                        {
                                            var extLine = (Segment2D)rightBeam.Item4.Clone();
                                            if (rightBeam.Item2)
                                            {
                                                extLine.ExtendBy(1000, 0);
                                            }
                                            else
                                            {
                                                extLine.ExtendBy(0, 1000);
                                            }
                                            Segment2D.IntersectionLineInternal(segOfOffest2, extLine, out var distT, out var u, out var ip);
                                            if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                            {
                                                ming = distT;
                                                nRF = ip;
                                                nRBeam = null;
                                            }
                                        }
                                        else if (leftBeam.Item1 != null)
                                        {
                                            var extLine = (Segment2D)leftBeam.Item4.Clone();
                                            if (leftBeam.Item2)
                                            {
                                                extLine.ExtendBy(0, 1000);
                                            }
                                            else
                                            {
                                                extLine.ExtendBy(1000, 0);
                                            }
                                            Segment2D.IntersectionLineInternal(segOfOffest2, extLine, out var distT, out var u, out var ip);
                                            if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < ming)
                                            {
                                                ming = distT;
                                                nRF = ip;
                                                nRBeam = null;
                                            }
                                        }
                                        // Fallback end: P1 of the offset copy.
                                        if (nRF == null)
                                        {
                                            nRF = newBeamOffset.P1;
                                        }

                                        var mina = double.MaxValue;
                                        Point2D nF = null;
                                        foreach (var brother in brothers)
                                        {
                                            Segment2D.IntersectionLineInternal(segOfOffest, brother.Item2, out var distT, out var u, out var ip);
                                            if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                            {
                                                mina = distT;
                                                nF = ip;
                                                pBeam = brother.Item1;
                                            }
                                        }
                                        if (upBeam.Item1 != null)
                                        {
                                            var extLine = (Segment2D)upBeam.Item4.Clone();
                                            if (upBeam.Item2)
                                            {
                                                extLine.ExtendBy(1000, 0);
                                            }
                                            else
                                            {
                                                extLine.ExtendBy(0, 1000);
                                            }
                                            Segment2D.IntersectionLineInternal(segOfOffest, extLine, out var distT, out var u, out var ip);
                                            if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                            {
                                                mina = distT;
                                                nF = ip;
                                                pBeam = null;
                                            }
                                        }
                                        else if (upRightBeam.Item1 != null)
                                        {
                                            var extLine = (Segment2D)upRightBeam.Item4.Clone();
                                            if (upRightBeam.Item2)
                                            {
                                                extLine.ExtendBy(0, 1000);
                                            }
                                            else
                                            {
                                                extLine.ExtendBy(1000, 0);
                                            }
                                            Segment2D.IntersectionLineInternal(segOfOffest, extLine, out var distT, out var u, out var ip);
                                            if (!(distT < 0) && !(u < 0) && !(u > 1) && distT < mina)
                                            {
                                                mina = distT;
                                                nF = ip;
                                                pBeam = null;
                                            }
                                        }
                                        if (nF == null)
                                        {
                                            nF = newBeamOffset.P0;
                                        }

                                        // Start-side edits happen only when no brother stopped the
                                        // start ray, with the same projection tests on upBeam.
                                        if (upBeam.Item1 != null && pBeam == null)
                                        {
                                            if (upBeam.Item2 && upBeam.Item4.ClosestPointTo(new Point2D(nF.X, nF.Y)) <= 0)
                                            {
                                                upBeam.Item1.GetStartEndpoint().SetPosition(storey.Spec, nF.X, nF.Y);
                                            }
                                            else if (upBeam.Item4.ClosestPointTo(new Point2D(nF.X, nF.Y)) >= 1)
                                            {
                                                upBeam.Item1.GetEndEndpoint().SetPosition(storey.Spec, nF.X, nF.Y);
                                            }
                                        }
                                        else if (upBeam.Item1 == null && upRightBeam.Item1 != null && pBeam == null)
                                        {
                                            // Link from the old start P0 to nF, merged into
                                            // upRightBeam.
                                            var sVb = beam.GetSourceInfo().BuildBeam(firstBeam.P0.X, firstBeam.P0.Y, nF.X, nF.Y, upRightBeam.Item1.GetStartEndpoint().GetCachedHead(), upRightBeam.Item1.GetEndEndpoint().GetCachedHead(),
                                                0, 0, beam.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                            upRightBeam.Item1.MergeFrom(sVb);
                                        }
                                        if (rightBeam.Item1 != null && nRBeam == null)
                                        {
                                            if (rightBeam.Item2 && rightBeam.Item4.ClosestPointTo(new Point2D(nRF.X, nRF.Y)) <= 0)
                                            {
                                                rightBeam.Item1.GetStartEndpoint().SetPosition(storey.Spec, nRF.X, nRF.Y);
                                            }
                                            else if (rightBeam.Item4.ClosestPointTo(new Point2D(nRF.X, nRF.Y)) >= 1)
                                            {
                                                rightBeam.Item1.GetEndEndpoint().SetPosition(storey.Spec, nRF.X, nRF.Y);
                                            }
                                        }
                                        else if (rightBeam.Item1 == null && leftBeam.Item1 != null && nRBeam == null)
                                        {
                                            var sVb = beam.GetSourceInfo().BuildBeam(firstBeam.P1.X, firstBeam.P1.Y, nRF.X, nRF.Y, leftBeam.Item1.GetStartEndpoint().GetCachedHead(), leftBeam.Item1.GetEndEndpoint().GetCachedHead(),
                                                0, 0, beam.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                            leftBeam.Item1.MergeFrom(sVb);
                                        }
                                        {
                                            // Final rebuild of the stored beam from nF to nRF.
                                            var sVb = beam.GetSourceInfo().BuildBeam(nF.X, nF.Y, nRF.X, nRF.Y, beam.GetStartEndpoint().GetCachedHead(), beam.GetEndEndpoint().GetCachedHead(),
                                                0, 0, beam.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                            beam.MergeFrom(sVb);
                                        }
                                    }
                                    else
                                    {
                                        var sVb = beam.GetSourceInfo().BuildBeam(newBeamOffset.P0.X, newBeamOffset.P0.Y, newBeamOffset.P1.X, newBeamOffset.P1.Y, beam.GetStartEndpoint().GetCachedHead(), beam.GetEndEndpoint().GetCachedHead(),
                                            0, 0, beam.GetCommand().ConnectionRules.FirstOrDefault(), false, false, true, string.Empty);
                                        beam.MergeFrom(sVb);
                                    }
                                    // With DeleteOrigin on, Recalculate runs after the merge.
                                    if (ToggleState.DeleteOrigin)
                                    {
                                        beam.Recalculate();
                                    }
                                }
                            }
                        }
                    }
                    // Any processed pick ends with Normal and clears panelItems, whether or not a
                    // beam was changed; its edits stay in the model unless Cancel later restores
                    // StartRestorePoint.
                    em.SetEnabled(true);
                    panelItems = null;
                    return CommandResult.Normal;
                }
                // GetFirstKind() was null: nothing was edited, panelItems is still cleared, and
                // Continue is returned.
                em.SetEnabled(true);
                panelItems = null;
                return CommandResult.Continue;
            }
        }
        // Ok returns Normal without touching the model, so every edit from the picks is kept.
        if (em.GetCommand() == CommonCommandsDa.Ok)
        {
            em.SetEnabled(true);
            return CommandResult.Normal;
        }
        // Cancel undoes all the picks since Offset in one step, not only the last one.
        if (em.GetCommand() == CommonCommandsDa.Cancel)
        {
            nrt().RestoreSnapshot(StartRestorePoint);
            em.SetEnabled(true);
            return CommandResult.Normal;
        }
        // RightClick returns Normal and keeps the edits, the same as Ok.
        if (em.GetCommand() == CommonCommandsDa.RightClick)
        {
            em.SetEnabled(true);
            return CommandResult.Normal;
        }
        // Any other command, and a PointTwoD whose parameter is not a ProfileSpec, ends here with
        // Normal.
        return CommandResult.Normal;
    }
}
