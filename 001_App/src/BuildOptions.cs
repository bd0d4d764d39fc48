/*
 * Defines small holder types for build data, a collector of build diagnostics, and a foundation
 * profile that produces Eyeshot meshes. MaterialRecord pairs an extruded path with a curve and
 * reads the path's end positions by sorting its ranked positions. BuildOptions gathers global
 * errors, warnings and per-item messages in concurrent collections, then flattens the per-item
 * messages into ItemMessage entries. FoundationItem builds a footing box with a row of columns and
 * raises the caller's elevation so the next segment stacks above it.
 */
using devDept.Eyeshot.Control;
using devDept.Geometry;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

internal sealed class MaterialRecord : ProfileBinding {
    private ExtrudedPath path;
    private Curve curve;

    /// <summary>
    /// Passes the path to the base together with two nulls, and also keeps its own reference to the
    /// path for the position queries.
    /// </summary>
    internal MaterialRecord(ExtrudedPath path, Curve curve, StructuralMember member) : base(path, null, null, member) {
        this.path = path;
        this.curve = curve;
    }
    internal Curve GetCurve() {
        return curve;
    }
    internal void SetCurve(Curve value) {
        curve = value;
    }
    /// <summary>
    /// The second OrderBy is a stable sort, so positions end up ordered by Z, with ties left in
    /// Item2 order. Last therefore takes the highest Z and, among equal Z, the highest Item2. An
    /// empty ranked list makes Last throw InvalidOperationException.
    /// </summary>
    internal (double x, double y) GetLastPosition() {
        return (
            path.GetRankedPositions().OrderBy(item => item.Item2).OrderBy(item => item.Item1.GetPositionZ()).Last().Item1.GetPositionX(),
            path.GetRankedPositions().OrderBy(item => item.Item2).OrderBy(item => item.Item1.GetPositionZ()).Last().Item1.GetPositionY()
        );
    }
    /// <summary>
    /// Mirrors GetLastPosition. First picks the lowest Z, with ties going to the lowest Item2. X
    /// and Y come from two separate sortings of the same sequence.
    /// </summary>
    internal (double x, double y) GetFirstPosition() {
        return (
            path.GetRankedPositions().OrderBy(item => item.Item2).OrderBy(item => item.Item1.GetPositionZ()).First().Item1.GetPositionX(),
            path.GetRankedPositions().OrderBy(item => item.Item2).OrderBy(item => item.Item1.GetPositionZ()).First().Item1.GetPositionY()
        );
    }
    internal ExtrudedPath GetPath() {
        return path;
    }
    internal void SetPath(ExtrudedPath value) {
        path = value;
    }
}
internal struct SelectionSource {
    private object item;
    private devDept.Geometry.Point3D point;

    public SelectionSource(object item, devDept.Geometry.Point3D point) {
        this.item = item;
        this.point = point;
    }

    public object GetItem() {
        return item;
    }
    public void SetItem(object value) {
        item = value;
    }
    public devDept.Geometry.Point3D GetPoint() {
        return point;
    }
    public void SetPoint(devDept.Geometry.Point3D value) {
        point = value;
    }
}
internal class ScaledGeometryBase : IndexedNode {
    private List<ZeroValueProvider> providers;

    /// <summary>
    /// Only the extra providers go into the list. The first provider is handed to the base
    /// constructor and does not appear in GetProviders.
    /// </summary>
    public ScaledGeometryBase(FrameSectionDesigner designer, ZeroValueProvider provider, params ZeroValueProvider[] others) : base(designer, provider) {
        providers = new List<ZeroValueProvider>(others);
    }

    public System.Collections.Generic.List<ZeroValueProvider> GetProviders() {
        return providers;
    }

    public void SetProviders(System.Collections.Generic.List<ZeroValueProvider> value) {
        providers = value;
    }

    /// <summary>
    /// The base rule returns IndexedNode.FarDistance when there is no provider and 0 otherwise.
    /// Derived classes can override it.
    /// </summary>
    internal virtual double ComputeScaledValue(ZeroValueProvider provider) {
        if (provider == null) {
            return IndexedNode.FarDistance;
        }
        return 0;
    }

    /// <summary>
    /// List.Remove drops only the first match, so a provider added twice stays once after a single
    /// removal. Providers not in the list are ignored.
    /// </summary>
    internal void RemoveProviders(IEnumerable<ZeroValueProvider> toRemove) {
        foreach (var provider in toRemove) {
            providers.Remove(provider);
        }
    }
}
public sealed class ItemMessage {
    private object item;
    private string messages;

    public ItemMessage(object item, string messages) {
        this.item = item;
        this.messages = messages;
    }

    public object GetItem() {
        return item;
    }
    public void SetItem(object value) {
        item = value;
    }
    public string GetMessages() {
        return messages;
    }
    public void SetMessages(string value) {
        messages = value;
    }
}
public sealed class BuildOptions {

