/*
 * Keeps a 2D snap database of curves and derived points, each tagged with DrawMode2 flags, and
 * picks the snap points nearest a cursor position. AddLine, AddCurve and AddPoint feed the curve
 * list, the X-sorted segment table, the end, mid, node and intersection point sets and the
 * nodeData map. AddLine finds line crossings by sweeping the segment table, while AddCurve asks
 * Eyeshot for curve intersections. FindSnap builds a flag mask from PrilaFens.WinMain settings,
 * scores stored points and the perpendicular, nearest and ray candidates by pixel distance, and
 * returns the winners with their attached nodeData objects. SaveState must run before
 * RestoreState, which rebuilds every working collection from the backups, and RemoveFlagged drops
 * every entry that shares a flag with its argument.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class SnapIndex {
    /// <summary>
    /// Read only by AddCurve, and only together with that call's own checkIntersections argument;
    /// AddLine computes line crossings whatever this holds.
    /// </summary>
    private bool computeIntersections;

    /// <summary>
    /// Every line and curve added, each with the flags it was added under. The perpendicular,
    /// nearest and ray snaps walk this list, and AddCurve intersects each new curve against all of
    /// it.
    /// </summary>
    private System.Collections.Generic.List<(devDept.Eyeshot.Entities.ICurve, DrawMode2)> curves;
    /// <summary>
    /// Null until SaveState has run; RestoreState reads it without a check, so it throws if called
    /// first.
    /// </summary>
    private System.Collections.Generic.List<(devDept.Eyeshot.Entities.ICurve, DrawMode2)> curvesBackup;

    // Segments ordered left to right, keyed by start X and then by end X
    private System.Collections.Generic.SortedList<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>> segments;
    /// <summary>
    /// Filled by SaveState with new sorted lists and new cell lists, so later AddLine calls that
    /// add cells or append to a cell leave it unchanged.
    /// </summary>
    private System.Collections.Generic.SortedList<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>> segmentsBackup;

    // This is for finding snape point
    private System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)> intersectionPoints;
    /// <summary>
    /// Backup of the intersection set. Intersection entries carry the OR of both crossing items'
    /// flags, which is why FindSnap requires all of their flags to lie inside its mask.
    /// </summary>
    private System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)> intersectionPointsBackup;
    /// <summary>
    /// Start and end points of each line (unless skipped) and of each individual piece of an added
    /// curve. Being a set keyed by point and flags, the same point under the same flags is stored
    /// once, but under different flags it is stored more than once.
    /// </summary>
    private System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)> endPoints;
    private System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)> endPointsBackup;
    /// <summary>
    /// Line midpoints and, for curves, the point at parameter half of each piece's length.
    /// </summary>
    private System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)> midPoints;
    private System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)> midPointsBackup;
    /// <summary>
    /// Points added through AddPoint; FindSnap reports them as SnapKind.End rather than
    /// SnapKind.Endpoint.
    /// </summary>
    private System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)> nodePoints;
    private System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)> nodePointsBackup;

    // dwg point
    internal MultiMap<(devDept.Geometry.Point3D, DrawMode2), object> nodeData;
    /// <summary>
    /// Set by SaveState through Clone; RestoreState clones it again instead of taking it over, so
    /// the same backup can be restored more than once.
    /// </summary>
    internal MultiMap<(devDept.Geometry.Point3D, DrawMode2), object> nodeDataBackup;

    /// <summary>
    /// Leaves every backup field null, so SaveState must precede the first RestoreState.
    /// </summary>
    internal SnapIndex(bool computeIntersections) {
        this.computeIntersections = computeIntersections;
        this.curves = new System.Collections.Generic.List<(devDept.Eyeshot.Entities.ICurve, DrawMode2)>();
        this.segments = new System.Collections.Generic.SortedList<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>>();
        this.intersectionPoints = new System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)>();
        this.endPoints = new System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)>();
        this.midPoints = new System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)>();
        this.nodePoints = new System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, DrawMode2)>();

        this.nodeData = new MultiMap<(devDept.Geometry.Point3D, DrawMode2), object>(false);
    }

    // Save current working snap database
    internal void SaveState() {
        // Store dwg line
        this.curvesBackup = this.curves.ToList();

        // Store segments
        this.segmentsBackup = new System.Collections.Generic.SortedList<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>>();
        // Copies each row and each cell list; only the containers are new, and the (Extents,
        // flags) entries are copied into them as they stand.
        foreach (System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>> row in segments) {
            System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>> copy = new System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>();
            foreach (System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<(Extents, DrawMode2)>> cell in row.Value) {
                System.Collections.Generic.List<(Extents, DrawMode2)> items = cell.Value.ToList();
                copy[cell.Key] = items;
            }
            this.segmentsBackup[row.Key] = copy;
        }

        // Store intersection of all related data
        this.intersectionPointsBackup = this.intersectionPoints.ToHashSet<(devDept.Geometry.Point3D, DrawMode2)>();
        this.endPointsBackup = this.endPoints.ToHashSet<(devDept.Geometry.Point3D, DrawMode2)>();
        this.midPointsBackup = this.midPoints.ToHashSet<(devDept.Geometry.Point3D, DrawMode2)>();
        this.nodePointsBackup = this.nodePoints.ToHashSet<(devDept.Geometry.Point3D, DrawMode2)>();

        // Store dwg point
        this.nodeDataBackup = this.nodeData.Clone();
    }

    // Thaw: restore to saved data
    internal void RestoreState() {
        // Restore working database
        this.curves = this.curvesBackup.ToList();
        // Copies from the backup again rather than reusing its containers, so edits after the
        // restore cannot reach the backup and a second restore returns the same state.
        this.segments = new System.Collections.Generic.SortedList<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>>();
        foreach (System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>> row in this.segmentsBackup) {
            System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>> copy = new System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>();
            foreach (System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<(Extents, DrawMode2)>> cell in row.Value) {
                System.Collections.Generic.List<(Extents, DrawMode2)> items = cell.Value.ToList();
                copy[cell.Key] = items;
            }
            this.segments[row.Key] = copy;
        }

        // Restore working intersections
        this.intersectionPoints = this.intersectionPointsBackup.ToHashSet<(devDept.Geometry.Point3D, DrawMode2)>();
        this.endPoints = this.endPointsBackup.ToHashSet<(devDept.Geometry.Point3D, DrawMode2)>();
        this.midPoints = this.midPointsBackup.ToHashSet<(devDept.Geometry.Point3D, DrawMode2)>();
        this.nodePoints = this.nodePointsBackup.ToHashSet<(devDept.Geometry.Point3D, DrawMode2)>();

        // Restore dwg point
        this.nodeData = this.nodeDataBackup.Clone();
    }

    /// <summary>
    /// Returns the live set, not a copy. RemoveFlagged edits these point sets in place, but
    /// RestoreState replaces the fields, so a set obtained before a restore no longer follows the
    /// index.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<(devDept.Geometry.Point3D, DrawMode2)> GetIntersectionPoints() {
        return this.intersectionPoints;
    }
    internal System.Collections.Generic.IEnumerable<(devDept.Geometry.Point3D, DrawMode2)> GetEndPoints() {
        return this.endPoints;
    }
    internal System.Collections.Generic.IEnumerable<(devDept.Geometry.Point3D, DrawMode2)> GetMidPoints() {
        return this.midPoints;
    }
    internal System.Collections.Generic.IEnumerable<(devDept.Geometry.Point3D, DrawMode2)> GetNodePoints() {
        return this.nodePoints;
    }

    /// <summary>
    /// Union keeps the first occurrence of each (point, flags) pair, so a point stored under two
    /// different flag values appears twice. Results come in the order nodes, mids, ends, then
    /// intersections.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<(devDept.Geometry.Point3D, DrawMode2)> GetAllPoints() {
        return this.nodePoints.Union(this.midPoints).Union(this.endPoints).Union(this.intersectionPoints);
    }

    // Remove items with certain flag
    internal void RemoveFlagged(DrawMode2 flags) {
        // Remove from dwg line
        this.curves = new System.Collections.Generic.List<(devDept.Eyeshot.Entities.ICurve, DrawMode2)>(this.curves.Where<(devDept.Eyeshot.Entities.ICurve, DrawMode2)>(((devDept.Eyeshot.Entities.ICurve, DrawMode2) item) => {
            // An item survives only if it shares no bit with flags; for example, with flags = Base
            // | Grid, an item tagged Base | Sys is removed.
            return (item.Item2 & flags) == 0;
        }).ToArray<(devDept.Eyeshot.Entities.ICurve, DrawMode2)>());

        // Remove from segments
        System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>> keptRow;
        System.Collections.Generic.List<(Extents, DrawMode2)> keptItems;
        System.Collections.Generic.SortedList<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>> filtered = new System.Collections.Generic.SortedList<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>>();
        MultiMap<(devDept.Geometry.Point3D, DrawMode2), object> filteredData;
        // Builds a new segment table instead of editing the old one while enumerating it. A cell
        // is kept only when dnb accepts its filtered list, and a row is kept only if some cell
        // survives, so every remaining row has at least one cell, which the call to Last in
        // AddLine needs.
        foreach (System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>> row in this.segments) {
            keptRow = new System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>();
            foreach (System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<(Extents, DrawMode2)>> cell in row.Value) {
                keptItems = new System.Collections.Generic.List<(Extents, DrawMode2)>();
                foreach ((Extents, DrawMode2) entry in cell.Value) {
                    if (((entry.Item2) & flags) == 0) {
                        keptItems.Add(entry);
                    }
                }
                if (CollectionHelpers.dnb<(Extents, DrawMode2)>(keptItems)) {
                    keptRow.Add(cell.Key, keptItems);
                }
            }
            if (keptRow.Any<System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<(Extents, DrawMode2)>>>()) {
                filtered.Add(row.Key, keptRow);
            }
        }
        this.segments = filtered;

        // Remove from dwg intersection
        this.intersectionPoints.ExceptWith(this.intersectionPoints.Where<(devDept.Geometry.Point3D, DrawMode2)>(((devDept.Geometry.Point3D, DrawMode2) item) => {
            return ((item.Item2) & flags) != 0;
        }).ToArray<(devDept.Geometry.Point3D, DrawMode2)>());
        // Each match list is turned into an array before ExceptWith, because removing from a
        // HashSet while a lazy query is still enumerating it would throw.
        this.endPoints.ExceptWith(this.endPoints.Where<(devDept.Geometry.Point3D, DrawMode2)>(((devDept.Geometry.Point3D, DrawMode2) item) => {
            return ((item.Item2) & flags) != 0;
        }).ToArray<(devDept.Geometry.Point3D, DrawMode2)>());
        this.midPoints.ExceptWith(this.midPoints.Where<(devDept.Geometry.Point3D, DrawMode2)>(((devDept.Geometry.Point3D, DrawMode2) item) => {
            return ((item.Item2) & flags) != 0;
        }).ToArray<(devDept.Geometry.Point3D, DrawMode2)>());
        this.nodePoints.ExceptWith(this.nodePoints.Where<(devDept.Geometry.Point3D, DrawMode2)>(((devDept.Geometry.Point3D, DrawMode2) item) => {
            return ((item.Item2) & flags) != 0;
        }).ToArray<(devDept.Geometry.Point3D, DrawMode2)>());

        // Remove dwg point
        {
            // Carries over only keys whose flags share no bit with flags; the surviving value sets
            // are the same instances as in the old map, not copies.
            filteredData = new MultiMap<(devDept.Geometry.Point3D, DrawMode2), object>(false);
            foreach ((devDept.Geometry.Point3D, DrawMode2) key in this.nodeData.sets.Keys) {
                if ((key.Item2 & flags) == 0) {
                    filteredData.sets[key] = this.nodeData.sets[key];
                }
            }
            this.nodeData = filteredData;
        }
    }

    // Add all dwg info
    internal void AddLine(devDept.Eyeshot.Entities.Line line, devDept.Geometry.Transformation transformation, bool skipVertices, DrawMode2 mode) {
        // Clones before transforming so the caller's entity stays where it was; the clone is what
        // gets indexed and stored.
        if (transformation != null) {
            line = line.Clone() as devDept.Eyeshot.Entities.Line;
            line.TransformBy(transformation);
        }

        // We dont use line structure, we use left to right
        Extents segment;
        // Orders the endpoints by X so the segment starts at the smaller X. With equal X the
        // original end comes first and XMin equals XMax. Example: a line from (5,1) to (2,3) is
        // stored as Extents built from (2,3) and (5,1).
        if (line.StartPoint.X < line.EndPoint.X) {
            segment = new Extents(line.StartPoint.X, line.StartPoint.Y, line.EndPoint.X, line.EndPoint.Y);
        } else {
            segment = new Extents(line.EndPoint.X, line.EndPoint.Y, line.StartPoint.X, line.StartPoint.Y);
        }

        // Two-level table: the outer key is the left X, the inner key is the right X, and the list
        // holds every segment sharing both, so duplicate segments sit side by side.
        if (this.segments.TryGetValue(segment.GetXMin(), out System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>> row)) {
            if (row.TryGetValue(segment.GetXMax(), out System.Collections.Generic.List<(Extents, DrawMode2)> items)) {
                items.Add((segment, mode));
            } else {
                System.Collections.Generic.List<(Extents, DrawMode2)> newItems = new System.Collections.Generic.List<(Extents, DrawMode2)>();
                newItems.Add((segment, mode));
                row.Add(segment.GetXMax(), newItems);
            }
        } else {
            System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>> newRow = new System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>();
            System.Collections.Generic.List<(Extents, DrawMode2)> newItems = new System.Collections.Generic.List<(Extents, DrawMode2)>();
            newItems.Add((segment, mode));
            newRow.Add(segment.GetXMax(), newItems);
            this.segments.Add(segment.GetXMin(), newRow);
        }

        double t, u;
        devDept.Geometry.Point3D point;
        (Extents, DrawMode2) self;
        // Sweeps rows in ascending left X. The new segment is already in the table, so the sweep
        // meets it too, and the tuple Equals test below skips it along with any earlier entry that
        // has the same Extents and flags.
        foreach (System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.SortedList<double, System.Collections.Generic.List<(Extents, DrawMode2)>>> column in this.segments) {
            // Segments further right cannot cross this one
            if (column.Key > segment.GetXMax()) {
                break;
            }
            // A row starting left of this segment can only reach it through cells whose right X
            // lies past this segment's left X. The row's last key is its largest right X, so when
            // that is not past XMin the whole row is skipped. Example: a segment from x=4 to x=9
            // and a row at x=1 with cells ending at 3 and 6: only the cell ending at 6 is tested.
            if (column.Key < segment.GetXMin()) {
                System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<(Extents, DrawMode2)>> last = column.Value.Last<System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<(Extents, DrawMode2)>>>();
                if (!(last.Key <= segment.GetXMin())) {
                    foreach (System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<(Extents, DrawMode2)>> cell in column.Value.Where<System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<(Extents, DrawMode2)>>>((entry) => {
                        return entry.Key > segment.GetXMin();
                    })) {
                        // Find intersection
                        foreach ((Extents, DrawMode2) other in cell.Value) {
                            self = (segment, mode);
                            if (!(self.Equals(other))) {
                                try {
                                    // t and u are the fractions along this segment (XMin,YMin to
                                    // XMax,YMax) and along the other where their infinite lines
                                    // cross, from the two-line determinant formula. Parallel or
                                    // collinear pairs give a zero denominator, and double division
                                    // then yields NaN or infinity rather than throwing; the checks
                                    // below drop those values.
                                    t = ((segment.GetXMin() - other.Item1.GetXMin()) * (other.Item1.GetYMin() - other.Item1.GetYMax()) - (segment.GetYMin() - other.Item1.GetYMin()) * (other.Item1.GetXMin() - other.Item1.GetXMax())) / ((segment.GetXMin() - segment.GetXMax()) * (other.Item1.GetYMin() - other.Item1.GetYMax()) - (segment.GetYMin() - segment.GetYMax()) * (other.Item1.GetXMin() - other.Item1.GetXMax()));
                                    u = -((segment.GetXMin() - segment.GetXMax()) * (segment.GetYMin() - other.Item1.GetYMin()) - (segment.GetYMin() - segment.GetYMax()) * (segment.GetXMin() - other.Item1.GetXMin())) / ((segment.GetXMin() - segment.GetXMax()) * (other.Item1.GetYMin() - other.Item1.GetYMax()) - (segment.GetYMin() - segment.GetYMax()) * (other.Item1.GetXMin() - other.Item1.GetXMax()));

                                    if (double.IsNaN(t) || double.IsInfinity(t)) {
                                        continue;
                                    }
                                    if (double.IsNaN(u) || double.IsInfinity(u)) {
                                        continue;
                                    }
                                    // The bounds are strict here, so a crossing exactly at an
                                    // endpoint of either segment is not recorded from this branch.
                                    if (t > 0 && t < 1 && u > 0 && u < 1) {
                                        point = new devDept.Geometry.Point3D(segment.GetXMin() + t * (segment.GetXMax() - segment.GetXMin()), segment.GetYMin() + t * (segment.GetYMax() - segment.GetYMin()));
                                        // Tagged with both segments' flags combined, so FindSnap
                                        // offers it only when the mask covers both.
                                        this.intersectionPoints.Add((point, other.Item2 | mode));
                                    }
                                } catch {
                                }
                            }
                        }
                    }
                }
            } else {
                // Find intersection
                foreach (System.Collections.Generic.KeyValuePair<double, System.Collections.Generic.List<(Extents, DrawMode2)>> cell in column.Value) {
                    // Rows whose left X lies between this segment's XMin and XMax overlap it in X,
                    // so every cell in them is tested.
                    foreach ((Extents, DrawMode2) other in cell.Value) {
                        self = (segment, mode);
                        if (!(self.Equals(other))) {
                            try {
                                // Example: this segment is (0,0)-(10,0) and the other is
                                // (4,-2)-(6,2) in the row at x=4. The denominator is 40, t is
                                // 20/40 = 0.5 and u is 0.5, so the point added below is (5,0).
                                t = ((segment.GetXMin() - other.Item1.GetXMin()) * (other.Item1.GetYMin() - other.Item1.GetYMax()) - (segment.GetYMin() - other.Item1.GetYMin()) * (other.Item1.GetXMin() - other.Item1.GetXMax())) / ((segment.GetXMin() - segment.GetXMax()) * (other.Item1.GetYMin() - other.Item1.GetYMax()) - (segment.GetYMin() - segment.GetYMax()) * (other.Item1.GetXMin() - other.Item1.GetXMax()));
                                u = -((segment.GetXMin() - segment.GetXMax()) * (segment.GetYMin() - other.Item1.GetYMin()) - (segment.GetYMin() - segment.GetYMax()) * (segment.GetXMin() - other.Item1.GetXMin())) / ((segment.GetXMin() - segment.GetXMax()) * (other.Item1.GetYMin() - other.Item1.GetYMax()) - (segment.GetYMin() - segment.GetYMax()) * (other.Item1.GetXMin() - other.Item1.GetXMax()));
                                if (double.IsNaN(t) || double.IsInfinity(t)) {
                                    continue;
                                }
                                if (double.IsNaN(u) || double.IsInfinity(u)) {
                                    continue;
                                }
                                // Precision
                                if (t > -0.0000001d && t < 1.0000001d && u > -0.0000001d && u < 1.0000001d) {
                                    // The 1e-7 margin lets touching ends count. This segment
                                    // (0,0)-(10,0) and another (10,0)-(20,5) in the row at x=10
                                    // give t=1 and u=0, and (10,0) is added.
                                    point = new devDept.Geometry.Point3D(segment.GetXMin() + t * (segment.GetXMax() - segment.GetXMin()), segment.GetYMin() + t * (segment.GetYMax() - segment.GetYMin()));
                                    this.intersectionPoints.Add((point, other.Item2 | mode));
                                }
                            } catch {
                            }
                        }
                    }
                }
            }
        }

        // Add to database
        this.curves.Add((line, mode));
        // skipVertices suppresses only the end and mid points; the line is still stored for the
        // perpendicular, nearest and ray snaps and has already taken part in the crossing sweep.
        if (!skipVertices) {
            this.endPoints.Add((line.StartPoint, mode));
            this.endPoints.Add((line.EndPoint, mode));
            this.midPoints.Add((line.MidPoint, mode));
        }
    }
    /// <summary>
    /// The segment table is not updated here, so a line added later through AddLine is not tested
    /// against this curve; only a later AddCurve call finds such crossings.
    /// </summary>
    internal void AddCurve(devDept.Eyeshot.Entities.ICurve curve, devDept.Geometry.Transformation transformation, bool checkIntersections, DrawMode2 mode) {
        if (transformation != null) {
            // The curve is cast to Entity to clone and transform a copy, leaving the caller's
            // object unchanged. The as cast yields null for a curve that is not an Entity, so the
            // curve must be one here.
            devDept.Eyeshot.Entities.Entity copy = (curve as devDept.Eyeshot.Entities.Entity).Clone() as devDept.Eyeshot.Entities.Entity;
            copy.TransformBy(transformation);
            curve = copy as devDept.Eyeshot.Entities.ICurve;
        }

        // Non-short-circuit & on two bools: both must be true to run the pass. Each crossing with
        // each stored curve, lines included, is tagged with both items' flags.
        if (this.computeIntersections & checkIntersections) {
            // Calculate intersection
            foreach ((devDept.Eyeshot.Entities.ICurve, DrawMode2) existing in this.curves) {
                foreach (devDept.Geometry.Point3D point in devDept.Eyeshot.Entities.Curve.Intersection(existing.Item1, curve)) {
                    this.intersectionPoints.Add((point, mode | existing.Item2));
                }
            }
        }

        // Add to database
        this.curves.Add((curve, mode));
        // End and mid points come from each individual piece, so every piece contributes its own
        // two ends and a point at parameter half its length; unlike AddLine, there is no option to
        // skip them.
        foreach (devDept.Eyeshot.Entities.ICurve part in curve.GetIndividualCurves()) {
            this.endPoints.Add((part.StartPoint, mode));
            this.endPoints.Add((part.EndPoint, mode));
            this.midPoints.Add((part.PointAt(part.Length() / 2), mode));
        }
    }
    /// <summary>
    /// Data objects go into nodeData under the same (point, flags) key as the node, which is the
    /// key FindSnap looks up later. Calling with no data passes an empty array, not null.
    /// </summary>
    internal void AddPoint(devDept.Geometry.Point3D point, devDept.Geometry.Transformation transformation, DrawMode2 mode, params object[] data) {
        if (transformation != null) {
            // Clones through the Point2D base and casts back to Point3D before transforming, so
            // the caller's point is not moved.
            point = (point as devDept.Geometry.Point2D).Clone() as devDept.Geometry.Point3D;
            point.TransformBy(transformation);
        }

        // Add to database
        this.nodePoints.Add((point, mode));
        if (data != null) {
            this.nodeData.AddRange((point, mode), data);
        }
    }

    // Perpendicular snap
    internal System.Collections.Generic.IEnumerable<(devDept.Geometry.Point3D, bool)> GetPerpendicularSnaps(devDept.Geometry.Point3D point, DrawMode2 mask) {
        // Projects point onto each stored piece whose flags meet mask and keeps the foot only when
        // the parameter lies strictly between 0.00001 and Length minus 0.00001, so feet at or very
        // near a piece's ends are dropped. The bool marks whether the owning item carries Base.
        System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, bool)> result = new System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, bool)>();
        double parameter;
        foreach ((devDept.Eyeshot.Entities.ICurve, DrawMode2) item in this.curves) {
            foreach (devDept.Eyeshot.Entities.ICurve part in item.Item1.GetIndividualCurves()) {
                if ((mask & item.Item2) != 0 && part.Project(point, out parameter) && parameter > 0.00001 && parameter < part.Length() - 0.00001) {
                    result.Add((part.PointAt(parameter), (item.Item2 & DrawMode2.Base) != 0));
                }
            }
        }
        // Being a set, identical feet from duplicate pieces with the same Base status are returned
        // once.
        return result;
    }

    // Nearest point snap
    internal System.Collections.Generic.IEnumerable<(devDept.Geometry.Point3D, bool, double)> GetNearestSnaps(devDept.Geometry.Point3D point, DrawMode2 mask, double distance, App.Views.AnalysisContext context, System.Drawing.Point screenPoint) {
        // Yields one candidate for each piece that the plane point projects inside, with the pixel
        // score as the third item. With distance 0 the candidate is the projection itself;
        // otherwise it is the point at parameter distance * 100 on that piece, scored by how far
        // the projection lands from screenPoint. Example: distance 0.5 gives the point at
        // parameter 50 on each such piece.
        System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, bool, double)> result = new System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, bool, double)>();
        double parameter;
        devDept.Geometry.Point3D projected;
        double screenDistance;
        System.Drawing.Point projectedScreen, nearScreen;
        devDept.Geometry.Point3D fixedPoint, nearPoint;
        double nearDistance;
        foreach ((devDept.Eyeshot.Entities.ICurve, DrawMode2) item in this.curves) {
            foreach (devDept.Eyeshot.Entities.ICurve part in item.Item1.GetIndividualCurves()) {
                if ((mask & item.Item2) != 0 && part.Project(point, out parameter) && parameter > 0.00001 && parameter < part.Length() - 0.00001) {
                    if (distance == 0) {
                        projected = part.PointAt(parameter);

                        projectedScreen = context.yhs(projected);
                        screenDistance = System.Math.Sqrt(System.Math.Pow(screenPoint.X - projectedScreen.X, 2) + System.Math.Pow(screenPoint.Y - projectedScreen.Y, 2));

                        // Math.Max floors every score at 10 pixels, even when the projection sits
                        // right under the cursor.
                        result.Add((projected, (item.Item2 & DrawMode2.Base) != 0, System.Math.Max(screenDistance, 10)));
                    }else{
                        fixedPoint = part.PointAt(distance * 100);

                        nearPoint = part.PointAt(parameter);

                        nearScreen = context.yhs(nearPoint);
                        nearDistance = System.Math.Sqrt(System.Math.Pow(screenPoint.X - nearScreen.X, 2) + System.Math.Pow(screenPoint.Y - nearScreen.Y, 2));

                        result.Add((fixedPoint, (item.Item2 & DrawMode2.Base) != 0, System.Math.Max(nearDistance, 10)));
                    }
                }
            }
        }
        return result;
    }

    // Intersection snap
    // Check rays at the given angles from a point against all lines
    internal System.Collections.Generic.IEnumerable<(devDept.Geometry.Point3D, bool)> GetRayIntersections(devDept.Geometry.Point3D point, DrawMode2 mask, System.Collections.Generic.List<double> angles) {
        devDept.Geometry.Point3D origin = point;
        // Each angle is taken in radians, as Math.Cos and Math.Sin expect, and turned into a
        // segment end 100 units from the origin. Each stored piece whose flags meet mask is then
        // treated as the straight segment from its start point to its end point and passed with
        // every one of these ends to AnnotationToolCommand.IntersectLines.
        System.Collections.Generic.List<devDept.Geometry.Point2D> rayEnds = angles.Select(angle => new devDept.Geometry.Point2D(origin.X + 100 * System.Math.Cos(angle), origin.Y + 100 * System.Math.Sin(angle))).ToList();

        System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, bool)> result = new System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, bool)>();
        foreach ((devDept.Eyeshot.Entities.ICurve, DrawMode2) item in this.curves) {
            foreach (devDept.Eyeshot.Entities.ICurve part in item.Item1.GetIndividualCurves()) {
                if ((mask & item.Item2) != 0) {
                    foreach (devDept.Geometry.Point2D rayEnd in rayEnds) {
                        System.Nullable<(double, devDept.Geometry.Point2D, double, devDept.Geometry.Point2D, bool, bool)> hit = AnnotationToolCommand.IntersectLines(origin, rayEnd, part.StartPoint, part.EndPoint, false, true, 0.0d, 0.0d);
                        // A null result means no hit. The hit's second item gives X and Y, and the
                        // new Point3D is built from those two values alone.
                        if (hit != null) {
                            result.Add((new devDept.Geometry.Point3D(hit.Value.Item2.X, hit.Value.Item2.Y), (item.Item2 & DrawMode2.Base) != 0));
                        }
                    }
                }
            }
        }
        return result;
    }

    // Also find nearest/intersection point with respect to screen view point 
    internal MultiMap<(SnapKind, devDept.Geometry.Point3D), object> FindSnap(App.Views.AnalysisContext context, devDept.Geometry.Point3D basePoint, System.Drawing.Point screenPoint, double tolerance, System.Collections.Generic.List<double> angles, bool nodesOnly) {
        // Candidates of all kinds compete in one pool keyed by SnapKind; every survivor shares the
        // final best score, and the result maps each (kind, point) to the nodeData objects found
        // for it.
        double distance;
        MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)> candidates;
        double bestModelDistance, bestDistance;

        // Sys is always in the mask, and Base, Level and Grid are added only when the matching
        // WinMain settings are on. A stored point must share at least one flag with the mask,
        // while an intersection must fit inside it entirely.
        DrawMode2 mask = DrawMode2.Sys;
        if (PrilaFens.WinMain.Snap_Dwg || PrilaFens.WinMain.IsInSubDialogOfDwg) {
            mask |= DrawMode2.Base;
        }
        if (PrilaFens.WinMain.CanSelectLevel) {
            mask |= DrawMode2.Level;
        }
        if (PrilaFens.WinMain.CanSelectGrideSystem) {
            mask |= DrawMode2.Grid;
        }

        MultiMap<(SnapKind, devDept.Geometry.Point3D), object> result = new MultiMap<(SnapKind, devDept.Geometry.Point3D), object>(true);
        candidates = new MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)>(false);
        // Both thresholds start at tolerance. bestDistance is the score of the current candidates,
        // and bestModelDistance is the best score of a non-Base point so far, which a non-Base
        // point may beat even when it is farther than bestDistance.
        bestModelDistance = tolerance;
        bestDistance = tolerance;
        bool nodeIsBase, endIsBase, intersectionIsBase, midIsBase, perpendicularIsBase, nearestIsBase, rayIsBase;
        devDept.Geometry.Point3D planePoint;
        // IsInSubDialogOfDwg forces this scan and the end, intersection and mid scans on, even
        // with nodesOnly set; the perpendicular, nearest and ray snaps always obey nodesOnly.
        if (PrilaFens.WinMain.Snap_Node || PrilaFens.WinMain.IsInSubDialogOfDwg) {
            foreach ((devDept.Geometry.Point3D, DrawMode2) node in this.nodePoints) {
                if ((node.Item2 & mask) != 0) {
                    System.Drawing.Point nodeScreen = context.yhs(node.Item1);
                    // The score is the straight pixel distance between screenPoint and what
                    // context.yhs returns for the point; for example, offsets of 3 and 4 give 5.
                    distance = System.Math.Sqrt(System.Math.Pow((double)(screenPoint.X - nodeScreen.X), 2) + System.Math.Pow((double)(screenPoint.Y - nodeScreen.Y), 2));
                    nodeIsBase = (node.Item2 & DrawMode2.Base) != 0;
                    // Tie rule: an exact tie with bestDistance keeps the current candidates and
                    // passes this one to obv as well, whatever its Base status.
                    if (distance == bestDistance) {
                        candidates.obv(SnapKind.End, (node.Item1, (node.Item2 & DrawMode2.Base) != 0));
                        if (!nodeIsBase) {
                            bestModelDistance = distance;
                        }
                    } else if (distance < bestDistance || !nodeIsBase && distance < bestModelDistance) {
                        // Replacement rule: the candidates are replaced unless the new point is
                        // Base and every current candidate is non-Base. Example with tolerance 10:
                        // a non-Base end at 6 wins, and a Base crossing at 3 is then refused. Had
                        // a Base end at 4 come first, a non-Base mid at 7 would still replace it,
                        // because 7 is under bestModelDistance 10.
                        if (!(!this.IsEmptyOrHasBase(candidates) & nodeIsBase)) {
                            candidates = new MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)>(false);
                            candidates.obv(SnapKind.End, (node.Item1, nodeIsBase));

                            bestDistance = distance;
                            if (!nodeIsBase) {
                                bestModelDistance = distance;
                            }
                        }
                    }
                }
            }
        }

        if (!nodesOnly || PrilaFens.WinMain.IsInSubDialogOfDwg) {
            if (PrilaFens.WinMain.Snap_SnapEndPoint || PrilaFens.WinMain.IsInSubDialogOfDwg) {
                foreach ((devDept.Geometry.Point3D, DrawMode2) end in this.endPoints) {
                    if ((end.Item2 & mask) != 0) {
                        System.Drawing.Point endScreen = context.yhs(end.Item1);
                        distance = System.Math.Sqrt(System.Math.Pow((double)(screenPoint.X - endScreen.X), 2) + System.Math.Pow((double)(screenPoint.Y - endScreen.Y), 2));
                        endIsBase = (end.Item2 & DrawMode2.Base) != 0;
                        if (distance == bestDistance) {
                            candidates.obv(SnapKind.Endpoint, (end.Item1, (end.Item2 & DrawMode2.Base) != 0));
                            if (!endIsBase) {
                                bestModelDistance = distance;
                            }
                        } else if (distance < bestDistance || !endIsBase && distance < bestModelDistance) {
                            if (!(!this.IsEmptyOrHasBase(candidates) & endIsBase)) {
                                candidates = new MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)>(false);
                                candidates.obv(SnapKind.Endpoint, (end.Item1, endIsBase));

                                bestDistance = distance;
                                if (!endIsBase) {
                                    bestModelDistance = distance;
                                }
                            }
                        }
                    }
                }
            }
        }

        if (!nodesOnly || PrilaFens.WinMain.IsInSubDialogOfDwg) {
            if (PrilaFens.WinMain.Snap_Intersection || PrilaFens.WinMain.IsInSubDialogOfDwg) {
                foreach ((devDept.Geometry.Point3D, DrawMode2) crossing in this.intersectionPoints) {
                    // A crossing of a Base line with a Grid line carries Base | Grid, so it is
                    // offered only when both Base and Grid are in the mask.
                    if ((crossing.Item2 & mask) == crossing.Item2) {
                        System.Drawing.Point crossingScreen = context.yhs(crossing.Item1);
                        distance = System.Math.Sqrt(System.Math.Pow((double)(screenPoint.X - crossingScreen.X), 2) + System.Math.Pow((double)(screenPoint.Y - crossingScreen.Y), 2));
                        intersectionIsBase = (crossing.Item2 & DrawMode2.Base) != 0;
                        if (distance == bestDistance) {
                            candidates.obv(SnapKind.Intersection, (crossing.Item1, (crossing.Item2 & DrawMode2.Base) != 0));
                            if (!intersectionIsBase) {
                                bestModelDistance = distance;
                            }
                        } else if (distance < bestDistance || !intersectionIsBase && distance < bestModelDistance) {
                            if (!(!this.IsEmptyOrHasBase(candidates) & intersectionIsBase)) {
                                candidates = new MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)>(false);
                                candidates.obv(SnapKind.Intersection, (crossing.Item1, intersectionIsBase));

                                bestDistance = distance;
                                if (!intersectionIsBase) {
                                    bestModelDistance = distance;
                                }
                            }
                        }
                    }
                }
            }
        }

        if (!nodesOnly || PrilaFens.WinMain.IsInSubDialogOfDwg) {
            if (PrilaFens.WinMain.Snap_SnapMidPoint || PrilaFens.WinMain.IsInSubDialogOfDwg) {
                foreach ((devDept.Geometry.Point3D, DrawMode2) mid in this.midPoints) {
                    if ((mid.Item2 & mask) != 0) {
                        System.Drawing.Point midScreen = context.yhs(mid.Item1);
                        distance = System.Math.Sqrt(System.Math.Pow((double)(screenPoint.X - midScreen.X), 2) + System.Math.Pow((double)(screenPoint.Y - midScreen.Y), 2));
                        midIsBase = (mid.Item2 & DrawMode2.Base) != 0;
                        if (distance == bestDistance) {
                            candidates.obv(SnapKind.Mid, (mid.Item1, (mid.Item2 & DrawMode2.Base) != 0));
                            if (!midIsBase) {
                                bestModelDistance = distance;
                            }
                        } else if (distance < bestDistance || !midIsBase && distance < bestModelDistance) {
                            if (!(!this.IsEmptyOrHasBase(candidates) & midIsBase)) {
                                candidates = new MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)>(false);
                                candidates.obv(SnapKind.Mid, (mid.Item1, midIsBase));

                                bestDistance = distance;
                                if (!midIsBase) {
                                    bestModelDistance = distance;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Perpendicular feet need a basePoint. The test inside uses the same replacement rule as
        // the point scans, written with an OR instead of a negated AND.
        if (!nodesOnly && PrilaFens.WinMain.Snap_Perpendicular && basePoint != null) {
            foreach ((devDept.Geometry.Point3D, bool) perpendicular in this.GetPerpendicularSnaps(basePoint, mask)) {
                System.Drawing.Point perpendicularScreen = context.yhs(perpendicular.Item1);
                distance = System.Math.Sqrt(System.Math.Pow((double)(screenPoint.X - perpendicularScreen.X), 2) + System.Math.Pow((double)(screenPoint.Y - perpendicularScreen.Y), 2));
                perpendicularIsBase = perpendicular.Item2;
                if (distance == bestDistance) {
                    candidates.obv(SnapKind.Perpendicular, perpendicular);
                    if (!perpendicularIsBase) {
                        bestModelDistance = distance;
                    }
                } else if (distance < bestDistance || !perpendicularIsBase && distance < bestModelDistance) {
                    if (this.IsEmptyOrHasBase(candidates) || !perpendicular.Item2) {
                        candidates = new MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)>(false);
                        candidates.obv(SnapKind.Perpendicular, perpendicular);

                        bestDistance = distance;
                        if (!perpendicularIsBase) {
                            bestModelDistance = distance;
                        }
                    }
                }
            }
        }

        // this.Snap_Nearest
        {
            // Nearest is tried only while nothing has been picked, so both thresholds still equal
            // tolerance here. It projects the cursor position that context reports onto the XY
            // plane, instead of using screenPoint.
            if (!nodesOnly && PrilaFens.WinMain.Snap_Nearest && !candidates.GetKeys().Any<SnapKind>() && context.ScreenToPlane(context.GetCursorPosition(), devDept.Geometry.Plane.XY, out planePoint) && planePoint != null) {
                foreach ((devDept.Geometry.Point3D, bool, double) nearest in this.GetNearestSnaps(planePoint, mask, PrilaFens.WinMain.Nearest_Distance, context, screenPoint)) {
                    // Because GetNearestSnaps floors scores at 10, no nearest candidate is kept
                    // when tolerance is under 10, and with tolerance exactly 10 they all tie and
                    // are all added.
                    distance = nearest.Item3;
                    nearestIsBase = nearest.Item2;
                    if (distance == bestDistance) {
                        candidates.obv(SnapKind.Nearest, (nearest.Item1, nearest.Item2));
                        if (!nearestIsBase) {
                            bestModelDistance = distance;
                        }
                    } else if (distance < bestDistance || !nearestIsBase && distance < bestModelDistance) {
                        if (this.IsEmptyOrHasBase(candidates) || !nearest.Item2) {
                            candidates = new MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)>(false);
                            candidates.obv(SnapKind.Nearest, (nearest.Item1, nearest.Item2));

                            bestDistance = distance;
                            if (!nearestIsBase) {
                                bestModelDistance = distance;
                            }
                        }
                    }
                }
            }

            // Ray crossings from basePoint run last and can still replace a nearest candidate;
            // they run only when dnb accepts the angle list.
            if (!nodesOnly && PrilaFens.WinMain.Snap_Intersection && CollectionHelpers.dnb<double>(angles) && basePoint != null) {
                foreach ((devDept.Geometry.Point3D, bool) ray in this.GetRayIntersections(basePoint, mask, angles)) {
                    System.Drawing.Point rayScreen = context.yhs(ray.Item1);
                    distance = System.Math.Sqrt(System.Math.Pow((double)(screenPoint.X - rayScreen.X), 2) + System.Math.Pow((double)(screenPoint.Y - rayScreen.Y), 2));
                    rayIsBase = ray.Item2;
                    if (distance == bestDistance) {
                        candidates.obv(SnapKind.Intersection, ray);
                        if (!rayIsBase) {
                            bestModelDistance = distance;
                        }
                    } else if (distance < bestDistance || !rayIsBase && distance < bestModelDistance) {
                        if (this.IsEmptyOrHasBase(candidates) || !ray.Item2) {
                            candidates = new MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)>(false);
                            candidates.obv(SnapKind.Intersection, ray);

                            bestDistance = distance;
                            if (!rayIsBase) {
                                bestModelDistance = distance;
                            }
                        }
                    }
                }
            }

            // Output
            foreach (SnapKind kind in candidates.GetKeys()) {
                foreach ((devDept.Geometry.Point3D, bool) candidate in candidates.GetValues(kind)) {
                    // Each winner is looked up in nodeData once for each enabled single flag, so
                    // only node points added with exactly that one flag value contribute objects;
                    // keys that carry combined flags never match these lookups.
                    if ((mask & DrawMode2.Level) != 0) {
                        result.AddRange((kind, candidate.Item1), this.nodeData.GetValues((candidate.Item1, DrawMode2.Level)));
                    }
                    if ((mask & DrawMode2.Grid) != 0) {
                        result.AddRange((kind, candidate.Item1), this.nodeData.GetValues((candidate.Item1, DrawMode2.Grid)));
                    }
                    if ((mask & DrawMode2.Base) != 0) {
                        result.AddRange((kind, candidate.Item1), this.nodeData.GetValues((candidate.Item1, DrawMode2.Base)));
                    }
                    if ((mask & DrawMode2.Sys) != 0) {
                        result.AddRange((kind, candidate.Item1), this.nodeData.GetValues((candidate.Item1, DrawMode2.Sys)));
                    }
                }
            }

            // Kept for the views that read the snaps at the cursor afterwards (SnapIndex.Absent.cs).
            lastSnaps = result;
            return result;
        }
    }

    /// <summary>
    /// Returns true when there are no candidates or at least one is Base, and false only when every
    /// candidate is non-Base. Callers use false to stop a Base point from displacing non-Base
    /// candidates. Example: {non-Base, Base} returns true in the second loop, {Base} in the final
    /// check, and {non-Base} returns false.
    /// </summary>
    private bool IsEmptyOrHasBase(MultiMap<SnapKind, (devDept.Geometry.Point3D, bool)> candidates) {
        // An empty map gives true, so the first candidate under the thresholds is always accepted,
        // Base or not.
        if (!candidates.sets.Any<System.Collections.Generic.KeyValuePair<SnapKind, System.Collections.Generic.HashSet<(devDept.Geometry.Point3D, bool)>>>()) { return true; }
        bool hasModel = false;
        bool hasBase = false;
        foreach (SnapKind kind in candidates.GetKeys()) {
            foreach ((devDept.Geometry.Point3D, bool) candidate in candidates.GetValues(kind)) {
                if (!candidate.Item2) {
                    hasModel = true;
                } else {
                    hasBase = true;
                }
            }
        }
        foreach (SnapKind kind in candidates.GetKeys()) {
            foreach ((devDept.Geometry.Point3D, bool) candidate in candidates.GetValues(kind)) {
                if (candidate.Item2 & hasModel) {
                    return true;
                };
            }
        }
        if (!hasModel & hasBase) {
            return true;
        }
        return false;
    }
}
