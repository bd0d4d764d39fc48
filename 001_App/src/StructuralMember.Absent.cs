internal partial class StructuralMember
{
    /// <summary>
    /// A slab member: a DynamicValue whose primary key is a floor element (IFlaggedElement). The importer's area pass
    /// casts the members it keeps to DynamicValue and their keys to IFlaggedElement; the reader's own IsNotFlagged
    /// filter of the structure pass tests the same.
    /// </summary>
    internal bool IsSlabMember() => this is DynamicValue && GetPrimaryKey() is IFlaggedElement;

    /// <summary>
    /// A wall member: a DynamicValue whose primary key is a wall area (ArcEntity), as the main window's IsRebarItem
    /// and the reader's IsFlagged test it; the area pass casts the keys to ArcEntity.
    /// </summary>
    internal bool IsWallMember() => this is DynamicValue && GetPrimaryKey() is ArcEntity;
}

/// <summary>
/// The member's ends, drawings and placements as the main window's model repair and its cut-plane
/// selection call them (WinMain.RepairModel, WinMain.SavedSelectionsAdd), read on the member's weighted points.
/// </summary>
internal partial class StructuralMember
{
    /// <summary>
    /// The number of the joint (ConnectionNode) of the member's storey model at its first weighted
    /// point: the node's ElementId + 1, 0 when no other node stands there. A joint has no end joints,
    /// so its indices are 0: the repair's loop casts every member with a 0 index to ConnectionNode,
    /// which only this reading allows (doubtful: no other reader).
    /// </summary>
    internal int GetStartIndex()
    {
        return WeightedPoints.Count == 0 ? 0 : GetJointNumber(WeightedPoints[0].Item1);
    }

    /// <summary>The joint number at the member's last weighted point, as GetStartIndex.</summary>
    internal int GetEndIndex()
    {
        return WeightedPoints.Count == 0 ? 0 : GetJointNumber(WeightedPoints[WeightedPoints.Count - 1].Item1);
    }

    private int GetJointNumber(devDept.Geometry.Point3D point)
    {
        if (point == null || OwnerModel == null || OwnerModel.Model == null)
        {
            return 0;
        }
        // The same exact-point test ConnectionNode uses to find the joints at a point.
        ConnectionNode joint = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<ConnectionNode>(OwnerModel.Model.GetMembers()),
            node => node != this && node.GetLocation() != null && node.IsSamePoint(node.GetLocation(), point));
        return joint == null ? 0 : joint.ElementId + 1;
    }

    /// <summary>
    /// The member's points the model repair snaps together: for a member whose primary key is one
    /// of <paramref name="keys"/>, each weighted point with its placement, flagged when the placement
    /// sits on a grid intersection (it holds a coordinate system, PlacementCalcer.ElementDescriptor),
    /// so that the anchor takes its pivot from grid points first.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<(devDept.Geometry.Point3D, PlacementCalcer, bool)> GetAttachments(System.Collections.Generic.IEnumerable<SceneObject> keys)
    {
        if (PrimaryKey == null || keys == null || !System.Linq.Enumerable.Contains(keys, PrimaryKey))
        {
            return new (devDept.Geometry.Point3D, PlacementCalcer, bool)[0];
        }
        var attachments = new System.Collections.Generic.List<(devDept.Geometry.Point3D, PlacementCalcer, bool)>();
        foreach (var point in WeightedPoints)
        {
            if (point.Item1 != null && point.Item2 != null)
            {
                attachments.Add((point.Item1, point.Item2, point.Item2.HasItem(PlacementCalcer.ElementDescriptor)));
            }
        }
        return attachments;
    }

    /// <summary>
    /// Whether a selectable of the 3D view stands for this member: the member itself, its primary
    /// key, or a drawing (EntityBase2) built for it (its Options, the BuildContext2 this member is).
    /// </summary>
    internal bool IsCornerPoint(object selectable)
    {
        if (selectable == null)
        {
            return false;
        }
        if (ReferenceEquals(selectable, this) || ReferenceEquals(selectable, PrimaryKey))
        {
            return true;
        }
        return selectable is EntityBase2 drawing && ReferenceEquals(drawing.Options, this);
    }
}
