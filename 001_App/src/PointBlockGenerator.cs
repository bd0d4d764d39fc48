/*
 * Builds the drawable entities for one point: a grey labeled point at (Ax, Ay, Az) and, when an
 * object is attached, a marker block turned about Z by an angle given in degrees. The constructor
 * folds every input into HashCode, and Equals compares the same fields after the base check, so
 * equal generators hash alike. ClassifyItems reuses entities already held when there are any, and
 * otherwise creates new ones.
 */
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Views;

internal sealed class PointBlockGenerator : EntityBase2
{
	bool Three;

	double Ax;

	double Ay;

	double Az;

	double Angl;

	object Obj;

	public PointBlockGenerator(object _MW, AnalysisContext _Mode, (double, double) _Start, double _Az, double _Angl, object _Obj, bool _Three) : base(1, new object[] { _MW }, _Mode, null, null)
	{
		Three = _Three;
		Ax = _Start.Item1;
		Ay = _Start.Item2;
		Az = _Az;
		Angl = _Angl;
		Obj = _Obj;

		// Each field is mixed in with multiplier 23; Obj counts only when it is not null.
		HashCode = (HashCode * 23) + Three.GetHashCode();
		HashCode = (HashCode * 23) + Ax.GetHashCode();
		HashCode = (HashCode * 23) + Ay.GetHashCode();
		HashCode = (HashCode * 23) + _Az.GetHashCode();
		HashCode = (HashCode * 23) + _Angl.GetHashCode();
		if (Obj != null)
		{
			HashCode = (HashCode * 23) + Obj.GetHashCode();
		}
	}

	public override bool Equals(object obj)
	{
		if (!base.Equals(obj))
		{
			return false;
		}

		if (obj is PointBlockGenerator p)
		{
			// Obj is compared by reference, not by its own Equals.
			return Three == p.Three && Ax == p.Ax && Ay == p.Ay && Az == p.Az && Obj == p.Obj && Angl == p.Angl;
		}

		return false;
	}

	internal override (IEnumerable<Entity>, IEnumerable<Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>, IEnumerable<devDept.Eyeshot.Labels.Label>) ClassifyItems(ViewDisplayState _State, RegionBuilder2 _Region)
	{
		List<Entity> draw = new List<Entity>();
		// Snap key 0 holds the same list as draw, so every entity added to draw is also what
		// UpdateCollections receives.
		Dictionary<int, IEnumerable<Entity>> snap = new Dictionary<int, IEnumerable<Entity>>() { { 0, draw } };
		List<devDept.Eyeshot.Labels.Label> drawLabels = new List<devDept.Eyeshot.Labels.Label>();
		Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>> snapLabels = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>() { { 0, drawLabels } };

		if (!GetEntities().Any())
		{
			Point3D _pt = new Point3D(Ax, Ay, Az);
			LabeledPoint pt = new LabeledPoint(_pt);
			pt.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
			pt.Color = Color.FromArgb(180, 180, 180);
			// The point carries the first constructor argument as its data.
			pt.EntityData = Arguments[0];
			draw.Add(pt);

			if (Obj != null)
			{
				BlockReference br = new BlockReference(AnalysisDrawing.PointMarkerBlock);
				// Degrees become radians, e.g. 90 gives π/2; rotating before setting the insertion
				// point keeps the block at (Ax, Ay, Az).
				br.Rotate(Angl * System.Math.PI / 180, Vector3D.AxisZ);
				br.InsertionPoint = new Point3D(Ax, Ay, Az);
				br.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byLayer;
				br.EntityData = Obj;
				draw.Add(br);
			}
		}
		else
		{
			draw.AddRange(GetEntities());
		}

		return UpdateCollections(snap, snapLabels);
	}
}
