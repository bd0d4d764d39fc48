/*
 * Builds an information notice for a 3D point. Its selection action adds the related model objects
 * to the main window's current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed class PointInfoItem : ValidationNotice
{
    internal Point3D position;
    internal IEnumerable<ModelObject> relatedObjects;

    internal PointInfoItem(Point3D position, IEnumerable<ModelObject> relatedObjects)
        : base(DialogKind.Information, string.Empty, string.Empty, null, null)
    {
        Title = StringDecoder.GetString(994835626);
        // Each coordinate is divided by 100 and rounded to two decimals, so X = 12345 shows as
        // 123.45.
        Text = StringDecoder.GetString(994836351) + Math.Round(position.X / 100d, 2).ToString()
            + StringDecoder.GetString(994836342) + Math.Round(position.Y / 100d, 2).ToString()
            + StringDecoder.GetString(994836230) + Math.Round(position.Z / 100d, 2).ToString();
        // If something is already selected, the related objects are appended to it; with no
        // selection they become the whole selection. The lambda reads the field, which is assigned
        // below before the action can run.
        Action_Select = new Action(() =>
        {
            if (PrilaFens.WinMain.SelectedObjects != null)
            {
                PrilaFens.WinMain.SelectedObjects = PrilaFens.WinMain.SelectedObjects.Concat<object>(this.relatedObjects);
                return;
            }
            PrilaFens.WinMain.SelectedObjects = this.relatedObjects;
        });
        this.position = position;
        this.relatedObjects = relatedObjects;
    }

    internal void Refresh()
    {
    }
}
