/*
 * Supplies the small methods and captured-state holders that LINQ queries and parallel loops in
 * AnnotationToolCommand use as delegates. DelegateCache has one shared Instance whose instance
 * methods serve as stateless predicates and projections: type tests, name comparisons against
 * decoded strings, tuple-item selection and character classification. Its static delegate fields
 * are reference fields, so each is null until something assigns it. Each closure class carries one
 * or more public fields that must be set before its method is handed out as a delegate, because
 * the method reads those fields on every call. ProcessChildren is the one method with side
 * effects: it gathers placed objects and hands each to ApplyLevel in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class AnnotationToolCommand : EntityBase
{
	private sealed partial class DelegateCache
	{
		/// <summary>
		/// The predicates are instance methods, so delegates to them bind to this single shared
		/// object.
		/// </summary>
		public static readonly DelegateCache Instance = new DelegateCache();

		public static Func<LoadCaseElement, bool> IsLabeledKindA, IsLabeledKindB, IsLabeledKindC, IsLabeledKindD, IsLabeledKindE, IsLabeledKindG, IsLabeledKindH, IsLabeledKindJ, IsLabeledKindL, IsLabeledKindN, IsLabeledKindP, IsLabeledKindQ, IsLabeledKindV, IsLabeledKindW, IsLabeledKindX, IsLabeledKindY, IsLabeledKindAB, IsLabeledKindAC;

		public static Action<FrameAnalysis> ActionOnTarget;

		public static Func<(PipeSegment, double, GraphNode, GraphNode), GraphNode> SelectThirdItem;

		public static Func<Point3D, GraphNode> PointToNode;

		public static Func<object, string> ToLowerText;

		public static Func<object, string> ToLowerName;

		internal GraphNode GetThirdItem((PipeSegment, double, GraphNode, GraphNode) b)
		{
			// Picks the first of the two nodes in the tuple; it has the signature SelectThirdItem
			// expects.
			return b.Item3;
		}

		/// <summary>The plan position of a point as a node (the area reads only X and Y).</summary>
		internal GraphNode ToCircle(Point3D b)
		{
			// Z is dropped, so (3, 4, 7) becomes the node (3, 4, 0).
			return new GraphNode(b.X, b.Y, 0.0);
		}

		internal string ToLowerString(object b)
		{
			// ToLower without a culture argument uses the current culture, and a null argument
			// fails on ToString.
			return b.ToString().ToLower();
		}

		internal string ToLowerStringAlt(object b)
		{
			return b.ToString().ToLower();
		}

		/// <summary>The rows of the frame menu sort by name.</summary>
		internal string ReadDetailKeyAlt(Assignment b)
		{
			return b.GetName();
		}

		internal ValuationInputs FirstOfGroup2(IGrouping<string, ValuationInputs> b)
		{
			// Groups produced by GroupBy always hold at least one element, so First does not throw
			// here.
			return b.First();
		}

		internal bool IsKindBlock(ParsedCommand b)
		{
			// Exact, case-sensitive string equality against a decoded constant; IsKindSection
			// differs only in the key.
			return b.Name == StringDecoder.GetString(994753805);
		}

		internal bool IsKindSection(ParsedCommand b)
		{
			return b.Name == StringDecoder.GetString(994753818);
		}

		internal bool IsSourceEntity(Assignment b)
		{
			return b is TermEquation;
		}

		internal bool IsCategoryWall(LoadCaseElement b)
		{
			// Each IsCategory predicate below compares the element's name, case-sensitively, with
			// one decoded string and differs only in the key.
			return b.GetName() == StringDecoder.GetString(994823954);
		}

		internal bool IsCategoryFloor(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753847);
		}

		internal bool IsCategoryRoof(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994824067);
		}

		internal bool IsCategoryBeam(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753994);
		}

		internal bool IsCategoryColumn(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994754009);
		}

		internal bool IsCategoryDoor(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994754017);
		}

		internal bool IsCategoryWindow(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994754037);
		}

		internal bool IsCategoryStair(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994787939);
		}

		internal bool IsCategoryRamp(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994768236);
		}

		internal bool IsCategoryRailing(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753963);
		}

		internal bool IsCategoryCeiling(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753975);
		}

		internal bool IsCategoryFurniture(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753609);
		}

		internal bool IsCategoryPlumbing(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753656);
		}

		internal bool IsCategoryDuct(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753548);
		}

		internal bool IsCategoryCable(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753536);
		}

		internal bool IsCategoryPipe(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753556);
		}

		internal bool IsCategoryZone(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753739);
		}

		internal bool IsCategoryGrid(LoadCaseElement b)
		{
			return b.GetName() == StringDecoder.GetString(994753752);
		}

		internal bool IsSolidBody(BaseNode b)
		{
			// Type test: subclasses of Accessor also match. IsSolidShell gives the same result.
			return b is Accessor;
		}

		internal Assignment FirstItem((Assignment, Assignment) b)
		{
			return b.Item1;
		}

		internal bool IsSurfaceBody(Assignment b)
		{
			// Same test as IsSourceEntity.
			return b is TermEquation;
		}

		internal bool IsSolidShell(BaseNode b)
		{
			return b is Accessor;
		}

		internal string GetLabel(AreaRef b)
		{
			// The slab groups are labelled by the area's category (an ArcMode), by its name.
			return b.GetCategory().ToString();
		}

		internal IEnumerable<object> GetChildObjects2(SceneObject b)
		{
			return b.GetChildObjects();
		}

		internal (double, double) GetPlanarCoordinates(PlacedObject b)
		{
			return b.GetDefaultPosition();
		}

		internal bool IsArcEdge(NamedItem3 b)
		{
			// The edge and profile kind predicates are type tests, so a derived type also counts
			// as its base kind.
			return b is Point2DSeries;
		}

		internal bool IsLineEdge(NamedItem3 b)
		{
			return b is PointCalcField;
		}

		internal bool IsRectangleProfile(Profile b)
		{
			return b is TimerState;
		}

		internal bool IsCircleProfile(Profile b)
		{
			return b is CircleProfile;
		}

		internal bool IsPolygonProfile(Profile b)
		{
			return b is ArgumentFlags;
		}

		internal bool IsTrapezoidProfile(Profile b)
		{
			return b is PanelParameter;
		}

		internal bool IsEllipseProfile(Profile b)
		{
			return b is RangeConfig;
		}

		internal bool IsCompositeProfile(Profile b)
		{
			return b is LegacyProfile;
		}

		internal bool IsHollowProfile(Profile b)
		{
			return b is ResultOption;
		}

		internal bool IsRingProfile(Profile b)
		{
			return b is RingProfile;
		}

		internal bool IsSweepProfile(Profile b)
		{
			return b is SweepProfile;
		}

		internal bool IsDirectedEdge(NamedItem3 b)
		{
			return b is BeamDesign;
		}

		internal bool IsNamedEntity(Assignment b)
		{
			// IsNamedRef performs the same test.
			return b is Comment;
		}

		internal bool IsOpening(SceneObject b)
		{
			// IsOpeningRef performs the same test.
			return b is NodeMerger;
		}

		internal bool IsOpeningRef(SceneObject b)
		{
			return b is NodeMerger;
		}

		internal bool IsNamedRef(Assignment b)
		{
			return b is Comment;
		}

		internal int GetCountValue(StoryInfo b)
		{
			return b.FoundationCount();
		}

		internal bool IsSeparatorChar(char b)
		{
			// Space, underscore and hyphen fall through to false. Any other character is true only
			// if it is not an ASCII digit or letter.
			switch (b)
			{
			case ' ':
			case '_':
			case '-':
				break;
			default:
				// These three ranges exclude '0'-'9', 'A'-'Z' and 'a'-'z'. For example, '.'
				// returns true, '7' returns false, and 'é' returns true because it lies above '{'.
				if ((b <= '/' || b >= ':') && (b <= '@' || b >= '['))
				{
					return b <= '`' || b >= '{';
				}
				break;
			}
			return false;
		}

		internal bool IsIdentifierChar(char b)
		{
			// Returns true for any character that is not '_' and not an ASCII letter or digit. For
			// example, '-' gives true, while '_' and 'q' give false.
			if (b != '_' && (b <= '/' || b >= ':') && (b <= '@' || b >= '['))
			{
				return b <= '`' || b >= '{';
			}
			return false;
		}

		internal void ProcessChildren(FrameAnalysis b)
		{
			// The applier carries the analysis so that ApplyPlacement can be passed as a
			// one-argument method group.
			PlacementApplier i = new PlacementApplier();
			i.Element = b;
			// Every cached child is cast to BuildingElement, and a child of another type throws.
			// Only PlacedObject children of each scene object are kept.
			var array = i.Element.Spec.GetChildrenCache().SelectMany((object m) => ((BuildingElement)m).GetSceneObjects()).SelectMany((SceneObject p) => p.GetChildObjects().Where((object e) => e is PlacedObject))
				.Cast<PlacedObject>()
				.ToArray();
			// The array is fully built on the calling thread before the parallel pass. ForEach
			// returns once every item is done and wraps any failures in an AggregateException.
			System.Threading.Tasks.Parallel.ForEach(array, i.ApplyPlacement);
		}

		internal bool IsAnnotation(SceneObject b)
		{
			return b is Annotation;
		}
	}

	private sealed class ShapeMatchClosure
	{
		public SceneObject Target;

		internal bool MatchesTarget(SceneObject b)
		{
			return b.MatchesOther(Target);
		}
	}

	private sealed class SegmentSideClosure
	{
		public double Sign;

		internal bool IsNonPositiveSpan((List<Point3D>, double, double) b)
		{
			// The sign orients the span. With Item2 = 5, Item3 = 2 and Sign = -1, the product is
			// 3, so IsPositiveSpan is true. A zero span counts as non-positive, so for finite
			// values exactly one of the two methods holds.
			return (b.Item3 - b.Item2) * Sign <= 0.0;
		}

		internal bool IsPositiveSpan((List<Point3D>, double, double) b)
		{
			return (b.Item3 - b.Item2) * Sign > 0.0;
		}
	}

	private sealed class CalcContext
	{
		public LoadCaseElement Element;

		internal bool HasSameKind(Assignment b)
		{
			return b.GetName() == Element.GetName();
		}
	}

	/// <summary>The name GetUniqueName looks for: the base name, its separator and the index tried; the items' names
	/// it is matched against are lower case.</summary>
	private sealed class NameSearch
	{
		public string BaseName;

		public string Separator;

		public int Index;

		internal bool ContainsBaseName(string b)
		{
			// Only the search text is lowered and Contains is ordinal, so the candidate strings
			// must already be lower case.
			return b.Contains((BaseName + Separator).ToLower());
		}

		internal bool ContainsIndexedName(string b)
		{
			// With BaseName "Wall", Separator "_" and Index 3, this searches for "wall_3", which
			// "wall_31" also contains.
			return b.Contains((BaseName + Separator + Index.ToString()).ToLower());
		}
	}

	/// <summary>The target of a cell being copied into a leaf combination, matched against the (from, to, factor)
	/// substitutions (CreateLeaf).</summary>
	private sealed class CellCursor
	{
		public Assignment Node;

		internal bool MatchesReference((Assignment a, Assignment b, double r) b)
		{
			return b.a == Node;
		}
	}

	private sealed class NameMatchClosure
	{
		public string Value;

		public Func<InvocationText, bool> Predicate;

		internal bool MatchesProperty(InvocationText b)
		{
			// Compares the invocation's first argument; an empty argument list throws.
			return b.arguments[0] == Value;
		}
	}

	private sealed class DistanceClosure
	{
		public Point3D Center;

		internal ((double, double), double) ComputeDistanceSquared((double, double) b)
		{
			// The square root is skipped because ordering by squared distance gives the same
			// nearest point. Center (1, 1) and point (4, 5) give 9 + 16 = 25.
			return (b, (Center.X - b.Item1) * (Center.X - b.Item1) + (Center.Y - b.Item2) * (Center.Y - b.Item2));
		}
	}

	/// <summary>The cells a region's corners are snapped to (BuildRegionFromCells): each corner goes to the nearest
	/// cell in plan.</summary>
	private sealed class CellSetContext
	{
		public HashSet<(double, double)> Points;

		internal (double, double) FindNearestPoint(Point3D b)
		{
			DistanceClosure closure = new DistanceClosure();
			closure.Center = b;
			// First throws when Points is empty. On a tie, OrderBy keeps the set's own enumeration
			// order, which HashSet does not define.
			return Points.Select(closure.ComputeDistanceSquared).OrderBy(d => d.Item2).First().Item1;
		}
	}

	private sealed class ParameterMatchClosure
	{
		public InvocationText Invocation;

		internal bool MatchesNameTarget(ValuationInputs b)
		{
			return b.Name == Invocation.arguments[0];
		}
	}

	private sealed class PrependClosure<T>
	{
		public T Head;

		internal IEnumerable<T> PrependTo(IEnumerable<T> b)
		{
			// Lazy: the head is yielded before the items of b, and b is read only when the result
			// is enumerated.
			return new T[1] { Head }.Concat(b);
		}
	}

	/// <summary>The state of ChunkSequence: the sequence and the chunk size; the item at each multiple of the size
	/// starts a chunk of the next size items, the others start none.</summary>
	private sealed class ChunkState<T>
	{
		public IEnumerable<T> Items;

		public int ChunkSize;

		internal IEnumerable<IEnumerable<T>> GetChunkAt(T b, int index)
		{
			// With ChunkSize 3 and seven items, indices 0, 3 and 6 produce chunks [0..2], [3..5]
			// and [6]. A ChunkSize of 0 throws DivideByZeroException. Each chunk enumerates Items
			// again from the start.
			if (index % ChunkSize != 0)
			{
				return Enumerable.Empty<IEnumerable<T>>();
			}
			return new IEnumerable<T>[1] { Items.Skip(index).Take(ChunkSize) };
		}
	}

	/// <summary>The analysis ProcessChildren places the scene objects' points on: each point gets its level and
	/// base state there, as the binding-source points do after the parallel pass (ApplyLevel).</summary>
	private sealed class PlacementApplier
	{
		public FrameAnalysis Element;

		internal void ApplyPlacement(PlacedObject b)
		{
			// ProcessChildren calls this from several threads at once, all sharing the same
			// Element.
			ApplyLevel(Element, b);
		}
	}

	private sealed class NameSearchClosure
	{
		public InvocationText Invocation;

		public Func<string, bool> Matcher;

		internal bool HasMatchingName(BinderContext b)
		{
			// The matcher delegate is created on the first call and reused on later ones.
			return b.Names.Any(Matcher ?? (Matcher = IsNameEqual));
		}

		internal bool IsNameEqual(string b)
		{
			// Name checks use the invocation's second argument, while IsOwnerEqual uses the first.
			return b == Invocation.arguments[1];
		}

		internal bool IsOwnerEqual(InvocationText b)
		{
			return b.arguments[0] == Invocation.arguments[0];
		}
	}

	private sealed class GroupState
	{
		public Assignment Anchor;

		internal bool IsFirstSame((Assignment, Assignment) b)
		{
			return b.Item1 == Anchor;
		}

		internal bool IsFirstSameWithChildren((Assignment, Assignment) b)
		{
			// Requires both that the first item matches and that the second item is present.
			if (b.Item1 == Anchor)
			{
				return b.Item2 != null;
			}
			return false;
		}
	}

	private sealed class OwnerMatchClosure
	{
		public GraphNode OwnerRef;

		public Func<(PipeSegment, double, GraphNode, GraphNode), bool> Filter;

		internal bool IsOwnerSame((PipeSegment, double, GraphNode, GraphNode) b)
		{
			// Compares the first of the tuple's two nodes with the stored owner.
			return b.Item3 == OwnerRef;
		}
	}

	private sealed partial class GroupKeyClosure
	{
		/// <summary>
		/// The group key is a pair of objects.
		/// </summary>
		public IGrouping<(object, object), InvocationText> Group;
	}
}