    private bool hasErrors;
    private bool hasWarnings;
    private ConcurrentBag<string> errors = new ConcurrentBag<string>();
    private ConcurrentBag<string> warnings = new ConcurrentBag<string>();
    private ConcurrentDictionary<object, ConcurrentBag<string>> itemMessages = new ConcurrentDictionary<object, ConcurrentBag<string>>();

    public BuildOptions() {
    }

    internal ConcurrentBag<string> GetErrors() {
        return errors;
    }
    internal ConcurrentBag<string> GetWarnings() {
        return warnings;
    }
    internal ConcurrentDictionary<object, ConcurrentBag<string>> GetItemMessages() {
        return itemMessages;
    }

    /// <summary>
    /// True if the flag was ever set or if any error string has been added.
    /// </summary>
    internal bool HasErrors() {
        return hasErrors || GetErrors().Any();
    }
    /// <summary>
    /// Uses OR-assignment, so the flag latches: passing false never clears an earlier true.
    /// </summary>
    internal void SetHasErrors(bool value) {
        hasErrors |= value;
    }
    internal bool HasWarnings() {
        return hasWarnings || GetWarnings().Any();
    }
    internal void SetHasWarnings(bool value) {
        hasWarnings |= value;
    }
    /// <summary>
    /// Null items are skipped. The first message for an item creates its bag, and later messages
    /// append to it.
    /// </summary>
    internal void AddItemMessage(object item, string message) {
        if (item == null) {
            return;
        }
        if (!itemMessages.ContainsKey(item)) {
            itemMessages[item] = new ConcurrentBag<string>();
        }
        itemMessages[item].Add(message);
    }

    /// <summary>
    /// Each message is followed by a comma, so messages a and b give "a,b," or "b,a,", because bag
    /// order is not fixed.
    /// </summary>
    internal List<ItemMessage> GetMessageEntries()
    {
        var tempReturn = new List<ItemMessage>();
        foreach (var entry in itemMessages) {
            var text = string.Empty;
            foreach (var message in entry.Value) {
                text += message + ",";
            }
            tempReturn.Add(new ItemMessage(entry.Key, text));
        }
        return tempReturn;
    }

}
internal sealed class FoundationItem : ProfileItem {
    internal FoundationItem(double b, string e, double i, double m, double p, System.Drawing.Color r) : base(b, e, i, m, p, r) {
    }

    protected override devDept.Eyeshot.Entities.Entity[] BuildSegmentBoxes(double width, double top, double bottom, ref double elevation, bool option1 = false, bool option2 = false) {
        // deltaZ is used in three ways: as the footing's vertical offset, as the size passed to
        // BuildProfileRegions, and as the column inset from each side.
        double deltaZ = 20;
        var box = devDept.Eyeshot.Entities.Mesh.CreateBox(width, top - bottom, GetSpacing());
        box.Translate(0, bottom, elevation + deltaZ);
        box.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.Sharp;
        box.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
        box.Color = GetColor();
        List<devDept.Eyeshot.Entities.Entity> tempReturn = new List<devDept.Eyeshot.Entities.Entity>
        {
            box
        };//最底下的基础

        devDept.Eyeshot.Entities.Mesh columnMesh;
        foreach (devDept.Eyeshot.Entities.Region columnRegion in BuildProfileRegions(deltaZ, false, false, SectionKind.rectangle)) {
            columnRegion.Rotate(Math.PI / 2, devDept.Geometry.Vector3D.AxisX);
            // The rotation turns the region about the X axis, and the extrusion of length top -
            // bottom + 5 makes the column run 5 units below the box bottom, matching the bottom -
            // 5 shift.
            columnMesh = columnRegion.ExtrudeAsMesh(0 - (top - bottom + 5), 0.1, devDept.Eyeshot.Entities.Mesh.natureType.Smooth);
            columnMesh.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.Sharp;
            columnMesh.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
            columnMesh.Color = System.Drawing.Color.FromArgb(255, 255, 132, 50);
            columnMesh.Translate(deltaZ / 2, bottom - 5, elevation + deltaZ - deltaZ / 2);
            tempReturn.Add(columnMesh);
            var tempDist = width - deltaZ / 2;
            // Columns start at deltaZ/2 and sit factorX_span apart. For width 80, the span is 20
            // and tempDist starts at 50. Clones land at x 30, 50 and 70 before tempDist reaches
            // -10, giving four columns.
            var factorX_span = (width - deltaZ) / 3;
            tempDist -= factorX_span;
            while (tempDist > 0) {
                // Each clone copies the previous column, so the shifts accumulate.
                columnMesh = (devDept.Eyeshot.Entities.Mesh)columnMesh.Clone();
                columnMesh.Translate(factorX_span, 0, 0);
                tempReturn.Add(columnMesh);
                tempDist -= factorX_span;
            }
        }
        // Raises the caller's elevation by the offset plus the box depth, so the next segment
        // starts above this one.
        elevation += deltaZ;
        elevation += GetSpacing();
        return tempReturn.ToArray();
    }

}
