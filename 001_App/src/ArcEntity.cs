/*
 * Holds an arc-shaped building object whose settings live as calcer literals under the static keys
 * declared below. The constructor seeds those literals, and ApplyDefaultLiterals refills four of
 * them when they are absent. The three copy methods share one path: find the analysis that holds
 * this entity's source, read the end-node positions from it, transform them, build a new entity
 * with target.placeLine, then copy settings with AttachChild and replicate the boundary markers
 * and placement handlers. ResolveConnections creates start and end BeamRecord holders from two
 * boolean keys. The boundary markers in Zones are kept numbered 0..n-1 through QuantityColumn by
 * ResolveItem and ReorderItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrilaFens;
using devDept.Geometry;
using Dialogs;

[Serializable]
internal sealed partial class ArcEntity : AreaRef
{

	/// <summary>
	/// Passes mode and a fixed true to the base, then gives a literal to every key that AttachChild
	/// and the property rows read. Offsets default to 15.0, rotations and scale to 0.0, thickness
	/// to 2.0 and the three flags to false.
	/// </summary>
	internal ArcEntity(CalcerNode owner, BuildingElement element, CalcerContext history, EntityRecord load, BandPlot plot, double startX, double startY, BuildingLevel startLevel, int startIndex, double endX, double endY, BuildingLevel endLevel, int endIndex, BuildingLevel thirdLevel, int thirdIndex, BuildingLevel fourthLevel, int fourthIndex, ArcMode mode, bool flag = false, string label = "", PlacementCalcer startHead = null, PlacementCalcer endHead = null) : base(owner, element, history, plot, startX, startY, startLevel, startIndex, endX, endY, endLevel, endIndex, thirdLevel, thirdIndex, fourthLevel, fourthIndex, mode, true, flag, startHead, endHead)
	{
		DisplayName = label;
		// Zones must exist before any marker is made, because ResolveItem passes Zones to every
		// new BoundaryMarker it constructs.
		Zones = new dje_zF4X2JQLHV27L3256PQ785TTX56HEDZ75C6PY36CTMLEJA2A_ejd<BoundaryMarker>(this, true, GetContext());
		SetCalcerLiteral(CalcerKeys2.Label2, false, "Vi;4Jervr#0\":/Hk%||\\6\ud0ff'Q}");
		// LoadKey gets its literal before the resolver below, which names LoadKey as the key it
		// depends on.
		SetCalcerLiteral(LoadKey, false, load);
		// The resolver is not stored in a field. It receives the slot that CreateCalcerSlot makes
		// for ActionRawType, with LoadKey as its only input key.
		new WrappedValueResolver(CreateCalcerSlot(EntityRelation.ActionRawType, false), EntityRelation.ActionRawType, this, "Vi;7Mzh!v00==&6l}{}k\ud0ff'Q}", new CalcerKey[]{LoadKey});
		SetCalcerLiteral(ModeKey, false, new LayoutInfo(LayoutMode.Standard));
		SetCalcerLiteral(ScaleKey, false, 0.0);
		SetCalcerLiteral(LockedKey, false, false);
		SetCalcerLiteral(HiddenKey, false, false);
		SetCalcerLiteral(ReleasedKey, false, false);
		// The material and finish bars both take their starting values from the command, from two
		// different getters.
		SetCalcerLiteral(MaterialKey, false, GetCommand().GetWindow());
		SetCalcerLiteral(StartOffsetKey, false, 15.0);
		SetCalcerLiteral(FinishKey, false, GetCommand().GetWindowAlt());
		SetCalcerLiteral(EndOffsetKey, false, 15.0);
		SetCalcerLiteral(StartRotationKey, false, 0.0);
		SetCalcerLiteral(EndRotationKey, false, 0.0);
		SetCalcerLiteral(ThicknessKey, false, 2.0);
		SetCalcerLiteral(EntityRelation.FromPreviousRaw, false, GetCommand().GetDefaultOffset());

	}

	/// <summary>
	/// A CalcerKey binds a slot to ArcEntity with its descriptor and a CLR value type, here
	/// BeamLoad. The TypedValueNode keys below carry an AnnotationToolCommand kind in place of a
	/// type.
	/// </summary>
	internal static readonly CalcerKey LoadKey = new CalcerKey(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey(11, "Vi;97C534WY$N>>w\ud0ff'Q}"), "Vi;97C534WU$N;4;\ud0ff'Q}", "Vi;97C534WU$N;/4\ud0ff'Q}", "Vi;9F-gi3`|Q\ud0ff'Q}"), typeof(BeamLoad), null, false, false);

	internal static readonly CalcerKey LockedKey = new CalcerKey(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey(11, "Vi;99pxyy{w||=5)5\ud0ff'Q}"), "Vi;94CE} >41\ud0ff'Q}", "Vi;94CE} >49\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), typeof(bool), null, false, false);

	internal static readonly CalcerKey HiddenKey = new CalcerKey(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey(11, "Vi;99pvyyw!4}\ud0ff'Q}"), "Vi;94CE} >0\ud0ff'Q}", "Vi;94CE} >:\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), typeof(bool), null, false, false);

	internal static readonly CalcerKey ReleasedKey = new CalcerKey(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey(11, "Vi;99{v{31|\ud0ff'Q}"), "Vi;9F-h>3S\ud0ff'Q}", "Vi;9F-h?C\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), typeof(bool), null, false, false);

	internal static readonly CalcerKey MaterialKey = new CalcerKey(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey(11, "Vi;99{v{3C\ud0ff'Q}"), "Vi;9F-hQ5\ud0ff'Q}", "Vi;9F-hR,\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), typeof(Rebar), null, false, false);

	/// <summary>
	/// StartOffsetKey is also returned by SpacingKey, so any change to it changes both.
	/// </summary>
	internal static readonly TypedValueNode StartOffsetKey = new TypedValueNode(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey((byte)12, "Vi;99zl~2sY XX\ud0ff'Q}"), "Vi;97\beadr\tdcORCE\ud0ff'Q}", "Vi;97\b\bldistcprp\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), AnnotationToolCommand.Standard, null, null);

	internal static readonly CalcerKey FinishKey = new CalcerKey(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey(11, "Vi;o94F3RW4~S$$\ud0ff'Q}"), "Vi;94CSO\b<7\ud0ff'Q}", "Vi;9F-i\b@9\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), typeof(Rebar), null, false, false);

	internal static readonly TypedValueNode EndOffsetKey = new TypedValueNode(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey((byte)12, "Vi;99zl~3me<xx\ud0ff'Q}"), "Vi;94CSO\b<f\ud0ff'Q}", "Vi;9F-i\ba0\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode StartRotationKey = new TypedValueNode(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey((byte)12, "Vi;99zl~32yw{3\ud0ff'Q}"), "Vi;9F-i\ba4\ud0ff'Q}", "Vi;9F-i\ba8\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), AnnotationToolCommand.Standard, null, null);

	internal static readonly TypedValueNode EndRotationKey = new TypedValueNode(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey((byte)12, "Vi;99zl~3m{||.\ud0ff'Q}"), "Vi;94CSO\b<xx=<=v\ud0ff'Q}", "Vi;97\beadr\tdcORCE\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), AnnotationToolCommand.Standard, null, null);

	/// <summary>
	/// ThicknessKey is the only numeric key here built with AnnotationToolCommand.Literal. The
	/// other TypedValueNode keys use Standard.
	/// </summary>
	internal static readonly TypedValueNode ThicknessKey = new TypedValueNode(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey((byte)12, "Vi;99zl~32zm}.\ud0ff'Q}"), "Vi;9F-i\ba8\ud0ff'Q}", "Vi;9F-i\ba8D1\ud0ff'Q}", "Vi;97C534WYX\ud0ff'Q}"), AnnotationToolCommand.Literal, null, null);

	internal static readonly CalcerKey ModeKey = new CalcerKey(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey(11, "Vi;9{~`3}}{-.9!\ud0ff'Q}"), "Vi;99/`xx53}}=<{9\ud0ff'Q}", string.Empty, "Vi;j88849\ud0ff'Q}"), typeof(LayoutInfo), null, false, false);

	internal static readonly TypedValueNode ScaleKey = new TypedValueNode(typeof(ArcEntity), new CalcerDescriptor(new ResourceKey((byte)12, "Vi;9){{0!}~9} \ud0ff'Q}"), "Vi;97~~zmxx5m9\ud0ff'Q}", string.Empty, "Vi;j88849\ud0ff'Q}"), AnnotationToolCommand.Standard, null, null);

	[System.Runtime.Serialization.OnDeserialized]
	private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
	{
		// Field initialisers do not run when an object is deserialized, so these non-serialized
		// caches would come back as 0 or null. They are reset here to -1 (not yet filled) and
		// null. IsEnabled is serialized and keeps its saved value.
		CachedStart = -1;
		Ratio = -1;
		CachedEnd = -1;
		Limit = -1;
		Report = null;
	}

	/// <summary>
	/// Returns null both when no holder has been made and when the holder is empty.
	/// ResolveConnections relies on that to decide whether a record must be created.
	/// </summary>
	internal BeamRecord GetStartLinked()
	{
		if (startLink != null)
		{
			return startLink.GetValue();
		}
		return null;
	}

	/// <summary>
	/// The end-side counterpart of GetStartLinked, reading endLink, with the same null cases.
	/// </summary>
	internal BeamRecord GetEndLinked()
	{
		if (endLink != null)
		{
			return endLink.GetValue();
		}
		return null;
	}

	/// <summary>
	/// -1 marks a value that has not been filled. RequiredArea reads this field directly.
	/// </summary>
	[NonSerialized]
	internal double CachedStart = -1;

	[NonSerialized]
	internal double Ratio = -1;

	[NonSerialized]
	internal double CachedEnd = -1;

	/// <summary>
	/// This field is serialized, unlike the caches around it, and is exposed read-only as Tag.
	/// </summary>
	internal bool IsEnabled = true;

	[NonSerialized]
	internal double Limit = -1;

	[NonSerialized]
	internal SectionCalcReport Report;

	// The names the rebar-area check (RebarAreaCheckNode) gives these: the required area is the value
	// the pier-results reader keeps (Item6, max over the matching sections), the provided area the cache only that check
	// fills (reset to -1 by the reader), and the label shows on the primary wall of its pier only.
	internal double RequiredArea => CachedStart;
	/// <summary>
	/// Setting ProvidedArea writes straight into CachedEnd, so OnDeserialized's reset to -1 clears
	/// it too.
	/// </summary>
	internal double ProvidedArea { get => CachedEnd; set => CachedEnd = value; }
	internal bool Tag => IsEnabled;
	// The spacing of the MaterialKey bar: the length row that follows it (as EndOffsetKey follows FinishKey's bar).
	internal static TypedValueNode SpacingKey => StartOffsetKey;

	/// <summary>
	/// Only Finish, EndOffset, Thickness and Locked are refilled, with the constructor's defaults.
	/// Keys that already hold a value keep it, and the base defaults run afterwards.
	/// </summary>
	internal override void ApplyDefaultLiterals()
	{
		if (!HasItem(FinishKey))
		{
			SetCalcerLiteral(FinishKey, false, GetCommand().GetWindowAlt());
		}
		if (!HasItem(EndOffsetKey))
		{
			SetCalcerLiteral(EndOffsetKey, false, 15.0);
		}
		if (!HasItem(ThicknessKey))
		{
			SetCalcerLiteral(ThicknessKey, false, 2.0);
		}
		if (!HasItem(LockedKey))
		{
			SetCalcerLiteral(LockedKey, false, false);
		}
		base.ApplyDefaultLiterals();
	}


	/// <summary>
	/// Null until ResolveConnections or AttachChild creates it. AttachChild may set it back to null
	/// when the source holder is empty.
	/// </summary>
	private dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd<BeamRecord> startLink;

	private dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd<BeamRecord> endLink;


	/// <summary>
	/// Runs the base first. Then, for each end whose flag is true and which has no linked record,
	/// it makes the holder if missing and builds a BeamRecord into it. Setting a flag back to false
	/// removes nothing. Invalidate is called whether or not a record was created.
	/// </summary>
	internal override void ResolveConnections(BuildOptions options)
	{
		base.ResolveConnections(options);
		// The start record is governed by HiddenKey and the end record by ReleasedKey.
		bool hasStart = GetValue(HiddenKey);
		bool hasEnd = GetValue(ReleasedKey);
		if (hasStart && GetStartLinked() == null)
		{
			// The holder is made lazily, so an existing empty holder is reused rather than
			// replaced.
			if (startLink == null)
			{
				startLink = new dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd<BeamRecord>(this, GetContext(), false, false);
			}
			if (startLink.GetValue() == null)
			{
				// The new record is passed the holder and the command and is not kept in a local.
				// Later reads go through startLink.GetValue.
				new BeamRecord(startLink, GetCommand());
			}
		}
		if (hasEnd && GetEndLinked() == null)
		{
			if (endLink == null)
			{
				endLink = new dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd<BeamRecord>(this, GetContext(), false, false);
			}
			if (endLink.GetValue() == null)
			{
				new BeamRecord(endLink, GetCommand());
			}
		}
		Invalidate();
	}

	/// <summary>
	/// Node positions come from the first FrameAnalysis whose spec children cache contains this
	/// entity's source info, not from the entity itself. That lookup has to find a match for the
	/// copy to be built.
	/// </summary>
	internal override SceneObject CloneWithOffset(double dx, double dy, BuildingElement target)
	{
		ArcEntity clone;
		FrameAnalysis analysis = WinMain.MBuilding.ujj().Where((FrameAnalysis item) => item.Spec.GetChildrenCache().Contains<object>(GetSourceInfo()))
			.FirstOrDefault();
		// Only the end points are shifted. For example, a start node at (3, 4) with dx = 1 and dy
		// = -2 gives (4, 2). Corners 2 and 3 pass their cached head and level unchanged, and the
		// axis mode, length and offset values are read from this entity.
		clone = target.placeLine(GetValue(LoadKey), GetValue(AreaRef.Plot), analysis.GetNodeStates()[GetStart()].X + dx, analysis.GetNodeStates()[GetStart()].Y + dy, GetStart().GetCachedHead(), GetStart().GetCachedLevel(), analysis.GetNodeStates()[GetEnd()].X + dx, analysis.GetNodeStates()[GetEnd()].Y + dy, GetEnd().GetCachedHead(), GetEnd().GetCachedLevel(), Corners[2].GetCachedHead(), Corners[2].GetCachedLevel(), Corners[3].GetCachedHead(), Corners[3].GetCachedLevel(), ((AxisInfo) GetValue(AreaRef.Axis)).Mode, GetValue(AreaRef.Length), GetValue(OffsetKind.StartValue), GetValue(OffsetKind.EndValue), GetValue(OffsetKind.IsLocked), false);
		// AttachChild copies this entity's settings onto the clone. It is skipped when placeLine
		// returns null or returns this same entity.
		if (clone != null && this != clone)
		{
			AttachChild(clone);
		}
		if (Zones != null)
		{
			BoundaryMarker copy = null;
			foreach (BoundaryMarker marker in Zones)
			{
				// On the first pass copy is null, so ResolveItem creates the clone's first marker
				// only if the clone has none. Each later pass inserts right after the previous
				// copy, so the clone's markers follow the source's iteration order.
				copy = clone.ResolveItem(copy);
				marker.ApplyRowValues(copy);
			}
		}
		if (PlacementHandlers != null)
		{
			foreach (CalcColumn column in PlacementHandlers)
			{
				// A fresh handler is requested from the clone for each source handler, and the
				// source column's defaults are applied onto it.
				CalcColumn copy = clone.ResolvePlacementHandler(null);
				column.ApplyDefaults(copy);
			}
		}
		return clone;
	}

	/// <summary>
	/// Follows CloneWithOffset step for step. The two end points go through
	/// AnnotationToolCommand.OffsetPoint with origin and angle instead of being shifted by dx and
	/// dy.
	/// </summary>
	internal override SceneObject CloneAtPoint(Point2D origin, double angle, BuildingElement target)
	{
		ArcEntity clone;
		FrameAnalysis analysis = WinMain.MBuilding.ujj().Where((FrameAnalysis item) => item.Spec.GetChildrenCache().Contains<object>(GetSourceInfo()))
			.FirstOrDefault();
		// Only the start and end positions are transformed. Corners 2 and 3 still pass only their
		// cached head and level.
		Point2D start = AnnotationToolCommand.OffsetPoint(analysis.GetNodeStates()[GetStart()].X, analysis.GetNodeStates()[GetStart()].Y, origin, angle);
		Point2D end = AnnotationToolCommand.OffsetPoint(analysis.GetNodeStates()[GetEnd()].X, analysis.GetNodeStates()[GetEnd()].Y, origin, angle);
		clone = target.placeLine(GetValue(LoadKey), GetValue(AreaRef.Plot), start.X, start.Y, GetStart().GetCachedHead(), GetStart().GetCachedLevel(), end.X, end.Y, GetEnd().GetCachedHead(), GetEnd().GetCachedLevel(), Corners[2].GetCachedHead(), Corners[2].GetCachedLevel(), Corners[3].GetCachedHead(), Corners[3].GetCachedLevel(), ((AxisInfo) GetValue(AreaRef.Axis)).Mode, GetValue(AreaRef.Length), GetValue(OffsetKind.StartValue), GetValue(OffsetKind.EndValue), GetValue(OffsetKind.IsLocked), false);
		if (clone != null && this != clone)
		{
			AttachChild(clone);
		}
		if (Zones != null)
		{
			BoundaryMarker copy = null;
			foreach (BoundaryMarker marker in Zones)
			{
				copy = clone.ResolveItem(copy);
				marker.ApplyRowValues(copy);
			}
		}
		if (PlacementHandlers != null)
		{
			foreach (CalcColumn column in PlacementHandlers)
			{
				CalcColumn copy = clone.ResolvePlacementHandler(null);
				column.ApplyDefaults(copy);
			}
		}
		return clone;
	}

	/// <summary>
	/// Follows CloneWithOffset, except each end point read from the analysis is replaced by the
	/// result of AnnotationToolCommand.ProjectOntoSegment with the given segment.
	/// </summary>
	internal override SceneObject CreateMirrored(Segment2D segment, BuildingElement target)
	{
		FrameAnalysis analysis = WinMain.MBuilding.ujj().Where((FrameAnalysis item) => item.Spec.GetChildrenCache().Contains<object>(GetSourceInfo()))
			.FirstOrDefault();
		Point2D start = new Point2D(analysis.GetNodeStates()[GetStart()].X, analysis.GetNodeStates()[GetStart()].Y);
		Point2D end = new Point2D(analysis.GetNodeStates()[GetEnd()].X, analysis.GetNodeStates()[GetEnd()].Y);
		start = AnnotationToolCommand.ProjectOntoSegment(start.X, start.Y, segment);
		end = AnnotationToolCommand.ProjectOntoSegment(end.X, end.Y, segment);
		ArcEntity clone = target.placeLine(GetValue(LoadKey), GetValue(AreaRef.Plot), start.X, start.Y, GetStart().GetCachedHead(), GetStart().GetCachedLevel(), end.X, end.Y, GetEnd().GetCachedHead(), GetEnd().GetCachedLevel(), Corners[2].GetCachedHead(), Corners[2].GetCachedLevel(), Corners[3].GetCachedHead(), Corners[3].GetCachedLevel(), ((AxisInfo) GetValue(AreaRef.Axis)).Mode, GetValue(AreaRef.Length), GetValue(OffsetKind.StartValue), GetValue(OffsetKind.EndValue), GetValue(OffsetKind.IsLocked), false);
		if (clone != null && this != clone)
		{
			AttachChild(clone);
		}
		if (Zones != null)
		{
			BoundaryMarker copy = null;
			foreach (BoundaryMarker marker in Zones)
			{
				copy = clone.ResolveItem(copy);
				marker.ApplyRowValues(copy);
			}
		}
		if (PlacementHandlers != null)
		{
			foreach (CalcColumn column in PlacementHandlers)
			{
				CalcColumn copy = clone.ResolvePlacementHandler(null);
				column.ApplyDefaults(copy);
			}
		}
		return clone;
	}

	/// <summary>
	/// Non-arc objects get only the base behaviour. For each key, a filter found on this entity is
	/// written to the target in preference to the plain literal. Null literals are not copied,
	/// except length and axis, which are always written. Locked, Finish and EndOffset are passed
	/// through CopyValueTo instead.
	/// </summary>
	internal override void AttachChild(SceneObject other)
	{
		if (other == null)
		{
			return;
		}
		// The base copy runs for any non-null object. Only ArcEntity targets go on to receive the
		// keys below.
		base.AttachChild(other);
		if (!(other is ArcEntity))
		{
			return;
		}
		CopyValue(LockedKey, other);

		// Each key below follows the same rule: a filter found on this entity is written to the
		// target, otherwise the literal is set directly.
		FilterContext loadFilter = FindValue(LoadKey);
		if (loadFilter != null)
			loadFilter.WriteTo(other, LoadKey);
		else
		{
			dynamic load = GetValue(LoadKey);
			if (load != null)
				other.SetCalcerLiteral(LoadKey, false, load);
		}

		FilterContext lengthFilter = FindValue(AreaRef.Length);
		if (lengthFilter != null)
			lengthFilter.WriteTo(other, AreaRef.Length);
		else
		{
			// Length is read as a double, so there is no null case to skip.
			double length = GetValue(AreaRef.Length);
			other.SetCalcerLiteral(AreaRef.Length, false, length);
		}

		FilterContext axisFilter = FindValue(AreaRef.Axis);
		if (axisFilter != null)
			axisFilter.WriteTo(other, AreaRef.Axis);
		else
		{
			AxisInfo axis = GetValue(AreaRef.Axis);
			other.SetCalcerLiteral(AreaRef.Axis, false, axis);
		}

		FilterContext sectionFilter = FindValue(AreaRef.Plot);
		if (sectionFilter != null)
			sectionFilter.WriteTo(other, AreaRef.Plot);
		else
		{
			dynamic section = GetValue(AreaRef.Plot);
			if (section != null)
				other.SetCalcerLiteral(AreaRef.Plot, false, section);
		}

		FilterContext modeFilter = FindValue(ModeKey);
		if (modeFilter != null)
			modeFilter.WriteTo(other, ModeKey);
		else
		{
			dynamic mode = GetValue(ModeKey);
			if (mode != null)
				other.SetCalcerLiteral(ModeKey, false, mode);
		}

		FilterContext scaleFilter = FindValue(ScaleKey);
		if (scaleFilter != null)
			scaleFilter.WriteTo(other, ScaleKey);
		else
		{
			dynamic scale = GetValue(ScaleKey);
			if (scale != null)
				other.SetCalcerLiteral(ScaleKey, false, scale);
		}

		FilterContext hiddenFilter = FindValue(HiddenKey);
		if (hiddenFilter != null)
			hiddenFilter.WriteTo(other, HiddenKey);
		else
		{
			dynamic hidden = GetValue(HiddenKey);
			if (hidden != null)
				other.SetCalcerLiteral(HiddenKey, false, hidden);
		}

		FilterContext releasedFilter = FindValue(ReleasedKey);
		if (releasedFilter != null)
			releasedFilter.WriteTo(other, ReleasedKey);
		else
		{
			dynamic released = GetValue(ReleasedKey);
			if (released != null)
				other.SetCalcerLiteral(ReleasedKey, false, released);
		}

		CopyValue(FinishKey, other);
		CopyValue(EndOffsetKey, other);

		FilterContext materialFilter = FindValue(MaterialKey);
		if (materialFilter != null)
			materialFilter.WriteTo(other, MaterialKey);
		else
		{
			dynamic material = GetValue(MaterialKey);
			if (material != null)
				other.SetCalcerLiteral(MaterialKey, false, material);
		}

		FilterContext startOffsetFilter = FindValue(StartOffsetKey);
		if (startOffsetFilter != null)
			startOffsetFilter.WriteTo(other, StartOffsetKey);
		else
		{
			dynamic startOffset = GetValue(StartOffsetKey);
			if (startOffset != null)
				other.SetCalcerLiteral(StartOffsetKey, false, startOffset);
		}

		FilterContext startRotationFilter = FindValue(StartRotationKey);
		if (startRotationFilter != null)
			startRotationFilter.WriteTo(other, StartRotationKey);
		else
		{
			dynamic startRotation = GetValue(StartRotationKey);
			if (startRotation != null)
				other.SetCalcerLiteral(StartRotationKey, false, startRotation);
		}

		FilterContext endRotationFilter = FindValue(EndRotationKey);
		if (endRotationFilter != null)
			endRotationFilter.WriteTo(other, EndRotationKey);
		else
		{
			dynamic endRotation = GetValue(EndRotationKey);
			if (endRotation != null)
				other.SetCalcerLiteral(EndRotationKey, false, endRotation);
		}

		FilterContext thicknessFilter = FindValue(ThicknessKey);
		if (thicknessFilter != null)
			thicknessFilter.WriteTo(other, ThicknessKey);
		else
		{
			dynamic thickness = GetValue(ThicknessKey);
			if (thickness != null)
				other.SetCalcerLiteral(ThicknessKey, false, thickness);
		}

		// other was already checked to be an ArcEntity, so this cast succeeds here.
		ArcEntity target = other as ArcEntity;
		if (target != null)
		{
			// When the source holder is empty, the target's holder is dropped. Otherwise a new
			// record is built in the target's holder from the source record. When the source has
			// no holder at all, the target's existing holder is passed to ClearValue.
			if (startLink != null)
			{
				if (target.startLink == null)
				{
					// A missing target holder is created first, even when the source holder turns
					// out to be empty and the next step drops it again.
					target.startLink = new dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd<BeamRecord>(target, GetContext(), false, false);
				}
				if (startLink.GetValue() == null)
				{
					target.startLink = null;
				}
				else
				{
					// The target's record is built from the source record and WinMain.MBuilding.
					new BeamRecord(target.startLink, startLink.GetValue(), WinMain.MBuilding);
				}
			}
			else if (target.startLink != null)
			{
				target.startLink.ClearValue();
			}
			if (endLink != null)
			{
				if (target.endLink == null)
				{
					target.endLink = new dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd<BeamRecord>(target, GetContext(), false, false);
				}
				if (endLink.GetValue() == null)
				{
					target.endLink = null;
					// End-link handling is the last step, so these returns only skip the trailing
					// branch. For example, a source whose endLink holds no record leaves the
					// target with endLink set to null, whatever it held before.
					return;
				}
				new BeamRecord(target.endLink, endLink.GetValue(), WinMain.MBuilding);
				return;
			}
			if (target.endLink != null)
			{
				target.endLink.ClearValue();
			}
		}
	}

	/// <summary>
	/// Every ArcEntity key declared in this class gets a row here. LoadKey gets its row through
	/// SelfProperty and each other key through its own method, after the base rows and the three
	/// shared rows.
	/// </summary>
	protected override void RegisterProperties(Dictionary<object, IPropertyItem> items)
	{
		base.RegisterProperties(items);
		AddPropertyItem(SelfProperty());
		AddPropertyItem(WallSetProperty());
		AddPropertyItem(CreateChildCollection());
		AddPropertyItem(LockedProperty());
		AddPropertyItem(CreatePrimaryKeyLink());
		AddPropertyItem(CreateSecondaryKeyLink());
		AddPropertyItem(ModeProperty());
		AddPropertyItem(ScaleProperty());
		AddPropertyItem(HiddenProperty());
		AddPropertyItem(ReleasedProperty());
		AddPropertyItem(MaterialProperty());
		AddPropertyItem(StartOffsetProperty());
		AddPropertyItem(StartRotationProperty());
		AddPropertyItem(EndRotationProperty());
		AddPropertyItem(ThicknessProperty());
		AddPropertyItem(FinishProperty());
		AddPropertyItem(EndOffsetProperty());
	}

	/// <summary>
	/// The mode choices come from LayoutInfo.GetAll().
	/// </summary>
	internal CalcItem<LayoutInfo> ModeProperty()
	{
		return CalcItem<LayoutInfo>.GetOrCreate(
		 false,
		 ModeKey,
		 ModeKey,
		 this,
		 false,
		 true,
		 LayoutInfo.GetAll(),
		 ColumnMode.Full,
		 false,
		 false,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 false,
		 "Vi;95.453}",
		 ButtonStyle.Small);
	}

	/// <summary>
	/// Scale, StartOffset, EndOffset, StartRotation, EndRotation and Thickness rows are built with
	/// identical DoublePropertyItem arguments and differ only in their key.
	/// </summary>
	internal DoublePropertyItem ScaleProperty()
	{
		return DoublePropertyItem.GetOrCreate(
		 ScaleKey,
		 ScaleKey,
		 this,
		 false,
		 true,
		 ColumnMode.Full,
		 false,
		 true,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 ButtonStyle.Small);
	}

	/// <summary>
	/// The first key argument is the tuple of LoadKey and typeof(ArcEntity), unlike the other rows,
	/// which pass the key itself twice. The choices come from the command's second case table.
	/// </summary>
	internal CalcItem<BeamLoad> SelfProperty()
	{
		return CalcItem<BeamLoad>.GetOrCreate(
		 false,
		 (LoadKey, typeof(ArcEntity)),
		 LoadKey,
		 this,
		 false,
		 true,
		 GetCommand().CreateSecondCaseTable(),
		 ColumnMode.Full,
		 false,
		 true,
		 true,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 false,
		 "Vi;95.453}",
		 ButtonStyle.Small);
	}

	/// <summary>
	/// The wall's parametric set (the BandPlot the constructor stores under AreaRef.Plot), offered from the
	/// document's wall sets; it follows the section row as the floor's set row follows its section row
	/// (IFlaggedElement.BuildAttributeView, BuildPropertyView).
	/// </summary>
	internal CalcItem<BandPlot> WallSetProperty()
	{
		return CalcItem<BandPlot>.GetOrCreate(false, AreaRef.Plot, AreaRef.Plot, this, false, true, GetCommand().CalcerListSource, ColumnMode.Full, false, true, true, false, true, GetContext(), CaseTextSource, true, StringDecoder.GetString(994656357), ButtonStyle.Small);
	}

	/// <summary>
	/// Locked, Hidden and Released rows use identical AlignmentProperty arguments and differ only
	/// in their key.
	/// </summary>
	internal AlignmentProperty LockedProperty()
	{
		return AlignmentProperty.GetOrCreate(
		 LockedKey,
		 LockedKey,
		 this,
		 false,
		 true,
		 ColumnMode.Full,
		 false,
		 false,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 ButtonStyle.Small);
	}

	internal AlignmentProperty HiddenProperty()
	{
		return AlignmentProperty.GetOrCreate(
		 HiddenKey,
		 HiddenKey,
		 this,
		 false,
		 true,
		 ColumnMode.Full,
		 false,
		 false,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 ButtonStyle.Small);
	}

	internal AlignmentProperty ReleasedProperty()
	{
		return AlignmentProperty.GetOrCreate(
		 ReleasedKey,
		 ReleasedKey,
		 this,
		 false,
		 true,
		 ColumnMode.Full,
		 false,
		 false,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 ButtonStyle.Small);
	}

	/// <summary>
	/// The material and finish rows both offer their choices from GetCommand().CreateLoopList().
	/// </summary>
	internal CalcItem<Rebar> MaterialProperty()
	{
		return CalcItem<Rebar>.GetOrCreate(
		 false,
		 MaterialKey,
		 MaterialKey,
		 this,
		 false,
		 true,
		 GetCommand().CreateLoopList(),
		 ColumnMode.Full,
		 false,
		 true,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 false,
		 "Vi;95.453}",
		 ButtonStyle.Small);
	}

	internal DoublePropertyItem StartOffsetProperty()
	{
		return DoublePropertyItem.GetOrCreate(
		 StartOffsetKey,
		 StartOffsetKey,
		 this,
		 false,
		 true,
		 ColumnMode.Full,
		 false,
		 true,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 ButtonStyle.Small);
	}

	internal CalcItem<Rebar> FinishProperty()
	{
		return CalcItem<Rebar>.GetOrCreate(
		 false,
		 FinishKey,
		 FinishKey,
		 this,
		 false,
		 true,
		 GetCommand().CreateLoopList(),
		 ColumnMode.Full,
		 false,
		 true,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 false,
		 "Vi;95.453}",
		 ButtonStyle.Small);
	}

	internal DoublePropertyItem EndOffsetProperty()
	{
		return DoublePropertyItem.GetOrCreate(
		 EndOffsetKey,
		 EndOffsetKey,
		 this,
		 false,
		 true,
		 ColumnMode.Full,
		 false,
		 true,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 ButtonStyle.Small);
	}

	internal DoublePropertyItem StartRotationProperty()
	{
		return DoublePropertyItem.GetOrCreate(
		 StartRotationKey,
		 StartRotationKey,
		 this,
		 false,
		 true,
		 ColumnMode.Full,
		 false,
		 true,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 ButtonStyle.Small);
	}

	internal DoublePropertyItem EndRotationProperty()
	{
		return DoublePropertyItem.GetOrCreate(
		 EndRotationKey,
		 EndRotationKey,
		 this,
		 false,
		 true,
		 ColumnMode.Full,
		 false,
		 true,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 ButtonStyle.Small);
	}

	internal DoublePropertyItem ThicknessProperty()
	{
		return DoublePropertyItem.GetOrCreate(
		 ThicknessKey,
		 ThicknessKey,
		 this,
		 false,
		 true,
		 ColumnMode.Full,
		 false,
		 true,
		 false,
		 false,
		 true,
		 GetContext(),
		 CaseTextSource,
		 ButtonStyle.Small);
	}

	/// <summary>
	/// Pairs OnAddItem and OnReorderItems with their descriptors as item commands.
	/// </summary>
	private ItemCommand[] CreateCommands()
	{
		return new ItemCommand[]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, "Plw0?\ud0ff'Q}"), StringDecoder.GetString(994647196), string.Empty, string.Empty), OnAddItem, "Ca0PswM\ud0ff'Q}", null, string.Empty),
			new ItemCommand(new CalcerDescriptor(new ResourceKey((byte)20, "C{z<{~{Nr\ud0ff'Q}"), "Co`.yx~Jr\ud0ff'Q}", string.Empty, string.Empty), OnReorderItems, "Co`.yx~Jr\ud0ff'Q}", null, string.Empty)
		};
	}

	/// <summary>
	/// The new marker goes after the last selected marker, or after the last marker when nothing is
	/// selected. On an empty list the appended LastOrDefault is null, so ResolveItem creates the
	/// first marker. An undo stop point is added only when a marker was actually created.
	/// </summary>
	private void OnAddItem(IEnumerable selection)
	{
		// Each selected item is cast to BoundaryMarker by the foreach, so a selection holding
		// another type throws InvalidCastException.
		List<BoundaryMarker> markers = new List<BoundaryMarker>();
		foreach (BoundaryMarker marker in selection)
		{
			markers.Add(marker);
		}
		if (markers.Count == 0)
		{
			markers.Add(GetMarkers().LastOrDefault());
		}
		if (ResolveItem(markers.LastOrDefault()) != null)
		{
			// The stop point and the saved-index swap happen only after a marker was created, so a
			// failed add records no undo step.
			GetPropertyContext().AddStopPoint("Au+`w-{Dd(|l59FY(qbu0C");
			GetPropertyContext().SwapSavedIndex();
		}
	}

	private void OnReorderItems(IEnumerable selection)
	{
		List<BoundaryMarker> markers = new List<BoundaryMarker>();
		foreach (BoundaryMarker marker in selection)
		{
			markers.Add(marker);
		}
		// The stop point below depends only on the selection count. It is added even when
		// ReorderItems rolled its changes back.
		ReorderItems(markers);
		if (markers.Count > 0)
		{
			GetPropertyContext().AddStopPoint("Au+`w-{Dd(|l59FY'\\46");
			GetPropertyContext().SwapSavedIndex();
		}
	}

	/// <summary>
	/// Removes the given markers that are not verified from Zones, then renumbers all remaining
	/// markers 0..n-1 in quantity order. A failed removal or any exception moves the property
	/// context back to the index saved at entry.
	/// </summary>
	internal void ReorderItems(IEnumerable<BoundaryMarker> markers)
	{
		int savedIndex = GetPropertyContext().GetCurrentIndex();
		try
		{
			bool failed = false;
			// The filter is materialised before removal starts. Once one TryRemove fails, the ||
			// short-circuits and the later markers are not tried.
			foreach (var marker in markers.Where(x => !x.IsVerified()).ToArray())
			{
				failed = failed || !Zones.TryRemove(marker);
			}
			if (failed)
			{
				GetPropertyContext().TruncateAndMoveTo(savedIndex);
				return;
			}
			int index = 0;
			// Renumbering closes gaps. For example, quantities 0, 2 and 5 left after a removal
			// become 0, 1 and 2.
			foreach (BoundaryMarker item in GetMarkers().OrderBy(dl => dl.GetQuantity()).ToArray())
			{
				item.SetCalcerLiteral(BoundaryMarker.QuantityColumn, false, index++);
			}
		}
		catch
		{
			GetPropertyContext().TruncateAndMoveTo(savedIndex);
		}
	}

	internal BoundaryMarker ResolveItem(BoundaryMarker reference)
	{
		// With no reference, a marker is created only when the list is empty. Otherwise null is
		// returned and nothing changes.
		if (reference == null)
		{
			if (GetMarkers().Count() == 0)
			{
				return new BoundaryMarker(Zones, GetCommand(), this);
			}
			return null;
		}
		// Markers whose quantity equals the reference's fall before the new one. Both arrays are
		// built before the new marker exists, so it is placed only once, by the Concat.
		BoundaryMarker[] before = GetMarkers().Where(s => s.GetQuantity() <= reference.GetQuantity()).OrderBy(s => s.GetQuantity()).ToArray();
		var after = GetMarkers().Where(s => s.GetQuantity() > reference.GetQuantity()).OrderBy(s => s.GetQuantity()).ToArray();
		BoundaryMarker created = new BoundaryMarker(Zones, GetCommand(), this);
		IEnumerable<BoundaryMarker> ordered = before.Concat(new[] { created }).Concat(after);
		int index = 0;
		foreach (var item in ordered)
		{
			// For example, quantities 0, 1 and 2 with a reference at 1 give before [0, 1] and
			// after [2]. The new marker gets 2 and the old third marker moves to 3.
			item.SetCalcerLiteral(BoundaryMarker.QuantityColumn, false, index++);
		}
		return created;
	}

	internal override bool HasSameEndpoints(SceneObject other)
	{
		ArcEntity arc = other as ArcEntity;
		// Matches when the two entities share both end geometries in the same order or reversed.
		// Any object that is not an ArcEntity gives false.
		return arc != null && (GetStart().IsSameGeometry(arc.GetStart()) && GetEnd().IsSameGeometry(arc.GetEnd()) || GetEnd().IsSameGeometry(arc.GetStart()) && GetStart().IsSameGeometry(arc.GetEnd()));
	}

	/// <summary>
	/// The body is empty and does not call the base, so no base layout step runs for this type.
	/// </summary>
	internal override void ApplyLayout(BuildOptions options)
	{
	}
}
