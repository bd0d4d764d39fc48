/*
 * Builds a ladder of linear-additive combinations in the given store from this command's component
 * fields, then can wrap them in envelopes. Nine combinations are built directly and registered:
 * five base ones with fixed factors, then lateral and uplift ones for each of the X and Y
 * directions. Each lateral or uplift combination is passed on to DeriveAlongX or DeriveAlongY,
 * which derive three or seven variants through DeriveCombination. The local functions share the
 * counter, the combinations list and the collected node list, so call order fixes both the
 * numbering and which nodes each derivation sees.
 */
using System.Collections.Generic;

internal sealed partial class AnnotationToolCommand : EntityBase {

    /// <summary>
    /// The result is stored as annotations owned by store, with no return value. A spectralValue of
    /// exactly 0.35 switches the dead-case factors of the lateral and uplift combinations. xScale
    /// and yScale scale the LinkedPlot and CrossPlot factors. createEnvelopes adds up to two
    /// envelope annotations.
    /// </summary>
    private void BuildLadder(ItemCollection<Annotation2> store, bool nodeFlag, string prefix, double spectralValue, double xScale, double yScale, double reserved, bool createEnvelopes) {
        ResolveCallSites();
        List<Annotation2> combinations = new List<Annotation2>();
        List<Annotation2> collected = new List<Annotation2>();
        int counter = 1;
        // This is an exact double comparison, so only a value equal to the literal 0.35 turns it
        // on. With 0.35 the lateral dead factor is 1.41 and the uplift one is 0.69. Any other
        // value, such as 0.3, gives 1.2 and 0.9.
        bool spectral = spectralValue == 0.35;

        // Post-increments the shared counter, so the first call is named prefix + "1". Derive
        // draws from the same counter, so derived variants take numbers between the base
        // combinations.
        Annotation2 NewCombination() {
            int index = counter++;
            return new Annotation2((AnnotationOwner)store, this, prefix + index.ToString(), true, false, false, true, AnnotationFlags.LinearAdditive, nodeFlag, false, false);
        }

        // A null component is skipped, so its factor is dropped and the combination simply has
        // fewer parts. A non-null object that is not an AnnotationComponent throws
        // InvalidCastException.
        void Include(Annotation2 combination, object component, double factor) {
            if (component != null) {
                combination.AddComponent((AnnotationComponent)component, factor, false, false);
            }
        }

        // All four DeadCase components get the same factor, and any of them that is null is left
        // out.
        void IncludeDead(Annotation2 combination, double factor) {
            Include(combination, DeadCaseA, factor);
            Include(combination, DeadCaseB, factor);
            Include(combination, DeadCaseC, factor);
            Include(combination, DeadCaseD, factor);
        }

        // Only the nine directly built combinations pass through here. They are the only ones
        // whose CollectNodes results reach the collected list and, from there, the node envelope.
        void Register(Annotation2 combination) {
            combinations.Add(combination);
            IEnumerable<Annotation2> nodes = CollectNodes(combination, nodeFlag);
            if (nodes != null) {
                collected.AddRange(nodes);
            }
        }

        (AnnotationComponent, AnnotationComponent, double) Swap(object from, object to, double factor) {
            // Both objects are cast, so a null field stays null in the tuple. When from and to are
            // the same field, the entry keeps the component and gives it a new factor.
            return ((AnnotationComponent)from, (AnnotationComponent)to, factor);
        }

        // The variant is added to combinations, which puts it in the main envelope. It is not
        // registered, so no nodes are collected from it. The collected list is passed as it stands
        // at this call.
        void Derive(Annotation2 source, params (AnnotationComponent, AnnotationComponent, double)[] substitutions) {
            int index = counter++;
            combinations.Add(DeriveCombination(source, prefix + index.ToString(), collected, nodeFlag, false, false, substitutions));
        }

        // The source uses +xScale on LinkedPlotA and +0.3·yScale on CrossPlotB, and the first
        // three calls cover the other three sign pairs. In those three calls, a negative x sign
        // swaps PairPlotA for PairPlotB and moves the 1.6 factor from MarkerPlotB to MarkerPlotC.
        // A negative y sign swaps PairPlotC for PairPlotD and moves the 1.6 factor from
        // MarkerPlotD to MarkerPlotE.
        void DeriveAlongX(Annotation2 source) {
            Derive(source, Swap(LinkedPlotA, LinkedPlotA, -xScale), Swap(CrossPlotB, CrossPlotB, yScale * 0.3), Swap(PairPlotA, PairPlotB, 1.4), Swap(PairPlotC, PairPlotC, 0.42), Swap(MarkerPlotB, MarkerPlotB, 0.9), Swap(MarkerPlotC, MarkerPlotC, 1.6), Swap(MarkerPlotD, MarkerPlotD, 1.6), Swap(MarkerPlotE, MarkerPlotE, 0.9));
            Derive(source, Swap(LinkedPlotA, LinkedPlotA, xScale), Swap(CrossPlotB, CrossPlotB, -yScale * 0.3), Swap(PairPlotA, PairPlotA, 1.4), Swap(PairPlotC, PairPlotD, 0.42), Swap(MarkerPlotB, MarkerPlotB, 1.6), Swap(MarkerPlotC, MarkerPlotC, 0.9), Swap(MarkerPlotD, MarkerPlotD, 0.9), Swap(MarkerPlotE, MarkerPlotE, 1.6));
            Derive(source, Swap(LinkedPlotA, LinkedPlotA, -xScale), Swap(CrossPlotB, CrossPlotB, -yScale * 0.3), Swap(PairPlotA, PairPlotB, 1.4), Swap(PairPlotC, PairPlotD, 0.42), Swap(MarkerPlotB, MarkerPlotB, 0.9), Swap(MarkerPlotC, MarkerPlotC, 1.6), Swap(MarkerPlotD, MarkerPlotD, 0.9), Swap(MarkerPlotE, MarkerPlotE, 1.6));
            // The four extra variants, which swap LinkedPlotA for LinkedPlotB, exist only when
            // LinkedPlotB is set. So each call yields three or seven variants.
            if (LinkedPlotB != null) {
                Derive(source, Swap(LinkedPlotA, LinkedPlotB, xScale), Swap(CrossPlotB, CrossPlotB, yScale * 0.3), Swap(PairPlotA, PairPlotB, 1.4), Swap(PairPlotC, PairPlotC, 0.42), Swap(MarkerPlotB, MarkerPlotB, 0.9), Swap(MarkerPlotC, MarkerPlotC, 1.6), Swap(MarkerPlotD, MarkerPlotD, 1.6), Swap(MarkerPlotE, MarkerPlotE, 0.9));
                Derive(source, Swap(LinkedPlotA, LinkedPlotB, -xScale), Swap(CrossPlotB, CrossPlotB, yScale * 0.3), Swap(PairPlotA, PairPlotB, 1.4), Swap(PairPlotC, PairPlotC, 0.42), Swap(MarkerPlotB, MarkerPlotB, 0.9), Swap(MarkerPlotC, MarkerPlotC, 1.6), Swap(MarkerPlotD, MarkerPlotD, 1.6), Swap(MarkerPlotE, MarkerPlotE, 0.9));
                Derive(source, Swap(LinkedPlotA, LinkedPlotB, xScale), Swap(CrossPlotB, CrossPlotB, -yScale * 0.3), Swap(PairPlotA, PairPlotA, 1.4), Swap(PairPlotC, PairPlotD, 0.42), Swap(MarkerPlotB, MarkerPlotB, 1.6), Swap(MarkerPlotC, MarkerPlotC, 0.9), Swap(MarkerPlotD, MarkerPlotD, 0.9), Swap(MarkerPlotE, MarkerPlotE, 1.6));
                Derive(source, Swap(LinkedPlotA, LinkedPlotB, -xScale), Swap(CrossPlotB, CrossPlotB, -yScale * 0.3), Swap(PairPlotA, PairPlotB, 1.4), Swap(PairPlotC, PairPlotD, 0.42), Swap(MarkerPlotB, MarkerPlotB, 0.9), Swap(MarkerPlotC, MarkerPlotC, 1.6), Swap(MarkerPlotD, MarkerPlotD, 0.9), Swap(MarkerPlotE, MarkerPlotE, 1.6));
            }
        }

        // Mirrors DeriveAlongX around LinkedPlotC (±yScale) and CrossPlotA (±0.3·xScale). In the
        // first three calls a negative y sign swaps PairPlotC for PairPlotD and gives MarkerPlotE
        // the 1.6 factor. A negative x sign swaps PairPlotA for PairPlotB and gives MarkerPlotC
        // the 1.6 factor.
        void DeriveAlongY(Annotation2 source) {
            Derive(source, Swap(LinkedPlotC, LinkedPlotC, -yScale), Swap(CrossPlotA, CrossPlotA, xScale * 0.3), Swap(PairPlotC, PairPlotD, 1.4), Swap(PairPlotA, PairPlotA, 0.42), Swap(MarkerPlotD, MarkerPlotD, 0.9), Swap(MarkerPlotE, MarkerPlotE, 1.6), Swap(MarkerPlotB, MarkerPlotB, 1.6), Swap(MarkerPlotC, MarkerPlotC, 0.9));
            Derive(source, Swap(LinkedPlotC, LinkedPlotC, yScale), Swap(CrossPlotA, CrossPlotA, -xScale * 0.3), Swap(PairPlotC, PairPlotC, 1.4), Swap(PairPlotA, PairPlotB, 0.42), Swap(MarkerPlotD, MarkerPlotD, 1.6), Swap(MarkerPlotE, MarkerPlotE, 0.9), Swap(MarkerPlotB, MarkerPlotB, 0.9), Swap(MarkerPlotC, MarkerPlotC, 1.6));
            Derive(source, Swap(LinkedPlotC, LinkedPlotC, -yScale), Swap(CrossPlotA, CrossPlotA, -xScale * 0.3), Swap(PairPlotC, PairPlotD, 1.4), Swap(PairPlotA, PairPlotB, 0.42), Swap(MarkerPlotD, MarkerPlotD, 0.9), Swap(MarkerPlotE, MarkerPlotE, 1.6), Swap(MarkerPlotB, MarkerPlotB, 0.9), Swap(MarkerPlotC, MarkerPlotC, 1.6));
            // The four LinkedPlotD variants exist only when LinkedPlotD is set. The total count is
            // therefore 21, 29 or 37 combinations, depending on whether LinkedPlotB and
            // LinkedPlotD are null.
            if (LinkedPlotD != null) {
                Derive(source, Swap(LinkedPlotC, LinkedPlotD, yScale), Swap(CrossPlotA, CrossPlotA, xScale * 0.3), Swap(PairPlotC, PairPlotD, 1.4), Swap(PairPlotA, PairPlotA, 0.42), Swap(MarkerPlotD, MarkerPlotD, 0.9), Swap(MarkerPlotE, MarkerPlotE, 1.6), Swap(MarkerPlotB, MarkerPlotB, 1.6), Swap(MarkerPlotC, MarkerPlotC, 0.9));
                Derive(source, Swap(LinkedPlotC, LinkedPlotD, -yScale), Swap(CrossPlotA, CrossPlotA, xScale * 0.3), Swap(PairPlotC, PairPlotD, 1.4), Swap(PairPlotA, PairPlotA, 0.42), Swap(MarkerPlotD, MarkerPlotD, 0.9), Swap(MarkerPlotE, MarkerPlotE, 1.6), Swap(MarkerPlotB, MarkerPlotB, 1.6), Swap(MarkerPlotC, MarkerPlotC, 0.9));
                Derive(source, Swap(LinkedPlotC, LinkedPlotD, yScale), Swap(CrossPlotA, CrossPlotA, -xScale * 0.3), Swap(PairPlotC, PairPlotC, 1.4), Swap(PairPlotA, PairPlotB, 0.42), Swap(MarkerPlotD, MarkerPlotD, 1.6), Swap(MarkerPlotE, MarkerPlotE, 0.9), Swap(MarkerPlotB, MarkerPlotB, 0.9), Swap(MarkerPlotC, MarkerPlotC, 1.6));
                Derive(source, Swap(LinkedPlotC, LinkedPlotD, -yScale), Swap(CrossPlotA, CrossPlotA, -xScale * 0.3), Swap(PairPlotC, PairPlotD, 1.4), Swap(PairPlotA, PairPlotB, 0.42), Swap(MarkerPlotD, MarkerPlotD, 0.9), Swap(MarkerPlotE, MarkerPlotE, 1.6), Swap(MarkerPlotB, MarkerPlotB, 0.9), Swap(MarkerPlotC, MarkerPlotC, 1.6));
            }
        }

        // The first combination has dead cases at 1.4 and the four markers at 1.6, with no ghost
        // layers. With prefix "C" it is named C1, and the five base combinations take C1 to C5.
        Annotation2 first = NewCombination();
        IncludeDead(first, 1.4);
        Include(first, MarkerPlotB, 1.6);
        Include(first, MarkerPlotC, 1.6);
        Include(first, MarkerPlotD, 1.6);
        Include(first, MarkerPlotE, 1.6);
        Register(first);

        // The second and third combinations differ only in the last ghost layer at 0.5:
        // GhostLayerSeven here and GhostLayerFive in the third.
        Annotation2 second = NewCombination();
        IncludeDead(second, 1.2);
        Include(second, GhostLayerOne, 1.6);
        Include(second, GhostLayerTwo, 1.6);
        Include(second, GhostLayerThree, 1.6);
        Include(second, GhostLayerFour, 1.6);
        Include(second, GhostLayerSix, 1.6);
        Include(second, GhostLayerSeven, 0.5);
        Include(second, MarkerPlotB, 1.6);
        Include(second, MarkerPlotC, 1.6);
        Include(second, MarkerPlotD, 1.6);
        Include(second, MarkerPlotE, 1.6);
        Register(second);

        Annotation2 third = NewCombination();
        IncludeDead(third, 1.2);
        Include(third, GhostLayerOne, 1.6);
        Include(third, GhostLayerTwo, 1.6);
        Include(third, GhostLayerThree, 1.6);
        Include(third, GhostLayerFour, 1.6);
        Include(third, GhostLayerSix, 1.6);
        Include(third, GhostLayerFive, 0.5);
        Include(third, MarkerPlotB, 1.6);
        Include(third, MarkerPlotC, 1.6);
        Include(third, MarkerPlotD, 1.6);
        Include(third, MarkerPlotE, 1.6);
        Register(third);

        // The fourth and fifth combinations lower the ghost factors to 1 and 0.5 and raise
        // GhostLayerSeven (fourth) or GhostLayerFive (fifth) to 1.6.
        Annotation2 fourth = NewCombination();
        IncludeDead(fourth, 1.2);
        Include(fourth, GhostLayerOne, 1d);
        Include(fourth, GhostLayerTwo, 0.5);
        Include(fourth, GhostLayerThree, 1d);
        Include(fourth, GhostLayerFour, 0.5);
        Include(fourth, GhostLayerSix, 1d);
        Include(fourth, GhostLayerSeven, 1.6);
        Include(fourth, MarkerPlotB, 1.6);
        Include(fourth, MarkerPlotC, 1.6);
        Include(fourth, MarkerPlotD, 1.6);
        Include(fourth, MarkerPlotE, 1.6);
        Register(fourth);

        Annotation2 fifth = NewCombination();
        IncludeDead(fifth, 1.2);
        Include(fifth, GhostLayerOne, 1d);
        Include(fifth, GhostLayerTwo, 0.5);
        Include(fifth, GhostLayerThree, 1d);
        Include(fifth, GhostLayerFour, 0.5);
        Include(fifth, GhostLayerSix, 1d);
        Include(fifth, GhostLayerFive, 1.6);
        Include(fifth, MarkerPlotB, 1.6);
        Include(fifth, MarkerPlotC, 1.6);
        Include(fifth, MarkerPlotD, 1.6);
        Include(fifth, MarkerPlotE, 1.6);
        Register(fifth);

        // This combination is registered before DeriveAlongX, so its nodes are already in
        // collected when its variants are derived. With prefix "C" and LinkedPlotB null it is C6
        // and its variants are C7 to C9. With xScale 2 and yScale 1 it has LinkedPlotA at 2 and
        // CrossPlotB at 0.3.
        Annotation2 lateralX = NewCombination();
        IncludeDead(lateralX, spectral ? 1.41 : 1.2);
        Include(lateralX, GhostLayerOne, 1d);
        Include(lateralX, GhostLayerTwo, 0.5);
        Include(lateralX, GhostLayerThree, 1d);
        Include(lateralX, GhostLayerFour, 0.5);
        Include(lateralX, GhostLayerSix, 1d);
        Include(lateralX, GhostLayerSeven, 0.2);
        Include(lateralX, VerticalPlot, 1d);
        Include(lateralX, LinkedPlotA, xScale);
        Include(lateralX, CrossPlotB, yScale * 0.3);
        Include(lateralX, PairPlotA, 1.4);
        Include(lateralX, PairPlotC, 0.42);
        Include(lateralX, MarkerPlotB, 1.6);
        Include(lateralX, MarkerPlotC, 0.9);
        Include(lateralX, MarkerPlotD, 1.6);
        Include(lateralX, MarkerPlotE, 0.9);
        Register(lateralX);
        DeriveAlongX(lateralX);

        // Mirrors lateralX on the Y side, with LinkedPlotC at yScale and CrossPlotA at 0.3·xScale.
        // The PairPlotA and PairPlotC factors are swapped to 0.42 and 1.4.
        Annotation2 lateralY = NewCombination();
        IncludeDead(lateralY, spectral ? 1.41 : 1.2);
        Include(lateralY, GhostLayerOne, 1d);
        Include(lateralY, GhostLayerTwo, 0.5);
        Include(lateralY, GhostLayerThree, 1d);
        Include(lateralY, GhostLayerFour, 0.5);
        Include(lateralY, GhostLayerSix, 1d);
        Include(lateralY, GhostLayerSeven, 0.2);
        Include(lateralY, VerticalPlot, 1d);
        Include(lateralY, LinkedPlotC, yScale);
        Include(lateralY, CrossPlotA, xScale * 0.3);
        Include(lateralY, PairPlotA, 0.42);
        Include(lateralY, PairPlotC, 1.4);
        Include(lateralY, MarkerPlotB, 1.6);
        Include(lateralY, MarkerPlotC, 0.9);
        Include(lateralY, MarkerPlotD, 1.6);
        Include(lateralY, MarkerPlotE, 0.9);
        Register(lateralY);
        DeriveAlongY(lateralY);

        // Has no ghost layers, and VerticalPlot enters at -1 rather than 1. The dead-case factor
        // comes from the spectral test.
        Annotation2 upliftX = NewCombination();
        IncludeDead(upliftX, spectral ? 0.69 : 0.9);
        Include(upliftX, VerticalPlot, -1d);
        Include(upliftX, LinkedPlotA, xScale);
        Include(upliftX, CrossPlotB, yScale * 0.3);
        Include(upliftX, PairPlotA, 1.4);
        Include(upliftX, PairPlotC, 0.42);
        Include(upliftX, MarkerPlotB, 1.6);
        Include(upliftX, MarkerPlotC, 0.9);
        Include(upliftX, MarkerPlotD, 1.6);
        Include(upliftX, MarkerPlotE, 0.9);
        Register(upliftX);
        DeriveAlongX(upliftX);

        // Is the Y-side counterpart of upliftX, with the same directional factors as lateralY.
        Annotation2 upliftY = NewCombination();
        IncludeDead(upliftY, spectral ? 0.69 : 0.9);
        Include(upliftY, VerticalPlot, -1d);
        Include(upliftY, LinkedPlotC, yScale);
        Include(upliftY, CrossPlotA, xScale * 0.3);
        Include(upliftY, PairPlotA, 0.42);
        Include(upliftY, PairPlotC, 1.4);
        Include(upliftY, MarkerPlotB, 1.6);
        Include(upliftY, MarkerPlotC, 0.9);
        Include(upliftY, MarkerPlotD, 1.6);
        Include(upliftY, MarkerPlotE, 0.9);
        Register(upliftY);
        DeriveAlongY(upliftY);

        // Each envelope is created only if its own list has entries, so an empty collected list
        // produces no node envelope.
        if (createEnvelopes) {
            if (CollectionHelpers.HasAny<Annotation2>(combinations)) {
                // Adds every combination, derived ones included, at factor 1 under the Envelope
                // flag. The name joins a decoded string with the prefix.
                Annotation2 envelope = new Annotation2((AnnotationOwner)store, this, StringDecoder.GetString(994745900) + prefix, false, false, false, false, AnnotationFlags.Envelope, nodeFlag, false, false);
                foreach (Annotation2 combination in combinations) {
                    envelope.AddComponent((AnnotationComponent)combination, 1d, false, false);
                }
            }
            if (CollectionHelpers.HasAny<Annotation2>(collected)) {
                // Covers only nodes gathered by Register, each at factor 1. The name places the
                // prefix between two decoded strings.
                Annotation2 nodeEnvelope = new Annotation2((AnnotationOwner)store, this, StringDecoder.GetString(994733374) + prefix + StringDecoder.GetString(994733363), false, false, false, false, AnnotationFlags.Envelope, nodeFlag, false, false);
                foreach (Annotation2 node in collected) {
                    nodeEnvelope.AddComponent((AnnotationComponent)node, 1d, false, false);
                }
            }
        }
    }
}
