/*
 * Provides display and editing pieces for analysis results: a unit-aware number editor, a region
 * entity drawn as a mesh with a label listing names, a point entity labelled with section values,
 * and a wrapper that groups the items of a tip story. Both entity classes fold their constructor
 * inputs into HashCode and compare those fields in Equals. Their ClassifyItems first asks the
 * master select object for the appearance. It builds geometry only when none exists yet and
 * otherwise recolours the existing geometry, then anchors a text label at the mean of all vertices
 * and passes both collections to UpdateCollections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using App.Views;
using DaDB.UI.PropertyItemValue;
using Dialogs;

#region DoubleValueItem

internal sealed class DoubleValueItem : ItemBase, IDoubleForUI, IValueEditor, INotifyDataErrorInfo, INotifyPropertyChanged
{
	/// <summary>
	/// _u converts between the stored number and its text: EvaluateAt formats the number,
	/// EvaluateText parses text, and GetName supplies the suffix.
	/// </summary>
	private ComparableItem _u;
	private double _value;

	internal DoubleValueItem(double heightDouble, ComparableItem u)
		: base(autoUpdate: true, autoCategory: true)
	{
		this._value = heightDouble;
		this._u     = u;
	}

	string IDoubleForUI.Suffix { get { return this.Suffix; } }
	public string Suffix { get { return this._u.GetName(); } }

	/// <summary>
	/// The setter passes the value on to ValueString, so a value written through
	/// IValueEditor reaches _value.
	/// </summary>
	string IValueEditor.ValueString { get => this.ValueString; set { this.ValueString = value; } }

	/// <summary>
	/// The text is never stored. Each read formats _value again, so the result always reflects the
	/// last ValueDouble or the last parsed string.
	/// </summary>
	public string ValueString
	{
		get { return this._u.EvaluateAt(this._value); }
		set
		{
			// Parsing replaces the number. The notification names ValueDouble because _value is
			// the only state that is stored.
			this._value = this._u.EvaluateText(value);
			OnPropertyChanged(nameof(ValueDouble));
		}
	}

	public double ValueDouble
	{
		get { return this._value; }
		set
		{
			this._value = value;
			OnPropertyChanged(nameof(ValueDouble));
		}
	}

	string IDoubleForUI.ValueWithSuffix
	{
		get { return ValueWithSuffix; }
		set { }
	}

	/// <summary>
	/// The formatted value and the suffix are joined with one space; for example, "2.5" and "m"
	/// give "2.5 m". Writes are discarded here and in the interface version.
	/// </summary>
	public string ValueWithSuffix { get { return $"{ValueString} {((IDoubleForUI)this).Suffix}"; } set { } }
}

#endregion DoubleValueItem

#region RegionLabelEntity

internal sealed class RegionLabelEntity : EntityBase2
{
	private readonly RegionWrapper _region;
	private readonly bool      _fixedScale;
	private readonly bool          _green;
	private readonly bool          _blue;
	private readonly bool        _enable;
	private readonly bool        _isTarg;

	public RegionLabelEntity(object actorObj, AnalysisContext context, bool enable, bool isGreen, bool isTarg,
	                         bool   fixedScale, bool isBlue, devDept.Eyeshot.Entities.Region region, BuildContext2 buildContext)
		: base(1, new object[] { actorObj }, context, null, buildContext)
	{
		this._green = isGreen;
		this._isTarg = isTarg;
		this._fixedScale = fixedScale;
		this._enable = enable;
		this._region = new RegionWrapper(region);
		this._blue = isBlue;
		// The unchecked block lets the multiply-by-23 mix wrap on overflow. Changing the order in
		// which the six fields are folded changes every resulting hash.
		unchecked
		{
			this.HashCode = this.HashCode * 23 + this._region.GetHashCode();
			this.HashCode = this.HashCode * 23 + isGreen.GetHashCode();
			this.HashCode = this.HashCode * 23 + isTarg.GetHashCode();
			this.HashCode = this.HashCode * 23 + fixedScale.GetHashCode();
			this.HashCode = this.HashCode * 23 + enable.GetHashCode();
			this.HashCode = this.HashCode * 23 + isBlue.GetHashCode();
		}
	}

	public override bool Equals(object obj)
	{
		// Base equality must hold first; only then are the region wrapper and the five flags
		// compared.
		if (!base.Equals(obj))
		{
			return false;
		}

		if (obj is RegionLabelEntity other)
		{
			return this._region == other._region && this._green == other._green && this._isTarg == other._isTarg &&
			       this._fixedScale == other._fixedScale && this._enable == other._enable && this._blue == other._blue;
		}

		return false;
	}

	internal override (IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>,
		IEnumerable<devDept.Eyeshot.Labels.Label>) ClassifyItems(ViewDisplayState displayState, RegionBuilder2 builder)
	{
		var entities   = new List<devDept.Eyeshot.Entities.Entity>();
		var entitiesCol = new Dictionary<int, IEnumerable<devDept.Eyeshot.Entities.Entity>>();
		entitiesCol[0] = entities;
		var labels = new List<devDept.Eyeshot.Labels.Label>();
		var labelsCol   = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>();
		labelsCol[0] = labels;

		var colorQ = displayState.GetMasterSelectObject().CollectAppearance(displayState, this.Arguments[0], builder, this.Parameter);

		// When Item1 is false nothing is drawn, and both collections are returned empty.
		if (!colorQ.Item1)
		{
			return UpdateCollections(entitiesCol, labelsCol);
		}

		// Geometry is built only while the entity has none. Later calls reuse the layer 0 entities
		// and only update their colour.
		if (!GetEntities().Any())
		{
			var rendEnt1 = _region.GetRegion().ConvertToMesh(1, global::devDept.Eyeshot.Entities.Mesh.natureType.RichSmooth);
			if (!this._fixedScale)
			{
				// Only meshes that are not fixed-scale carry the actor in EntityData.
				rendEnt1.EntityData = this.Arguments[0];
			}

			rendEnt1.ColorMethod     = global::devDept.Eyeshot.Entities.colorMethodType.byEntity;
			rendEnt1.LineWeightMethod = global::devDept.Eyeshot.Entities.colorMethodType.byEntity;

			if (this._isTarg)
			{
				// Target regions are moved 50 units up along Z before they are coloured.
				rendEnt1.Translate(0, 0, 50);
			}

			// Fixed-scale meshes show free edges, and all other meshes show no edges.
			if (this._fixedScale)
			{
				rendEnt1.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.Free;
			}
			else
			{
				rendEnt1.EdgeStyle = devDept.Eyeshot.Entities.Mesh.edgeStyleType.None;
			}

			rendEnt1.Color = this.GetColor(colorQ.Item2);

			entities.Add(rendEnt1);
		}
		else
		{
			entities.AddRange(EntitiesByLayer[0]);
			var color = this.GetColor(colorQ.Item2);
			foreach (var eee in entities)
			{
				// The colour is written only where it differs, so entities that already match are
				// left as they are.
				if (color != eee.Color)
				{
					eee.Color = color;
				}
			}
		}

		// The names in Item3 are joined with newlines, so names A and B become A, a newline, then
		// B. When Item3 is null or empty, the text stays empty and no label is created.
		string nameS = String.Empty;
		if (colorQ.Item3 != null && colorQ.Item3.Length > 0)
		{
			foreach (var nmm in colorQ.Item3)
			{
				if (nameS != String.Empty)
				{
					nameS += "\n";
				}

				nameS += nmm;
			}
		}

		if (nameS.Length > 0 && colorQ.Item3 != null && colorQ.Item3.Length > 0)
		{
			if (entitiesCol[0].Any())
			{
				double xLo, yLo;
				// The label anchor is the mean of all vertex coordinates. zLo holds the mean X,
				// xLo the mean Y and yLo the mean Z, and Point3D takes them in that order, so the
				// point is (mean X, mean Y, mean Z). Entities with null Vertices contribute
				// nothing, and Average throws if no vertex is left at all.
				double zLo = entitiesCol[0].SelectMany(xn => xn.Vertices == null ? new double[] { } : xn.Vertices.Select(xu => xu.X))
				                           .Average();
				xLo = entitiesCol[0].SelectMany(xn => xn.Vertices == null ? new double[] { } : xn.Vertices.Select(xu => xu.Y))
				                           .Average();
				yLo = entitiesCol[0].SelectMany(xn => xn.Vertices == null ? new double[] { } : xn.Vertices.Select(xu => xu.Z))
				                           .Average();

				var        transl = new devDept.Geometry.Point3D(zLo, xLo, yLo);
				var lab11     = CreateTextLabel(transl, nameS, global::System.Drawing.Color.Red, displayState.GetFontSize());

				// The red text, sized by displayState.GetFontSize, sits on a white backing with
				// alpha 150.
				lab11.FillColor = global::System.Drawing.Color.FromArgb(150, 255, 255, 255);

				labels.Add(lab11);
			}
		}

		return UpdateCollections(entitiesCol, labelsCol);
	}

	private System.Drawing.Color GetColor(System.Drawing.Color clr)
	{
		// Fixed scale always overrides the colour with pale yellow. Otherwise a supplied colour is
		// kept, and only Color.Empty is replaced by a default chosen by checking enable, then
		// green, then target. For example, an enabled, non-green target gets white at alpha 100,
		// and a disabled entity gets pale yellow at alpha 150 whatever its other flags are.
		if (clr == System.Drawing.Color.Empty || this._fixedScale)
		{
			if (this._fixedScale)
			{
				clr = System.Drawing.Color.FromArgb(255, 230, 128);
			}
			else
			{
				if (this._enable)
				{
					if (this._green)
					{
						clr = System.Drawing.Color.FromArgb(0, 100, 0);
					}
					else if (this._isTarg)
					{
						clr = System.Drawing.Color.FromArgb(100, 255, 255, 255);
					}
					else
					{
						clr = System.Drawing.Color.FromArgb(150, 204, 51, 0);
					}
				}
				else
				{
					clr = System.Drawing.Color.FromArgb(150, 255, 255, 200);
				}
			}
		}

		return clr;
	}
}

#endregion RegionLabelEntity

#region PointLabelEntity

internal sealed class PointLabelEntity : EntityBase2
{
	private readonly bool _enable;
	/// <summary>
	/// Each tuple holds a load case name and three values. The sequence is enumerated in the
	/// constructor for the hash and again in Equals, where SequenceEqual compares it tuple by
	/// tuple, and again in ClassifyItems.
	/// </summary>
	private readonly IEnumerable<(string loadCase, double thickness, double X, double Y)> _sections;
	private readonly double _lpX;
	private readonly double _lpY;
	private readonly double _lpZ;
	private readonly double _cumulative;
	private readonly double _effective;

	public PointLabelEntity(object actorObj, AnalysisContext context, bool enable, IEnumerable<(string loadCase, double thickness, double X, double Y)> sections,
	                        double lpX, double lpY, double lpZ, double cumulative, double effective)
		: base(1, new object[] { actorObj }, context, null, null)
	{
		this._enable    = enable;
		this._sections    = sections;
		this._lpX = lpX;
		this._lpY = lpY;
		this._lpZ = lpZ;
		this._cumulative = cumulative;
		this._effective = effective;
		// This uses the same multiply-by-23 mix as RegionLabelEntity, applied to each section
		// tuple and then to the remaining five doubles.
		this.HashCode = this.HashCode * 23 + enable.GetHashCode();
		foreach (var scn in sections)
		{
			this.HashCode = this.HashCode * 23 + scn.loadCase.GetHashCode();
			this.HashCode = this.HashCode * 23 + scn.thickness.GetHashCode();
			this.HashCode = this.HashCode * 23 + scn.X.GetHashCode();
			this.HashCode = this.HashCode * 23 + scn.Y.GetHashCode();
		}

		this.HashCode = this.HashCode * 23 + lpX.GetHashCode();
		this.HashCode = this.HashCode * 23 + lpY.GetHashCode();
		this.HashCode = this.HashCode * 23 + lpZ.GetHashCode();
		this.HashCode = this.HashCode * 23 + cumulative.GetHashCode();
		this.HashCode = this.HashCode * 23 + effective.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (!base.Equals(obj))
		{
			return false;
		}

		if (obj is PointLabelEntity other)
		{
			return this._enable == other._enable     && Enumerable.SequenceEqual(this._sections, other._sections) && this._lpX == other._lpX &&
			       this._lpY    == other._lpY        && this._lpZ      == other._lpZ && this._cumulative == other._cumulative &&
			       this._effective == other._effective;
		}

		return false;
	}

	internal override (IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<devDept.Eyeshot.Entities.Entity>, IEnumerable<devDept.Eyeshot.Labels.Label>,
		IEnumerable<devDept.Eyeshot.Labels.Label>) ClassifyItems(ViewDisplayState displayState, RegionBuilder2 builder)
	{
		string mmmmm;

		var entities = new List<devDept.Eyeshot.Entities.Entity>();
		var labels = new List<devDept.Eyeshot.Labels.Label>();

		var entitiesCol = new Dictionary<int, IEnumerable<devDept.Eyeshot.Entities.Entity>>();
		entitiesCol[0] = entities;
		var labelsCol   = new Dictionary<int, IEnumerable<devDept.Eyeshot.Labels.Label>>();
		labelsCol[0] = labels;

		// The appearance is requested against PrilaFens.WinMain.MBuilding rather than against the
		// builder argument.
		var q = displayState.GetMasterSelectObject().CollectAppearance(displayState, this.Arguments[0], PrilaFens.WinMain.MBuilding, this.Parameter);

		global::System.Drawing.Color clrrrrrr;

		if (!GetEntities().Any())
		{
			// The point is built at (lpX, lpY, lpZ) with line weight 3 and is always tagged with
			// the actor.
			var trial2 = new devDept.Eyeshot.Entities.Point(_lpX, _lpY, _lpZ);

			trial2.EntityData = this.Arguments[0];
			trial2.LineWeight = 3;
			trial2.ColorMethod = devDept.Eyeshot.Entities.colorMethodType.byEntity;
			trial2.Color = GetColorB(q.Item2);

			entities.Add(trial2);
		}
		else
		{
			entities.AddRange(GetEntities());
			clrrrrrr = this.GetColorB(q.Item2);
			foreach (var eee in entities)
			{
				if (clrrrrrr != eee.Color)
				{
					eee.Color = clrrrrrr;
				}
			}
		}

		mmmmm = string.Empty;

		// For each section, the load case goes on its own line, followed by at most two values
		// whose magnitude exceeds 1, each with five decimals. Because c restarts at 0 for every
		// section, thickness 2, X 3 and Y 4 show only thickness and X. Values between -1 and 1 are
		// skipped and do not use up a slot.
		foreach (var (loadCase, thickness, X, Y) in this._sections)
		{
			int c = 0;
			mmmmm += loadCase + "\n";

			if (Math.Abs(thickness) > 1)
			{
				mmmmm += (c++ <= 1) ? "thickness: " + thickness.ToString("0.00000") : "";
			}
			if (Math.Abs(X) > 1)
			{
				mmmmm += (c++ <= 1) ? "X: " + X.ToString("0.00000") : "";
			}
			if (Math.Abs(Y) > 1)
			{
				mmmmm += (c++ <= 1) ? "Y: " + Y.ToString("0.00000") : "";
			}

			mmmmm += "\n";
		}

		// For a newly built point the averages equal (lpX, lpY, lpZ). The font size is fixed at 9
		// here instead of coming from the display state.
		if (entitiesCol[0].Count() > 0)
		{
			var xAvg = entitiesCol[0].SelectMany(xx => xx.Vertices == null ? new double[] { } : xx.Vertices.Select(x => x.X)).Average();

			var yAvg = entitiesCol[0].SelectMany(xx => xx.Vertices == null ? new double[] { } : xx.Vertices.Select(x => x.Y)).Average();

			var zAvg = entitiesCol[0].SelectMany(xx => xx.Vertices == null ? new double[] { } : xx.Vertices.Select(x => x.Z)).Average();
			var lab11 = CreateTextLabel(new devDept.Geometry.Point3D(xAvg, yAvg, zAvg), mmmmm, global::System.Drawing.Color.Red, 9);
			lab11.FillColor = global::System.Drawing.Color.FromArgb(150, 255, 255, 0);


			labels.Add(lab11);
		}

		return UpdateCollections(entitiesCol, labelsCol);
	}

	private System.Drawing.Color GetColorB(System.Drawing.Color clr)
	{
		// A supplied colour is kept. Color.Empty becomes opaque red when the entity is enabled, or
		// light cyan at alpha 100 when it is not.
		if (clr == System.Drawing.Color.Empty)
		{
			if (this._enable)
			{
				clr = System.Drawing.Color.FromArgb(255, 0, 0);
			}
			else
			{
				clr = System.Drawing.Color.FromArgb(100, 179, 255, 255);
			}
		}

		return clr;
	}
}

#endregion PointLabelEntity

#region TipStoryProvider

internal sealed class TipStoryProvider : ItemBase
{
	/// <summary>
	/// The list is never null after construction, because a null list is replaced by an empty one.
	/// </summary>
	internal List<object> items;

	internal TipStoryProvider(List<object> items) : base(autoUpdate: true, autoCategory: true)
	{
		this.items = items;
		if (this.items == null)
		{
			this.items = new List<object>();
		}
	}

	public object TipStory
	{
		get
		{
			// Each read builds a fresh array with one group: a copy of all items under the boxed
			// key 0. Editing the returned list therefore leaves items unchanged.
			var res = new List<(object, IList)>();

			var ls = new List<object>();

			foreach (object cc in items)
			{
				ls.Add(cc);
			}

			res.Add((0, ls));

			return res.ToArray();
		}
		set
		{
			// Only an array of (object, IList) tuples is accepted. Group keys are dropped, and the
			// elements of every group are flattened into a new list in order. Each element must be
			// a BuildingElement, or the cast in the foreach throws. Any other value is ignored
			// without a notification.
			if (value is (object, IList)[] ddd)
			{
				items = new List<object>();
				foreach (var dd in ddd)
				{
					foreach (BuildingElement oo in dd.Item2)
					{
						items.Add(oo);
					}
				}

				OnPropertyChanged(nameof(TipStory));
			}
		}
	}
}

#endregion TipStoryProvider
