/*
 * Finds an anchor point from weighted sample positions and snaps it onto nearby line intersections
 * or projections. The nested classes also cover save, matching and holder helpers for WinMain.
 * Reset seeds the pivot, which is stored in the base class's MinimumValue (X) and MaximumValue
 * (Y), from the samples' X/Y values. IsClosed then groups the chains in Segments and the segments
 * in Segments2D by a rounded (angle, intercept) key and moves the pivot to a qualifying crossing
 * within SnapDistance. After a successful snap, isEnabled latches so later calls stop.
 * DelegateCache keeps one reusable delegate per projection, created on first use through the ??
 * assignments. SaveContext brackets serialization of the shared building between recording suspend
 * and resume calls.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using ETABSv1;
using MessageBox = System.Windows.MessageBox;


using Fluent;
using System.IO.Compression;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using OxyPlot;
using static PrilaFens.WinMain;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Xml.XPath;
using DaDB.UI;
using Path = System.IO.Path;
namespace PrilaFens
{
    /// <summary>
    /// Interaction logic for WinMain.xaml
    /// </summary>
    public partial class WinMain : RibbonWindow
    {
        internal sealed partial class AnchorFinder : WinMain.GeometryBase
        {
            /// <summary>
            /// Each sample is (X, Y, entity, flag). Reset uses the flag to choose which samples
            /// feed the starting pivot.
            /// </summary>
            /// <summary>
            /// Sets the starting pivot from the samples. If any sample is flagged, only flagged
            /// samples count; otherwise all of them do. An empty sample list leaves nothing to
            /// average, and Enumerable.Average then throws InvalidOperationException.
            /// </summary>
            internal override void Reset()
            {
                // Each cached delegate is built only when its static field is still null, then
                // reused on every later call. Example: with samples (1,2,e,false) and
                // (3,4,e,true), Any finds a flag, so candidates holds only (3,4,e,true). With no
                // flags, both samples are kept.
                System.ValueTuple<double, double, PlacementCalcer, bool>[] candidates =
                    System.Linq.Enumerable.Any<System.ValueTuple<double, double, PlacementCalcer, bool>>(this.Samples,
                        WinMain.AnchorFinder.DelegateCache.PassingCandidateFilter ?? (WinMain.AnchorFinder.DelegateCache.PassingCandidateFilter = new Func<ValueTuple<double, double, PlacementCalcer, bool>
                            , bool>(WinMain.AnchorFinder.DelegateCache.Instance.IsCandidateFlagged))
                        )
                        ? System.Linq.Enumerable.ToArray<System.ValueTuple<double, double, PlacementCalcer, bool>>(
                            System.Linq.Enumerable.Where<System.ValueTuple<double, double, PlacementCalcer, bool>>(this.Samples,
                                WinMain.AnchorFinder.DelegateCache.PassingCandidateFilterAlt ??
                                (WinMain.AnchorFinder.DelegateCache.PassingCandidateFilterAlt = new Func<ValueTuple<double, double, PlacementCalcer, bool>, bool>(
                                    WinMain.AnchorFinder.DelegateCache.Instance.IsCandidateFlaggedAlt))))
                        : this.Samples.ToArray<System.ValueTuple<double, double, PlacementCalcer, bool>>();
                // Keeps only distinct X values that are unchanged by rounding to one decimal
                // place. Example: X values 2.0, 2.0 and 2.37 give [2.0], because 2.37 rounds to
                // 2.4 and is dropped. The pivot X then becomes 2.0 rather than the plain average
                // 2.123.
                double[] xValues = System.Linq.Enumerable.ToArray<double>(System.Linq.Enumerable.Distinct<double>(System.Linq.Enumerable.Where<double>(
                    System.Linq.Enumerable.Select<System.ValueTuple<double, double, PlacementCalcer, bool>, double>(candidates,
                        WinMain.AnchorFinder.DelegateCache.CandidateXSelector ??
                        (WinMain.AnchorFinder.DelegateCache.CandidateXSelector =
                            new Func<System.ValueTuple<double, double, PlacementCalcer, bool>, double>(
                                WinMain.AnchorFinder.DelegateCache.Instance.GetCandidateX))), new Func<double, bool>((double value) => { return Math.Round(value: value, digits: 1) == value; })
                    )));
                // Exactly one on-grid X wins outright. Zero or several fall back to the average of
                // every candidate X, including values the rounding filter dropped. Example: 1.0
                // and 3.0 give two values and an average of 2.0. Off-grid values 1.23 and 1.27
                // leave xValues empty and give 1.25.
                if (xValues.Length == 1)
                {
                    this.MinimumValue = xValues[0];
                }
                else
                {
                    // The average runs over candidates, not xValues, so an empty candidate array
                    // reaches Average here and throws.
                    this.MinimumValue = System.Linq.Enumerable.Average(
                        System.Linq.Enumerable.Select<System.ValueTuple<double, double, PlacementCalcer, bool>, double>(
                            candidates,
                            WinMain.AnchorFinder.DelegateCache.CandidateXAverageSelector ?? (WinMain.AnchorFinder.DelegateCache.CandidateXAverageSelector = new Func<System.ValueTuple<double, double, PlacementCalcer, bool>, double>(WinMain.AnchorFinder.DelegateCache.Instance.GetCandidateXAverage))
                        )
                    );
                }

                // Same on-grid test as for X, applied to Item2. Exactly one distinct Y value at
                // one-decimal precision sets the pivot Y directly.
                double[] yValues = System.Linq.Enumerable.ToArray<double>(System.Linq.Enumerable.Distinct<double>(System.Linq.Enumerable.Where<double>(
                    System.Linq.Enumerable.Select<System.ValueTuple<double, double, PlacementCalcer, bool>, double>(candidates,
                        WinMain.AnchorFinder.DelegateCache.CandidateYSelector ??
                        (WinMain.AnchorFinder.DelegateCache.CandidateYSelector = new Func<System.ValueTuple<double, double, PlacementCalcer, bool>, double>(
                            WinMain.AnchorFinder.DelegateCache.Instance.GetCandidateY))), new Func<double, bool>((double value) => { return Math.Round(value: value, digits: 1) == value; })
                    )));
                if (yValues.Length == 1)
                {
                    this.MaximumValue = yValues[0];
                }
                else
                {
                    // Averages Item2 of every candidate. It uses a fresh lambda rather than a
                    // cached selector, but the result is the same projection.
                    this.MaximumValue = System.Linq.Enumerable.Average(
                        System.Linq.Enumerable.Select<System.ValueTuple<double, double, PlacementCalcer, bool>, double>(
                            candidates,
                            new Func<System.ValueTuple<double, double, PlacementCalcer, bool>, double>((System.ValueTuple<double, double,
                                    PlacementCalcer, bool> candidate) => { return candidate.Item2; })
                        )
                    );
                }
            }

            /// <summary>
            /// Pivot X is the base class's MinimumValue. IsClosed reads the pivot through these
            /// accessors when it measures snap distances, and it writes the snapped result straight
            /// into the fields.
            /// </summary>
            public double GetPivotX()
            {
                return this.MinimumValue;
            }

            public void SetPivotX(double value)
            {
                this.MinimumValue = value;
            }

            public double GetPivotY()
            {
                return this.MaximumValue;
            }

            public void SetPivotY(double value)
            {
                this.MaximumValue = value;
            }

            /// <summary>
            /// Returns a new list with the entity (Item3) of every sample in sample order. Unlike
            /// Reset, the flag is ignored, so unflagged samples are included.
            /// </summary>
            internal List<PlacementCalcer> GetEntities()
            {
                return System.Linq.Enumerable.ToList<PlacementCalcer>(
                    System.Linq.Enumerable.Select<System.ValueTuple<double, double, PlacementCalcer, bool>
                        , PlacementCalcer>(this.Samples, WinMain.AnchorFinder.DelegateCache.CandidateEntitySelector ??
                            (WinMain.AnchorFinder.DelegateCache.CandidateEntitySelector = new Func<System.ValueTuple<double, double, PlacementCalcer, bool>,
                                PlacementCalcer>(WinMain.AnchorFinder.DelegateCache.Instance.GetCandidateEntity))
                    )
                );
            }

            /// <summary>
            /// Returns the live Segments list, not a copy. Callers that add or remove items change
            /// what IsClosed and IsCompatible see.
            /// </summary>
            internal List<WinMain.LineShape> GetChains()
            {
                return this.Segments;
            }

            /// <summary>
            /// Stores the caller's list reference itself. Later AddChain calls therefore append
            /// into that same list object.
            /// </summary>
            internal void SetChains(List<WinMain.LineShape> chains)
            {
                this.Segments = chains;
            }

            internal void AddChain(WinMain.LineShape chain)
            {
                // A chain is appended only when its own IsCompatible check against this finder
                // returns false.
                if (!chain.IsCompatible(this))
                {
                    this.Segments.Add(chain);
                }
            }

            internal void AddSegment(Segment2D segment)
            {
                // Appends with no check. Repeated or collinear segments are collapsed later in
                // IsClosed, when Segments2D is grouped by rounded line key.
                this.Segments2D.Add(segment);
            }

            /// <summary>
            /// Holds one static delegate per tuple projection, filled lazily by the ?? assignments
            /// at each call site. All of them bind to the single Instance, so each delegate is
            /// allocated at most once per field while the process runs, apart from the instants
            /// when two threads both see null.
            /// </summary>
            [System.Serializable]
            internal sealed class DelegateCache
            {
                public static System.Func<System.ValueTuple<double, double, PlacementCalcer, bool>, bool> PassingCandidateFilter;
                public static System.Func<System.ValueTuple<double, double, PlacementCalcer, bool>, bool> PassingCandidateFilterAlt;
                public static System.Func<System.ValueTuple<double, double, PlacementCalcer, bool>, double> CandidateXSelector;

                public static System.Func<double, bool> RoundedValueFilter;

                public static System.Func<System.ValueTuple<double, double, PlacementCalcer, bool>, double> CandidateXAverageSelector;
                public static System.Func<System.ValueTuple<double, double, PlacementCalcer, bool>, double> CandidateYSelector;

                public static System.Func<double, bool> RoundedValueFilterAlt;
                public static System.Func<System.ValueTuple<double, double, PlacementCalcer, bool>, double> CandidateYAverageSelector;

                public static System.Func<System.ValueTuple<double, double, PlacementCalcer, bool>,
                    PlacementCalcer> CandidateEntitySelector;

                public static System.Func<System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>, System.ValueTuple<double, double>> PointParamSelector;
                public static System.Func<System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>>, WinMain.LineShape> FirstChainItemSelector;
                public static System.Func<WinMain.LineShape, bool> HasSegmentFilter;

                public static System.Func<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>, System.ValueTuple<double, double>> SegmentParamSelector;
                public static System.Func<System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>, Segment2D> FirstSegmentGroupSelector;

                public static System.Func<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>, System.ValueTuple<double, double>> SegmentParamValueSelector;
                public static System.Func<System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>, Segment2D> FirstSegmentGroupSelectorAlt;

                public static readonly WinMain.AnchorFinder.DelegateCache Instance = new WinMain.AnchorFinder.DelegateCache();
                public DelegateCache()
                {
                }

                /// <summary>
                /// Returns the sample flag. Reset uses this one for its Any test, and the Alt twin
                /// for the Where filter.
                /// </summary>
                internal bool IsCandidateFlagged(System.ValueTuple<double, double, PlacementCalcer, bool> candidate)
                {
                    return candidate.Item4;
                }

                internal bool IsCandidateFlaggedAlt(System.ValueTuple<double, double, PlacementCalcer, bool> candidate)
                {
                    return candidate.Item4;
                }

                /// <summary>
                /// Projects sample X (Item1) for the distinct on-grid test in Reset.
                /// </summary>
                internal double GetCandidateX(System.ValueTuple<double, double, PlacementCalcer, bool> candidate)
                {
                    return candidate.Item1;
                }

                /// <summary>
                /// Projects sample X for the averaging branch of Reset.
                /// </summary>
                internal double GetCandidateXAverage(System.ValueTuple<Double, Double, PlacementCalcer, Boolean> candidate)
                {
                    return candidate.Item1;
                }

                /// <summary>
                /// Projects sample Y (Item2) for the distinct on-grid test in Reset.
                /// </summary>
                internal double GetCandidateY(System.ValueTuple<Double, Double, PlacementCalcer, Boolean> candidate)
                {
                    return candidate.Item2;
                }

                /// <summary>
                /// Projects the entity (Item3) for GetEntities.
                /// </summary>
                internal PlacementCalcer GetCandidateEntity(System.ValueTuple<Double, Double, PlacementCalcer, Boolean> candidate)
                {
                    return candidate.Item3;
                }

                /// <summary>
                /// GroupBy keeps elements in source order within each group. This therefore returns
                /// the earliest chain in Segments that carries the given line key.
                /// </summary>
                internal WinMain.LineShape FirstChainItem(IGrouping<(double, double), System.ValueTuple<WinMain.LineShape, (double, double)>> group)
                {
                    return System.Linq.Enumerable.First<System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>>(group).Item1;
                }

                /// <summary>
                /// IsClosed keeps a deduplicated chain only when this returns its GetFlag value as
                /// true.
                /// </summary>
                internal bool HasSegment(WinMain.LineShape chain)
                {
                    return chain.GetFlag();
                }

                /// <summary>
                /// Earliest Segment2D in Segments2D order for a given line key, used to deduplicate
                /// segments in IsClosed.
                /// </summary>
                internal Segment2D FirstSegment(IGrouping<(double, double), System.ValueTuple<Segment2D, System.ValueTuple<double, double>>> group)
                {
                    return System.Linq.Enumerable.First<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>(group).Item1;
                }

                /// <summary>
                /// Supplies the (angle, intercept) key for the second grouping of crossing segments
                /// in the single-line branch.
                /// </summary>
                internal System.ValueTuple<double, double> GetSegmentParams(System.ValueTuple<Segment2D, System.ValueTuple<double, double>> pair)
                {
                    return pair.Item2;
                }

                /// <summary>
                /// Same first-of-group pick as FirstSegment, cached separately for the single-line
                /// branch of IsClosed.
                /// </summary>
                internal Segment2D FirstSegmentAlt(IGrouping<(double, double), System.ValueTuple<Segment2D, System.ValueTuple<double, double>>> group)
                {
                    return System.Linq.Enumerable.First<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>(group).Item1;
                }
            }

            override internal bool IsCompatible(GeometryBase other)
            {
                // ContainsCheck carries other into ContainsOther so the check can be passed to Any
                // as a Func.
                WinMain.AnchorFinder.ContainsCheck check = new WinMain.AnchorFinder.ContainsCheck();
                check.other = other;
                // Identity counts as compatible before any chain is consulted.
                if (object.ReferenceEquals(check.other, this))
                {
                    return true;
                }

                // True when any chain in Segments reports compatibility with other. With an empty
                // Segments list and a different other, this is false.
                return System.Linq.Enumerable.Any<WinMain.LineShape>(this.Segments, new System.Func<LineShape, bool>(check.ContainsOther));
            }

            /// <summary>
            /// Carries the object being tested so ContainsOther can run as a one-argument predicate
            /// over the chains.
            /// </summary>
            internal sealed class ContainsCheck
            {
                public GeometryBase other;

                public ContainsCheck()
                {
                }

                internal bool ContainsOther(WinMain.LineShape chain)
                {
                    return chain.IsCompatible(this.other);
                }
            }

            /// <summary>
            /// Returns true only on the call that first latches isEnabled. Every later call returns
            /// false at once, and nothing in this file clears the flag. A false result that leaves
            /// isEnabled unset lets later calls retry with the current pivot.
            /// </summary>
            override internal bool IsClosed()
            {
                if (isEnabled)
                {
                    return false;
                }

                // When CollectionHelpers.dnb returns false for Segments, the finder latches and
                // reports true without moving the pivot.
                if (!CollectionHelpers.dnb<LineShape>(Segments))
                {
                    isEnabled = true;
                    return true;
                }

                // Keys every chain by rounded (angle, intercept) and keeps the first chain per
                // key. Keying calls chain.Reset() on each chain as a side effect. Example: two
                // chains on y = x + 1 both key to (0.79, 1.0), and only the earlier one survives.
                WinMain.LineShape[] grouped = System.Linq.Enumerable.ToArray<WinMain.LineShape>(System.Linq.Enumerable.Select<System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>>, WinMain.LineShape>(System.Linq.Enumerable.GroupBy<System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>, System.ValueTuple<double, double>>(System.Linq.Enumerable.Select<WinMain.LineShape, System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>>(this.Segments, new System.Func<WinMain.LineShape, System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>>(this.PairWithParams)), new System.Func<System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>, System.ValueTuple<double, double>>((System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>> pair) => { return pair.Item2; })), WinMain.AnchorFinder.DelegateCache.FirstChainItemSelector ?? (WinMain.AnchorFinder.DelegateCache.FirstChainItemSelector = new System.Func<System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>>, WinMain.LineShape>(WinMain.AnchorFinder.DelegateCache.Instance.FirstChainItem))));
                // Of the deduplicated chains, only those whose GetFlag is true take part in the
                // intersection tests.
                WinMain.LineShape[] lines = System.Linq.Enumerable.ToArray<WinMain.LineShape>(System.Linq.Enumerable.Where<WinMain.LineShape>(grouped, WinMain.AnchorFinder.DelegateCache.HasSegmentFilter ?? (WinMain.AnchorFinder.DelegateCache.HasSegmentFilter = new System.Func<WinMain.LineShape, bool>(WinMain.AnchorFinder.DelegateCache.Instance.HasSegment))));


                // Deduplicates Segments2D by the same rounded key. The first segment per key is
                // kept, in list order.
                Segment2D[] segments = System.Linq.Enumerable.ToArray<Segment2D>(System.Linq.Enumerable.Select<System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>, Segment2D>(System.Linq.Enumerable.GroupBy<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>, System.ValueTuple<double, double>>(System.Linq.Enumerable.Select<Segment2D, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>(this.Segments2D, new System.Func<Segment2D, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>(this.PairSegmentWithParams)), new System.Func<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>, System.ValueTuple<double, double>>((System.ValueTuple<Segment2D, System.ValueTuple<double, double>> pair) => { return pair.Item2; })), WinMain.AnchorFinder.DelegateCache.FirstSegmentGroupSelector ?? (WinMain.AnchorFinder.DelegateCache.FirstSegmentGroupSelector = new System.Func<System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>, Segment2D>(WinMain.AnchorFinder.DelegateCache.Instance.FirstSegment))));
                // With two or more flagged lines, each unordered pair (j, k) with j < k is tested
                // once. The first qualifying intersection wins, so list order decides ties.
                // Example: three lines test the pairs (0,1), (0,2) and (1,2).
                if (System.Linq.Enumerable.Count<WinMain.LineShape>(lines) > 1)
                {
                    for (int j = 0; j < System.Linq.Enumerable.Count<WinMain.LineShape>(lines); j++)
                    {
                        for (int k = j + 1; k < System.Linq.Enumerable.Count<WinMain.LineShape>(lines); k++)
                        {
                            Segment2D segment2D =
                                lines[j].GetSegment();
                            Segment2D segment2D2 =
                                lines[k].GetSegment();
                            // A null result, for example when no intersection is returned, skips
                            // the pair. Item2 holds the intersection point used below.
                            System.Nullable<System.ValueTuple<double, Point2D, double, Point2D, bool, bool>>
                                nullable =
                                    AnnotationToolCommand.IntersectLines(segment2D.P0, segment2D.P1, segment2D2.P0, segment2D2.P1,
                                        false, false, 0.0, 0.0);
                            // Euclidean distance from the intersection to the current pivot must
                            // be strictly below SnapDistance. Example: pivot (0,0) and
                            // intersection (3,4) give a distance of 5, so the snap happens only
                            // when SnapDistance exceeds 5.
                            if (nullable != null && Math.Sqrt((nullable.Value.Item2.X - this.GetPivotX()) * (nullable.Value.Item2.X - this.GetPivotX()) +
                                                                 (nullable.Value.Item2.Y - this.GetPivotY()) * (nullable.Value.Item2.Y - this.GetPivotY())) <
                                WinMain.GeometryBase.SnapDistance)
                            {
                                // Snapping overwrites both pivot coordinates with the intersection
                                // and latches isEnabled before returning.
                                this.MinimumValue = nullable.Value.Item2.X;
                                this.MaximumValue = nullable.Value.Item2.Y;
                                this.isEnabled = true;
                                return true;
                            }
                        }
                    }
                }

                // The single-line branch needs exactly one distinct chain key overall, and that
                // chain must also be flagged.
                if (System.Linq.Enumerable.Count<WinMain.LineShape>(lines) == 1 &&
                    System.Linq.Enumerable.Count<WinMain.LineShape>(grouped) == 1)
                {
                    WinMain.AnchorFinder.AngleFilter angleFilter = new WinMain.AnchorFinder.AngleFilter();
                    Segment2D segment2D3 = lines[0].GetSegment();
                    // Folds the direction into [0, π) so that reversed segments give the same
                    // angle. Example: (1,1) to (0,0) gives atan2(-1,-1) = -3π/4, which becomes π/4
                    // ≈ 0.785 after adding π.
                    angleFilter.angle = Math.Atan2(segment2D3.P1.Y - segment2D3.P0.Y, segment2D3.P1.X - segment2D3.P0.X);
                    while (angleFilter.angle < 0.0)
                    {
                        angleFilter.angle += 3.1415926535897931;
                    }

                    while (angleFilter.angle >= 3.1415926535897931)
                    {
                        angleFilter.angle -= 3.1415926535897931;
                    }

                    // Re-keys the deduplicated segments and keeps only those IsNearAngle accepts,
                    // meaning clearly non-parallel to the line. It then groups by key again and
                    // takes the first of each group.
                    Segment2D[] candidates =
                        System.Linq.Enumerable.ToArray<Segment2D>(
                            System.Linq.Enumerable.Select<
                                IGrouping<System.ValueTuple<double, double>, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>, Segment2D>(
                                System.Linq.Enumerable.GroupBy<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>, System.ValueTuple<double, double>>(
                                    System.Linq.Enumerable.Where<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>(
                                        System.Linq.Enumerable.Select<Segment2D, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>(segments,
                                            new System.Func<Segment2D, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>(
                                                this.PairSegmentWithParamsAlt)),
                                        new System.Func<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>, bool>(angleFilter.IsNearAngle)),
                                    WinMain.AnchorFinder.DelegateCache.SegmentParamValueSelector ??
                                    (WinMain.AnchorFinder.DelegateCache.SegmentParamValueSelector =
                                        new System.Func<System.ValueTuple<Segment2D, System.ValueTuple<double, double>>, System.ValueTuple<double, double>>(
                                            WinMain.AnchorFinder.DelegateCache.Instance.GetSegmentParams))),
                                WinMain.AnchorFinder.DelegateCache.FirstSegmentGroupSelectorAlt ??
                                (WinMain.AnchorFinder.DelegateCache.FirstSegmentGroupSelectorAlt =
                                    new System.Func<System.Linq.IGrouping<System.ValueTuple<double, double>, System.ValueTuple<Segment2D, System.ValueTuple<double, double>>>,
                                        Segment2D>(WinMain.AnchorFinder.DelegateCache.Instance.FirstSegmentAlt))));
                    
                    // With exactly one crossing segment, its intersection with the line is tried.
                    // Zero or several crossing segments fall through to projecting the pivot onto
                    // the line.
                    if (candidates.Count() == 1)
                    {
                        Segment2D segment2D4 = candidates[0];
                        System.Nullable<ValueTuple<double, Point2D, double, Point2D, bool, bool>> nullable2 = AnnotationToolCommand
                            .IntersectLines(segment2D3.P0,
                                segment2D3.P1, segment2D4.P0, segment2D4.P1, false, false, 0.0, 0.0);
                        // Same strict distance test against SnapDistance as in the pairwise
                        // branch.
                        if (nullable2 != null && Math.Sqrt((nullable2.Value.Item2.X - this.GetPivotX()) *
                                                              (nullable2.Value.Item2.X - this.GetPivotX()) +
                                                              (nullable2.Value.Item2.Y - this.GetPivotY()) *
                                                              (nullable2.Value.Item2.Y - this.GetPivotY())) < WinMain.GeometryBase.SnapDistance)
                        {
                            this.MinimumValue = nullable2.Value.Item2.X;
                            this.MaximumValue = nullable2.Value.Item2.Y;
                            this.isEnabled = true;
                            return true;
                        }
                    }
                    else
                    {
                        // Projects the current pivot onto the single line. The projected point is
                        // accepted only if it lies within SnapDistance of the pivot.
                        System.ValueTuple<double, double> projected =
                            lines[0].ProjectPoint(this.MinimumValue, this.MaximumValue);
                        if (Math.Sqrt((projected.Item1 - this.GetPivotX()) * (projected.Item1 - this.GetPivotX()) +
                                      (projected.Item2 - this.GetPivotY()) * (projected.Item2 - this.GetPivotY())) < WinMain.GeometryBase.SnapDistance)
                        {
                            // Moves the pivot onto the line and latches isEnabled.
                            this.MinimumValue = projected.Item1;
                            this.MaximumValue = projected.Item2;
                            this.isEnabled = true;
                            return true;
                        }
                    }
                }

                // No snap was found, and isEnabled stays unset so a later call can retry.
                return false;
            }

            private System.ValueTuple<double, double> GetLineParams(LineShape chain)
            {
                // Reset must run before GetSegment is read. Every keying of a chain therefore
                // resets that chain as well.
                chain.Reset();
                return GetLineParams(chain.GetSegment());
            }

            /// <summary>
            /// Builds the line key (angle folded to [0, π), y-intercept). Example: P0 (0,1), P1
            /// (2,3) gives angle π/4 ≈ 0.7854 and slope tan = 1. The intercept is 1 − 1·0 = 1, so
            /// the key is (0.79, 1.0).
            /// </summary>
            private System.ValueTuple<double, double> GetLineParams(Segment2D segment)
            {
                double angle = Math.Atan2(segment.P1.Y - segment.P0.Y, segment.P1.X - segment.P0.X);
                // Adding and subtracting π maps any atan2 result, which lies in (−π, π], into [0,
                // π).
                while (angle < 0.0)
                {
                    angle += 3.1415926535897931;
                }

                while (angle >= 3.1415926535897931)
                {
                    angle -= 3.1415926535897931;
                }

                double intercept = 0.0;
                // When the segment is vertical (both ends share X), the intercept is set to 0
                // instead of using an unbounded slope. Every such line then shares the intercept
                // part of the key.
                if (segment.P1.X == segment.P0.X)
                {
                    intercept = 0;
                }
                else
                {
                    double slope = Math.Tan(angle);
                    intercept = segment.P0.Y - slope * segment.P0.X;
                }

                // Rounding to two decimals lets nearly identical lines share a key. A segment
                // whose angle sits just under π rounds to 3.14 rather than 0. A nearly vertical
                // segment whose ends differ slightly in X gets a very large slope and intercept.
                angle = Math.Round(angle, 2);
                intercept = Math.Round(intercept, 2);
                return new System.ValueTuple<double, double>(angle, intercept);
            }

            /// <summary>
            /// Pairs a chain with its key. Through GetLineParams this resets the chain.
            /// </summary>
            private System.ValueTuple<LineShape, System.ValueTuple<double, double>> PairWithParams(LineShape chain)
            {
                return new System.ValueTuple<WinMain.LineShape, System.ValueTuple<double, double>>(chain, GetLineParams(chain));
            }

            /// <summary>
            /// Pairs a segment with its key for the deduplication of Segments2D.
            /// </summary>
            private System.ValueTuple<Segment2D, System.ValueTuple<double, double>> PairSegmentWithParams(Segment2D segment)
            {
                return new System.ValueTuple<Segment2D, System.ValueTuple<double, double>>(segment, GetLineParams(segment));
            }

            /// <summary>
            /// Same pairing as PairSegmentWithParams, used for the crossing-segment selection in
            /// the single-line branch.
            /// </summary>
            private System.ValueTuple<Segment2D, System.ValueTuple<double, double>> PairSegmentWithParamsAlt(Segment2D segment)
            {
                return new System.ValueTuple<Segment2D, System.ValueTuple<double, double>>(segment, GetLineParams(segment));
            }

            /// <summary>
            /// Holds the folded angle of the single line so IsNearAngle can compare candidate
            /// segments against it.
            /// </summary>
            internal sealed class AngleFilter
            {
                public double angle;

                public AngleFilter()
                {
                }

                internal bool IsNearAngle(System.ValueTuple<Segment2D, System.ValueTuple<double, double>> pair)
                {
                    // |cos(Δ)| < 0.8 keeps segments more than about 36.87° (acos 0.8 ≈ 0.6435 rad)
                    // away from parallel, in either direction. Example: line at 0 and segment at
                    // π/2 give cos 0, so it is kept. A segment at 0.5 rad gives ≈0.878, so it is
                    // dropped.
                    return Math.Abs(Math.Cos(this.angle - pair.Item2.Item1)) < 0.8;
                }
            }
        }

        /// <summary>
        /// Sample pairs a value with the cosine of its offset from reference. Example: reference 0
        /// and value π give (π, −1).
        /// </summary>
        private sealed class PhaseSampler
        {
            public double reference;

            public PhaseSampler()
            {
            }

            internal System.ValueTuple<double, double> Sample(double value)
            {
                return new System.ValueTuple<Double, Double>(value, Math.Cos(value - this.reference));
            }
        }
        /// <summary>
        /// The caller fills SourceFile, Owner, SaveAsCopy and TargetFile before calling Save. Owner
        /// receives the updated current file and the saved history markers.
        /// </summary>
        private sealed class SaveContext
        {
            public System.IO.FileInfo SourceFile;

            public WinMain Owner;

            public bool SaveAsCopy;

            public System.IO.FileInfo TargetFile;

            public SaveContext()
            {
            }

            /// <summary>
            /// The two optional members are handled first, and they are skipped when null. Then the
            /// file write is bracketed between SuspendRecording and ResumeRecording on the same context (GetPropertyContext). Keep that
            /// order: the write sits inside the bracket.
            /// </summary>
            internal void Save()
            {
                if (WinMain.building.dje_zKV9Z25VS5M7JVD58YHF25_ejd != null)
                {
                    WinMain.building.dje_zKV9Z25VS5M7JVD58YHF25_ejd.OnSaving();
                }

                if (WinMain.building.dje_zYS3WGXZ5FQK9GYL2W2LBQ_ejd != null)
                {
                    WinMain.building.dje_zYS3WGXZ5FQK9GYL2W2LBQ_ejd.OnSaving();
                }

                WinMain.building.GetPropertyContext().SuspendRecording();
                // The building is written to SourceFile, tagged with this window's format version
                // (major, minor, patch), only when CanSave returns true. Otherwise nothing is
                // written, but the steps after the bracket still run.
                if (WinMain.building.CanSave())
                {
                    Serializer.SerializeToFile(this.SourceFile.FullName, WinMain.building, 1, this.Owner.FormatVersionMajor, this.Owner.FormatVersionMinor, Owner.FormatVersionPatch);
                }

                WinMain.building.GetPropertyContext().ResumeRecording();
                // The copy runs even when CanSave returned false, in which case it copies whatever
                // SourceFile already holds. The true argument overwrites an existing TargetFile.
                if (this.SaveAsCopy)
                {
                    this.SourceFile.CopyTo(this.TargetFile.FullName, true);
                    // After a copy, the window's current file becomes the target, and currSaved
                    // records the history index at this point.
                    this.Owner.FileCurr = new System.IO.FileInfo(this.TargetFile.FullName);
                    this.Owner.currSaved = WinMain.building.GetPropertyContext().GetHistoryIndex();
                }

                // currAutoSaved is updated on every Save, whether or not a file was written or
                // copied.
                this.Owner.currAutoSaved = WinMain.building.GetPropertyContext().GetHistoryIndex();
            }
        }
        /// <summary>
        /// Holds the layer to match. MatchesLayerName compares names with case-sensitive ordinal
        /// string equality, and it throws NullReferenceException if Layer was never set.
        /// </summary>
        private sealed class LayerNameMatcher5
        {
            public devDept.Eyeshot.Layer Layer;

            public LayerNameMatcher5()
            {
            }

            internal bool MatchesLayerName(devDept.Eyeshot.Layer layer)
            {
                return layer.Name == this.Layer.Name;
            }
        }
        /// <summary>
        /// Holds two coordinates that are compared against beam tuple Item3 with exact double
        /// equality. Example: with MinCoordinate 0.0, a beam whose Item3 is 1e-12 does not match.
        /// </summary>
        private sealed class BeamBounds
        {
            public double MinCoordinate;

            public double MaxCoordinate;

            public BeamBounds()
            {
            }

            internal bool MatchesMinCoordinate(System.ValueTuple<string, string, double, double, double, double, double, System.ValueTuple<double, double>> beam)
            {
                return beam.Item3 == this.MinCoordinate;
            }

            internal bool MatchesMaxCoordinate(System.ValueTuple<string, string, double, double, double, double, double, System.ValueTuple<double, double>> beam)
            {
                return beam.Item3 == this.MaxCoordinate;
            }
        }
        /// <summary>
        /// Same name comparison as LayerNameMatcher5. Layer must be set before the predicate runs.
        /// </summary>
        private sealed class LayerNameFinder
        {
            public devDept.Eyeshot.Layer Layer;

            public LayerNameFinder()
            {
            }

            internal bool MatchesLayerName(devDept.Eyeshot.Layer layer)
            {
                return layer.Name == this.Layer.Name;
            }
        }
        /// <summary>
        /// Static dynamic call sites, each typed by the delegate in its field. For example,
        /// GetIntCallSite takes an object and an int and returns an object.
        /// </summary>
        private static class CallSiteCache
        {
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, int, object>>
                GetIntCallSite;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, bool, object, object>>
                SetBoolCallSite;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, int, object>>
                GetIntCallSiteAlt;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, object, object>>
                GetObjectCallSite;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>>
                GetBoolCallSite;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>>
                GetBoolCallSiteAlt;

            public static System.Runtime.CompilerServices.CallSite<
                    System.Func<System.Runtime.CompilerServices.CallSite, object, ArcSegmentValue>>
                GetScriptValueCallSite;
        }
        /// <summary>
        /// Dynamic call sites that convert to double or bool, or apply a string with an object.
        /// </summary>
        private static class DoubleCallSites
        {
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>
                GetDoubleCallSite;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>
                GetDoubleCallSiteAlt;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, string, object, object>>
                SetStringCallSite;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>>
                GetBoolCallSite;
        }
        /// <summary>
        /// Holds a single string so one text value can be passed to a delegate.
        /// </summary>
        private sealed class TextHolder
        {
            public string text;
        }
        /// <summary>
        /// Dynamic call sites that convert a dynamic value to DaDB.UI.ArrayValue.
        /// </summary>
        private static class ArrayValueCallSites
        {
            public static System.Runtime.CompilerServices.CallSite<
                System.Func<System.Runtime.CompilerServices.CallSite, object, DaDB.UI.ArrayValue>> GetArrayValueCallSite;
            public static System.Runtime.CompilerServices.CallSite<
                System.Func<System.Runtime.CompilerServices.CallSite, object, DaDB.UI.ArrayValue>> GetArrayValueCallSiteAlt;
        }
        /// <summary>
        /// Holds one grouping keyed by string so the group can be shared with a delegate.
        /// </summary>
        private sealed class GroupHolder
        {
            public System.Linq.IGrouping<string, System.ValueTuple<string, int, double, string, double, double, string, System.ValueTuple<double, string, double, string, string>>> group;
        }
        /// <summary>
        /// Dynamic call sites that convert values to the design, section, node and writer types
        /// shown. They also take a double with an object and read double and bool values.
        /// </summary>
        private static class EntityCallSites
        {
            public static System.Runtime.CompilerServices.CallSite<
                System.Func<System.Runtime.CompilerServices.CallSite, object, FrameDesignType>> GetScriptElementCallSite;
            public static System.Runtime.CompilerServices.CallSite<
                System.Func<System.Runtime.CompilerServices.CallSite, object, CalcerBase>> GetScriptNodeCallSite;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, double, object, object>>
                ScaleCallSite;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>
                GetDoubleCallSite;

            public static System.Runtime.CompilerServices.CallSite<
                    System.Func<System.Runtime.CompilerServices.CallSite, object, ColumnSection2>>
                GetScriptMemberCallSite;
            public static System.Runtime.CompilerServices.CallSite<
                    System.Func<System.Runtime.CompilerServices.CallSite, object, BeamSection>>
                GetBeamSectionCallSite;
            
            public static System.Runtime.CompilerServices.CallSite<
                    System.Func<System.Runtime.CompilerServices.CallSite, object, ResultWriter>>
                GetResultWriterCallSite;
            

            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>>
                GetBoolCallSite;
            public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, bool>>
                GetBoolCallSiteAlt;
        }
        /// <summary>
        /// Holds one dictionary entry keyed by string, whose value carries a flag, a Point3D and
        /// two strings.
        /// </summary>
        private sealed class PointEntry
        {
            public KeyValuePair<string, System.ValueTuple<bool, Point3D, string, string>> entry;
        }
    }
}
