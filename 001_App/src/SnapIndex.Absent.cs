using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The snaps found at the cursor, as the plan and 3D views read them for their tooltips and the
/// floor pick: each snap (its kind and point) and the objects its point was added with. The
/// views name the same two reads three ways (GetSnapPoints/GetObjectsAt in the 3D view,
/// GetEntitiesFromScreenPoint/GetFirstPrParents in the plan view, IndicatedPoints and
/// GetIndecatedEntity through the model's ParentMouseHandle); their lines are the same query.
/// </summary>
internal sealed partial class SnapIndex {
    // The result of the last FindSnap (null before the first).
    private MultiMap<(SnapKind, devDept.Geometry.Point3D), object> lastSnaps;

    /// <summary>The snaps the last FindSnap found, each with its kind.</summary>
    internal IEnumerable<(SnapKind, devDept.Geometry.Point3D)> GetSnapPoints() {
        return lastSnaps == null ? Enumerable.Empty<(SnapKind, devDept.Geometry.Point3D)>() : lastSnaps.GetKeys().ToArray();
    }

    /// <summary>The objects the point of <paramref name="snap"/> was added with (a level node, a column ...).</summary>
    internal IEnumerable<object> GetObjectsAt((SnapKind, devDept.Geometry.Point3D) snap) {
        return lastSnaps == null ? Enumerable.Empty<object>() : lastSnaps.GetValues(snap).ToArray();
    }

    internal IEnumerable<(SnapKind, devDept.Geometry.Point3D)> GetEntitiesFromScreenPoint() => GetSnapPoints();

    internal IEnumerable<object> GetFirstPrParents((SnapKind, devDept.Geometry.Point3D) snap) => GetObjectsAt(snap);

    internal IEnumerable<(SnapKind, devDept.Geometry.Point3D)> IndicatedPoints => GetSnapPoints();

    internal IEnumerable<object> GetIndecatedEntity((SnapKind, devDept.Geometry.Point3D) snap) => GetObjectsAt(snap);
}
