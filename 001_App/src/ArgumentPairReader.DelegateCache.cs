/*
 * Holds the predicates and projections that ArgumentPairReader uses when filtering. Each small
 * nested class keeps one value (a name, index, key, tuple or offset) in a public field. Its
 * methods compare a single item against that value and return bool, or map the item to a new
 * record, in the shape a Func delegate expects. The field must be set before any method runs,
 * because the methods only read it. Comparisons come in three kinds: ordinal string ==, ToLower on
 * both sides, and OrdinalIgnoreCase; a few use C# dynamic binding through call sites built on
 * first use and cached in static fields of CallSiteCache or CallSiteCache2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using devDept.Geometry;
using Microsoft.CSharp.RuntimeBinder;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
	private sealed partial class ContextHolder
	{
		/// <summary>
		/// Lowercases the assignment's name and calls a member on Target through a dynamic call
		/// site whose member name comes from StringDecoder. It compares the two with a dynamic ==
		/// and converts that result to bool through a third site. The operator and the conversion
		/// are bound at run time from the member's actual return type. A string result gives
		/// ordinal equality, and that result is not lowercased: for the name "Beam" it matches only
		/// if the member returns "beam", not "Beam".
		/// </summary>
		internal bool MatchesSetting(Assignment b)
		{
			// Each call site is created on the first call and kept in a static field, so later
			// calls reuse it without building the binder again.
			if (CallSiteCache2.IsEnabled == null)
			{
				CallSiteCache2.IsEnabled = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(ArgumentPairReader)));
			}
			// A call site's Target delegate is always invoked with the site itself as its first
			// argument, which is why both the delegate and the site are read here.
			Func<CallSite, object, bool> target = CallSiteCache2.IsEnabled.Target;
			CallSite<Func<CallSite, object, bool>> arg = CallSiteCache2.IsEnabled;
			if (CallSiteCache2.ApplyNamed == null)
			{
				// UseCompileTimeType fixes the first operand as string; the second operand is
				// bound by the type of its run-time value.
				CallSiteCache2.ApplyNamed = CallSite<Func<CallSite, string, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.Equal, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
				{
					CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
					CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
				}));
			}
			Func<CallSite, string, object, object> target2 = CallSiteCache2.ApplyNamed.Target;
			CallSite<Func<CallSite, string, object, object>> arg2 = CallSiteCache2.ApplyNamed;
			// Throws NullReferenceException if ReadName returns null; ToLower follows the current
			// culture's casing rules.
			string arg3 = b.ReadName().ToLower();
			if (CallSiteCache2.Unwrap == null)
			{
				// The single argument info is the receiver, so the bound member is called with no
				// further arguments; its name is resolved through StringDecoder only when the site
				// is first built.
				CallSiteCache2.Unwrap = CallSite<Func<CallSite, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994758543), null, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
				{
					CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
				}));
			}
			// Evaluation runs in this order: the lowercased name, then the member call on Target,
			// then the dynamic ==, then the conversion to bool.
			return target.Invoke(arg, target2.Invoke(arg2, arg3, CallSiteCache2.Unwrap.Target.Invoke(CallSiteCache2.Unwrap, this.Target)));
		}
	}

	private sealed class IndexMatcher
	{
		public int Index;

		public IndexMatcher()
		{
		}

		/// <summary>
		/// Only the number element is compared; the name and both scale values are ignored. With
		/// Index 3, ("a", 3, 1.0, 0.5) matches and ("a", 4, 1.0, 0.5) does not.
		/// </summary>
		internal bool MatchesIndex((string, int number, double scale, double hatch_scale) b)
		{
			return b.number == this.Index;
		}
	}

	private sealed class PartPairMatcher
	{
		/// <summary>
		/// Must be set before either method runs; MatchesSecondPart reads arguments[1], so
		/// arguments needs at least two entries for it.
		/// </summary>
		public InvocationText Group;

		public PartPairMatcher()
		{
		}

		/// <summary>
		/// Only the name element of the tuple is read. The name keeps its static type string, while
		/// arguments[0] is bound by its run-time type, so the == operator is chosen at run time and
		/// its result is then converted to bool through a cached site.
		/// </summary>
		internal bool MatchesFirstPart((string name, Point3D p1, Point3D p2, int mat) b)
		{
			if (CallSiteCache.BoolSite39 == null)
			{
				CallSiteCache.BoolSite39 = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(ArgumentPairReader)));
			}
			Func<CallSite, object, bool> target = CallSiteCache.BoolSite39.Target;
			CallSite<Func<CallSite, object, bool>> arg = CallSiteCache.BoolSite39;
			if (CallSiteCache.ObjectSite38 == null)
			{
				CallSiteCache.ObjectSite38 = CallSite<Func<CallSite, string, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.Equal, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
				{
					CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
					CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
				}));
			}
			return target.Invoke(arg, CallSiteCache.ObjectSite38.Target.Invoke(CallSiteCache.ObjectSite38, b.name, this.Group.arguments[0]));
		}

		/// <summary>
		/// Same dynamic comparison as MatchesFirstPart, but against arguments[1] and through its
		/// own pair of cached call sites.
		/// </summary>
		internal bool MatchesSecondPart((string name, int number, double scale, double hatch_scale) b)
		{
			if (CallSiteCache.BoolSite43 == null)
			{
				CallSiteCache.BoolSite43 = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(ArgumentPairReader)));
			}
			Func<CallSite, object, bool> target = CallSiteCache.BoolSite43.Target;
			CallSite<Func<CallSite, object, bool>> arg = CallSiteCache.BoolSite43;
			if (CallSiteCache.ObjectSite42 == null)
			{
				CallSiteCache.ObjectSite42 = CallSite<Func<CallSite, string, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.Equal, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
				{
					CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
					CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
				}));
			}
			return target.Invoke(arg, CallSiteCache.ObjectSite42.Target.Invoke(CallSiteCache.ObjectSite42, b.name, this.Group.arguments[1]));
		}
	}

	private sealed class LabelHolder
	{
		/// <summary>
		/// Only Item1, the name, takes part in matching; the double is carried but never read here.
		/// </summary>
		public ValueTuple<string, double> NameValue;

		public LabelHolder()
		{
		}

		internal bool MatchesNameValue(Assignment b)
		{
			// Ordinal, case-sensitive string ==, so a null name equals a null Item1 and "Slab"
			// does not equal "slab".
			return b.ReadName() == this.NameValue.Item1;
		}

		internal bool MatchesNameText(string b)
		{
			// Same rule as MatchesNameValue, applied to a bare string instead of an Assignment's
			// name.
			return b == this.NameValue.Item1;
		}
	}

	private sealed class NameEqualityMatcher
	{
		public string Name;

		public NameEqualityMatcher()
		{
		}

		internal bool MatchesName(ColumnDrawingBase b)
		{
			// Ordinal, case-sensitive comparison of ReadName with Name; two nulls compare equal.
			return b.ReadName() == this.Name;
		}
	}

	private sealed class KeyMatcher
	{
		public string Key;

		public KeyMatcher()
		{
		}

		internal bool MatchesKey(CalcItemHandle b)
		{
			// Ordinal equality between the handle's storage key and Key, with no case folding or
			// trimming.
			return b.GetStorageKey() == this.Key;
		}
	}

	private sealed class AreaRecord
	{
		/// <summary>
		/// Every method in this class applies one rule to a different item type: both names are
		/// lowercased with the current culture and then compared ordinally, so "Wall" matches
		/// "WALL". A null Text or a null item name throws NullReferenceException.
		/// </summary>
		public string Text;

		public AreaRecord()
		{
		}

		internal bool MatchesPartText(RequestHandlerBase b)
		{
			// Text is lowercased again on every call, so scanning a long sequence repeats that
			// work for each item.
			return b.GetName().ToLower() == this.Text.ToLower();
		}

		/// <summary>
		/// Same case-folding rule as MatchesPartText, applied to a contour section's name.
		/// </summary>
		internal bool MatchesRowText(AreaItem b)
		{
			return b.GetName().ToLower() == this.Text.ToLower();
		}

		internal bool MatchesPartSource(RequestHandlerBase b)
		{
			// Same rule as MatchesPartText, MatchesPartLabel and MatchesPartCode, all on
			// RequestHandlerBase.
			return b.GetName().ToLower() == this.Text.ToLower();
		}

		internal bool MatchesPartLabel(RequestHandlerBase b)
		{
			return b.GetName().ToLower() == this.Text.ToLower();
		}

		internal bool MatchesPartCode(RequestHandlerBase b)
		{
			return b.GetName().ToLower() == this.Text.ToLower();
		}

		internal bool MatchesBlockText(PersistentBase b)
		{
			// Same case-folded rule, applied to a PersistentBase name.
			return b.GetName().ToLower() == this.Text.ToLower();
		}
	}

	private sealed class CodeRecord
	{
		/// <summary>
		/// The exact text a GroupInfo's name must equal for MatchesValue to return true.
		/// </summary>
		public string Value;

		public CodeRecord()
		{
		}

		internal bool MatchesValue(GroupInfo b)
		{
			// Ordinal, case-sensitive equality on the group's name (the text of its kind).
			return b.GetName() == this.Value;
		}
	}

	private sealed class ItemMatcher
	{
		/// <summary>
		/// The seven-part shape matches the one BuildItemLabel and BuildItemLabelB take; matching
		/// reads only the first two strings.
		/// </summary>
		public ValueTuple<string, string, string[], string[], string[], string[], ValueTuple<string, double>[]> ItemTuple;

		public ItemMatcher()
		{
		}

		internal bool MatchesItemType(Annotation2 b)
		{
			// Case-folded match on Item1. MatchesItemName applies the identical rule, and a null
			// on either side throws.
			return b.ReadName().ToLower() == this.ItemTuple.Item1.ToLower();
		}

		internal bool MatchesItemName(Annotation2 b)
		{
			return b.ReadName().ToLower() == this.ItemTuple.Item1.ToLower();
		}

		internal bool MatchesItemIndex(DynamicResult32 b)
		{
			// Unlike the two methods above, this is an ordinal, case-sensitive match, and it
			// compares against Item2 rather than Item1.
			return b.GetName() == this.ItemTuple.Item2;
		}
	}

	private sealed class ElementBinder
	{
		public int Offset;

		public ElementBinder()
		{
		}

		internal WeightedEntry ProjectOffset((double, double, BuildingLevel story, BuildingElement type, int id) b)
		{
			// Copies x, y and story into a WeightedEntry, rebases id by subtracting Offset and
			// drops the element type. With Offset 100, an id of 105 becomes 5; an id below Offset
			// becomes negative.
			return new WeightedEntry(b.Item1, b.Item2, b.story, b.id - this.Offset);
		}
	}

	private sealed class LabelMatcher
	{
		/// <summary>
		/// The storage key MatchesLabel compares against; it must be set before the method runs.
		/// </summary>
		public string Label;

		public LabelMatcher()
		{
		}

		internal bool MatchesLabel(CalcItemHandle b)
		{
			// Same rule as KeyMatcher.MatchesKey: ordinal equality on GetStorageKey.
			return b.GetStorageKey() == this.Label;
		}
	}

	/// <summary>
	/// The material name a material import looks up; the model's materials are matched ignoring case
	/// (one matcher per import branch).
	/// </summary>
	private sealed class CaseInsensitiveNameFilter
	{
		/// <summary>
		/// string.Equals with OrdinalIgnoreCase accepts nulls: two nulls match, and a null against
		/// a non-null does not. So unlike the ToLower-based matchers, these methods never throw on
		/// a missing name. All four methods apply the same rule.
		/// </summary>
		public string TargetName;

		internal bool MatchesTargetNameA(ConvertedValue b)
		{
			return string.Equals(b.GetName(), TargetName, StringComparison.OrdinalIgnoreCase);
		}

		internal bool MatchesTargetNameB(ConvertedValue b)
		{
			return string.Equals(b.GetName(), TargetName, StringComparison.OrdinalIgnoreCase);
		}

		internal bool MatchesTargetNameC(ConvertedValue b)
		{
			return string.Equals(b.GetName(), TargetName, StringComparison.OrdinalIgnoreCase);
		}

		internal bool MatchesTargetNameD(ConvertedValue b)
		{
			return string.Equals(b.GetName(), TargetName, StringComparison.OrdinalIgnoreCase);
		}
	}

	private sealed class CodeMatcher
	{
		public int Code;

		public CodeMatcher()
		{
		}

		internal bool MatchesCode(StoryInfo b)
		{
			// Compares the story's GetOrder result with Code, not a name; with Code 2, only a
			// story whose order is 2 matches.
			return b.GetOrder() == this.Code;
		}
	}

	private sealed class ArgumentRecord
	{
		/// <summary>
		/// Only Item2, for the dynamic comparison, and Item5, for the case-folded name match, are
		/// read here; Item1, Item3 and Item4 are not used by these methods.
		/// </summary>
		public ValueTuple<string, object, double, object, string> TupleValue;

		public ArgumentRecord()
		{
		}

		/// <summary>
		/// Compares the registry's label, kept as string, with Item2 through a dynamic ==. The
		/// operator is chosen from Item2's run-time type, and the result is converted to bool
		/// through a cached site. If Item2 holds a string, this is ordinal, case-sensitive
		/// equality.
		/// </summary>
		internal bool MatchesTaggedValue(BodyRegistry b)
		{
			if (CallSiteCache2.IsOpen == null)
			{
				CallSiteCache2.IsOpen = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(ArgumentPairReader)));
			}
			Func<CallSite, object, bool> target = CallSiteCache2.IsOpen.Target;
			CallSite<Func<CallSite, object, bool>> arg = CallSiteCache2.IsOpen;
			if (CallSiteCache2.JoinWith == null)
			{
				CallSiteCache2.JoinWith = CallSite<Func<CallSite, string, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.Equal, typeof(ArgumentPairReader), new CSharpArgumentInfo[]
				{
					CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
					CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
				}));
			}
			return target.Invoke(arg, CallSiteCache2.JoinWith.Target.Invoke(CallSiteCache2.JoinWith, b.GetLabel(), this.TupleValue.Item2));
		}

		internal bool MatchesTaggedName(IPathSegment b)
		{
			// Lowercases both sides with the current culture; a null name or a null Item5 throws
			// NullReferenceException.
			return b.ReadName().ToLower() == this.TupleValue.Item5.ToLower();
		}
	}

	[Serializable]
	private sealed partial class DelegateCache
	{
		/// <summary>
		/// Static delegate slot with the same shape as HasLocalChildElement below. Like every field
		/// of this class, it stays null until code assigns it.
		/// </summary>
		public static Func<XNode, bool> ElementHasChild;

		/// <summary>
		/// The Rebar slots come in two shapes: ones that take a Rebar paired with a double and
		/// yield a double, and ones that build such a pair from a Rebar.
		/// </summary>
		public static Func<ValueTuple<Rebar, double>, double> MeasureFirstA;

		public static Func<ValueTuple<Rebar, double>, double> MeasureFirstB;

		public static Func<Rebar, ValueTuple<Rebar, double>> PairWithMeasure;

		public static Func<ValueTuple<Rebar, double>, double> MeasureSecondA;

		public static Func<ValueTuple<Rebar, double>, double> MeasureSecondB;

		public static Func<ValueTuple<Rebar, double>, double> MeasureThirdA;

		public static Func<Rebar, ValueTuple<Rebar, double>> PairWithMeasureB;

		public static Func<ValueTuple<Rebar, double>, double> MeasureThirdB;

		/// <summary>
		/// Turns a six-part label tuple into a single string; the tuple is read only by the
		/// delegate assigned here.
		/// </summary>
		public static Func<(string name, string number, double b, string h, double kh, string kh00), string> JoinLabelParts;

		public static Func<string, bool> IsTextA;

		public static Func<string, bool> IsTextB;

		public static Func<string, bool> IsTextC;

		public static Func<string, bool> IsTextD;

		public static Func<string, bool> IsTextE;

		public static Func<string, bool> IsTextF;

		public static Func<(string name, string number, (string name, object value)[] condition_group, (string name, object value, double dio, object area, string type)[] details, (string name, List<(string name, object value)> parameter, List<(string name, string type, string unit, double area, string area_unit, string count, double number)>)[]), string> BuildDocumentText;

		/// <summary>
		/// A long run of predicates of the same shape over (name, value) pairs. Each is its own
		/// slot, so assigning one leaves the others null.
		/// </summary>
		public static Func<(string name, object value), bool> IsTaggedA;

		public static Func<(string name, object value), bool> IsTaggedB;

		public static Func<(string name, object value), bool> IsTaggedC;

		public static Func<(string name, object value), bool> IsTaggedD;

		public static Func<(string name, object value), bool> IsTaggedE;

		public static Func<(string name, object value), bool> IsTaggedF;

		public static Func<(string name, object value), bool> IsTaggedG;

		public static Func<(string name, object value), bool> IsTaggedH;

		public static Func<(string name, object value), bool> IsTaggedI;

		public static Func<(string name, object value), bool> IsTaggedJ;

		public static Func<(string name, object value), bool> IsTaggedK;

		public static Func<(string name, object value), bool> IsTaggedL;

		public static Func<(string name, object value), bool> IsTaggedM;

		public static Func<(string name, object value), bool> IsTaggedN;

		public static Func<(string name, object value), bool> IsTaggedO;

		public static Func<(string name, object value), bool> IsTaggedP;

		public static Func<(string name, object value), bool> IsTaggedQ;

		public static Func<(string name, object value), bool> IsTaggedR;

		public static Func<(string name, object value), bool> IsTaggedS;

		public static Func<(string name, object value), bool> IsTaggedT;

		public static Func<(string name, object value), bool> IsTaggedU;

		public static Func<(string name, object value), bool> IsTaggedV;

		public static Func<(string name, object value), bool> IsTaggedW;

		public static Func<(string name, object value), bool> IsTaggedX;

		public static Func<(string name, object value), bool> IsTaggedY;

		public static Func<(string name, object value), bool> IsTaggedZ;

		public static Func<(string name, object value), bool> IsTaggedAa;

		public static Func<(string name, object value), bool> IsTaggedAb;

		public static Func<(string name, object value), bool> IsTaggedAc;

		public static Func<(string name, object value), bool> IsTaggedAd;

		public static Func<(string name, object value), bool> IsTaggedAe;

		public static Func<(string name, object value), bool> IsTaggedAf;

		public static Func<(string name, object value), bool> IsTaggedAg;

		public static Func<(string name, object value), bool> IsTaggedAh;

		public static Func<(string name, object value), bool> IsTaggedAi;

		public static Func<(string name, object value), bool> IsTaggedAj;

		public static Func<(string name, object value), bool> IsTaggedAk;

		public static Func<(string name, object value), bool> IsTaggedAl;

		public static Func<(string name, object value), bool> IsTaggedAm;

		public static Func<(string name, object value), bool> IsTaggedAn;

		public static Func<(string name, object value), bool> IsTaggedAo;

		public static Func<(string name, object value), bool> IsTaggedAp;

		public static Func<(string name, object value), bool> IsTaggedAq;

		public static Func<(string name, object value), bool> IsTaggedAr;

		public static Func<(string name, object value), bool> IsTaggedAs;

		public static Func<(string name, object value), bool> IsTaggedAt;

		public static Func<(string name, string number, string[] count_list, string[] subcount_list, string[] type_list, string[] name_list, (string name, double area)[] area_group), string> BuildItemLabel;

		public static Func<string, bool> IsTextG;

		public static Func<string, bool> IsTextH;

		public static Func<string, bool> IsTextI;

		public static Func<string, bool> IsTextJ;

		public static Func<(string name, string number, string[] count_list, string[] subcount_list, string[] type_list, string[] name_list, (string name, double area)[] area_group), string> BuildItemLabelB;

		public static Func<string, bool> IsTextK;

		public static Func<string, bool> IsTextL;

		public static Func<string, bool> IsTextM;

		public static Func<string, bool> IsTextN;

		/// <summary>
		/// Both take the tuple shape that IndexMatcher.MatchesIndex reads and return an int.
		/// </summary>
		public static Func<(string name, int number, double scale, double hatch_scale), int> KeyIndexA;

		public static Func<(string name, int number, double scale, double hatch_scale), int> KeyIndexB;

		public static Func<NamedItem3, bool> IsKeyedRecord;

		public static Func<StructuralMember, bool> IsElementSource;

		public static Func<DynamicValue, (List<Point3D> ps, IFlaggedElement 组)> ElementToPointSet;

		public static Func<StructuralMember, bool> IsElementSourceB;

		public static Func<DynamicValue, (List<Point3D> ps, ArcEntity 组)> ElementToPolylineSet;

		public static Func<RequestHandlerBase, bool> IsPartItem;

		/// <summary>
		/// PointRecordPairing turns a point record into an (id, record) pair, and PointRecordIndex
		/// reads an int back from such a pair; the B variants have the same shapes.
		/// </summary>
		public static Func<(double x, double y, BuildingLevel story, BuildingElement type, int id), (int id, (double, double, BuildingLevel story, BuildingElement type, int id))> PointRecordPairing;

		public static Func<(int id, (double x, double y, BuildingLevel story, BuildingElement type, int id)), int> PointRecordIndex;

		public static Func<(double x, double y, BuildingLevel story, BuildingElement type, int id), (int id, (double, double, BuildingLevel story, BuildingElement type, int id))> PointRecordPairingB;

		public static Func<(int id, (double x, double y, BuildingLevel story, BuildingElement type, int id)), int> PointRecordIndexB;

		public static Func<ElementGroupCalcer, bool> IsRowItem;

		public static Func<PersistentBase, bool> IsBlockItem;

		public static Func<Point3D, (double, double)> PointToXyA;

		public static Func<Point3D, (double, double)> PointToXyB;

		/// <summary>
		/// Filters groups of points keyed by an (x, y) pair, the same key type that PointToXyA and
		/// PointToXyB produce.
		/// </summary>
		public static Func<IGrouping<(double, double), Point3D>, bool> GroupByXy;

		public static Func<BuildingLevel, bool> IsPointRecord;

		public static Func<BuildingLevel, object> PointRecordKey;

		public static Func<BuildingLevel, bool> IsPointRecordB;

		public static Func<BuildingLevel, object> PointRecordKeyB;

		/// <summary>
		/// The ParsedCommand and InvocationText slots are all one-argument predicates, with each
		/// letter a separate slot.
		/// </summary>
		public static Func<ParsedCommand, bool> IsItemEntryA;

		public static Func<InvocationText, bool> IsGroupA;

		public static Func<ParsedCommand, bool> IsItemEntryB;

		public static Func<InvocationText, bool> IsGroupB;

		public static Func<ParsedCommand, bool> IsItemEntryC;

		public static Func<ParsedCommand, bool> IsItemEntryD;

		public static Func<ParsedCommand, bool> IsItemEntryE;

		public static Func<ParsedCommand, bool> IsItemEntryF;

		public static Func<ParsedCommand, bool> IsItemEntryG;

		public static Func<(string name, object value), bool> IsTaggedAu;

		public static Func<(string name, object value), bool> IsTaggedAv;

		public static Func<(string name, object value), bool> IsTaggedAw;

		public static Func<(string name, object value), bool> IsTaggedAx;

		public static Func<(string name, object value), bool> IsTaggedAy;

		public static Func<(string name, object value), bool> IsTaggedAz;

		public static Func<ParsedCommand, bool> IsItemEntryH;

		public static Func<ParsedCommand, bool> IsItemEntryI;

		public static Func<InvocationText, bool> IsGroupC;

		public static Func<ParsedCommand, bool> IsItemEntryJ;

		public static Func<InvocationText, bool> IsGroupD;

		public static Func<ParsedCommand, bool> IsItemEntryK;

		public static Func<ParsedCommand, bool> IsItemEntryL;

		public static Func<InvocationText, bool> IsGroupE;

		public static Func<ParsedCommand, bool> IsItemEntryM;

		public static Func<ParsedCommand, bool> IsItemEntryN;

		public static Func<ParsedCommand, bool> IsItemEntryO;

		public static Func<ParsedCommand, bool> IsItemEntryP;

		public static Func<ParsedCommand, bool> IsItemEntryQ;

		public static Func<InvocationText, bool> IsGroupF;

		public static Func<ParsedCommand, bool> IsItemEntryR;

		public static Func<ParsedCommand, bool> IsItemEntryS;

		public static Func<ParsedCommand, bool> IsItemEntryT;

		public static Func<ParsedCommand, bool> IsItemEntryU;

		/// <summary>
		/// These shapes line up in sequence: a StructuralMember filter, a FramePlanItem-to-(name,
		/// segment, SceneObject) projection, a projection down to the SceneObject and a SceneObject
		/// filter. The B and C groups further down repeat the same sequence.
		/// </summary>
		public static Func<StructuralMember, bool> IsSegmentSource;

		public static Func<FramePlanItem, (string, Segment3D seg, SceneObject)> SegmentSourceToNamedSegment;

		public static Func<(string, Segment3D seg, SceneObject), SceneObject> NamedSegmentToRecord;

		public static Func<SceneObject, bool> IsSegmentRecord;

		public static Func<(string name, double, double x, double y), double> MeasureTupleA;

		public static Func<(string name, double, double x, double y), double> MeasureTupleB;

		public static Func<(string name, double, double x, double y), double> MeasureTupleC;

		public static Func<StructuralMember, bool> IsSegmentSourceB;

		public static Func<DynamicValue, (List<Point3D> points, IFlaggedElement 构件)> ModelToPointSet;

		public static Func<StructuralMember, bool> IsSegmentSourceC;

		public static Func<DynamicValue, (List<Point3D> points, ArcEntity 构件)> ModelToPolylineSet;

		public static Func<Point3D, double> PointMeasureA;

		public static Func<Point3D, double> PointMeasureB;

		public static Func<Point3D, double> PointMeasureC;

		public static Func<Point3D, double> PointMeasureD;

		public static Func<Point3D, double> PointMeasureE;

		public static Func<Point3D, double> PointMeasureF;

		public static Func<Point3D, double> PointMeasureG;

		public static Func<Point3D, double> PointMeasureH;

		public static Func<Point3D, double> PointMeasureI;

		public static Func<StructuralMember, bool> IsSegmentSourceD;

		public static Func<FramePlanItem, (string, Segment3D seg, SceneObject)> SegmentSourceToNamedSegmentB;

		public static Func<(string, Segment3D seg, SceneObject), SceneObject> NamedSegmentToRecordB;

		public static Func<SceneObject, bool> IsSegmentRecordB;

		public static Func<StructuralMember, bool> IsSegmentSourceE;

		/// <summary>
		/// Like SegmentSourceToNamedSegment, but it also keeps the source FramePlanItem as a fourth
		/// element of the result.
		/// </summary>
		public static Func<FramePlanItem, (string, Segment3D seg, SceneObject, FramePlanItem)> SegmentSourceWithSource;

		public static Func<StructuralMember, bool> IsSegmentSourceF;

		public static Func<FramePlanItem, (string, Segment3D seg, SceneObject, FramePlanItem)> SegmentSourceWithSourceB;

		public static Func<StructuralMember, bool> IsSegmentSourceG;

		public static Func<FramePlanItem, (string, Segment3D seg, SceneObject)> SegmentSourceToNamedSegmentC;

		public static Func<(string, Segment3D seg, SceneObject), SceneObject> NamedSegmentToRecordC;

		public static Func<SceneObject, bool> IsSegmentRecordC;

		public static Func<ColumnDrawingBase, string> NamedElementName;

		public static Func<ColumnDrawingBase, string> NamedElementNameB;

		/// <summary>
		/// Reduce a story or a placement calculator to an int.
		/// </summary>
		public static Func<StoryInfo, int> PartCount;

		public static Func<PlacementCalcer, int> CountedItemCount;

		/// <summary>
		/// One shared instance, so instance methods such as HasLocalChildElement can serve as
		/// delegate targets without allocating a new holder each time.
		/// </summary>
		public static readonly DelegateCache Instance = new DelegateCache();

		public DelegateCache()
		{
		}

		/// <summary>
		/// Returns true only when b is an element whose very first child node is itself an element
		/// with the expected local name, which is read from StringDecoder. A leading text, comment
		/// or whitespace node makes the result false even if a matching element follows it.
		/// Namespaces are ignored, because only LocalName is compared.
		/// </summary>
		internal bool HasLocalChildElement(XNode b)
		{
			XElement xelement = b as XElement;
			if (xelement != null)
			{
				XElement xelement2 = xelement.FirstNode as XElement;
				if (xelement2 != null)
				{
					return xelement2.Name.LocalName == StringDecoder.GetString(994757254);
				}
			}
			return false;
		}
	}
}
