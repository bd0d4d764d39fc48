/*
 * Places an annotation calcer at a point of a building model and answers per-story position and
 * size queries for it. A root placement (one with no parent) owns a layout holder. That holder's
 * ValueCalcer comes from the chosen coordinate system's FindClosestIntersection, or, when that
 * finds nothing, from a SeriesPairCalculator built on the raw X/Y. A child placement keeps its
 * parent in parentHolder and forwards position and layout items to it; the inheritLevel and
 * isSecondaryRun flags also let it take the parent's level index and BuildingLevel. Story queries
 * pick the FrameAnalysis for a StoryInfo from WinMain.MBuilding, or from MBuildingAddedElements
 * while a Dwg or Grid sub-dialog is open, and read this calcer's SpatialPoint from that frame,
 * caching results until the context's history index changes.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrilaFens;
using Dialogs;

[Serializable]
internal sealed partial class PlacementCalcer : CalcerBase
{
	/// <summary>
	/// Returns the owner calcer passed to the constructor; it is the calcer that SpatialPoints
	/// built here record as owner and that ContainsOwner searches for.
	/// </summary>
	internal CalcerBase GetOwner()
	{
		return this.owner;
	}

	internal bool HasTotalColumn()
	{
		return this.hasTotalColumn;
	}

	/// <summary>
	/// Only a root placement creates layoutHolder, so on a child this reads a holder that was never
	/// assigned.
	/// </summary>
	internal ValueCalcer GetInnerLayout()
	{
		return this.layoutHolder.GetValue();
	}

	/// <summary>
	/// Builds the placement in a fixed order: parent link, flags, optional total literal, frame
	/// lookup, layout (root only), level literals, and finally registration in the command's source
	/// table. Registration comes last, so the table receives a fully initialised calcer. The base
	/// call registers command.GetKey06() as the single host.
	/// </summary>
	internal PlacementCalcer(CalcerBase ownerCalcer, AnnotationToolCommand command, ColumnDrawingBase coordinateSystem, double posX, double posY, BuildingLevel level, int levelIndex, bool skipDetails = false, bool showLead = true, bool withTotal = false, PlacementCalcer parent = null, bool useParentLevel = false, bool secondaryRun = false, double totalValue = 0.0) : base(ownerCalcer, command, new ICalcerHost[]
	{
		command.GetKey06()
	})
	{
		bool flag = parent != null;
		if (flag)
		{
			this.inheritLevel = useParentLevel;
			this.isSecondaryRun = secondaryRun;
			// parentHolder exists only when a parent was passed. Every later check of it must also
			// test GetValue() for null.
			this.parentHolder = new CalcerHolder<PlacementCalcer>(this, this.GetContext(), true, false);
			this.parentHolder.SetValue(parent);
		}
		// owner is readonly, so the calcer passed here stays the owner for the life of the object.
		this.owner = ownerCalcer;
		this.hasTotalColumn = withTotal;
		this.skipDetailColumns = skipDetails;
		this.showLeadColumn = showLead;
		bool flag2 = withTotal;
		// The total column's value is stored under ColumnDrawingBase.DescriptionDescriptor only
		// when withTotal is set; otherwise that literal is never written here.
		if (flag2)
		{
			this.SetCalcerLiteral(ColumnDrawingBase.DescriptionDescriptor, false, totalValue);
		}
		FrameAnalysis frame = null;
		// The frame is only needed by FindClosestIntersection below. With no building loaded it
		// stays null and is passed on as null.
		bool flag3 = WinMain.MBuilding != null;
		if (flag3)
		{
			SceneObject sceneObject = ownerCalcer as SceneObject;
			bool flag4 = sceneObject != null;
			if (flag4)
			{
				// Prefers the frame whose spec's owner node is the owner's source info. This
				// lookup only happens when the owner is a SceneObject.
				frame = (from c in WinMain.MBuilding.GetItems()
					where c.GetSpec().GetOwnerNode() == sceneObject.GetSourceInfo()
					select c).FirstOrDefault<FrameAnalysis>();
			}
			bool flag5 = frame == null;
			if (flag5)
			{
				// Falls back to the building's first frame; LINQ First throws
				// InvalidOperationException if the building has no frames.
				frame = WinMain.MBuilding.GetItems().First<FrameAnalysis>();
			}
		}
		bool flag6 = parent == null;
		// Child placements get no layout of their own; every layout query on them is forwarded to
		// the parent.
		if (flag6)
		{
			this.layoutHolder = new dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd<ValueCalcer>(this, this.GetContext(), false, false);
			// The coordinate system is stored before the intersection search, so the fallback
			// below can remove it again if no intersection is found.
			this.SetCalcerLiteral(PlacementCalcer.ElementDescriptor, false, coordinateSystem);
			ColumnDrawingBase system = coordinateSystem;
			// When no coordinate system is chosen, or it finds no intersection at (posX, posY),
			// the raw coordinates are laid out with SeriesPairCalculator and the element literal,
			// if set, is cleared (ClearCalcer).
			bool flag7 = system == null || system.FindClosestIntersection(frame, this.layoutHolder, this, posX, posY) == null;
			if (flag7)
			{
				// The SeriesPairCalculator is not kept in a local; it is given layoutHolder and is
				// expected to fill it with the raw-coordinate layout.
				new SeriesPairCalculator(this.layoutHolder, this.GetCommand(), posX, posY, new ICalcerHost[0]);
				bool flag8 = this.HasItem(PlacementCalcer.ElementDescriptor);
				if (flag8)
				{
					this.ClearCalcer(PlacementCalcer.ElementDescriptor, false);
				}
			}
		}
		bool flag9 = level == null;
		// Replaces the skipDetails argument: a null level always hides the level columns, and a
		// non-null level always shows them.
		if (flag9)
		{
			this.skipDetailColumns = true;
		}
		else
		{
			this.skipDetailColumns = false;
			this.SetCalcerLiteral(PlacementCalcer.ValueDescriptor, false, level);
		}
		// The level index is stored on every placement, including children. ComputeLayout and
		// GetCachedLevel read it from the parent only when inheritLevel is set.
		this.SetCalcerLiteral(PlacementCalcer.LevelDescriptor, false, levelIndex);
		this.GetCommand().GetSourceTable().DoAddValue(this);
	}

	/// <summary>
	/// Re-syncs a root placement whose layout no longer matches its chosen coordinate system, then
	/// invalidates. Child placements and layouts that are already in sync only invalidate.
	/// </summary>
	internal override void AppendColumns(BuildOptions options)
	{
		base.AppendColumns(options);
		ColumnDrawingBase coordinateSystem = this.GetValue(PlacementCalcer.ElementDescriptor, false);
		bool flag = this.parentHolder == null || this.parentHolder.GetValue() == null;
		if (flag)
		{
			// Out of sync means either a coordinate system is set but no layout exists yet, or the
			// layout's owner is a different coordinate system (or the system was cleared while a
			// layout remains).
			bool flag2 = (this.layoutHolder.GetValue() == null && coordinateSystem != null) || (this.layoutHolder.GetValue() != null && (object)this.layoutHolder.GetValue().GetOwner() != (object)coordinateSystem);
			if (flag2)
			{
				// Picks the frame whose story contains an element that has this placement's owner
				// among its children, falling back to the first frame. First throws on an empty
				// building.
				FrameAnalysis frame = (from c in WinMain.MBuilding.GetItems()
					where this.ContainsOwner(c)
					select c).FirstOrDefault<FrameAnalysis>();
				bool flag3 = frame == null;
				if (flag3)
				{
					frame = WinMain.MBuilding.GetItems().First<FrameAnalysis>();
				}
				SpatialPoint point = null;
				// The placement's current point in that frame is reused when present. Otherwise a
				// point is synthesised from the existing layout's bounds, or from GetX/GetY when
				// there is no layout yet.
				bool flag4 = frame.GetNodeStates().ContainsKey(this);
				if (flag4)
				{
					point = frame.GetNodeStates()[this];
				}
				bool flag5 = point == null;
				if (flag5)
				{
					bool flag6 = this.layoutHolder.GetValue() != null;
					if (flag6)
					{
						ValueTuple<double, double> bounds = this.layoutHolder.GetValue().ComputeBounds(frame, frame.Context);
						point = new SpatialPoint(this, new ValueTuple<double, double, double>(bounds.Item1, bounds.Item2, 0.0), this.GetCachedHead(), this.GetCachedLevel(), this.owner, frame, frame);
					}
					else
					{
						point = new SpatialPoint(this, new ValueTuple<double, double, double>(this.GetX(), this.GetY(), 0.0), this.GetCachedHead(), this.GetCachedLevel(), this.owner, frame, frame);
					}
				}
				// Same resolution as the constructor, but at the point found above rather than at
				// the constructor's posX/posY.
				bool flag7 = coordinateSystem == null || coordinateSystem.FindClosestIntersection(frame, this.layoutHolder, this, point.X, point.Y) == null;
				if (flag7)
				{
					new SeriesPairCalculator(this.layoutHolder, this.GetCommand(), point.X, point.Y, new ICalcerHost[0]);
					bool flag8 = this.HasItem(PlacementCalcer.ElementDescriptor);
					if (flag8)
					{
						this.ClearCalcer(PlacementCalcer.ElementDescriptor, false);
					}
				}
				this.Invalidate();
				return;
			}
		}
		this.Invalidate();
	}

	/// <summary>
	/// Looks up this calcer's node state in the first frame whose Spec equals the story. First
	/// throws if no frame matches, and the dictionary indexer throws KeyNotFoundException if this
	/// calcer has no state there.
	/// </summary>
	internal SpatialPoint GetPlacementFor(StoryInfo story)
	{
		RegionBuilder2 mbuilding = WinMain.MBuilding;
		bool flag = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
		if (flag)
		{
			mbuilding = WinMain.MBuildingAddedElements;
		}
		return (from c in mbuilding.GetItems()
			where c.Spec == story
			select c).First<FrameAnalysis>().GetNodeStates()[this];
	}

	/// <summary>
	/// Returns this placement's X in the given story, or 0 for a null story. A story with no
	/// matching frame also yields 0, and that 0 is cached like any other value. Separate caches
	/// keep the CurrentStates (useCurrent) and GetNodeStates results apart.
	/// </summary>
	internal double ComputeOffsetX(StoryInfo story, bool useCurrent)
	{
		bool flag = story == null;
		double result;
		if (flag)
		{
			result = 0.0;
		}
		else
		{
			bool flag2 = useCurrent;
			if (flag2)
			{
				// The whole cache is dropped when GetHistoryIndex() differs from the version stored at the
				// last miss. The version is stored again on every miss, so one change clears
				// everything cached before it.
				bool flag3 = this.currentOffsetXCache == null || this.currentOffsetXVersion != this.GetContext().GetHistoryIndex();
				if (flag3)
				{
					this.currentOffsetXCache = new Dictionary<StoryInfo, double>();
				}
				bool flag4 = !this.currentOffsetXCache.ContainsKey(story);
				if (flag4)
				{
					RegionBuilder2 mbuilding = WinMain.MBuilding;
					bool flagRegion = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
					if (flagRegion)
					{
						mbuilding = WinMain.MBuildingAddedElements;
					}
					FrameAnalysis frame = (from c in mbuilding.GetItems()
						where c.Spec == story
						select c).FirstOrDefault<FrameAnalysis>();
					// The frame overload writes the same cache entry, keyed by frame.Spec, before
					// this overload writes it again with the same value.
					double num = this.ComputeOffsetX(frame, useCurrent);
					this.currentOffsetXCache[story] = num;
					this.currentOffsetXVersion = this.GetContext().GetHistoryIndex();
					result = num;
				}
				else
				{
					result = this.currentOffsetXCache[story];
				}
			}
			else
			{
				bool flag5 = this.offsetXCache == null || this.offsetXVersion != this.GetContext().GetHistoryIndex();
				if (flag5)
				{
					this.offsetXCache = new Dictionary<StoryInfo, double>();
				}
				bool flag6 = !this.offsetXCache.ContainsKey(story);
				if (flag6)
				{
					RegionBuilder2 mbuilding2 = WinMain.MBuilding;
					bool flagRegion2 = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
					if (flagRegion2)
					{
						mbuilding2 = WinMain.MBuildingAddedElements;
					}
					FrameAnalysis frame2 = (from c in mbuilding2.GetItems()
						where c.Spec == story
						select c).FirstOrDefault<FrameAnalysis>();
					double num2 = this.ComputeOffsetX(frame2, useCurrent);
					this.offsetXCache[story] = num2;
					this.offsetXVersion = this.GetContext().GetHistoryIndex();
					result = num2;
				}
				else
				{
					result = this.offsetXCache[story];
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Reads X from the frame's CurrentStates when useCurrent is set, else from GetNodeStates.
	/// Results are cached under frame.Spec in the same dictionaries the StoryInfo overload uses, so
	/// either overload can serve a value the other computed.
	/// </summary>
	internal double ComputeOffsetX(FrameAnalysis frame, bool useCurrent)
	{
		bool flag = frame == null;
		double result;
		if (flag)
		{
			result = 0.0;
		}
		else
		{
			bool flag2 = useCurrent;
			if (flag2)
			{
				bool flag3 = this.currentOffsetXCache == null || this.currentOffsetXVersion != this.GetContext().GetHistoryIndex();
				if (flag3)
				{
					this.currentOffsetXCache = new Dictionary<StoryInfo, double>();
				}
				bool flag4 = !this.currentOffsetXCache.ContainsKey(frame.Spec);
				if (flag4)
				{
					double num = 0.0;
					bool flag5 = useCurrent;
					if (flag5)
					{
						// The indexer throws KeyNotFoundException if this calcer has no state in
						// the frame; nothing is cached in that case.
						num = frame.CurrentStates[this].X;
					}
					else
					{
						num = frame.GetNodeStates()[this].X;
					}
					this.currentOffsetXCache[frame.Spec] = num;
					this.currentOffsetXVersion = this.GetContext().GetHistoryIndex();
					result = num;
				}
				else
				{
					result = this.currentOffsetXCache[frame.Spec];
				}
			}
			else
			{
				bool flag6 = this.offsetXCache == null || this.offsetXVersion != this.GetContext().GetHistoryIndex();
				if (flag6)
				{
					this.offsetXCache = new Dictionary<StoryInfo, double>();
				}
				bool flag7 = !this.offsetXCache.ContainsKey(frame.Spec);
				if (flag7)
				{
					double num2 = 0.0;
					bool flag8 = useCurrent;
					if (flag8)
					{
						num2 = frame.CurrentStates[this].X;
					}
					else
					{
						num2 = frame.GetNodeStates()[this].X;
					}
					this.offsetXCache[frame.Spec] = num2;
					this.offsetXVersion = this.GetContext().GetHistoryIndex();
					result = num2;
				}
				else
				{
					result = this.offsetXCache[frame.Spec];
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same scheme as ComputeOffsetX(StoryInfo, bool), but for Y and with its own pair of caches
	/// and versions.
	/// </summary>
	internal double ComputeOffsetY(StoryInfo story, bool useCurrent)
	{
		bool flag = story == null;
		double result;
		if (flag)
		{
			result = 0.0;
		}
		else
		{
			bool flag2 = useCurrent;
			if (flag2)
			{
				bool flag3 = this.currentOffsetYCache == null || this.currentOffsetYVersion != this.GetContext().GetHistoryIndex();
				if (flag3)
				{
					this.currentOffsetYCache = new Dictionary<StoryInfo, double>();
				}
				bool flag4 = !this.currentOffsetYCache.ContainsKey(story);
				if (flag4)
				{
					RegionBuilder2 mbuilding = WinMain.MBuilding;
					bool flagRegion = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
					if (flagRegion)
					{
						mbuilding = WinMain.MBuildingAddedElements;
					}
					FrameAnalysis frame = (from c in mbuilding.GetItems()
						where c.Spec == story
						select c).FirstOrDefault<FrameAnalysis>();
					double num = this.ComputeOffsetY(frame, useCurrent);
					this.currentOffsetYCache[story] = num;
					this.currentOffsetYVersion = this.GetContext().GetHistoryIndex();
					result = num;
				}
				else
				{
					result = this.currentOffsetYCache[story];
				}
			}
			else
			{
				bool flag5 = this.offsetYCache == null || this.offsetYVersion != this.GetContext().GetHistoryIndex();
				if (flag5)
				{
					this.offsetYCache = new Dictionary<StoryInfo, double>();
				}
				bool flag6 = !this.offsetYCache.ContainsKey(story);
				if (flag6)
				{
					RegionBuilder2 mbuilding2 = WinMain.MBuilding;
					bool flagRegion2 = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
					if (flagRegion2)
					{
						mbuilding2 = WinMain.MBuildingAddedElements;
					}
					FrameAnalysis frame2 = (from c in mbuilding2.GetItems()
						where c.Spec == story
						select c).FirstOrDefault<FrameAnalysis>();
					double num2 = this.ComputeOffsetY(frame2, useCurrent);
					this.offsetYCache[story] = num2;
					this.offsetYVersion = this.GetContext().GetHistoryIndex();
					result = num2;
				}
				else
				{
					result = this.offsetYCache[story];
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the Y component of this calcer's state from CurrentStates or GetNodeStates. Entries
	/// are cached under frame.Spec in the caches shared with the StoryInfo overload.
	/// </summary>
	internal double ComputeOffsetY(FrameAnalysis frame, bool useCurrent)
	{
		bool flag = frame == null;
		double result;
		if (flag)
		{
			result = 0.0;
		}
		else
		{
			bool flag2 = useCurrent;
			if (flag2)
			{
				bool flag3 = this.currentOffsetYCache == null || this.currentOffsetYVersion != this.GetContext().GetHistoryIndex();
				if (flag3)
				{
					this.currentOffsetYCache = new Dictionary<StoryInfo, double>();
				}
				bool flag4 = !this.currentOffsetYCache.ContainsKey(frame.Spec);
				if (flag4)
				{
					double num = 0.0;
					bool flag5 = useCurrent;
					if (flag5)
					{
						num = frame.CurrentStates[this].Y;
					}
					else
					{
						num = frame.GetNodeStates()[this].Y;
					}
					this.currentOffsetYCache[frame.Spec] = num;
					this.currentOffsetYVersion = this.GetContext().GetHistoryIndex();
					result = num;
				}
				else
				{
					result = this.currentOffsetYCache[frame.Spec];
				}
			}
			else
			{
				bool flag6 = this.offsetYCache == null || this.offsetYVersion != this.GetContext().GetHistoryIndex();
				if (flag6)
				{
					this.offsetYCache = new Dictionary<StoryInfo, double>();
				}
				bool flag7 = !this.offsetYCache.ContainsKey(frame.Spec);
				if (flag7)
				{
					double num2 = 0.0;
					bool flag8 = useCurrent;
					if (flag8)
					{
						num2 = frame.CurrentStates[this].Y;
					}
					else
					{
						num2 = frame.GetNodeStates()[this].Y;
					}
					this.offsetYCache[frame.Spec] = num2;
					this.offsetYVersion = this.GetContext().GetHistoryIndex();
					result = num2;
				}
				else
				{
					result = this.offsetYCache[frame.Spec];
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same scheme as the offset methods, but returns the Z component of the state, cached in
	/// widthCache or currentWidthCache.
	/// </summary>
	internal double ComputeWidth(StoryInfo story, bool useCurrent)
	{
		bool flag = story == null;
		double result;
		if (flag)
		{
			result = 0.0;
		}
		else
		{
			bool flag2 = useCurrent;
			if (flag2)
			{
				bool flag3 = this.currentWidthCache == null || this.currentWidthVersion != this.GetContext().GetHistoryIndex();
				if (flag3)
				{
					this.currentWidthCache = new Dictionary<StoryInfo, double>();
				}
				bool flag4 = !this.currentWidthCache.ContainsKey(story);
				if (flag4)
				{
					RegionBuilder2 mbuilding = WinMain.MBuilding;
					bool flagRegion = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
					if (flagRegion)
					{
						mbuilding = WinMain.MBuildingAddedElements;
					}
					FrameAnalysis frame = (from c in mbuilding.GetItems()
						where c.Spec == story
						select c).FirstOrDefault<FrameAnalysis>();
					double num = this.ComputeWidth(frame, useCurrent);
					this.currentWidthCache[story] = num;
					this.currentWidthVersion = this.GetContext().GetHistoryIndex();
					result = num;
				}
				else
				{
					result = this.currentWidthCache[story];
				}
			}
			else
			{
				bool flag5 = this.widthCache == null || this.widthVersion != this.GetContext().GetHistoryIndex();
				if (flag5)
				{
					this.widthCache = new Dictionary<StoryInfo, double>();
				}
				bool flag6 = !this.widthCache.ContainsKey(story);
				if (flag6)
				{
					RegionBuilder2 mbuilding2 = WinMain.MBuilding;
					bool flagRegion2 = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
					if (flagRegion2)
					{
						mbuilding2 = WinMain.MBuildingAddedElements;
					}
					FrameAnalysis frame2 = (from c in mbuilding2.GetItems()
						where c.Spec == story
						select c).FirstOrDefault<FrameAnalysis>();
					double num2 = this.ComputeWidth(frame2, useCurrent);
					this.widthCache[story] = num2;
					this.widthVersion = this.GetContext().GetHistoryIndex();
					result = num2;
				}
				else
				{
					result = this.widthCache[story];
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the Z of this calcer's state in the frame, 0 for a null frame, and caches it under
	/// frame.Spec.
	/// </summary>
	internal double ComputeWidth(FrameAnalysis frame, bool useCurrent)
	{
		bool flag = frame == null;
		double result;
		if (flag)
		{
			result = 0.0;
		}
		else
		{
			bool flag2 = useCurrent;
			if (flag2)
			{
				bool flag3 = this.currentWidthCache == null || this.currentWidthVersion != this.GetContext().GetHistoryIndex();
				if (flag3)
				{
					this.currentWidthCache = new Dictionary<StoryInfo, double>();
				}
				bool flag4 = !this.currentWidthCache.ContainsKey(frame.Spec);
				if (flag4)
				{
					double num = 0.0;
					bool flag5 = useCurrent;
					if (flag5)
					{
						num = frame.CurrentStates[this].Z;
					}
					else
					{
						num = frame.GetNodeStates()[this].Z;
					}
					this.currentWidthCache[frame.Spec] = num;
					this.currentWidthVersion = this.GetContext().GetHistoryIndex();
					result = num;
				}
				else
				{
					result = this.currentWidthCache[frame.Spec];
				}
			}
			else
			{
				bool flag6 = this.widthCache == null || this.widthVersion != this.GetContext().GetHistoryIndex();
				if (flag6)
				{
					this.widthCache = new Dictionary<StoryInfo, double>();
				}
				bool flag7 = !this.widthCache.ContainsKey(frame.Spec);
				if (flag7)
				{
					double num2 = 0.0;
					bool flag8 = useCurrent;
					if (flag8)
					{
						num2 = frame.CurrentStates[this].Z;
					}
					else
					{
						num2 = frame.GetNodeStates()[this].Z;
					}
					this.widthCache[frame.Spec] = num2;
					this.widthVersion = this.GetContext().GetHistoryIndex();
					result = num2;
				}
				else
				{
					result = this.widthCache[frame.Spec];
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Uncached: every call searches the building for the story's frame; a missing story or frame
	/// gives 0.
	/// </summary>
	internal double ComputeExtent(StoryInfo story)
	{
		bool flag = story == null;
		double result;
		if (flag)
		{
			result = 0.0;
		}
		else
		{
			RegionBuilder2 mbuilding = WinMain.MBuilding;
			bool flag2 = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
			if (flag2)
			{
				mbuilding = WinMain.MBuildingAddedElements;
			}
			FrameAnalysis frame = (from c in mbuilding.GetItems()
				where c.Spec == story
				select c).FirstOrDefault<FrameAnalysis>();
			result = this.ComputeExtent(frame);
		}
		return result;
	}

	/// <summary>
	/// Always reads Z from CurrentStates and throws KeyNotFoundException if this calcer has no
	/// state in the frame.
	/// </summary>
	internal double ComputeExtent(FrameAnalysis frame)
	{
		bool flag = frame == null;
		double z;
		if (flag)
		{
			z = 0.0;
		}
		else
		{
			z = frame.CurrentStates[this].Z;
		}
		return z;
	}

	/// <summary>
	/// Moves the placement to (x, y) in the story. On a child the call is passed up the parent
	/// chain, so only the root's layout changes.
	/// </summary>
	internal void SetPosition(StoryInfo story, double x, double y)
	{
		bool flag = this.parentHolder != null && this.parentHolder.GetValue() != null;
		if (flag)
		{
			this.parentHolder.GetValue().SetPosition(story, x, y);
		}
		else
		{
			FrameAnalysis frame = null;
			RegionBuilder2 mbuilding = WinMain.MBuilding;
			bool flag2 = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
			if (flag2)
			{
				mbuilding = WinMain.MBuildingAddedElements;
			}
			bool flag3 = story != null;
			if (flag3)
			{
				// With a null story the frame stays null and FindClosestIntersection receives a
				// null frame.
				frame = mbuilding.FindItem(story);
			}
			ColumnDrawingBase coordinateSystem = this.GetValue(PlacementCalcer.ElementDescriptor, false);
			// The same resolution rule as the constructor. When no coordinate system applies, a
			// new raw-coordinate layout replaces the old one and the coordinate-system literal is
			// cleared.
			bool flag4 = coordinateSystem == null || coordinateSystem.FindClosestIntersection(frame, this.layoutHolder, this, x, y) == null;
			if (flag4)
			{
				new SeriesPairCalculator(this.layoutHolder, this.GetCommand(), x, y, new ICalcerHost[0]);
				bool flag5 = this.HasItem(PlacementCalcer.ElementDescriptor);
				if (flag5)
				{
					this.ClearCalcer(PlacementCalcer.ElementDescriptor, false);
				}
			}
		}
	}

	internal void NoOpHook()
	{
	}

	/// <summary>
	/// Walks up parentHolder until it reaches a placement with no parent, then asks that root's
	/// layout for its bounds in the frame for the given host.
	/// </summary>
	internal ValueTuple<double, double> GetPosition(FrameAnalysis frame, ICalcerHost host)
	{
		bool flag = this.parentHolder == null || this.parentHolder.GetValue() == null;
		ValueTuple<double, double> result;
		if (flag)
		{
			result = this.layoutHolder.GetValue().ComputeBounds(frame, host);
		}
		else
		{
			result = this.parentHolder.GetValue().GetPosition(frame, host);
		}
		return result;
	}

	/// <summary>
	/// Like GetPosition but without a frame: the root layout's default bounds are returned.
	/// </summary>
	internal ValueTuple<double, double> GetDefaultPosition()
	{
		bool flag = this.parentHolder == null || this.parentHolder.GetValue() == null;
		ValueTuple<double, double> result;
		if (flag)
		{
			result = this.layoutHolder.GetValue().GetDefaultBounds();
		}
		else
		{
			result = this.parentHolder.GetValue().GetDefaultPosition();
		}
		return result;
	}

	/// <summary>
	/// Writes this calcer's base state into target, replacing any earlier entry. X and Y come from
	/// the source frame through GetPosition. Z is the source frame's cached value for the head
	/// level, or 0 when no head is set or no double is cached, plus offset. Example: a cached 3.0
	/// with offset 0.5 gives Z = 3.5.
	/// </summary>
	internal void ComputeLayout(FrameAnalysis target, FrameAnalysis source, ICalcerHost host, double offset)
	{
		ValueTuple<double, double> valueTuple = this.GetPosition(source, host);
		bool flag = false;
		bool flag2 = false;
		// The inherit and secondary flags apply only while a parent is actually set; a placement
		// with no parent uses its own literals even if the flags are true.
		bool flag3 = this.parentHolder != null && this.parentHolder.GetValue() != null;
		if (flag3)
		{
			flag = this.inheritLevel;
			flag2 = this.isSecondaryRun;
		}
		BuildingLevel level = null;
		int num = 0;
		if (flag)
		{
			// The cast unboxes the stored literal as int, so the LevelDescriptor value must be a
			// boxed int.
			num = (int)this.parentHolder.GetValue().GetValue(PlacementCalcer.LevelDescriptor, false);
		}
		else
		{
			num = (int)this.GetValue(PlacementCalcer.LevelDescriptor, false);
		}
		bool flag4 = flag2;
		if (flag4)
		{
			level = (this.parentHolder.GetValue().GetValue(PlacementCalcer.ValueDescriptor, false) as BuildingLevel);
		}
		else
		{
			level = (this.GetValue(PlacementCalcer.ValueDescriptor, false) as BuildingLevel);
		}
		double num2 = 0.0;
		bool flag5 = level != null;
		if (flag5)
		{
			object obj = source.GetCachedValue(level);
			bool flag6 = obj is double;
			if (flag6)
			{
				double num3 = (double)obj;
				num2 = num3;
			}
		}
		num2 += offset;
		target.BaseStates[this] = new SpatialPoint(this, valueTuple.Item1, valueTuple.Item2, num2, level, num, this.owner, target, source);
	}

	/// <summary>
	/// True only if some frame holds states for both placements, their X and Y each differ by less
	/// than 0.1, and their head levels and level literals match. If no frame holds both, the result
	/// is false. Any exception, such as a null head on this placement, also returns false.
	/// </summary>
	internal bool IsSamePlacement(PlacementCalcer other)
	{
		bool result;
		try
		{
			bool flag = false;
			RegionBuilder2 mbuilding = WinMain.MBuilding;
			bool flag2 = WinMain.IsInSubDialogOfDwg || WinMain.IsInSubDialogOfGrid;
			if (flag2)
			{
				mbuilding = WinMain.MBuildingAddedElements;
			}
			FrameAnalysis frame = (from c in mbuilding.GetItems()
				where c.GetNodeStates().Keys.Contains(this) && c.GetNodeStates().Keys.Contains(other)
				select c).FirstOrDefault<FrameAnalysis>();
			bool flag3 = frame != null;
			if (flag3)
			{
				flag = (flag || (Math.Abs(frame.GetNodeStates()[this].X - frame.GetNodeStates()[other].X) < 0.1 && Math.Abs(frame.GetNodeStates()[this].Y - frame.GetNodeStates()[other].Y) < 0.1));
			}
			flag = (flag && (this.GetValue(PlacementCalcer.ValueDescriptor, false) as BuildingLevel).Equals(other.GetValue(PlacementCalcer.ValueDescriptor, false) as BuildingLevel));
			result = (flag && this.GetValue(PlacementCalcer.LevelDescriptor, false) == other.GetValue(PlacementCalcer.LevelDescriptor, false));
		}
		catch
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Compares cached values rather than frame states: X and Y within 0.1, equal cached heads and
	/// equal cached level indexes. A null head on this placement throws and is turned into false.
	/// </summary>
	internal bool IsSameGeometry(PlacementCalcer other)
	{
		bool result;
		try
		{
			result = (Math.Abs(this.GetX() - other.GetX()) < 0.1 && Math.Abs(this.GetY() - other.GetY()) < 0.1 && this.GetCachedHead().Equals(other.GetCachedHead()) && this.GetCachedLevel() == other.GetCachedLevel());
		}
		catch
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Recurses up the parent chain and returns the root layout's property items.
	/// </summary>
	private IEnumerable<IPropertyItem> GetLayoutItems()
	{
		bool flag = this.parentHolder == null || this.parentHolder.GetValue() == null;
		IEnumerable<IPropertyItem> result;
		if (flag)
		{
			result = this.layoutHolder.GetValue().GetProperties();
		}
		else
		{
			result = this.parentHolder.GetValue().GetLayoutItems();
		}
		return result;
	}

	/// <summary>
	/// Builds the columns in a fixed order: lead column (if shown), layout properties, total column
	/// (if enabled), then the head-level and level-index columns unless skipDetailColumns is set.
	/// The lead column and layout come from the parent when there is one. The head column is the
	/// parent's on a secondary run, and the level column is the parent's when inheritLevel is set.
	/// </summary>
	internal IEnumerable<IPropertyItem> BuildDetailItems()
	{
		List<IPropertyItem> list = new List<IPropertyItem>();
		bool flag = this.inheritLevel && this.parentHolder != null && this.parentHolder.GetValue() != null;
		bool flag2 = this.isSecondaryRun && this.parentHolder != null && this.parentHolder.GetValue() != null;
		bool flag3 = this.parentHolder == null || this.parentHolder.GetValue() == null;
		if (flag3)
		{
			bool leadColumn = this.showLeadColumn;
			if (leadColumn)
			{
				list.Add(this.CreateLeadColumn());
			}
			foreach (IPropertyItem item in this.layoutHolder.GetValue().GetProperties())
			{
				list.Add(item);
			}
		}
		else
		{
			bool leadColumn = this.parentHolder.GetValue().showLeadColumn;
			if (leadColumn)
			{
				list.Add(this.parentHolder.GetValue().CreateLeadColumn());
			}
			foreach (IPropertyItem item2 in this.parentHolder.GetValue().GetLayoutItems())
			{
				list.Add(item2);
			}
		}
		bool flag4 = this.hasTotalColumn;
		if (flag4)
		{
			list.Add(this.CreateTotalColumn());
		}
		bool flag5 = !this.skipDetailColumns;
		if (flag5)
		{
			bool flag6 = flag2;
			if (flag6)
			{
				list.Add(this.parentHolder.GetValue().CreateValueColumn());
			}
			else
			{
				list.Add(this.CreateValueColumn());
			}
			bool flag7 = flag;
			if (flag7)
			{
				list.Add(this.parentHolder.GetValue().CreateSecondColumn());
			}
			else
			{
				list.Add(this.CreateSecondColumn());
			}
		}
		return list;
	}

	/// <summary>
	/// Same walk as GetLayoutItems: the root layout's property items are returned for any depth of
	/// parent chain.
	/// </summary>
	private IEnumerable<IPropertyItem> GetStateItems()
	{
		bool flag = this.parentHolder == null || this.parentHolder.GetValue() == null;
		IEnumerable<IPropertyItem> result;
		if (flag)
		{
			result = this.layoutHolder.GetValue().GetProperties();
		}
		else
		{
			result = this.parentHolder.GetValue().GetStateItems();
		}
		return result;
	}

	/// <summary>
	/// Registers the same columns as BuildDetailItems, in the same order, through AddPropertyItem.
	/// </summary>
	protected override void AddDetailItems(Dictionary<object, IPropertyItem> items)
	{
		base.AddDetailItems(items);
		bool flag = this.isSecondaryRun && this.parentHolder != null && this.parentHolder.GetValue() != null;
		bool flag2 = this.inheritLevel && this.parentHolder != null && this.parentHolder.GetValue() != null;
		bool flag3 = this.parentHolder == null || this.parentHolder.GetValue() == null;
		if (flag3)
		{
			bool leadColumn = this.showLeadColumn;
			if (leadColumn)
			{
				this.AddPropertyItem(this.CreateLeadColumn());
			}
			foreach (IPropertyItem value in this.layoutHolder.GetValue().GetProperties())
			{
				this.AddPropertyItem(value);
			}
		}
		else
		{
			bool leadColumn = this.parentHolder.GetValue().showLeadColumn;
			if (leadColumn)
			{
				this.AddPropertyItem(this.parentHolder.GetValue().CreateLeadColumn());
			}
			foreach (IPropertyItem value2 in this.parentHolder.GetValue().GetStateItems())
			{
				this.AddPropertyItem(value2);
			}
		}
		bool flag4 = this.hasTotalColumn;
		if (flag4)
		{
			this.AddPropertyItem(this.CreateTotalColumn());
		}
		bool flag5 = !this.skipDetailColumns;
		if (flag5)
		{
			bool flag6 = flag;
			if (flag6)
			{
				this.AddPropertyItem(this.parentHolder.GetValue().CreateValueColumn());
			}
			else
			{
				this.AddPropertyItem(this.CreateValueColumn());
			}
			bool flag7 = flag2;
			if (flag7)
			{
				this.AddPropertyItem(this.parentHolder.GetValue().CreateSecondColumn());
			}
			else
			{
				this.AddPropertyItem(this.CreateSecondColumn());
			}
		}
	}

	/// <summary>
	/// Re-reads the head level from the ValueDescriptor literal when nothing is cached or
	/// headVersion differs from the current history index. The cast throws if the literal holds
	/// something other than a BuildingLevel.
	/// </summary>
	internal BuildingLevel GetCachedHead()
	{
		bool flag = this.cachedHead == null || this.headVersion != this.GetContext().GetHistoryIndex();
		if (flag)
		{
			this.cachedHead = (BuildingLevel)this.GetValue(PlacementCalcer.ValueDescriptor, false);
		}
		return this.cachedHead;
	}

	/// <summary>
	/// Writes only the literal; GetCachedHead picks up the new level on its next reload.
	/// </summary>
	internal void SetHead(BuildingLevel level)
	{
		this.SetCalcerLiteral(PlacementCalcer.ValueDescriptor, false, level);
	}

	/// <summary>
	/// Returns the head that ComputeLayout uses: the parent's cached head on a secondary run that
	/// has a parent, otherwise this placement's own.
	/// </summary>
	internal BuildingLevel GetEffectiveHead()
	{
		bool flag = this.isSecondaryRun && this.parentHolder != null && this.parentHolder.GetValue() != null;
		BuildingLevel result;
		if (flag)
		{
			result = this.parentHolder.GetValue().GetCachedHead();
		}
		else
		{
			result = this.GetCachedHead();
		}
		return result;
	}

	/// <summary>
	/// The value 1000 marks the level as not loaded yet. The level is re-read when it is 1000 or
	/// when levelVersion differs from the history index, taking the parent's literal when
	/// inheritLevel is set and a parent exists.
	/// </summary>
	internal int GetCachedLevel()
	{
		bool flag = this.cachedLevel == 1000 || this.levelVersion != this.GetContext().GetHistoryIndex();
		if (flag)
		{
			bool flag2 = false;
			bool flag3 = this.parentHolder != null && this.parentHolder.GetValue() != null;
			if (flag3)
			{
				flag2 = this.inheritLevel;
			}
			bool flag4 = flag2;
			if (flag4)
			{
				this.cachedLevel = (int)this.parentHolder.GetValue().GetValue(PlacementCalcer.LevelDescriptor, false);
			}
			else
			{
				this.cachedLevel = (int)this.GetValue(PlacementCalcer.LevelDescriptor, false);
			}
		}
		return this.cachedLevel;
	}

	internal void SetLevel(int level)
	{
		this.SetCalcerLiteral(PlacementCalcer.LevelDescriptor, false, level);
	}

	/// <summary>
	/// Column for the total value held under ColumnDrawingBase.DescriptionDescriptor, the literal
	/// the constructor sets when withTotal is true.
	/// </summary>
	internal DoublePropertyItem CreateTotalColumn()
	{
		return DoublePropertyItem.GetOrCreate(ColumnDrawingBase.DescriptionDescriptor, ColumnDrawingBase.DescriptionDescriptor, this, false, true, ColumnMode.dlj_L, false, true, true, false, true, this.GetContext(), CaseTextSource, ButtonStyle.dle_R, null, false, null);
	}

	internal CalcItem<ColumnDrawingBase> CreateLeadColumn()
	{
		// The lead column edits the ElementDescriptor literal and offers the command's list of
		// coordinate systems as its choices.
		return CalcItem<ColumnDrawingBase>.GetOrCreate(false, PlacementCalcer.ElementDescriptor, PlacementCalcer.ElementDescriptor, this, false, true, this.GetCommand().UIListCoordinateSystems, ColumnMode.dlj_L, false, false, false, false, true, this.GetContext(), CaseTextSource, true, StringDecoder.GetString(994655451), ButtonStyle.dle_R, null, false, null);
	}

	internal CalcItem<BuildingLevel> CreateValueColumn()
	{
		// The head-level column edits the ValueDescriptor literal and takes its choices from the
		// command's CreateTargetList.
		return CalcItem<BuildingLevel>.GetOrCreate(false, PlacementCalcer.ValueDescriptor, PlacementCalcer.ValueDescriptor, this, false, true, this.GetCommand().CreateTargetList(), ColumnMode.dlj_L, false, false, false, false, true, this.GetContext(), CaseTextSource, false, StringDecoder.GetString(994812518), ButtonStyle.dle_R, null, false, null);
	}

	internal DoublePropertyItem CreateSecondColumn()
	{
		// Numeric column for the level index held under LevelDescriptor.
		return DoublePropertyItem.GetOrCreate(PlacementCalcer.LevelDescriptor, PlacementCalcer.LevelDescriptor, this, false, true, ColumnMode.dlj_L, false, false, false, false, true, this.GetContext(), CaseTextSource, ButtonStyle.dle_R, null, false, null);
	}

	public bool GetSkipDetailColumns()
	{
		return this.skipDetailColumns;
	}

	/// <summary>
	/// Setting this only affects columns built afterwards by BuildDetailItems or AddDetailItems.
	/// </summary>
	public void SetSkipDetailColumns(bool value)
	{
		this.skipDetailColumns = value;
	}

	private bool ContainsOwner(FrameAnalysis frame)
	{
		// Each item in the story's children cache is cast with as to BuildingElement and asked
		// whether its children contain the owner; an item that is not a BuildingElement makes the
		// lambda throw.
		return frame.Spec.GetChildrenCache().Any((object e) => (e as BuildingElement).GetChildren().Contains(this.owner));
	}

	/// <summary>
	/// Key for the literal that holds the chosen coordinate system, typed as ColumnDrawingBase.
	/// </summary>
	internal static readonly CalcerKey ElementDescriptor = new CalcerKey(typeof(PlacementCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994655721)), StringDecoder.GetString(994653664), StringDecoder.GetString(994655618), StringDecoder.GetString(994655651), null), typeof(ColumnDrawingBase), null, false, false);

	internal static readonly CalcerKey SecondaryDescriptor = new CalcerKey(typeof(PlacementCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994655308)), StringDecoder.GetString(994655329), StringDecoder.GetString(994655651), StringDecoder.GetString(994655651), null), typeof(ColumnDrawingBase), null, false, false);

	/// <summary>
	/// Key for the head-level literal, typed as BuildingLevel.
	/// </summary>
	internal static readonly CalcerKey ValueDescriptor = new CalcerKey(typeof(PlacementCalcer), new CalcerDescriptor(new ResourceKey(11, StringDecoder.GetString(994655245)), StringDecoder.GetString(994777077), "", StringDecoder.GetString(994655651), null), typeof(BuildingLevel), null, false, false);

	/// <summary>
	/// Key for the level-index literal, which is read back by unboxing to int.
	/// </summary>
	internal static readonly TypedValueNode LevelDescriptor = new TypedValueNode(typeof(PlacementCalcer), new CalcerDescriptor(new ResourceKey(12, StringDecoder.GetString(994655270)), StringDecoder.GetString(994769955), "", StringDecoder.GetString(994655651), null), AnnotationToolCommand.Literal, null, null);

	/// <summary>
	/// When true, BuildDetailItems and AddDetailItems leave out the head-level and level-index
	/// columns. The constructor sets it from whether a level was given.
	/// </summary>
	private bool skipDetailColumns;

	private bool showLeadColumn;

	private readonly CalcerBase owner;

	private bool hasTotalColumn;

	/// <summary>
	/// Holds the root layout; it is assigned only when no parent is passed and left unset on child
	/// placements.
	/// </summary>
	private dje_z5PPH2M5Y5PS3YS3DDME7GUPGW9ZFK8D6VD5BDRHUWFH8L7A_ejd<ValueCalcer> layoutHolder;

	/// <summary>
	/// When true and a parent exists, the level index and its column come from the parent.
	/// </summary>
	internal bool inheritLevel;

	/// <summary>
	/// When true and a parent exists, the head level and its column come from the parent.
	/// </summary>
	internal bool isSecondaryRun;

	/// <summary>
	/// Assigned only when a parent is passed and null otherwise, so callers test both the holder
	/// and its value.
	/// </summary>
	internal readonly CalcerHolder<PlacementCalcer> parentHolder;

	/// <summary>
	/// History index at which offsetXCache was last written; a mismatch on the next call discards
	/// that cache.
	/// </summary>
	[NonSerialized]
	private int offsetXVersion;

	[NonSerialized]
	private int currentOffsetXVersion;

	[NonSerialized]
	private int offsetYVersion;

	[NonSerialized]
	private int currentOffsetYVersion;

	[NonSerialized]
	private int widthVersion;

	[NonSerialized]
	private int currentWidthVersion;

	[NonSerialized]
	private int headVersion;

	[NonSerialized]
	private BuildingLevel cachedHead;

	[NonSerialized]
	private int levelVersion;

	/// <summary>
	/// Story-keyed caches are checked for null before use, so a null dictionary is recreated on the
	/// next query.
	/// </summary>
	[NonSerialized]
	private Dictionary<StoryInfo, double> offsetXCache = new Dictionary<StoryInfo, double>();

	[NonSerialized]
	private Dictionary<StoryInfo, double> currentOffsetXCache = new Dictionary<StoryInfo, double>();

	[NonSerialized]
	private Dictionary<StoryInfo, double> offsetYCache = new Dictionary<StoryInfo, double>();

	[NonSerialized]
	private Dictionary<StoryInfo, double> currentOffsetYCache = new Dictionary<StoryInfo, double>();

	[NonSerialized]
	private Dictionary<StoryInfo, double> widthCache = new Dictionary<StoryInfo, double>();

	[NonSerialized]
	private Dictionary<StoryInfo, double> currentWidthCache = new Dictionary<StoryInfo, double>();

	/// <summary>
	/// 1000 is the not-loaded marker tested by GetCachedLevel.
	/// </summary>
	[NonSerialized]
	private int cachedLevel = 1000;
}
