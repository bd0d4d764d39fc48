/*
 * Builds contour paths for this layout's four row collections on each region item, finds the
 * crossing nearest a point, and can pair the first two rows of two series. LayoutChildren writes a
 * fresh path list keyed by this layout for every item it gets from the builder; GetSegments and
 * FindClosestIntersection then read the analysis entries under the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

internal sealed partial class DimensionLayout : LayoutBase {
    internal void FindIntersectionPairs() {
        var kurucular = FirstSeries.Cast<GridRow>().Concat(DetailRows).Concat(LeaderItems).Concat(ExtraLeaderItems);
        // Runs only when both series hold at least two rows, pairing the first rows together and
        // the second rows together; the name comes from all four collections.
        if (FirstSeries.Count() > 1 && DetailRows.Count() > 1) new CandlePair(ExtraLeaderItems, GetModel(), this, AnnotationToolCommand.GetNextNumberName(kurucular),
             true, AggregateMode.Column, new[] { (FirstSeries.ToArray()[0], DetailRows.ToArray()[0]),
            (FirstSeries.ToArray()[1], DetailRows.ToArray()[1]) });
    }
    /// <summary>
    /// Yields empty sequences instead of throwing when this layout has no entry for the level, e.g.
    /// before LayoutChildren has run for it.
    /// </summary>
    internal override void GetSegments(FrameAnalysis ax, out IEnumerable<ContourPath> _kesisenkolonlar, out IEnumerable<Segment2D> _seqs) {
        // If the path lookup succeeds but the segment lookup throws, both outputs still become
        // empty.
        try {
            _kesisenkolonlar = ax.SampleGroups[this];
            _seqs = ax.SegmentSources[this];
        } catch {
            _kesisenkolonlar = new ContourPath[0];
            _seqs = new Segment2D[0];
        }
    }

    /// <summary>
    /// Returns the pair whose path crossing lies nearest to (K, Y), or null when no crossing exists
    /// between a FirstSeries or LeaderItems contour and a leader contour.
    /// </summary>
    internal override CalcerBase FindClosestIntersection(FrameAnalysis ax, DrawingLayer Kat, CalcerBase Arakesit, double K, double Y) {
        GridRow kolon;
        Point3D noktam = new Point3D(K, Y);
        // Starting at MaxValue lets the first crossing found always win; with the strict
        // comparison below, later crossings at an equal distance (say 3 and 3) keep the first
        // pair.
        double alan = double.MaxValue;
        kolon = null;
        GridRow beklenencekirdek = null;
        // The outer contours come from FirstSeries or LeaderItems, the inner ones from
        // ContainsLeaderItem, and paths are compared only under ax.Spec.
        foreach (var İD in ax.SampleGroups[this].Where(id => FirstSeries.Cast<GridRow>().Contains(id.GetContour()) || LeaderItems.Cast<GridRow>().Contains(id.GetContour())))
            foreach (var ID2 in ax.SampleGroups[this].Where(ContainsLeaderItem))
                foreach (var sp in İD.GetPaths()[ax.Spec].IntersectWith(ID2.GetPaths()[ax.Spec])) {
                    if (sp != null) {
                        var uzaklik = noktam.DistanceTo(sp);
                        if (uzaklik < alan) {
                            alan = uzaklik;
                            kolon = İD.GetContour();
                            beklenencekirdek = ID2.GetContour();
                        }
                    }
                }
        // Gives null unless at least one non-null crossing was found.
        return kolon != null && beklenencekirdek != null ? new GridRowPairCalcer(Kat, GetModel(), string.Empty,
            this, kolon, beklenencekirdek, Arakesit,
            Array.Empty<Dialogs.ICalcerHost>()) : default;
    }

    internal override void ResetState() { base.ResetState(); }

    internal override void LayoutChildren(RegionBuilder2 p) {
        base.LayoutChildren(p);
        foreach (var dr in p.GetItems()) {
            // Replacing the list keeps repeated layouts from adding duplicate paths.
            dr.SampleGroups[this] = new List<ContourPath>();
            // The two series are ordered by name; both leader collections keep their stored order,
            // and each collection gets its own pair of flags.
            foreach (var ec in FirstSeries.OrderBy(id => id.GetName()))
                dr.SampleGroups[this].Add(new ContourPath(this, ec, ec.GetName(), ec.GetKind(), ec.GetHighlightColor(), ec.GetIsEnabled(), true, false, 0d));
            foreach (var ac in DetailRows.OrderBy(id => id.GetName()))
                dr.SampleGroups[this].Add(new ContourPath(this, ac, ac.GetName(), ac.GetKind(), ac.GetHighlightColor(), ac.GetIsEnabled(), false, false, 0d));
            foreach (var aFC in LeaderItems)
                dr.SampleGroups[this].Add(new ContourPath(this, aFC, aFC.GetName(), aFC.GetKind(), aFC.GetHighlightColor(), aFC.GetIsEnabled(), true, true, 0d));
            foreach (var aFz in ExtraLeaderItems)
                dr.SampleGroups[this].Add(new ContourPath(this, aFz, aFz.GetName(), aFz.GetKind(), aFz.GetHighlightColor(), aFz.GetIsEnabled(), false, true, 0d));
        }
        // Sheet lines are projected only after every item's paths exist.
        ProjectSheetLines(p, p.corners);
    }
}
