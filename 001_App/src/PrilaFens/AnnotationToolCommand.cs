using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PrilaFens;
using CSiAPIv1;
using ETABSv1;
using OxyPlot.Series;
	internal sealed partial class AnnotationToolCommand : EntityBase
	{
		public DoublePropertyItem UIValue__ZBase
		{
			get
			{
				// Both the value and the default come from the same zBase field, and edits go
				// through the shared history with the class's unit labels; the other numeric
				// properties below follow the same pattern.
				return DoublePropertyItem.GetOrCreate(zBase, zBase, this, false, true, ColumnMode.Stretch, true, true, false, false, false, GetHistory(), unitLabels, ButtonStyle.None, null, false, null);
			}
		}

		public DoublePropertyItem UIValue__PercentMax
		{
			get
			{
				return DoublePropertyItem.GetOrCreate(percentMax, percentMax, this, false, true, ColumnMode.Stretch, true, true, false, false, false, GetHistory(), unitLabels, ButtonStyle.None, null, false, null);
			}
		}

		public DoublePropertyItem UIValue__PercentMin
		{
			get
			{
				return DoublePropertyItem.GetOrCreate(percentMin, percentMin, this, false, true, ColumnMode.Stretch, true, true, false, false, false, GetHistory(), unitLabels, ButtonStyle.None, null, false, null);
			}
		}

		public DoublePropertyItem UIValue__SandSize
		{
			get
			{
				return DoublePropertyItem.GetOrCreate(sandSize, sandSize, this, false, true, ColumnMode.Stretch, true, true, false, false, false, GetHistory(), unitLabels, ButtonStyle.None, null, false, null);
			}
		}

		internal CalcItem<DynamicResult30> UIValue__DefaultMassSource
		{
			get
			{
				// Offers the available mass sources as choices and shows an edit button.
				return CalcItem<DynamicResult30>.GetOrCreate(false, defaultMassSource, defaultMassSource, this, false, true, GetMassSources(), ColumnMode.Stretch, false, false, false, false, false, GetHistory(), unitLabels, false, StringDecoder.GetString(994812518), ButtonStyle.Edit, null, false, null);
			}
		}

		internal CalcItem<GridSheet> UIValue__DefaultSoil
		{
			get
			{
				// Works like the mass source item but builds its choices from a grid command.
				return CalcItem<GridSheet>.GetOrCreate(false, defaultSoil, defaultSoil, this, false, true, CreateGridCommand(), ColumnMode.Stretch, false, false, false, false, false, GetHistory(), unitLabels, false, StringDecoder.GetString(994812518), ButtonStyle.Edit, null, false, null);
			}
		}

		internal IEnumerable<SceneObject> SelectAllItems()
		{
			// Flattens every container's segments into one sequence; the projection delegate is
			// cached in a static field on first use, so later calls reuse the same delegate
			// instead of allocating a new one each time.
			return Enumerable.SelectMany<BuildingElement, SceneObject>((IEnumerable<BuildingElement>)Containers, AnnotationToolCommand.DelegateCache.GetChildNodes ?? (AnnotationToolCommand.DelegateCache.GetChildNodes = new Func<BuildingElement, IEnumerable<SceneObject>>(AnnotationToolCommand.DelegateCache.Instance.GetSegments)));
		}

		public StopLayout CommandSet
		{
			get
			{
				// Returns the clock field directly, so callers share the same instance.
				return clock;
			}
		}

		/// <summary>
		/// Returns the stored table itself, not a copy.
		/// </summary>
		internal CalcerList<INodeVisitor> GetSourceTable()
		{
			return nodeVisitors;
		}

		// The saved selection sets (NamedGuid: GeometryExporter/GeometryContainer) the main window adds, lists and removes.
		internal System.Collections.ObjectModel.ObservableCollection<NamedGuid> DisplayParam => CellItems;

		internal CheckTarget GetSelectedEntry()
		{
			return currentPlayer;
		}

		internal void SetSelectedEntry(CheckTarget b)
		{
			currentPlayer = b;
		}

		public SortedObservableList<CalcEntry> UIListUsers
		{
			get
			{
				return SortedObservableList<CalcEntry>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994739725)), StringDecoder.GetString(994772820), StringDecoder.GetString(994772820), StringDecoder.GetString(994818859), null), Entries, true, unitLabels, false, false, ViewMode.Table, new ItemCommand[1]
				{
					new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994739750)), StringDecoder.GetString(994739930), string.Empty, string.Empty, null), new Action<IEnumerable>(AddUserEntry), StringDecoder.GetString(994774351), null, string.Empty)
				}, null, null, null, false);
			}
		}

		private void AddUserEntry(IEnumerable b)
		{
			// An empty name in slot 1 of the main window's points array means there is nothing to
			// add, so the method returns before creating an entry or recording history.
			if (PrilaFens.WinMain.winMainThis._points[1] == string.Empty)
			{
				return;
			}
			// The constructor receives the Entries list as its first argument and the result is
			// not kept here, so the new entry is expected to attach itself to that list.
			new CalcEntry(Entries, this, PrilaFens.WinMain.winMainThis._points[1], PrilaFens.WinMain.winMainThis._points[7], false);
			// Record then Commit is the pattern every add command in this class follows, so each
			// addition becomes one history step after the item already exists.
			GetHistory().RecordChange(StringDecoder.GetString(994739947));
			GetHistory().Commit();
		}

		public SortedObservableList<ConvertedValue> BuildCalcList()
		{
			return SortedObservableList<ConvertedValue>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994739960)), StringDecoder.GetString(994772178), StringDecoder.GetString(994772178), StringDecoder.GetString(994818859), null), buildings, true, unitLabels, false, false, ViewMode.List, new ItemCommand[4]
			{
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994739885)), StringDecoder.GetString(994740545), string.Empty, string.Empty, null), delegate(IEnumerable b)
				{
					// The new item gets a name made unique within the buildings list, starting the
					// numbering at 1, so repeated clicks never produce duplicate names.
					new ConvertedValue(buildings, this, CreateUniqueName(buildings, StringDecoder.GetString(994824084), 1, false, true, string.Empty), new CalcerTypeCode(CalcerTypeCodeValue.Steel), new CalcerUnitSystem(CalcerUnitSystemValue.KgfCm), true, true, 0.007833, 2038902.0, 0.3, 1.17E-05);
					GetHistory().RecordChange(StringDecoder.GetString(994740666));
					GetHistory().Commit();
				}, StringDecoder.GetString(994774351), null, string.Empty),
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994740584)), StringDecoder.GetString(994740508), string.Empty, string.Empty, null), new Action<IEnumerable>(ApplyPrimaryCase), StringDecoder.GetString(994774351), null, string.Empty),
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994740512)), StringDecoder.GetString(994740692), string.Empty, string.Empty, null), new Action<IEnumerable>(ApplySecondaryCase), StringDecoder.GetString(994774351), null, string.Empty),
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994740735)), StringDecoder.GetString(994740627), string.Empty, string.Empty, null), new Action<IEnumerable>(ApplyTertiaryCase), StringDecoder.GetString(994774351), null, string.Empty)
			}, null, null, null, false);
		}

		private void ApplyPrimaryCase(IEnumerable b)
		{
			// The numeric arguments are fixed defaults for a new concrete material; each click
			// adds another material with the same values under a fresh unique name.
			new ConcreteMaterial(buildings, this, CreateUniqueName(buildings, StringDecoder.GetString(994759268), 1, false, true, string.Empty), 0.0025, 218751.0, 0.2, 9.9E-06, 210.0);
			GetHistory().RecordChange(StringDecoder.GetString(994740666));
			GetHistory().Commit();
		}

		private void ApplySecondaryCase(IEnumerable b)
		{
			// Same default physical constants as the tertiary case, but with four nonzero trailing
			// values and a false flag.
			new Dimension(buildings, this, CreateUniqueName(buildings, StringDecoder.GetString(994759248), 1, false, true, string.Empty), 0.00785, 2038902.13, 0.3, 1.17E-05, 2447.32, 3772.95, 2814.42, 4338.89, false);
			GetHistory().RecordChange(StringDecoder.GetString(994740666));
			GetHistory().Commit();
		}

		private void ApplyTertiaryCase(IEnumerable b)
		{
			// Differs from the secondary case only in the last five arguments: two trailing values
			// are zero and the flag is true.
			new Dimension(buildings, this, CreateUniqueName(buildings, StringDecoder.GetString(994740295), 1, false, true, string.Empty), 0.00785, 2038902.13, 0.3, 1.17E-05, 4078.86, 6118.3, 0.0, 0.0, true);
			GetHistory().RecordChange(StringDecoder.GetString(994740666));
			GetHistory().Commit();
		}

		public SortedObservableList<BuildingElement> BuildItemList()
		{
			return SortedObservableList<BuildingElement>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994740310)), StringDecoder.GetString(994772070), StringDecoder.GetString(994772070), StringDecoder.GetString(994818859), null), Containers, true, unitLabels, false, false, ViewMode.List, new ItemCommand[1]
			{
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994740235)), StringDecoder.GetString(994740287), string.Empty, string.Empty, null), new Action<IEnumerable>(ProcessItemRecord), StringDecoder.GetString(994774351), null, string.Empty)
			}, null, null, null, false);
		}

		private void ProcessItemRecord(IEnumerable b)
		{
			// The element is given the shared history object so its own edits can be recorded in
			// the same undo stream as this list.
			new BuildingElement(Containers, this, CreateUniqueName(Containers, StringDecoder.GetString(994740427), 1, false, true, string.Empty), GetHistory(), null);
			GetHistory().RecordChange(StringDecoder.GetString(994740445));
			GetHistory().Commit();
		}

		public SortedObservableList<StoryInfo> UIListStories
		{
			get
			{
				// Stories are ordered by a negated measure, so the largest measure comes first;
				// the delegate is cached once like the others.
				return SortedObservableList<StoryInfo>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994740434)), StringDecoder.GetString(994804792), StringDecoder.GetString(994804792), StringDecoder.GetString(994818859), null), ElementRules, true, unitLabels, false, false, ViewMode.List, null, null, AnnotationToolCommand.DelegateCache.GetStoryMeasure ?? (AnnotationToolCommand.DelegateCache.GetStoryMeasure = new Func<StoryInfo, double>(AnnotationToolCommand.DelegateCache.Instance.NegateMeasure)), null, false);
			}
		}

		public SortedObservableList<NamedItem3> BuildSummaryResults()
		{
			return SortedObservableList<NamedItem3>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994740359)), StringDecoder.GetString(994740408), StringDecoder.GetString(994741060), StringDecoder.GetString(994818859), null), SummaryResults, true, unitLabels, false, false, ViewMode.List, null, null, null, null, false);
		}

		public SortedObservableList<NamedItem3> BuildDetailResults()
		{
			return SortedObservableList<NamedItem3>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994741072)), StringDecoder.GetString(994740997), StringDecoder.GetString(994741010), StringDecoder.GetString(994818859), null), DetailResults, true, unitLabels, false, false, ViewMode.List, null, null, null, null, false);
		}

		public SortedObservableList<NamedItem3> BuildExtraResults()
		{
			// Only the extra results use a natural-order comparer, so names with embedded numbers
			// sort by numeric value rather than character by character.
			return SortedObservableList<NamedItem3>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994741051)), StringDecoder.GetString(994753055), StringDecoder.GetString(994753055), StringDecoder.GetString(994818859), null), ExtraResults, true, unitLabels, false, false, ViewMode.List, null, null, null, new NaturalOrderComparer<NamedItem3>(), false);
		}

		public MergedCollection<NamedItem3> ResultColumnsByName()
		{
			// Merges detail and extra results into one collection keyed by label; the two source
			// lists stay separate and are not changed.
			return MergedCollection<NamedItem3>.Create(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994741228)), StringDecoder.GetString(994741121), StringDecoder.GetString(994741121), StringDecoder.GetString(994818859), null), true, unitLabels, false, null, AnnotationToolCommand.DelegateCache.GetLabelTag ?? (AnnotationToolCommand.DelegateCache.GetLabelTag = new Func<NamedItem3, string>(AnnotationToolCommand.DelegateCache.Instance.ReadLabel)), null, new IEnumerable<NamedItem3>[2]
			{
				DetailResults,
				ExtraResults
			});
		}

		public MergedCollection<NamedItem3> ResultColumnsByCode()
		{
			// Merges summary and extra results, keyed through a second cached delegate; extra
			// results appear in both merged views.
			return MergedCollection<NamedItem3>.Create(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994741138)), StringDecoder.GetString(994740807), StringDecoder.GetString(994740807), StringDecoder.GetString(994818859), null), true, unitLabels, false, null, AnnotationToolCommand.DelegateCache.GetNameTag ?? (AnnotationToolCommand.DelegateCache.GetNameTag = new Func<NamedItem3, string>(AnnotationToolCommand.DelegateCache.Instance.ReadLabelCopy)), null, new IEnumerable<NamedItem3>[2]
			{
				SummaryResults,
				ExtraResults
			});
		}

		public SortedObservableList<RequestHandlerBase> BuildActionList()
		{
			// The seven commands appear in this order in the list, so reordering the array changes
			// the order shown in the UI.
			return SortedObservableList<RequestHandlerBase>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994740818)), StringDecoder.GetString(994740743), StringDecoder.GetString(994740743), StringDecoder.GetString(994818859), null), Sections, true, unitLabels, false, false, ViewMode.List, new ItemCommand[7]
			{
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994740776)), StringDecoder.GetString(994740957), string.Empty, string.Empty, null), delegate(IEnumerable b)
				{
					// Shell sections start at thickness 20.0 and draw on the shared record set;
					// the slab command below uses the same defaults.
					new CalcElementBase(Sections, this, CreateUniqueName(Sections, StringDecoder.GetString(994800641), 1, false, true, string.Empty), 20.0, GetRecordSet(), ShellKind.ShellThick);
					GetHistory().RecordChange(StringDecoder.GetString(994742223));
					GetHistory().Commit();
				}, StringDecoder.GetString(994774351), null, string.Empty),
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994740968)), StringDecoder.GetString(994740893), string.Empty, string.Empty, null), delegate(IEnumerable b)
				{
					// This filled deck uses the same base name as the shell section above, so both
					// kinds share one numbering sequence within Sections.
					new DeckFilledSection(Sections, this, CreateUniqueName(Sections, StringDecoder.GetString(994800641), 1, false, true, string.Empty), DeckKind.Filled);
					GetHistory().RecordChange(StringDecoder.GetString(994742231));
					GetHistory().Commit();
				}, StringDecoder.GetString(994774351), null, string.Empty),
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994740902)), StringDecoder.GetString(994741595), string.Empty, string.Empty, null), delegate(IEnumerable b)
				{
					// This command records the same history message as the filled-deck command
					// above.
					new SlabArea(Sections, this, CreateUniqueName(Sections, StringDecoder.GetString(994742265), 1, false, true, string.Empty), 20.0, GetRecordSet(), ShellKind.ShellThick);
					GetHistory().RecordChange(StringDecoder.GetString(994742231));
					GetHistory().Commit();
				}, StringDecoder.GetString(994774351), null, string.Empty),
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994741624)), StringDecoder.GetString(994741549), string.Empty, string.Empty, null), new Action<IEnumerable>(OnPauseCase), StringDecoder.GetString(994774351), null, string.Empty),
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994741538)), StringDecoder.GetString(994741719), string.Empty, string.Empty, null), ResolveResumeHandler(), StringDecoder.GetString(994774351), null, string.Empty),
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994741728)), StringDecoder.GetString(994741652), string.Empty, string.Empty, null), new Action<IEnumerable>(OnSkipCase), StringDecoder.GetString(994774351), null, string.Empty),
				new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994741693)), StringDecoder.GetString(994741329), string.Empty, string.Empty, null), delegate(IEnumerable b)
				{
					// The unfilled deck takes a freshly created default from the joint set and the
					// lookup table, with the flag set to true and a default value of 30.0.
					new DeckUnfilledSection(Sections, this, CreateUniqueName(Sections, StringDecoder.GetString(994741875), 1, false, true, string.Empty), jointSet.CreateDefault(), GetLookupTable(), true, 30.0);
					GetHistory().RecordChange(StringDecoder.GetString(994741764));
					GetHistory().Commit();
				}, StringDecoder.GetString(994774351), null, string.Empty)
			}, null, null, null, false);
		}

		// The three lost commands of BuildActionList make the area kinds the model holds beside the four above: the
		// two-way and the one-way ribbed slab (CurvedEntity, OneWay off and on, as ArgumentPairReader builds a waffle
		// and a ribbed slab) and the solid deck (DeckSolidSection). No first-commit code holds a default name or history
		// text of their own, so each takes those of its family's command above: the slab's for the ribbed slabs, the
		// unfilled deck's for the solid deck.
		private void OnPauseCase(IEnumerable b)
		{
			CurvedEntity waffle = new CurvedEntity(Sections, this, CreateUniqueName(Sections, StringDecoder.GetString(994742265), 1, false, true, string.Empty), GetRecordSet());
			waffle.SetCalcerLiteral(CurvedEntity.OneWay, false, false);
			GetHistory().RecordChange(StringDecoder.GetString(994742231));
			GetHistory().Commit();
		}

		private Action<IEnumerable> ResolveResumeHandler()
		{
			return delegate(IEnumerable b)
			{
				CurvedEntity ribbed = new CurvedEntity(Sections, this, CreateUniqueName(Sections, StringDecoder.GetString(994742265), 1, false, true, string.Empty), GetRecordSet());
				ribbed.SetCalcerLiteral(CurvedEntity.OneWay, false, true);
				GetHistory().RecordChange(StringDecoder.GetString(994742231));
				GetHistory().Commit();
			};
		}

		private void OnSkipCase(IEnumerable b)
		{
			new DeckSolidSection(Sections, this, CreateUniqueName(Sections, StringDecoder.GetString(994741875), 1, false, true, string.Empty), GetRecordSet());
			GetHistory().RecordChange(StringDecoder.GetString(994741764));
			GetHistory().Commit();
		}

		/// <summary>
		/// Whether a point lies on a segment: its foot on the segment's line falls between the two
		/// ends (tolerance, a fraction of the length, is the slack at each end) and the point is no
		/// farther than distance from the line. A segment of no length takes its start as the line.
		/// </summary>
		internal static bool PointOnLine(devDept.Geometry.Point3D point, devDept.Geometry.Segment3D line, double tolerance, double distance)
		{
			double dx = line.P1.X - line.P0.X;
			double dy = line.P1.Y - line.P0.Y;
			double dz = line.P1.Z - line.P0.Z;
			double lengthSquared = dx * dx + dy * dy + dz * dz;
			double t = lengthSquared == 0.0 ? 0.0 : ((point.X - line.P0.X) * dx + (point.Y - line.P0.Y) * dy + (point.Z - line.P0.Z) * dz) / lengthSquared;
			if (t < -tolerance || t > 1.0 + tolerance)
			{
				return false;
			}
			double ex = line.P0.X + t * dx - point.X;
			double ey = line.P0.Y + t * dy - point.Y;
			double ez = line.P0.Z + t * dz - point.Z;
			return Math.Sqrt(ex * ex + ey * ey + ez * ez) <= distance;
		}

		/// <summary>The plan point (x, y) turned about center by angle (radians, counter-clockwise).</summary>
		internal static devDept.Geometry.Point2D OffsetPoint(double x, double y, devDept.Geometry.Point2D center, double angle)
		{
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			return new devDept.Geometry.Point2D(center.X + (x - center.X) * cos - (y - center.Y) * sin, center.Y + (x - center.X) * sin + (y - center.Y) * cos);
		}

		/// <summary>The plan point (x, y) mirrored across the segment's line (every caller is a CalculateOnSegment mirror override).</summary>
		internal static devDept.Geometry.Point2D ProjectOntoSegment(double x, double y, devDept.Geometry.Segment2D segment)
		{
			devDept.Geometry.Point2D foot = ClosestPointOnSegment(segment, new devDept.Geometry.Point2D(x, y));
			return new devDept.Geometry.Point2D(2 * foot.X - x, 2 * foot.Y - y);
		}

		/// <summary>
		/// The colour of a descriptor (set flag, alpha, red, green, blue) for the drawing views; a
		/// colour not set (null or flag false) is null.
		/// </summary>
		internal static System.Drawing.Color? ToColor((bool, byte, byte, byte, byte)? color)
		{
			return color.HasValue && color.Value.Item1 ? System.Drawing.Color.FromArgb(color.Value.Item2, color.Value.Item3, color.Value.Item4, color.Value.Item5) : (System.Drawing.Color?)null;
		}

		/// <summary>A drawing colour as a descriptor's colour: (true, A, R, G, B), or null for none.</summary>
		internal static (bool, byte, byte, byte, byte)? FromColor(System.Drawing.Color? color)
		{
			return color.HasValue ? (true, color.Value.A, color.Value.R, color.Value.G, color.Value.B) : ((bool, byte, byte, byte, byte)?)null;
		}

		/// <summary>The same colour as a WPF brush; a colour not set is transparent.</summary>
		internal static System.Windows.Media.Brush ToBrush((bool, byte, byte, byte, byte)? color)
		{
			return color.HasValue && color.Value.Item1 ? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(color.Value.Item2, color.Value.Item3, color.Value.Item4, color.Value.Item5)) : System.Windows.Media.Brushes.Transparent;
		}

		private sealed partial class DelegateCache
		{
			public static Func<BuildingElement, IEnumerable<SceneObject>> GetChildNodes;

			public static Func<StoryInfo, double> GetStoryMeasure;

			public static Func<NamedItem3, string> GetLabelTag;

			public static Func<NamedItem3, string> GetNameTag;

			internal IEnumerable<SceneObject> GetSegments(BuildingElement b)
			{
				return b.GetChildren();
			}

			/// <summary>The stories list runs from the highest level down.</summary>
			internal double NegateMeasure(StoryInfo b)
			{
				return -b.GetAmount();
			}

			internal string ReadLabel(NamedItem3 b)
			{
				return b.GetName();
			}

			internal string ReadLabelCopy(NamedItem3 b)
			{
				return b.GetName();
			}
		}
	}