/*
 * Builds a set of Annotation2 combinations for one name prefix from the command's layer and plot
 * fields, and can wrap them in two envelope annotations. Each layer or plot is added only when its
 * field is non-null. Nine primaries are built in sequence. The first five each get three clones
 * turned by ApplyDirection. The last four get three or seven clones whose factors are altered by
 * substitution triples passed to CloneCombination. Every primary and clone goes into a local list
 * in creation order, nodes from CollectNodes gather in a second list, and one running counter
 * numbers every name, so creation order fixes each suffix.
 */
using System.Collections.Generic;
using System.Linq;

partial class AnnotationToolCommand : EntityBase
{
    /// <summary>
    /// Builds every combination for one prefix. designRatio is only compared with 0.35 to choose
    /// the base-layer factors in the last four groups. factorX and factorY feed the linked and
    /// cross plot factors there and set their signs in the clones. addEnvelopes decides whether the
    /// two envelope annotations are made at the end. The method returns nothing; its results are
    /// the Annotation2 objects it constructs.
    /// </summary>
    private void BuildStructure(string prefix, double designRatio, double factorX, double factorY, double extraFactor, bool addEnvelopes)
    {
        // Runs before any layer or plot field is read, so every null check below sees the state
        // left by this call.
        ResolveCallSites();
        // Exact double equality: only a designRatio that is bit-for-bit the double 0.35 takes the
        // 1.41 and 0.69 branches. A computed value such as 0.35000000000000003 falls through to
        // 1.2 and 0.9.
        bool isBaseRatio = designRatio == 0.35;
        // Never reassigned, so every CloneCombination call below receives false for this argument.
        bool shareFlag = false;
        // Collects each numbered primary and clone in creation order, one Add per counter
        // increment. Entry i therefore carries name suffix i+1. It ends with 36 entries when
        // LinkedPlotB and LinkedPlotD are both null, 44 when only one is present, and 52 when both
        // are.
        List<Annotation2> ds = new List<Annotation2>();
        // Gathers the nodes returned by CollectNodes for every primary and for the first twenty
        // directed clones. The last four groups pass it into CloneCombination instead of
        // collecting their clones' nodes here.
        List<Annotation2> expList = new List<Annotation2>();

        // Unlike the numbered primaries, this one is built with constructor flags (false, false,
        // true, false) and gets no counter suffix. It is never added to ds or expList, so neither
        // envelope includes it.
        var dss = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733528), false, false, true, false, AnnotationFlags.LinearAdd, false, false, false);
        // Each present base layer joins with factor 1 and both trailing flags false. An absent
        // layer is skipped, which leaves the combination with fewer components rather than
        // failing.
        if (BaseLayerOne != null)
        {
            dss.AddComponent(BaseLayerOne, 1, false, false);
        }
        if (BaseLayerTwo != null)
        {
            dss.AddComponent(BaseLayerTwo, 1, false, false);
        }
        if (BaseLayerThree != null)
        {
            dss.AddComponent(BaseLayerThree, 1, false, false);
        }
        if (BaseLayerFour != null)
        {
            dss.AddComponent(BaseLayerFour, 1, false, false);
        }

        // Same constructor flags as dss. It holds the four base layers, then the four ghost layers
        // and the cover layer, all with factor 1. Like dss it stays outside ds and the envelopes.
        var dssLive = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733522), false, false, true, false, AnnotationFlags.LinearAdd, false, false, false);
        if (BaseLayerOne != null)
        {
            dssLive.AddComponent(BaseLayerOne, 1, false, false);
        }
        if (BaseLayerTwo != null)
        {
            dssLive.AddComponent(BaseLayerTwo, 1, false, false);
        }
        if (BaseLayerThree != null)
        {
            dssLive.AddComponent(BaseLayerThree, 1, false, false);
        }
        if (BaseLayerFour != null)
        {
            dssLive.AddComponent(BaseLayerFour, 1, false, false);
        }
        // The ghost and cover layers are what set this combination apart from dss. Each is still
        // optional and skipped when null.
        if (GhostLayerOne != null)
        {
            dssLive.AddComponent(GhostLayerOne, 1, false, false);
        }
        if (GhostLayerTwo != null)
        {
            dssLive.AddComponent(GhostLayerTwo, 1, false, false);
        }
        if (GhostLayerThree != null)
        {
            dssLive.AddComponent(GhostLayerThree, 1, false, false);
        }
        if (GhostLayerFour != null)
        {
            dssLive.AddComponent(GhostLayerFour, 1, false, false);
        }
        if (CoverLayer != null)
        {
            dssLive.AddComponent(CoverLayer, 1, false, false);
        }

        // Starts at 1 and is post-incremented in every numbered name. pz gets suffix 1 and its
        // clones 2 to 4, pp gets 5, ppp 9, pppp 13, ppppy 17 and ppet 21. After that the suffixes
        // depend on which optional clone blocks run.
        int lineCounter = 1;
        // Reused for each primary's CollectNodes result so that it can be null-checked before
        // being appended to expList.
        IEnumerable<Annotation2> pz0 = null;

        // Every numbered primary uses constructor flags (false, true, false, false) with
        // AnnotationFlags.LinearAdd. The name is prefix plus a decoded string plus the counter,
        // here 1.
        var pz = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733540) + lineCounter++, false, true, false, false, AnnotationFlags.LinearAdd, false, false, false);
        if (BaseLayerOne != null)
        {
            // In this first group the base layers take 1.4 with the last flag true. The marker
            // plots below take 1.6 with it false.
            pz.AddComponent(BaseLayerOne, 1.4, false, true);
        }
        if (BaseLayerTwo != null)
        {
            pz.AddComponent(BaseLayerTwo, 1.4, false, true);
        }
        if (BaseLayerThree != null)
        {
            pz.AddComponent(BaseLayerThree, 1.4, false, true);
        }
        if (BaseLayerFour != null)
        {
            pz.AddComponent(BaseLayerFour, 1.4, false, true);
        }
        // The four marker plots join every numbered primary. Only in the last four groups do their
        // factors differ from 1.6.
        if (MarkerPlotB != null)
        {
            pz.AddComponent(MarkerPlotB, 1.6, false, false);
        }
        if (MarkerPlotC != null)
        {
            pz.AddComponent(MarkerPlotC, 1.6, false, false);
        }
        if (MarkerPlotD != null)
        {
            pz.AddComponent(MarkerPlotD, 1.6, false, false);
        }
        if (MarkerPlotE != null)
        {
            pz.AddComponent(MarkerPlotE, 1.6, false, false);
        }

        // The primary goes into ds before its clones, so each group appears as primary then its
        // three directed copies.
        ds.Add(pz);
        // Nodes are collected from the primary before ApplyDirection is called on it, so they
        // reflect its undirected state. A null result is skipped rather than appended.
        pz0 = CollectNodes(pz, false);
        if (pz0 != null)
        {
            expList.AddRange(pz0);
        }
        // The first clone takes suffix 2. This group passes null where the last four groups pass
        // expList, and shareFlag is false.
        ds.Add(CloneCombination(pz, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        // The three clones get (true, -1), (false, 1) and (false, -1). The primary itself gets
        // (true, 1) at the end, so the four members cover all four flag and sign pairs.
        ApplyDirection(ds.Last(), true, -1);
        // CollectNodes runs after ApplyDirection, so whatever it reads from the clone already
        // reflects the direction just set.
        expList.AddRange(CollectNodes(ds.Last(), false));

        // Second clone, suffix 3, made from pz, which has still not had its own direction applied.
        ds.Add(CloneCombination(pz, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        // The false flag with sign +1 distinguishes this clone from the first, which used true
        // with -1.
        ApplyDirection(ds.Last(), false, 1);
        expList.AddRange(CollectNodes(ds.Last(), false));

        // Third clone, suffix 4, completing the four members of this group.
        ds.Add(CloneCombination(pz, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        // Uses the false flag with sign -1, the last pair not yet taken by pz or its first two
        // clones.
        ApplyDirection(ds.Last(), false, -1);
        expList.AddRange(CollectNodes(ds.Last(), false));
        // Runs only after all three clones are made and pz's nodes are collected. Moving it
        // earlier would change what CloneCombination and CollectNodes read from pz.
        ApplyDirection(pz, true, 1);
        //
        var pp = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733540) + lineCounter++, false, true, false, false, AnnotationFlags.LinearAdd, false, false, false);
        // Second primary, suffix 5. Base layers take 1.2 instead of 1.4. Ghost and cover layers
        // join at 1.6 and TopLayer at 0.5, all with the last flag true, and the markers follow at
        // 1.6.
        if (BaseLayerOne != null)
        {
            pp.AddComponent(BaseLayerOne, 1.2, false, true);
        }
        if (BaseLayerTwo != null)
        {
            pp.AddComponent(BaseLayerTwo, 1.2, false, true);
        }
        if (BaseLayerThree != null)
        {
            pp.AddComponent(BaseLayerThree, 1.2, false, true);
        }
        if (BaseLayerFour != null)
        {
            pp.AddComponent(BaseLayerFour, 1.2, false, true);
        }
        // Ghost layers join here but not in pz, which is what separates this group's factor set
        // from the first.
        if (GhostLayerOne != null)
        {
            pp.AddComponent(GhostLayerOne, 1.6, false, true);
        }
        if (GhostLayerTwo != null)
        {
            pp.AddComponent(GhostLayerTwo, 1.6, false, true);
        }
        if (GhostLayerThree != null)
        {
            pp.AddComponent(GhostLayerThree, 1.6, false, true);
        }
        if (GhostLayerFour != null)
        {
            pp.AddComponent(GhostLayerFour, 1.6, false, true);
        }
        if (CoverLayer != null)
        {
            pp.AddComponent(CoverLayer, 1.6, false, true);
        }
        // TopLayer appears at 0.5 here and at 1.6 in pppp, the only change in that slot between
        // those two groups.
        if (TopLayer != null)
        {
            pp.AddComponent(TopLayer, 0.5, false, true);
        }
        if (MarkerPlotB != null)
        {
            pp.AddComponent(MarkerPlotB, 1.6, false, false);
        }
        if (MarkerPlotC != null)
        {
            pp.AddComponent(MarkerPlotC, 1.6, false, false);
        }
        if (MarkerPlotD != null)
        {
            pp.AddComponent(MarkerPlotD, 1.6, false, false);
        }
        if (MarkerPlotE != null)
        {
            pp.AddComponent(MarkerPlotE, 1.6, false, false);
        }
        // Same steps as the pz group: add, collect, three clones with (true,-1), (false,1),
        // (false,-1), then direct the primary.
        ds.Add(pp);
        pz0 = CollectNodes(pp, false);
        if (pz0 != null)
        {
            expList.AddRange(pz0);
        }
        // Clone suffixes 6, 7 and 8 come from the three increments in this group.
        ds.Add(CloneCombination(pp, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        ApplyDirection(ds.Last(), true, -1);
        expList.AddRange(CollectNodes(ds.Last(), false));

        ds.Add(CloneCombination(pp, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        // Second pp clone, direction (false, 1), nodes appended right after.
        ApplyDirection(ds.Last(), false, 1);
        expList.AddRange(CollectNodes(ds.Last(), false));

        // Third pp clone, direction (false, -1), the last of this group's copies.
        ds.Add(CloneCombination(pp, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        ApplyDirection(ds.Last(), false, -1);
        expList.AddRange(CollectNodes(ds.Last(), false));
        // As with pz, the primary's own direction is applied last.
        ApplyDirection(pp, true, 1);

        // Third primary, suffix 9. It matches pp except that GhostLayerFive takes TopLayer's slot
        // at the same 0.5 factor.
        var ppp = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733540) + lineCounter++, false, true, false, false, AnnotationFlags.LinearAdd, false, false, false);
        if (BaseLayerOne != null)
        {
            ppp.AddComponent(BaseLayerOne, 1.2, false, true);
        }
        if (BaseLayerTwo != null)
        {
            ppp.AddComponent(BaseLayerTwo, 1.2, false, true);
        }
        if (BaseLayerThree != null)
        {
            ppp.AddComponent(BaseLayerThree, 1.2, false, true);
        }
        if (BaseLayerFour != null)
        {
            ppp.AddComponent(BaseLayerFour, 1.2, false, true);
        }
        if (GhostLayerOne != null)
        {
            ppp.AddComponent(GhostLayerOne, 1.6, false, true);
        }
        if (GhostLayerTwo != null)
        {
            ppp.AddComponent(GhostLayerTwo, 1.6, false, true);
        }
        if (GhostLayerThree != null)
        {
            ppp.AddComponent(GhostLayerThree, 1.6, false, true);
        }
        if (GhostLayerFour != null)
        {
            ppp.AddComponent(GhostLayerFour, 1.6, false, true);
        }
        if (CoverLayer != null)
        {
            ppp.AddComponent(CoverLayer, 1.6, false, true);
        }
        // GhostLayerFive stands in for TopLayer here and in ppppy. Only the two ppet families use
        // TopLayer again, at 0.2.
        if (GhostLayerFive != null)
        {
            ppp.AddComponent(GhostLayerFive, 0.5, false, true);
        }
        if (MarkerPlotB != null)
        {
            ppp.AddComponent(MarkerPlotB, 1.6, false, false);
        }
        if (MarkerPlotC != null)
        {
            ppp.AddComponent(MarkerPlotC, 1.6, false, false);
        }
        if (MarkerPlotD != null)
        {
            ppp.AddComponent(MarkerPlotD, 1.6, false, false);
        }
        if (MarkerPlotE != null)
        {
            ppp.AddComponent(MarkerPlotE, 1.6, false, false);
        }
        //
        ds.Add(ppp);
        // The null check guards only the primary's result; clone results below are appended
        // directly.
        pz0 = CollectNodes(ppp, false);
        if (pz0 != null)
        {
            expList.AddRange(pz0);
        }
        // Clone suffixes 10 to 12, using the same three direction pairs as before.
        ds.Add(CloneCombination(ppp, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        ApplyDirection(ds.Last(), true, -1);
        expList.AddRange(CollectNodes(ds.Last(), false));

        ds.Add(CloneCombination(ppp, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        // Second ppp clone with direction (false, 1).
        ApplyDirection(ds.Last(), false, 1);
        expList.AddRange(CollectNodes(ds.Last(), false));

        // Third ppp clone with direction (false, -1).
        ds.Add(CloneCombination(ppp, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        ApplyDirection(ds.Last(), false, -1);
        expList.AddRange(CollectNodes(ds.Last(), false));
        // Final direction for ppp, applied once its clones exist.
        ApplyDirection(ppp, true, 1);
        //
        var pppp = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733540) + lineCounter++, false, true, false, false, AnnotationFlags.LinearAdd, false, false, false);
        // Fourth primary, suffix 13. Base layers stay at 1.2. Ghost layers alternate 1, 0.5, 1,
        // 0.5, the cover layer is 1, and TopLayer rises to 1.6.
        if (BaseLayerOne != null)
        {
            pppp.AddComponent(BaseLayerOne, 1.2, false, true);
        }
        if (BaseLayerTwo != null)
        {
            pppp.AddComponent(BaseLayerTwo, 1.2, false, true);
        }
        if (BaseLayerThree != null)
        {
            pppp.AddComponent(BaseLayerThree, 1.2, false, true);
        }
        if (BaseLayerFour != null)
        {
            pppp.AddComponent(BaseLayerFour, 1.2, false, true);
        }
        // Odd-numbered ghost layers take 1 and even-numbered ones 0.5. The two ppet families
        // repeat the same pattern.
        if (GhostLayerOne != null)
        {
            pppp.AddComponent(GhostLayerOne, 1, false, true);
        }
        if (GhostLayerTwo != null)
        {
            pppp.AddComponent(GhostLayerTwo, 0.5, false, true);
        }
        if (GhostLayerThree != null)
        {
            pppp.AddComponent(GhostLayerThree, 1, false, true);
        }
        if (GhostLayerFour != null)
        {
            pppp.AddComponent(GhostLayerFour, 0.5, false, true);
        }
        if (CoverLayer != null)
        {
            pppp.AddComponent(CoverLayer, 1, false, true);
        }
        // TopLayer at 1.6 here, compared with 0.5 in pp.
        if (TopLayer != null)
        {
            pppp.AddComponent(TopLayer, 1.6, false, true);
        }
        if (MarkerPlotB != null)
        {
            pppp.AddComponent(MarkerPlotB, 1.6, false, false);
        }
        if (MarkerPlotC != null)
        {
            pppp.AddComponent(MarkerPlotC, 1.6, false, false);
        }
        if (MarkerPlotD != null)
        {
            pppp.AddComponent(MarkerPlotD, 1.6, false, false);
        }
        if (MarkerPlotE != null)
        {
            pppp.AddComponent(MarkerPlotE, 1.6, false, false);
        }
        //
        ds.Add(pppp);
        pz0 = CollectNodes(pppp, false);
        if (pz0 != null)
        {
            expList.AddRange(pz0);
        }
        // First pppp clone with direction (true, -1).
        ds.Add(CloneCombination(pppp, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        ApplyDirection(ds.Last(), true, -1);
        expList.AddRange(CollectNodes(ds.Last(), false));

        ds.Add(CloneCombination(pppp, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        // Second pppp clone with direction (false, 1).
        ApplyDirection(ds.Last(), false, 1);
        expList.AddRange(CollectNodes(ds.Last(), false));

        ds.Add(CloneCombination(pppp, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        // Third pppp clone with direction (false, -1).
        ApplyDirection(ds.Last(), false, -1);
        expList.AddRange(CollectNodes(ds.Last(), false));
        // After this call ds holds 16 entries, and the next counter value is 17.
        ApplyDirection(pppp, true, 1);
        //
        var ppppy = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733540) + lineCounter++, false, true, false, false, AnnotationFlags.LinearAdd, false, false, false);
        // Fifth primary, suffix 17. It matches pppp except that GhostLayerFive takes TopLayer's
        // slot at 1.6.
        if (BaseLayerOne != null)
        {
            ppppy.AddComponent(BaseLayerOne, 1.2, false, true);
        }
        if (BaseLayerTwo != null)
        {
            ppppy.AddComponent(BaseLayerTwo, 1.2, false, true);
        }
        if (BaseLayerThree != null)
        {
            ppppy.AddComponent(BaseLayerThree, 1.2, false, true);
        }
        if (BaseLayerFour != null)
        {
            ppppy.AddComponent(BaseLayerFour, 1.2, false, true);
        }
        if (GhostLayerOne != null)
        {
            ppppy.AddComponent(GhostLayerOne, 1, false, true);
        }
        if (GhostLayerTwo != null)
        {
            ppppy.AddComponent(GhostLayerTwo, 0.5, false, true);
        }
        if (GhostLayerThree != null)
        {
            ppppy.AddComponent(GhostLayerThree, 1, false, true);
        }
        if (GhostLayerFour != null)
        {
            ppppy.AddComponent(GhostLayerFour, 0.5, false, true);
        }
        if (CoverLayer != null)
        {
            ppppy.AddComponent(CoverLayer, 1, false, true);
        }
        // GhostLayerFive at 1.6 mirrors TopLayer's 1.6 in pppp.
        if (GhostLayerFive != null)
        {
            ppppy.AddComponent(GhostLayerFive, 1.6, false, true);
        }
        if (MarkerPlotB != null)
        {
            ppppy.AddComponent(MarkerPlotB, 1.6, false, false);
        }
        if (MarkerPlotC != null)
        {
            ppppy.AddComponent(MarkerPlotC, 1.6, false, false);
        }
        if (MarkerPlotD != null)
        {
            ppppy.AddComponent(MarkerPlotD, 1.6, false, false);
        }
        if (MarkerPlotE != null)
        {
            ppppy.AddComponent(MarkerPlotE, 1.6, false, false);
        }
        //
        ds.Add(ppppy);
        pz0 = CollectNodes(ppppy, false);
        if (pz0 != null)
        {
            expList.AddRange(pz0);
        }
        // First ppppy clone with direction (true, -1).
        ds.Add(CloneCombination(ppppy, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        ApplyDirection(ds.Last(), true, -1);
        expList.AddRange(CollectNodes(ds.Last(), false));

        ds.Add(CloneCombination(ppppy, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        // Second ppppy clone with direction (false, 1).
        ApplyDirection(ds.Last(), false, 1);
        expList.AddRange(CollectNodes(ds.Last(), false));

        ds.Add(CloneCombination(ppppy, prefix + StringDecoder.GetString(994733540) + lineCounter++, null, shareFlag, false, false));
        // Third ppppy clone with direction (false, -1).
        ApplyDirection(ds.Last(), false, -1);
        expList.AddRange(CollectNodes(ds.Last(), false));
        // From here on, clones are varied through substitution triples rather than ApplyDirection.
        ApplyDirection(ppppy, true, 1);
        ////
        var ppet = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733540) + lineCounter++, false, true, false, false, AnnotationFlags.LinearAdd, false, false, false);
        // Sixth primary, suffix 21. Base layers take 1.41 when isBaseRatio holds, else 1.2, and
        // every AddComponent here passes false as the last flag. It also adds VerticalPlot, the
        // linked and cross plots, the pair plots, and markers weighted 1.6, 0.9, 1.6, 0.9.
        if (BaseLayerOne != null)
        {
            ppet.AddComponent(BaseLayerOne, isBaseRatio ? 1.41 : 1.2, false, false);
        }
        if (BaseLayerTwo != null)
        {
            ppet.AddComponent(BaseLayerTwo, isBaseRatio ? 1.41 : 1.2, false, false);
        }
        if (BaseLayerThree != null)
        {
            ppet.AddComponent(BaseLayerThree, isBaseRatio ? 1.41 : 1.2, false, false);
        }
        if (BaseLayerFour != null)
        {
            ppet.AddComponent(BaseLayerFour, isBaseRatio ? 1.41 : 1.2, false, false);
        }
        if (GhostLayerOne != null)
        {
            ppet.AddComponent(GhostLayerOne, 1, false, false);
        }
        if (GhostLayerTwo != null)
        {
            ppet.AddComponent(GhostLayerTwo, 0.5, false, false);
        }
        if (GhostLayerThree != null)
        {
            ppet.AddComponent(GhostLayerThree, 1, false, false);
        }
        if (GhostLayerFour != null)
        {
            ppet.AddComponent(GhostLayerFour, 0.5, false, false);
        }
        if (CoverLayer != null)
        {
            ppet.AddComponent(CoverLayer, 1, false, false);
        }
        // TopLayer drops to 0.2 in this group and in ppety.
        if (TopLayer != null)
        {
            ppet.AddComponent(TopLayer, 0.2, false, false);
        }
        if (VerticalPlot != null)
        {
            ppet.AddComponent(VerticalPlot, 1, false, false);
        }
        // LinkedPlotA carries the caller's factorX unchanged, including its sign. With factorX 1.2
        // it joins at 1.2, and the clones below use -1.2.
        if (LinkedPlotA != null)
        {
            ppet.AddComponent(LinkedPlotA, factorX, false, false);
        }
        // CrossPlotB takes three tenths of factorY; for factorY 2 that is 0.6, and clones that
        // negate it use -0.6.
        if (CrossPlotB != null)
        {
            ppet.AddComponent(CrossPlotB, factorY * 0.3, false, false);
        }
        // PairPlotA at 1.4 and PairPlotC at 0.42. ppety swaps these two factors between the pair
        // plots.
        if (PairPlotA != null)
        {
            ppet.AddComponent(PairPlotA, 1.4, false, false);
        }
        if (PairPlotC != null)
        {
            ppet.AddComponent(PairPlotC, 0.42, false, false);
        }
        // Markers B and D take 1.6 and C and E take 0.9. The clones swap the B/C weights and the
        // D/E weights according to sign.
        if (MarkerPlotB != null)
        {
            ppet.AddComponent(MarkerPlotB, 1.6, false, false);
        }
        if (MarkerPlotC != null)
        {
            ppet.AddComponent(MarkerPlotC, 0.9, false, false);
        }
        if (MarkerPlotD != null)
        {
            ppet.AddComponent(MarkerPlotD, 1.6, false, false);
        }
        if (MarkerPlotE != null)
        {
            ppet.AddComponent(MarkerPlotE, 0.9, false, false);
        }
        // No ApplyDirection call is made in this group or the next three; each variant comes from
        // the triples passed to CloneCombination.
        ds.Add(ppet);
        // Only the primary's nodes are collected in this group. Its clones receive expList as an
        // argument instead.
        pz0 = CollectNodes(ppet, false);
        if (pz0 != null)
        {
            expList.AddRange(pz0);
        }
        // Each triple lists a component, a component paired with it, and a number. Negating the
        // LinkedPlotA term goes with pairing PairPlotA to PairPlotB and swapping the B and C
        // marker weights. Here the terms are (-factorX, +factorY*0.3).
        ds.Add(CloneCombination(ppet, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotA, LinkedPlotA, -factorX),
            (CrossPlotB, CrossPlotB, factorY * 0.3),
            (PairPlotA, PairPlotB, 1.4),
            (PairPlotC, PairPlotC, 0.42),
            (MarkerPlotB, MarkerPlotB, 0.9),
            (MarkerPlotC, MarkerPlotC, 1.6),
            (MarkerPlotD, MarkerPlotD, 1.6),
            (MarkerPlotE, MarkerPlotE, 0.9)));
        // Signs (+factorX, -factorY*0.3). Negating the CrossPlotB term pairs PairPlotC with
        // PairPlotD and swaps the D and E marker weights, while PairPlotA stays paired with
        // itself.
        ds.Add(CloneCombination(ppet, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotA, LinkedPlotA, factorX),
            (CrossPlotB, CrossPlotB, -factorY * 0.3),
            (PairPlotA, PairPlotA, 1.4),
            (PairPlotC, PairPlotD, 0.42),
            (MarkerPlotB, MarkerPlotB, 1.6),
            (MarkerPlotC, MarkerPlotC, 0.9),
            (MarkerPlotD, MarkerPlotD, 0.9),
            (MarkerPlotE, MarkerPlotE, 1.6)));
        // Both terms negated, so both pair swaps and both marker swaps apply. With the primary's
        // (+,+) this covers all four sign pairs.
        ds.Add(CloneCombination(ppet, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotA, LinkedPlotA, -factorX),
            (CrossPlotB, CrossPlotB, -factorY * 0.3),
            (PairPlotA, PairPlotB, 1.4),
            (PairPlotC, PairPlotD, 0.42),
            (MarkerPlotB, MarkerPlotB, 0.9),
            (MarkerPlotC, MarkerPlotC, 1.6),
            (MarkerPlotD, MarkerPlotD, 0.9),
            (MarkerPlotE, MarkerPlotE, 1.6)));
        // Runs only when LinkedPlotB exists and adds four more clones pairing LinkedPlotA with
        // LinkedPlotB. That shifts later suffixes by four: ppety becomes 29 instead of 25.
        if (LinkedPlotB != null)
        {
            // Pairs LinkedPlotA with LinkedPlotB at +factorX, keeps CrossPlotB positive, and pairs
            // PairPlotA with PairPlotB.
            ds.Add(CloneCombination(ppet, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotA, LinkedPlotB, factorX),
                (CrossPlotB, CrossPlotB, factorY * 0.3),
                (PairPlotA, PairPlotB, 1.4),
                (PairPlotC, PairPlotC, 0.42),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6),
                (MarkerPlotD, MarkerPlotD, 1.6),
                (MarkerPlotE, MarkerPlotE, 0.9)));
            // Same as the clone above except that the linked factor is -factorX.
            ds.Add(CloneCombination(ppet, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotA, LinkedPlotB, -factorX),
                (CrossPlotB, CrossPlotB, factorY * 0.3),
                (PairPlotA, PairPlotB, 1.4),
                (PairPlotC, PairPlotC, 0.42),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6),
                (MarkerPlotD, MarkerPlotD, 1.6),
                (MarkerPlotE, MarkerPlotE, 0.9)));
            // +factorX with CrossPlotB negated, pairing PairPlotC with PairPlotD and using the
            // D/E-swapped marker weights.
            ds.Add(CloneCombination(ppet, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotA, LinkedPlotB, factorX),
                (CrossPlotB, CrossPlotB, -factorY * 0.3),
                (PairPlotA, PairPlotA, 1.4),
                (PairPlotC, PairPlotD, 0.42),
                (MarkerPlotB, MarkerPlotB, 1.6),
                (MarkerPlotC, MarkerPlotC, 0.9),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6)));
            // -factorX and CrossPlotB negated, with both pair plots swapped, the last of up to
            // seven ppet clones.
            ds.Add(CloneCombination(ppet, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotA, LinkedPlotB, -factorX),
                (CrossPlotB, CrossPlotB, -factorY * 0.3),
                (PairPlotA, PairPlotB, 1.4),
                (PairPlotC, PairPlotD, 0.42),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6)));
        }
        /////////
        var ppety = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733540) + lineCounter++, false, true, false, false, AnnotationFlags.LinearAdd, false, false, false);
        // Seventh primary, the counterpart of ppet. LinkedPlotC carries factorY and CrossPlotA
        // carries factorX*0.3, and the pair plot factors are exchanged: PairPlotA 0.42 and
        // PairPlotC 1.4. The base layers, ghost, cover, top, vertical and marker factors match
        // ppet.
        if (BaseLayerOne != null)
        {
            ppety.AddComponent(BaseLayerOne, isBaseRatio ? 1.41 : 1.2, false, false);
        }
        if (BaseLayerTwo != null)
        {
            ppety.AddComponent(BaseLayerTwo, isBaseRatio ? 1.41 : 1.2, false, false);
        }
        if (BaseLayerThree != null)
        {
            ppety.AddComponent(BaseLayerThree, isBaseRatio ? 1.41 : 1.2, false, false);
        }
        if (BaseLayerFour != null)
        {
            ppety.AddComponent(BaseLayerFour, isBaseRatio ? 1.41 : 1.2, false, false);
        }
        if (GhostLayerOne != null)
        {
            ppety.AddComponent(GhostLayerOne, 1, false, false);
        }
        if (GhostLayerTwo != null)
        {
            ppety.AddComponent(GhostLayerTwo, 0.5, false, false);
        }
        if (GhostLayerThree != null)
        {
            ppety.AddComponent(GhostLayerThree, 1, false, false);
        }
        if (GhostLayerFour != null)
        {
            ppety.AddComponent(GhostLayerFour, 0.5, false, false);
        }
        if (CoverLayer != null)
        {
            ppety.AddComponent(CoverLayer, 1, false, false);
        }
        if (TopLayer != null)
        {
            ppety.AddComponent(TopLayer, 0.2, false, false);
        }
        if (VerticalPlot != null)
        {
            ppety.AddComponent(VerticalPlot, 1, false, false);
        }
        // Here factorY goes in whole and factorX is scaled by 0.3, the reverse of ppet's
        // LinkedPlotA and CrossPlotB pair.
        if (LinkedPlotC != null)
        {
            ppety.AddComponent(LinkedPlotC, factorY, false, false);
        }
        if (CrossPlotA != null)
        {
            ppety.AddComponent(CrossPlotA, factorX * 0.3, false, false);
        }
        if (PairPlotA != null)
        {
            ppety.AddComponent(PairPlotA, 0.42, false, false);
        }
        if (PairPlotC != null)
        {
            ppety.AddComponent(PairPlotC, 1.4, false, false);
        }
        if (MarkerPlotB != null)
        {
            ppety.AddComponent(MarkerPlotB, 1.6, false, false);
        }
        if (MarkerPlotC != null)
        {
            ppety.AddComponent(MarkerPlotC, 0.9, false, false);
        }
        if (MarkerPlotD != null)
        {
            ppety.AddComponent(MarkerPlotD, 1.6, false, false);
        }
        if (MarkerPlotE != null)
        {
            ppety.AddComponent(MarkerPlotE, 0.9, false, false);
        }
        // Added to ds and collected like ppet; its clones again receive expList.
        ds.Add(ppety);
        pz0 = CollectNodes(ppety, false);
        if (pz0 != null)
        {
            expList.AddRange(pz0);
        }
        // Negating the LinkedPlotC term pairs PairPlotC with PairPlotD and swaps the D and E
        // marker weights. The triples list markers D and E before B and C, but each is still
        // matched by its own component.
        ds.Add(CloneCombination(ppety, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotC, LinkedPlotC, -factorY),
            (CrossPlotA, CrossPlotA, factorX * 0.3),
            (PairPlotC, PairPlotD, 1.4),
            (PairPlotA, PairPlotA, 0.42),
            (MarkerPlotD, MarkerPlotD, 0.9),
            (MarkerPlotE, MarkerPlotE, 1.6),
            (MarkerPlotB, MarkerPlotB, 1.6),
            (MarkerPlotC, MarkerPlotC, 0.9)));
        // Negating the CrossPlotA term pairs PairPlotA with PairPlotB and swaps the B and C marker
        // weights, the same rule ppet applies to its factorX term.
        ds.Add(CloneCombination(ppety, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotC, LinkedPlotC, factorY),
            (CrossPlotA, CrossPlotA, -factorX * 0.3),
            (PairPlotC, PairPlotC, 1.4),
            (PairPlotA, PairPlotB, 0.42),
            (MarkerPlotD, MarkerPlotD, 1.6),
            (MarkerPlotE, MarkerPlotE, 0.9),
            (MarkerPlotB, MarkerPlotB, 0.9),
            (MarkerPlotC, MarkerPlotC, 1.6)));
        // Both terms negated, so both pair swaps and both marker swaps apply.
        ds.Add(CloneCombination(ppety, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotC, LinkedPlotC, -factorY),
            (CrossPlotA, CrossPlotA, -factorX * 0.3),
            (PairPlotC, PairPlotD, 1.4),
            (PairPlotA, PairPlotB, 0.42),
            (MarkerPlotD, MarkerPlotD, 0.9),
            (MarkerPlotE, MarkerPlotE, 1.6),
            (MarkerPlotB, MarkerPlotB, 0.9),
            (MarkerPlotC, MarkerPlotC, 1.6)));
        // Runs only when LinkedPlotD exists and adds four clones pairing LinkedPlotC with
        // LinkedPlotD, moving every later suffix up by four.
        if (LinkedPlotD != null)
        {
            // +factorY with CrossPlotA positive, pairing PairPlotC with PairPlotD and using the
            // D/E-swapped marker weights.
            ds.Add(CloneCombination(ppety, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotC, LinkedPlotD, factorY),
                (CrossPlotA, CrossPlotA, factorX * 0.3),
                (PairPlotC, PairPlotD, 1.4),
                (PairPlotA, PairPlotA, 0.42),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6),
                (MarkerPlotB, MarkerPlotB, 1.6),
                (MarkerPlotC, MarkerPlotC, 0.9)));
            // Same as above except that the linked factor is -factorY.
            ds.Add(CloneCombination(ppety, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotC, LinkedPlotD, -factorY),
                (CrossPlotA, CrossPlotA, factorX * 0.3),
                (PairPlotC, PairPlotD, 1.4),
                (PairPlotA, PairPlotA, 0.42),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6),
                (MarkerPlotB, MarkerPlotB, 1.6),
                (MarkerPlotC, MarkerPlotC, 0.9)));
            // +factorY with CrossPlotA negated, pairing PairPlotA with PairPlotB and swapping the
            // B/C weights instead.
            ds.Add(CloneCombination(ppety, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotC, LinkedPlotD, factorY),
                (CrossPlotA, CrossPlotA, -factorX * 0.3),
                (PairPlotC, PairPlotC, 1.4),
                (PairPlotA, PairPlotB, 0.42),
                (MarkerPlotD, MarkerPlotD, 1.6),
                (MarkerPlotE, MarkerPlotE, 0.9),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6)));
            // -factorY and CrossPlotA negated, with both pair plots swapped.
            ds.Add(CloneCombination(ppety, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotC, LinkedPlotD, -factorY),
                (CrossPlotA, CrossPlotA, -factorX * 0.3),
                (PairPlotC, PairPlotD, 1.4),
                (PairPlotA, PairPlotB, 0.42),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6)));
        }
        /////////
        var ppetReduced = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733540) + lineCounter++, false, true, false, false, AnnotationFlags.LinearAdd, false, false, false);
        // Eighth primary, built from ppet's recipe without ghost, cover or top layers. Base layers
        // take 0.69 when isBaseRatio holds, else 0.9, and VerticalPlot is negated.
        if (BaseLayerOne != null)
        {
            ppetReduced.AddComponent(BaseLayerOne, isBaseRatio ? 0.69 : 0.9, false, false);
        }
        if (BaseLayerTwo != null)
        {
            ppetReduced.AddComponent(BaseLayerTwo, isBaseRatio ? 0.69 : 0.9, false, false);
        }
        if (BaseLayerThree != null)
        {
            ppetReduced.AddComponent(BaseLayerThree, isBaseRatio ? 0.69 : 0.9, false, false);
        }
        if (BaseLayerFour != null)
        {
            ppetReduced.AddComponent(BaseLayerFour, isBaseRatio ? 0.69 : 0.9, false, false);
        }
        // VerticalPlot at -1 is the only sign change relative to ppet among the components shared
        // by both.
        if (VerticalPlot != null)
        {
            ppetReduced.AddComponent(VerticalPlot, -1, false, false);
        }
        if (LinkedPlotA != null)
        {
            ppetReduced.AddComponent(LinkedPlotA, factorX, false, false);
        }
        if (CrossPlotB != null)
        {
            ppetReduced.AddComponent(CrossPlotB, factorY * 0.3, false, false);
        }
        if (PairPlotA != null)
        {
            ppetReduced.AddComponent(PairPlotA, 1.4, false, false);
        }
        if (PairPlotC != null)
        {
            ppetReduced.AddComponent(PairPlotC, 0.42, false, false);
        }
        if (MarkerPlotB != null)
        {
            ppetReduced.AddComponent(MarkerPlotB, 1.6, false, false);
        }
        if (MarkerPlotC != null)
        {
            ppetReduced.AddComponent(MarkerPlotC, 0.9, false, false);
        }
        if (MarkerPlotD != null)
        {
            ppetReduced.AddComponent(MarkerPlotD, 1.6, false, false);
        }
        if (MarkerPlotE != null)
        {
            ppetReduced.AddComponent(MarkerPlotE, 0.9, false, false);
        }
        // Same add, collect and clone sequence as ppet, with the same triples.
        ds.Add(ppetReduced);
        pz0 = CollectNodes(ppetReduced, false);
        if (pz0 != null)
        {
            expList.AddRange(pz0);
        }
        // Same triples as ppet's first clone, (-factorX, +factorY*0.3) with PairPlotA paired to
        // PairPlotB, applied to the reduced recipe.
        ds.Add(CloneCombination(ppetReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotA, LinkedPlotA, -factorX),
            (CrossPlotB, CrossPlotB, factorY * 0.3),
            (PairPlotA, PairPlotB, 1.4),
            (PairPlotC, PairPlotC, 0.42),
            (MarkerPlotB, MarkerPlotB, 0.9),
            (MarkerPlotC, MarkerPlotC, 1.6),
            (MarkerPlotD, MarkerPlotD, 1.6),
            (MarkerPlotE, MarkerPlotE, 0.9)));
        // Mirrors ppet's second clone: CrossPlotB negated and PairPlotC paired to PairPlotD.
        ds.Add(CloneCombination(ppetReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotA, LinkedPlotA, factorX),
            (CrossPlotB, CrossPlotB, -factorY * 0.3),
            (PairPlotA, PairPlotA, 1.4),
            (PairPlotC, PairPlotD, 0.42),
            (MarkerPlotB, MarkerPlotB, 1.6),
            (MarkerPlotC, MarkerPlotC, 0.9),
            (MarkerPlotD, MarkerPlotD, 0.9),
            (MarkerPlotE, MarkerPlotE, 1.6)));
        // Mirrors ppet's third clone with both terms negated.
        ds.Add(CloneCombination(ppetReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotA, LinkedPlotA, -factorX),
            (CrossPlotB, CrossPlotB, -factorY * 0.3),
            (PairPlotA, PairPlotB, 1.4),
            (PairPlotC, PairPlotD, 0.42),
            (MarkerPlotB, MarkerPlotB, 0.9),
            (MarkerPlotC, MarkerPlotC, 1.6),
            (MarkerPlotD, MarkerPlotD, 0.9),
            (MarkerPlotE, MarkerPlotE, 1.6)));
        // Gated on LinkedPlotB exactly as in the ppet group, so the two groups grow or shrink
        // together.
        if (LinkedPlotB != null)
        {
            // LinkedPlotB variant at +factorX, matching ppet's first optional clone.
            ds.Add(CloneCombination(ppetReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotA, LinkedPlotB, factorX),
                (CrossPlotB, CrossPlotB, factorY * 0.3),
                (PairPlotA, PairPlotB, 1.4),
                (PairPlotC, PairPlotC, 0.42),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6),
                (MarkerPlotD, MarkerPlotD, 1.6),
                (MarkerPlotE, MarkerPlotE, 0.9)));
            // LinkedPlotB variant at -factorX.
            ds.Add(CloneCombination(ppetReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotA, LinkedPlotB, -factorX),
                (CrossPlotB, CrossPlotB, factorY * 0.3),
                (PairPlotA, PairPlotB, 1.4),
                (PairPlotC, PairPlotC, 0.42),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6),
                (MarkerPlotD, MarkerPlotD, 1.6),
                (MarkerPlotE, MarkerPlotE, 0.9)));
            // LinkedPlotB variant at +factorX with CrossPlotB negated.
            ds.Add(CloneCombination(ppetReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotA, LinkedPlotB, factorX),
                (CrossPlotB, CrossPlotB, -factorY * 0.3),
                (PairPlotA, PairPlotA, 1.4),
                (PairPlotC, PairPlotD, 0.42),
                (MarkerPlotB, MarkerPlotB, 1.6),
                (MarkerPlotC, MarkerPlotC, 0.9),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6)));
            // LinkedPlotB variant with both terms negated, closing this group.
            ds.Add(CloneCombination(ppetReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotA, LinkedPlotB, -factorX),
                (CrossPlotB, CrossPlotB, -factorY * 0.3),
                (PairPlotA, PairPlotB, 1.4),
                (PairPlotC, PairPlotD, 0.42),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6)));
        }
        /////////
        var ppetyReduced = new Annotation2(BuildingStore, this, prefix + StringDecoder.GetString(994733540) + lineCounter++, false, true, false, false, AnnotationFlags.LinearAdd, false, false, false);
        // Ninth primary, built from ppety's recipe without ghost, cover or top layers, with the
        // same reduced base factor and negated VerticalPlot as ppetReduced.
        if (BaseLayerOne != null)
        {
            ppetyReduced.AddComponent(BaseLayerOne, isBaseRatio ? 0.69 : 0.9, false, false);
        }
        if (BaseLayerTwo != null)
        {
            ppetyReduced.AddComponent(BaseLayerTwo, isBaseRatio ? 0.69 : 0.9, false, false);
        }
        if (BaseLayerThree != null)
        {
            ppetyReduced.AddComponent(BaseLayerThree, isBaseRatio ? 0.69 : 0.9, false, false);
        }
        if (BaseLayerFour != null)
        {
            ppetyReduced.AddComponent(BaseLayerFour, isBaseRatio ? 0.69 : 0.9, false, false);
        }
        // The same -1 as in ppetReduced, so both reduced groups differ from their full
        // counterparts in this sign.
        if (VerticalPlot != null)
        {
            ppetyReduced.AddComponent(VerticalPlot, -1, false, false);
        }
        if (LinkedPlotC != null)
        {
            ppetyReduced.AddComponent(LinkedPlotC, factorY, false, false);
        }
        if (CrossPlotA != null)
        {
            ppetyReduced.AddComponent(CrossPlotA, factorX * 0.3, false, false);
        }
        if (PairPlotA != null)
        {
            ppetyReduced.AddComponent(PairPlotA, 0.42, false, false);
        }
        if (PairPlotC != null)
        {
            ppetyReduced.AddComponent(PairPlotC, 1.4, false, false);
        }
        if (MarkerPlotB != null)
        {
            ppetyReduced.AddComponent(MarkerPlotB, 1.6, false, false);
        }
        if (MarkerPlotC != null)
        {
            ppetyReduced.AddComponent(MarkerPlotC, 0.9, false, false);
        }
        if (MarkerPlotD != null)
        {
            ppetyReduced.AddComponent(MarkerPlotD, 1.6, false, false);
        }
        if (MarkerPlotE != null)
        {
            ppetyReduced.AddComponent(MarkerPlotE, 0.9, false, false);
        }
        ds.Add(ppetyReduced);
        pz0 = CollectNodes(ppetyReduced, false);
        if (pz0 != null)
        {
            expList.AddRange(pz0);
        }
        // Uses ppety's triples unchanged, with the LinkedPlotC term negated.
        ds.Add(CloneCombination(ppetyReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotC, LinkedPlotC, -factorY),
            (CrossPlotA, CrossPlotA, factorX * 0.3),
            (PairPlotC, PairPlotD, 1.4),
            (PairPlotA, PairPlotA, 0.42),
            (MarkerPlotD, MarkerPlotD, 0.9),
            (MarkerPlotE, MarkerPlotE, 1.6),
            (MarkerPlotB, MarkerPlotB, 1.6),
            (MarkerPlotC, MarkerPlotC, 0.9)));
        // Negates the CrossPlotA term, as in ppety's second clone.
        ds.Add(CloneCombination(ppetyReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotC, LinkedPlotC, factorY),
            (CrossPlotA, CrossPlotA, -factorX * 0.3),
            (PairPlotC, PairPlotC, 1.4),
            (PairPlotA, PairPlotB, 0.42),
            (MarkerPlotD, MarkerPlotD, 1.6),
            (MarkerPlotE, MarkerPlotE, 0.9),
            (MarkerPlotB, MarkerPlotB, 0.9),
            (MarkerPlotC, MarkerPlotC, 1.6)));
        // Negates both terms.
        ds.Add(CloneCombination(ppetyReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
            (LinkedPlotC, LinkedPlotC, -factorY),
            (CrossPlotA, CrossPlotA, -factorX * 0.3),
            (PairPlotC, PairPlotD, 1.4),
            (PairPlotA, PairPlotB, 0.42),
            (MarkerPlotD, MarkerPlotD, 0.9),
            (MarkerPlotE, MarkerPlotE, 1.6),
            (MarkerPlotB, MarkerPlotB, 0.9),
            (MarkerPlotC, MarkerPlotC, 1.6)));
        // Gated on LinkedPlotD as in the ppety group. When both optional fields are set the last
        // suffix reaches 52.
        if (LinkedPlotD != null)
        {
            // LinkedPlotD variant at +factorY.
            ds.Add(CloneCombination(ppetyReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotC, LinkedPlotD, factorY),
                (CrossPlotA, CrossPlotA, factorX * 0.3),
                (PairPlotC, PairPlotD, 1.4),
                (PairPlotA, PairPlotA, 0.42),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6),
                (MarkerPlotB, MarkerPlotB, 1.6),
                (MarkerPlotC, MarkerPlotC, 0.9)));
            // LinkedPlotD variant at -factorY.
            ds.Add(CloneCombination(ppetyReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotC, LinkedPlotD, -factorY),
                (CrossPlotA, CrossPlotA, factorX * 0.3),
                (PairPlotC, PairPlotD, 1.4),
                (PairPlotA, PairPlotA, 0.42),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6),
                (MarkerPlotB, MarkerPlotB, 1.6),
                (MarkerPlotC, MarkerPlotC, 0.9)));
            // LinkedPlotD variant at +factorY with CrossPlotA negated.
            ds.Add(CloneCombination(ppetyReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotC, LinkedPlotD, factorY),
                (CrossPlotA, CrossPlotA, -factorX * 0.3),
                (PairPlotC, PairPlotC, 1.4),
                (PairPlotA, PairPlotB, 0.42),
                (MarkerPlotD, MarkerPlotD, 1.6),
                (MarkerPlotE, MarkerPlotE, 0.9),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6)));
            // LinkedPlotD variant with both terms negated, the last numbered combination.
            ds.Add(CloneCombination(ppetyReduced, prefix + StringDecoder.GetString(994733540) + lineCounter++, expList, shareFlag, false, false,
                (LinkedPlotC, LinkedPlotD, -factorY),
                (CrossPlotA, CrossPlotA, -factorX * 0.3),
                (PairPlotC, PairPlotD, 1.4),
                (PairPlotA, PairPlotB, 0.42),
                (MarkerPlotD, MarkerPlotD, 0.9),
                (MarkerPlotE, MarkerPlotE, 1.6),
                (MarkerPlotB, MarkerPlotB, 0.9),
                (MarkerPlotC, MarkerPlotC, 1.6)));
        }
        // When false, the method ends after building the combinations and neither envelope is
        // created.
        if (addEnvelopes)
        {
            // By this point ds has at least 36 entries, since its adds are unconditional except
            // inside the LinkedPlotB and LinkedPlotD blocks.
            if (CollectionHelpers.HasItems(ds))
            {
                // Built with AnnotationFlags.Envelope and all four constructor flags false. Its
                // name puts the decoded string before the prefix, with no counter.
                Annotation2 allCombos = new Annotation2(BuildingStore, this, StringDecoder.GetString(994745900) + prefix, false, false, false, false, AnnotationFlags.Envelope, false, false, false);
                // Adds every numbered primary and clone at factor 1 in ds order; dss and dssLive
                // are not in ds and so are left out.
                foreach (var dppex in ds)
                {
                    allCombos.AddComponent(dppex, 1, false, false);
                }
            }
            // expList is checked separately because how many entries it holds depends on what
            // CollectNodes returned.
            if (CollectionHelpers.HasItems(expList))
            {
                // Its name places the prefix between two decoded strings. It uses the same
                // Envelope flag as allCombos.
                Annotation2 expCombos = new Annotation2(BuildingStore, this, StringDecoder.GetString(994733374) + prefix + StringDecoder.GetString(994733363), false, false, false, false, AnnotationFlags.Envelope, false, false, false);
                // Each node in expList is added at factor 1 in the order it was collected, as
                // nodes from the first five groups and from the last four primaries.
                foreach (var dppex in expList)
                {
                    expCombos.AddComponent(dppex, 1, false, false);
                }
            }
        }
    }
}
