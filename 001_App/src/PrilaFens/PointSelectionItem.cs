/*
 * Validation notice that reports a point's coordinates and, when its select action runs, adds the
 * given scene objects to the main window's selection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using devDept.Geometry;
using Point=devDept.Geometry.Point3D;

namespace PrilaFens;

internal sealed class PointSelectionItem : ValidationNotice
{
	internal Point Location;

	internal IEnumerable<SceneObject> ItemsToSelect;

	internal PointSelectionItem(Point location, IEnumerable<SceneObject> items) : base(DialogKind.Joint, string.Empty, string.Empty, null, null)
	{
		this.Title = StringDecoder.GetString(994836246);
		// Each coordinate is divided by 100 and rounded to two decimals, so X = 12345 is shown as
		// 123.45.
		base.Text = StringDecoder.GetString(994836351) + Math.Round(location.X / 100.0, 2).ToString() + StringDecoder.GetString(994836342) + Math.Round(location.Y / 100.0, 2).ToString() + StringDecoder.GetString(994836230) + Math.Round(location.Z / 100.0, 2).ToString();
		base.Action_Select = delegate
		{
			// An existing selection is extended rather than replaced; only a null selection is
			// overwritten.
			if (PrilaFens.WinMain.SelectedObjects != null)
			{
				PrilaFens.WinMain.SelectedObjects = PrilaFens.WinMain.SelectedObjects.Concat<object>(this.ItemsToSelect);
				return;
			}
			PrilaFens.WinMain.SelectedObjects = this.ItemsToSelect;
		};
		this.Location = location;
		this.ItemsToSelect = items;
	}

	internal void Reset()
	{
	}
}
