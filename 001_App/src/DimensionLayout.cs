/*
 * Keeps an annotation entity's two candle lists and its lock flag consistent, one step per call to
 * ContributeBlocks. The lock flag is forced to match visibility first. Visible entities stop
 * there. Hidden ones first have computed RateA values frozen into literals. Then any list whose
 * version changed since its last arrangement is re-sorted. Otherwise, at most one scale or rate
 * mismatch per list is corrected, so repeated calls converge over several passes.
 */
using PrilaFens;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed partial class DimensionLayout : AnnotationEntity {
    private readonly Openings openings;

    internal CalcerList<Candle> FirstSeries;
    internal CalcerList<Candle> DetailRows;
    internal CalcerList<CandlePair> LeaderItems;
    internal CalcerList<CandlePair> ExtraLeaderItems;
    /// <summary>
    /// Each holder stores the version its list had when it was last arranged, so a later pass can
    /// tell whether the list was edited since.
    /// </summary>
    private CalcerHolder<int> _EjectIsUpdateFirstSeries;
    private CalcerHolder<int> _EjectIsUpdateDetailRows;

    internal DimensionLayout(ModelNode parent, AnnotationToolCommand command, string name, int mode, double size, int count, double gap, double xlocaloff, double ylocaloff, double zlocaloff, params ICalcerHost[] uds) :
        base(parent, command, name, uds) {
        FirstSeries = new CalcerList<Candle>(this, true, GetContext());
        DetailRows = new CalcerList<Candle>(this, true, GetContext());
        LeaderItems = new CalcerList<CandlePair>(this, true, GetContext());
        ExtraLeaderItems = new CalcerList<CandlePair>(this, true, GetContext());
        _EjectIsUpdateFirstSeries = new CalcerHolder<int>(this, GetContext(), false, false);
        _EjectIsUpdateDetailRows = new CalcerHolder<int>(this, GetContext(), false, false);
        // The entity owns exactly one Openings link, built from the local offsets. GetPrimaryLink
        // and GetLinks both hand out this same instance.
        openings = new Openings(this, GetCommand(), null, xlocaloff, ylocaloff, null, 0, true, false, true, null, false, false, zlocaloff);
    }

    /// <summary>
    /// XMetadata and YMetadata are the two descriptors this type reports through GetDescriptors.
    /// </summary>
    internal static readonly TypedValueNode XMetadata = new TypedValueNode(typeof(DimensionLayout), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994622459)), StringDecoder.GetString(994826535), string.Empty, StringDecoder.GetString(994655651), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode YMetadata = new TypedValueNode(typeof(DimensionLayout), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994622380)), StringDecoder.GetString(994826559), string.Empty, StringDecoder.GetString(994655651), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard3, null, null);

    internal override DescriptorNode[] GetDescriptors() {
        return new DescriptorNode[] { XMetadata, YMetadata };
    }

    internal Openings GetPrimaryLink() => openings;

    /// <summary>
    /// The link set holds only the single openings object, matching GetPrimaryLink.
    /// </summary>
    internal override IEnumerable<object> GetLinks() {
        return new Openings[] { openings };
    }

    internal override void ContributeBlocks(BuildOptions b) {
        base.ContributeBlocks(b);

        bool changed = false;
        bool visible = GetCalcerValue(IsVisibleDescriptor);
        bool locked = GetCalcerValue(IsLockedDescriptor);
        // Whenever visibility and lock differ, the lock is overwritten with the visibility value.
        // Example: visible false, locked true sets locked to false. The changed flag defers
        // Invalidate to whichever return is taken.
        if (visible != locked) {
            SetCalcerLiteral(IsLockedDescriptor, false, visible);
            changed = true;
        }

        // While hidden, any RateA driven by a value source other than NumericCell or ConstantCell
        // is replaced by its current evaluated value as a literal. Both lists are scanned.
        if (!visible) {
            bool replaced = false;
            foreach (var edge in FirstSeries.ToArray()) {
                if (edge.TryGetValueSource(Candle.RateAProperty, out IValueSource d1) && !(d1 is NumericCell) && !(d1 is ConstantCell)) {
                    double value = edge.GetCalcerValue(Candle.RateAProperty);
                    edge.SetCalcerLiteral(Candle.RateAProperty, false, value);
                    replaced = true;
                }
            }
            foreach (var edge in DetailRows.ToArray()) {
                if (edge.TryGetValueSource(Candle.RateAProperty, out IValueSource d1) && !(d1 is NumericCell) && !(d1 is ConstantCell)) {
                    double value = edge.GetCalcerValue(Candle.RateAProperty);
                    edge.SetCalcerLiteral(Candle.RateAProperty, false, value);
                    replaced = true;
                }
            }
            // After freezing, only FirstSeries is re-sorted and its version recorded. DetailRows
            // waits for a later call.
            if (replaced) {
                ArrangeDescending(FirstSeries, false, false);
                _EjectIsUpdateFirstSeries.SetValue(FirstSeries.GetVersion());
                if (changed) Invalidate();
                return;
            }
        }

        // Visible entities get no arranging or corrections beyond the lock sync.
        if (visible) {
            if (changed) Invalidate();
            return;
        }

        // A version mismatch means FirstSeries changed since it was last arranged. It is
        // re-sorted, and the call ends before DetailRows is checked.
        if (_EjectIsUpdateFirstSeries.GetValue() != FirstSeries.GetVersion()) {
            ArrangeDescending(FirstSeries, false, false);
            _EjectIsUpdateFirstSeries.SetValue(FirstSeries.GetVersion());
            if (changed) Invalidate();
            return;
        }

        // DetailRows is handled only once FirstSeries is already up to date.
        if (_EjectIsUpdateDetailRows.GetValue() != DetailRows.GetVersion()) {
            ArrangeDescending(DetailRows, false, false);
            _EjectIsUpdateDetailRows.SetValue(DetailRows.GetVersion());
            if (changed) Invalidate();
            return;
        }

        // Edges are walked by RateB, highest first. Only the first edge with a scale or rate
        // mismatch is acted on, and then the loop breaks.
        bool first = true;
        var a0 = FirstSeries.OrderByDescending(c => c.GetRateB()).ToArray();
        for (int i = 0; i < a0.Length; i++) {
            var edge = a0[i];
            if (edge.GetScaleA() != edge.GetScaleB()) {
                // The top edge must have ScaleA 0, and later edges need a positive ScaleA.
                // Example: with RateB values 5, 3, 1 and the top edge at ScaleA 2, ScaleB 4,
                // ScaleA becomes 0. Mismatches that break neither rule trigger an ascending
                // re-sort.
                if (first && edge.GetScaleA() != 0d) {
                    edge.SetCalcerLiteral(Candle.ScaleAProperty, false, 0d);
                    break;
                } else if (!first && edge.GetScaleA() <= 0d) {
                    edge.SetCalcerLiteral(Candle.ScaleAProperty, false, edge.GetScaleB());
                    break;
                }
                ArrangeAscending(FirstSeries, WinMain.glueToGridLines, false);
                break;
            } else if (edge.GetRateA() != edge.GetRateB()) {
                // A RateA shared with another edge is reset to RateB, but only when RateA is
                // sourced from a NumericCell or ConstantCell. A missing or other source leaves the
                // edge untouched this pass. A unique RateA triggers a descending re-sort instead.
                if (FirstSeries.Where(c => c != edge && c.GetRateA() == edge.GetRateA()).Any()) {
                    if (!edge.TryGetValueSource(Candle.RateAProperty, out IValueSource d1) || !(d1 is NumericCell) && !(d1 is ConstantCell))
                        break;
                    edge.SetCalcerLiteral(Candle.RateAProperty, false, edge.GetRateB());
                    break;
                }
                ArrangeDescending(FirstSeries, WinMain.glueToGridLines, false);
                break;
            }
            first = false;
        }

        // DetailRows goes through the same correction walk as FirstSeries, but both arrange calls
        // pass true as their last argument.
        first = true;
        var a1 = DetailRows.OrderByDescending(c => c.GetRateB()).ToArray();
        for (int i = 0; i < a1.Length; i++) {
            var edge = a1[i];
            if (edge.GetScaleA() != edge.GetScaleB()) {
                if (first && edge.GetScaleA() != 0d) {
                    edge.SetCalcerLiteral(Candle.ScaleAProperty, false, 0d);
                    break;
                } else if (!first && edge.GetScaleA() <= 0d) {
                    edge.SetCalcerLiteral(Candle.ScaleAProperty, false, edge.GetScaleB());
                    break;
                }
                ArrangeAscending(DetailRows, WinMain.glueToGridLines, true);
                break;
            } else if (edge.GetRateA() != edge.GetRateB()) {
                if (DetailRows.Where(c => c != edge && c.GetRateA() == edge.GetRateA()).Any()) {
                    if (!edge.TryGetValueSource(Candle.RateAProperty, out IValueSource d1) || !(d1 is NumericCell) && !(d1 is ConstantCell))
                        break;
                    edge.SetCalcerLiteral(Candle.RateAProperty, false, edge.GetRateB());
                    break;
                }
                ArrangeDescending(DetailRows, WinMain.glueToGridLines, true);
                break;
            }
            first = false;
        }

        // Reached only when no earlier return fired, so the lock-sync invalidation still happens
        // here.
        if (changed) Invalidate();
    }
}
