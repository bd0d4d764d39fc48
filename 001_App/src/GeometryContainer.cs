/*
 * Holds a named set of 3D segments and point groups and makes them serializable by copying their
 * coordinates into plain tuple lists just before serialization and rebuilding geometry objects
 * from those lists after deserialization. Selection hands both live lists to the shared NamedGuid
 * helper.
 */
using CSiAPIv1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

[Serializable]
internal sealed class GeometryContainer : NamedGuid
{
    /// <summary>
    /// Kept out of the stream; segmentData carries these coordinates and rebuilds this list on
    /// load.
    /// </summary>
    [NonSerialized] internal List<devDept.Geometry.Segment3D> Segments = new();

    [NonSerialized] internal List<List<devDept.Geometry.Point3D>> PointGroups = new();

    /// <summary>
    /// Each entry is a (start, end) coordinate triple pair, refreshed only when serialization
    /// begins.
    /// </summary>
    private List<(ValueTuple<double, double, double> data_0, ValueTuple<double, double, double> data_1)> segmentData = new();

    private List<List<ValueTuple<double, double, double>>> pointGroupData = new();

    public GeometryContainer(string name) : base(name)
    {
    }

    [OnDeserialized] private void RestoreGeometry(StreamingContext context)
    {
        // Example: stored ((0,0,0),(1,2,3)) becomes a segment from the origin to (1,2,3); group
        // and point order are kept.
        this.Segments = this.segmentData.Select(i => new devDept.Geometry.Segment3D(new devDept.Geometry.Point3D(i.Item1.Item1, i.Item1.Item2, i.Item1.Item3), new devDept.Geometry.Point3D(i.Item2.Item1, i.Item2.Item2, i.Item2.Item3))).ToList();
        this.PointGroups = this.pointGroupData.Select(i => i.Select(e => new devDept.Geometry.Point3D(e.Item1, e.Item2, e.Item3)).ToList()).ToList();
    }

    [OnSerializing] private void StoreGeometry(StreamingContext context)
    {
        // Replaces earlier stored data entirely, so an empty Segments list saves as an empty list.
        this.segmentData = this.Segments.Select(i => (new ValueTuple<double, double, double>(i.P0.X, i.P0.Y, i.P0.Z), new ValueTuple<double, double, double>(i.P1.X, i.P1.Y, i.P1.Z))).ToList();
        this.pointGroupData = this.PointGroups.Select(i => i.Select(e => new ValueTuple<double, double, double>(e.X, e.Y, e.Z)).ToList()).ToList();
    }

    public override string ToString()
    {
        return "底盘剪力:【" + base.ToString() + "】";
    }

    internal override void ApplySelection(SelectMode mode, cSapModel sapModel, EtabsData2 data)
    {
        NamedGuid.SelectFramesAndAreas(Segments, PointGroups, mode, sapModel, data);
    }
}
