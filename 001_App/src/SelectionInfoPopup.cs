/*
 * Builds a notice that shows a location's coordinates, scaled down by 100, together with an action
 * that adds the given load entities to the main window's selection. SlotAssignment pairs an index
 * and a pipe segment with a weight that can be changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed class SelectionInfoPopup : ValidationNotice
{
    private Point3D point;
    private IEnumerable<PermanentLoadEntity> entities;

    internal SelectionInfoPopup(Point3D location, IEnumerable<PermanentLoadEntity> loadEntities) : base(default(DialogKind), string.Empty, string.Empty, null, null)
    {
        Title = StringDecoder.GetString(994836432);
        // Each coordinate is divided by 100 and rounded to two decimals. For example, an X of
        // 12345 shows as 123.45.
        Text = StringDecoder.GetString(994836351) + Math.Round(location.X / 100, 2).ToString() + StringDecoder.GetString(994836342) + Math.Round(location.Y / 100, 2).ToString() + StringDecoder.GetString(994836230) + Math.Round(location.Z / 100, 2).ToString();
        // The delegate reads the entities field when it runs, so it sees the value assigned
        // further down. Concat appends without removing duplicates.
        Action_Select = new Action(delegate
        {
            if (PrilaFens.WinMain.SelectedObjects == null)
            {
                PrilaFens.WinMain.SelectedObjects = entities;
                return;
            }
            else
            {
                PrilaFens.WinMain.SelectedObjects = PrilaFens.WinMain.SelectedObjects.Concat<object>(entities);
            }
        });
        point = location;
        entities = loadEntities;
    }

    internal void Refresh()
    {
    }
}

internal sealed class SlotAssignment
{
    private int index;
    private PipeSegment scene;
    /// <summary>
    /// The weight stays 0 until SetWeight is called.
    /// </summary>
    private double weight;

    public SlotAssignment(int index, PipeSegment scene)
    {
        this.index = index;
        this.scene = scene;
    }
    public int GetIndex()
    {
        return index;
    }
    public PipeSegment GetScene()
    {
        return scene;
    }
    public double GetWeight()
    {
        return weight;
    }
    public void SetWeight(double value)
    {
        weight = value;
    }
}
