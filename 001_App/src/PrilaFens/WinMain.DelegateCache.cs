/*
 * Holds small projection and predicate methods that turn dictionary entries, tuples and model
 * objects into keys, coordinates, flags or string-match results, for use as delegates in LINQ
 * queries elsewhere in WinMain. Most methods return one field or a regrouped tuple of their
 * argument. A few combine fields into a number, such as a negated elevation or a coordinate sum.
 * Two methods build a selector bound to Instance and store it in a field the first time they run,
 * then reuse it on later calls. The string predicates compare against values returned by
 * StringDecoder.GetString. Some lower-case both sides, some lower-case only the input, and some
 * compare the text unchanged.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Fluent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrilaFens
{
    public partial class WinMain : RibbonWindow
    {
		private sealed partial class DelegateCache
		{
			/// <summary>
			/// The single shared instance. The selectors cached by HasSingleDistinctZ and
			/// SelectGroupItems are bound to this object's methods.
			/// </summary>
			public static readonly DelegateCache Instance = new DelegateCache();

			/// <summary>
			/// Projects a point-table entry to its dictionary key and ignores the tuple payload.
			/// GetEntryKeyAlt does the same.
			/// </summary>
			internal string GetEntryKey(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return b.Key;
			}

			/// <summary>
			/// Returns false exactly when OnlyLastThreeSet reports true for the load case's
			/// direction flags, so such cases are dropped when this is used as a Where filter.
			/// </summary>
			internal bool IsNotFlagged(KeyValuePair<string, LoadCase> b)
			{
				return !b.Value.GetDirectionFlags().OnlyLastThreeSet();
			}

			internal LoadCase GetEntryValue(KeyValuePair<string, LoadCase> b)
			{
				return b.Value;
			}

			/// <summary>
			/// Reads LoadCase.Name. The dictionary key is not consulted, so the result may differ
			/// from the key the case was stored under.
			/// </summary>
			internal string GetNodeName(LoadCase b)
			{
				return b.Name;
			}

			/// <summary>
			/// Returns the second double of an (int, double, double) value. For example, ("A", (2,
			/// 1.5, 7.0)) gives 7.0.
			/// </summary>
			internal double GetThirdValue(KeyValuePair<string, (int, double, double)> b)
			{
				return b.Value.Item3;
			}

			/// <summary>
			/// X of the Point3D held in Item2. GetPointXForEntry returns the same value as a
			/// separate method.
			/// </summary>
			internal double GetPointXForKey(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return b.Value.Item2.X;
			}

			internal double GetPointXForEntry(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return b.Value.Item2.X;
			}

			/// <summary>
			/// Y of the stored point. GetPointYForEntry returns the same value.
			/// </summary>
			internal double GetPointYForKey(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return b.Value.Item2.Y;
			}

			internal double GetPointYForEntry(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return b.Value.Item2.Y;
			}

			/// <summary>
			/// Pairs the point's Z with the Item3 label, so an ordering on elevation keeps each
			/// label with its height.
			/// </summary>
			internal (double, string) PairZWithLabel(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return (b.Value.Item2.Z, b.Value.Item3);
			}

			/// <summary>
			/// True only when every point in Item2 has the same Z. Z values 3, 3, 3 leave one
			/// distinct value and give true, while 3, 3, 4 give false. An empty list has zero
			/// distinct values and gives false. Distinct uses exact double equality, so 3.0 and
			/// 3.0000001 count as different. The Z selector is created on the first call and stored
			/// in PointZSelector for reuse.
			/// </summary>
			internal bool HasSingleDistinctZ((string, List<Point3D>, string, double, string, string) b)
			{
				return b.Item2.Select(PointZSelector ?? (PointZSelector = new Func<Point3D, double>(Instance.GetZ2))).Distinct().Count() == 1;
			}

			internal double GetZ2(Point3D b)
			{
				return b.Z;
			}

			/// <summary>
			/// Yields two XYZ triples, start point then end point of the LineMember in Item4.
			/// GetStartPoint and GetEndPoint are each called three times, once per coordinate.
			/// </summary>
			internal IEnumerable<(double, double, double)> GetEndpointTuples((string, string, int, LineMember, string, double, string, string) b)
			{
				return new (double, double, double)[]
				{
					(b.Item4.GetStartPoint().X, b.Item4.GetStartPoint().Y, b.Item4.GetStartPoint().Z),
					(b.Item4.GetEndPoint().X, b.Item4.GetEndPoint().Y, b.Item4.GetEndPoint().Z)
				};
			}

			/// <summary>
			/// The Select is deferred, so the list is read when the result is enumerated, not when
			/// this method returns.
			/// </summary>
			internal IEnumerable<(double, double, double)> ToXyzTuples((string, List<Point3D>, string, double, string, string) b)
			{
				return b.Item2.Select(point => (point.X, point.Y, point.Z));
			}

			internal string GetEntryKeyAlt(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return b.Key;
			}

			/// <summary>
			/// Deferred as well. It yields one (Name, Item2) pair per entry, in list order.
			/// </summary>
			internal IEnumerable<(string, int)> GetNameCountPairs(List<(LoadCase, int, double, double, double, double, double, double)> b)
			{
				return b.Select(entry => (entry.Item1.Name, entry.Item2));
			}

			/// <summary>
			/// Magnitude of Item7, so -12.5 and 12.5 compare equal when ranking.
			/// </summary>
			internal double GetAbsItem7((string, (LoadCase, int, double, double, double, double, double, double)) b)
			{
				return Math.Abs(b.Item2.Item7);
			}

			internal double GetAbsItem7Alt((string, (LoadCase, int, double, double, double, double, double, double)) b)
			{
				return Math.Abs(b.Item2.Item7);
			}

			/// <summary>
			/// Reads Item8, the last double of the inner tuple, and returns its absolute value.
			/// </summary>
			internal double GetAbsRestItem1((string, (LoadCase, int, double, double, double, double, double, double)) b)
			{
				return Math.Abs(b.Item2.Item8);
			}

			internal double GetAbsRestItem1Alt((string, (LoadCase, int, double, double, double, double, double, double)) b)
			{
				return Math.Abs(b.Item2.Item8);
			}

			/// <summary>
			/// Returns the Point3D itself rather than a copy of its coordinates.
			/// </summary>
			internal Point3D GetPointValue(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return b.Value.Item2;
			}

			/// <summary>
			/// Returns the list as an IEnumerable, which suits SelectMany flattening across all
			/// dictionary entries. The returned object is the stored list itself.
			/// </summary>
			internal IEnumerable<(LoadCase, int, double, double, double, double, double, double)> GetListValue(KeyValuePair<string, List<(LoadCase, int, double, double, double, double, double, double)>> b)
			{
				return b.Value;
			}

			internal (string, int) ToNameCountPair((LoadCase, int, double, double, double, double, double, double) b)
			{
				return (b.Item1.Name, b.Item2);
			}

			internal IEnumerable<(LoadCase, int, double, double, double, double, double, double)> GetListValueAlt(KeyValuePair<string, List<(LoadCase, int, double, double, double, double, double, double)>> b)
			{
				return b.Value;
			}

			/// <summary>
			/// Keeps the LoadCase and int, then places Item8 before Item6. The two doubles
			/// therefore swap relative order compared with the source tuple.
			/// </summary>
			internal (LoadCase, int, double, double) ToReducedTuple((LoadCase, int, double, double, double, double, double, double) b)
			{
				return (b.Item1, b.Item2, b.Item8, b.Item6);
			}

			/// <summary>
			/// Maps a (Z, label) pair to -Z. For example, (4.2, "L1") gives -4.2, so an ascending
			/// sort on this key lists the highest Z first.
			/// </summary>
			internal double NegateFirst((double, string) b)
			{
				return -b.Item1;
			}

			internal double GetThirdItem((string, Point3D, double) b)
			{
				return b.Item3;
			}

			/// <summary>
			/// Negated Z of the entry's point. With Z values 3 and 7, this yields -3 and -7, so an
			/// ascending sort places the Z = 7 entry first.
			/// </summary>
			internal double GetNegatedZ(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return -b.Value.Item2.Z;
			}

			/// <summary>
			/// Drops Z and keeps the plan coordinates (X, Y).
			/// </summary>
			internal (double, double) ToXyTuple(Point3D b)
			{
				return (b.X, b.Y);
			}

			/// <summary>
			/// Type test that also accepts any class derived from ArgumentPairReader.
			/// </summary>
			internal bool IsWsNode(ScenarioCommandBase b)
			{
				return b is ArgumentPairReader;
			}

			internal double GetThirdValueAlt(KeyValuePair<string, (int, double, double)> b)
			{
				return b.Value.Item3;
			}

			/// <summary>
			/// Predicate for Column entries whose value reports IsFlagG. It is paired with GetKeyG
			/// to collect the matching keys.
			/// </summary>
			internal bool HasFlagG(KeyValuePair<string, Column> b)
			{
				return b.Value.IsFlagG();
			}

			internal string GetKeyG(KeyValuePair<string, Column> b)
			{
				return b.Key;
			}

			internal bool HasFlagGAlt(KeyValuePair<string, Column> b)
			{
				return b.Value.IsFlagG();
			}

			internal string GetKeyGAlt(KeyValuePair<string, Column> b)
			{
				return b.Key;
			}

			/// <summary>
			/// Only Item3 is lower-cased. The decoded value is compared as returned, with ordinal
			/// equality.
			/// </summary>
			internal bool MatchesItem3((string, string, string, double, double, double) b)
			{
				return b.Item3.ToLower() == StringDecoder.GetString(994810737);
			}

			/// <summary>
			/// Returns the leading double of the nested pair and ignores the inner five-tuple.
			/// </summary>
			internal double GetFirstItem((double, (string, double, double, double, double)) b)
			{
				return b.Item1;
			}

			/// <summary>
			/// Returns the first double of the nine-element record, which sits at Item3. GetItem3B
			/// through GetItem3D return the same value.
			/// </summary>
			internal double GetItem3A((string, string, double, double, double, double, double, double, double) b)
			{
				return b.Item3;
			}

			internal double GetItem3B((string, string, double, double, double, double, double, double, double) b)
			{
				return b.Item3;
			}

			internal double GetItem3C((string, string, double, double, double, double, double, double, double) b)
			{
				return b.Item3;
			}

			internal double GetItem3D((string, string, double, double, double, double, double, double, double) b)
			{
				return b.Item3;
			}

			internal double GetItem6((string, int, double, string, double, double, string, double, string, double, string, string) b)
			{
				return b.Item6;
			}

			/// <summary>
			/// Reads Item8 of the twelve-element record. GetRestItem3 reads Item10, and GetItem6
			/// reads Item6.
			/// </summary>
			internal double GetRestItem1((string, int, double, string, double, double, string, double, string, double, string, string) b)
			{
				return b.Item8;
			}

			internal double GetRestItem3((string, int, double, string, double, double, string, double, string, double, string, string) b)
			{
				return b.Item10;
			}

			internal bool HasFlagO(KeyValuePair<string, Column> b)
			{
				return b.Value.IsFlagO();
			}

			internal string GetKeyO(KeyValuePair<string, Column> b)
			{
				return b.Key;
			}

			/// <summary>
			/// Both sides are lower-cased with the current culture, so "ABC" and "abc" match. A
			/// null input throws a NullReferenceException at ToLower. IsTokenMatch12 requests the
			/// same decoder id as this method.
			/// </summary>
			internal bool IsTokenMatch1(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810628).ToLower();
			}

			internal bool IsTokenMatch2(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810645).ToLower();
			}

			internal bool IsTokenMatch3(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810667).ToLower();
			}

			internal bool IsTokenMatch4(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810681).ToLower();
			}

			internal bool IsTokenMatch5(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810831).ToLower();
			}

			internal bool IsTokenMatch6(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810819).ToLower();
			}

			internal bool IsTokenMatch7(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810839).ToLower();
			}

			internal bool IsTokenMatch8(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810859).ToLower();
			}

			internal bool IsTokenMatch9(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810879).ToLower();
			}

			internal bool IsTokenMatch10(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810866).ToLower();
			}

			internal bool IsTokenMatch11(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810754).ToLower();
			}

			/// <summary>
			/// Accepts b only when it is a DynamicValue, IsCapped is true, its finish IsActive, its
			/// primary key is an ArcEntity, and InitialState is non-null. The &amp;&amp; operators
			/// short-circuit, so a non-DynamicValue fails at the first test and no further calls
			/// are made.
			/// </summary>
			internal bool IsQualifiedElement(StructuralMember b)
			{
				DynamicValue value = b as DynamicValue;
				return value != null && value.IsCapped() && value.GetFinish().IsActive() && b.GetPrimaryKey() is ArcEntity && b.InitialState != null;
			}

			/// <summary>
			/// Scores an element by x0 + y0 + x1 + y1 of its first two points. For example, points
			/// (1, 2) and (3, 4) give 10. GetPointList must return at least two points.
			/// </summary>
			internal (DynamicValue, double) ToScoredElement(DynamicValue b)
			{
				return (b, b.GetPointList()[0].X + b.GetPointList()[0].Y + b.GetPointList()[1].X + b.GetPointList()[1].Y);
			}

			/// <summary>
			/// Reads the score back from the pair built by ToScoredElement, for ordering.
			/// </summary>
			internal double GetScore((DynamicValue, double) b)
			{
				return b.Item2;
			}

			internal bool HasFlagOAlt(KeyValuePair<string, Column> b)
			{
				return b.Value.IsFlagO();
			}

			internal string GetKeyOAlt(KeyValuePair<string, Column> b)
			{
				return b.Key;
			}

			internal bool IsTokenMatch12(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810628).ToLower();
			}

			internal bool IsTokenMatch13(string b)
			{
				return b.ToLower() == StringDecoder.GetString(994810768).ToLower();
			}

			/// <summary>
			/// Rejects only null and "". A whitespace-only string counts as non-empty.
			/// </summary>
			internal bool IsNonEmpty(string b)
			{
				return b != null && b != string.Empty;
			}

			internal string GetItem4((string, string, string, string) b)
			{
				return b.Item4;
			}

			/// <summary>
			/// Lower-cases Item3 only and compares it ordinally with the decoded value.
			/// </summary>
			internal bool MatchesItem3Token((string, string, string, string, string, List<string>) b)
			{
				return b.Item3.ToLower() == StringDecoder.GetString(994810787);
			}

			internal string GetItem1((string, string, string, string, string, List<string>) b)
			{
				return b.Item1;
			}

			/// <summary>
			/// Keeps Item5 together with its string list in Item6, for later expansion.
			/// </summary>
			internal (string, List<string>) ToItem5Item6((string, string, string, string, string, List<string>) b)
			{
				return (b.Item5, b.Item6);
			}

			internal (string, string) ToItem5Item3((string, string, string, string, string, string, string, string, string, double, double, double, double, double, double) b)
			{
				return (b.Item5, b.Item3);
			}

			internal string GetItem2Text((string, string) b)
			{
				return b.Item2;
			}

			internal double GetItem5Value((string[], string, double, double, double, Point2D) b)
			{
				return b.Item5;
			}

			internal string GetRestItem1Text((string, string, string, string, string, double, double, string, double, double, double, double, double, double) b)
			{
				return b.Item8;
			}

			/// <summary>
			/// Reorders the tuple into (name, array), the shape ExpandItems takes.
			/// </summary>
			internal (string, string[]) SwapItems((string[], string, double, double, double, Point2D) b)
			{
				return (b.Item2, b.Item1);
			}

			/// <summary>
			/// One LayerNameBuilder is created per input, and each array element is passed through
			/// BuildLayerPair. The Select is deferred, so the builder stays referenced by the
			/// delegate until enumeration, and builders from different inputs share no state.
			/// </summary>
			internal IEnumerable<(string, string)> ExpandItems((string, string[]) b)
			{
				LayerNameBuilder builder = new LayerNameBuilder();
				builder.Groups = b;
				return builder.Groups.Item2.Select(new Func<string, (string, string)>(builder.BuildLayerPair));
			}

			internal string GetFirstText((string, string) b)
			{
				return b.Item1;
			}

			/// <summary>
			/// True for groups with two or more members. Count() walks the whole group.
			/// </summary>
			internal bool HasDuplicateGroup(IGrouping<string, (string, string)> b)
			{
				return b.Count() > 1;
			}

			/// <summary>
			/// Re-emits each pair through CopyPair. The selector is created on the first call and
			/// stored in PairIdentitySelector for reuse.
			/// </summary>
			internal IEnumerable<(string, string)> SelectGroupItems(IGrouping<string, (string, string)> b)
			{
				return b.Select(PairIdentitySelector ?? (PairIdentitySelector = new Func<(string, string), (string, string)>(Instance.CopyPair)));
			}

			internal (string, string) CopyPair((string, string) b)
			{
				return (b.Item1, b.Item2);
			}

			/// <summary>
			/// True only when the CSiAPIv1 load case type is ResponseSpectrum.
			/// </summary>
			internal bool IsLoadCaseType4(KeyValuePair<string, LoadCase> b)
			{
				return b.Value.GetLoadCaseType() == CSiAPIv1.eLoadCaseType.ResponseSpectrum;
			}

			internal string GetKeyNg(KeyValuePair<string, LoadCase> b)
			{
				return b.Key;
			}

			/// <summary>
			/// Same IsFlagO test as HasFlagO. GetKeyNi is the matching key projection.
			/// </summary>
			internal bool HasFlagOB(KeyValuePair<string, Column> b)
			{
				return b.Value.IsFlagO();
			}

			internal string GetKeyNi(KeyValuePair<string, Column> b)
			{
				return b.Key;
			}

			/// <summary>
			/// Takes the three leading strings of the ten-element record. ToTripleB and ToTripleC
			/// return the same triple.
			/// </summary>
			internal (string, string, string) ToTripleA((string, string, string, string, int, LineMember, double, double, double, List<(string, string)>) b)
			{
				return (b.Item1, b.Item2, b.Item3);
			}

			internal string GetItem3Text((string, string, string, string, string, string, double, double, double, double, double, double) b)
			{
				return b.Item3;
			}

			/// <summary>
			/// Returns the six trailing doubles, Item7 to Item12, in their original order.
			/// </summary>
			internal (double, double, double, double, double, double) ToSixDoubles((string, string, string, string, string, string, double, double, double, double, double, double) b)
			{
				return (b.Item7, b.Item8, b.Item9, b.Item10, b.Item11, b.Item12);
			}

			internal (string, string, string) ToTripleB((string, string, string, string, int, LineMember, double, double, double, List<(string, string)>) b)
			{
				return (b.Item1, b.Item2, b.Item3);
			}

			internal string GetFirstText2((string, string) b)
			{
				return b.Item1;
			}

			internal string GetKeyNo(KeyValuePair<string, LoadCase> b)
			{
				return b.Key;
			}

			internal bool HasFlagOC(KeyValuePair<string, Column> b)
			{
				return b.Value.IsFlagO();
			}

			internal string GetKeyNq(KeyValuePair<string, Column> b)
			{
				return b.Key;
			}

			internal (string, string, string) ToTripleC((string, string, string, string, int, LineMember, double, double, double, List<(string, string)>) b)
			{
				return (b.Item1, b.Item2, b.Item3);
			}

			internal string GetItem2Text2((string, string, string, double, double, double, double, double, double) b)
			{
				return b.Item2;
			}

			internal string GetKeyNt(KeyValuePair<string, LoadCase> b)
			{
				return b.Key;
			}

			internal bool HasFlagOD(KeyValuePair<string, Column> b)
			{
				return b.Value.IsFlagO();
			}

			internal string GetKeyNv(KeyValuePair<string, Column> b)
			{
				return b.Key;
			}

			/// <summary>
			/// Reads Item9, the third of the six trailing doubles.
			/// </summary>
			internal double GetRestItem2((string, string, string, string, string, string, double, double, double, double, double, double) b)
			{
				return b.Item9;
			}

			internal bool HasFlagGB(KeyValuePair<string, Column> b)
			{
				return b.Value.IsFlagG();
			}

			internal string GetNameText((string, int, double, string, string, double, double, double, double, double, double, double) b)
			{
				return b.Item1;
			}

			/// <summary>
			/// Extracts (Item2, Item3). GetDoubleItem2 and GetIntItem1 read these two values back
			/// out.
			/// </summary>
			internal (int, double) ToIntDoublePair((string, int, double, string, string, double, double, double, double, double, double, double) b)
			{
				return (b.Item2, b.Item3);
			}

			internal double GetDoubleItem2((int, double) b)
			{
				return b.Item2;
			}

			internal int GetIntItem1((int, double) b)
			{
				return b.Item1;
			}

			internal string GetItem5Text((string, int, double, string, string, double, double, double, double, double, double, double) b)
			{
				return b.Item5;
			}

			/// <summary>
			/// True when the lower-cased Item5 differs from the lower-cased decoded value. A null
			/// Item5 throws at ToLower.
			/// </summary>
			internal bool IsItem5NotMatch((string, int, double, string, string, double, double, double, double, double, double, double) b)
			{
				return b.Item5.ToLower() != StringDecoder.GetString(994810804).ToLower();
			}

			internal string GetItem4Text((string, int, double, string, string, double, double, double, double, double, double, double) b)
			{
				return b.Item4;
			}

			/// <summary>
			/// Uses exact comparison with string.Empty, so a null Item3 gives false.
			/// </summary>
			internal bool HasEmptyItem3(KeyValuePair<string, (bool, Point3D, string, string)> b)
			{
				return b.Value.Item3 == string.Empty;
			}

			/// <summary>
			/// True when the primary key is a NodeMerger, including derived types.
			/// </summary>
			internal bool IsPlainTgw(StructuralMember b)
			{
				return b.GetPrimaryKey() is NodeMerger;
			}

			/// <summary>
			/// Leaves the label empty and builds a Segment3D from StartPoint to EndPoint. The
			/// primary key is kept as the third item.
			/// </summary>
			internal (string, Segment3D, SceneObject) ToSegmentTuple(FramePlanItem b)
			{
				return (string.Empty, new Segment3D(b.StartPoint, b.EndPoint), b.GetPrimaryKey());
			}

			/// <summary>
			/// Type test on the entity. Derived MultilineText types also pass.
			/// </summary>
			internal bool IsMultilineText(Entity b)
			{
				return b is MultilineText;
			}

			/// <summary>
			/// Reports whether HasZ is set in the load case's direction flags.
			/// </summary>
			internal bool HasAuxZ(KeyValuePair<string, LoadCase> b)
			{
				return b.Value.GetDirectionFlags().HasZ();
			}

			/// <summary>
			/// Compares the section name with case-sensitive, ordinal string equality.
			/// </summary>
			internal bool IsOhgMatch1(ScriptSection b)
			{
				return b.name == StringDecoder.GetString(994810433);
			}

			/// <summary>
			/// Lower-cases the title before comparing, unlike the IsEniExact predicates.
			/// IsEniMatch5 requests the same decoder id.
			/// </summary>
			internal bool IsEniMatch1(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810479);
			}

			internal bool IsEniMatch2(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810464);
			}

			internal bool IsEniMatch3(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810484);
			}

			internal bool IsEniMatch4(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810373);
			}

			/// <summary>
			/// Same kind of exact name test as IsOhgMatch1, against a different decoded value.
			/// </summary>
			internal bool IsOhgMatch2(ScriptSection b)
			{
				return b.name == StringDecoder.GetString(994810391);
			}

			internal bool IsEniMatch5(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810479);
			}

			internal bool IsEniMatch6(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810406);
			}

			internal bool IsEniMatch7(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810421);
			}

			internal bool IsEniMatch8(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810568);
			}

			internal bool IsEniMatch9(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810591);
			}

			internal bool IsEniMatch10(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810578);
			}

			internal bool IsEniMatch11(ReportLine b)
			{
				return b.title.ToLower() == StringDecoder.GetString(994810623);
			}

			/// <summary>
			/// Third section-name predicate. It is compared case-sensitively like the other
			/// IsOhgMatch methods.
			/// </summary>
			internal bool IsOhgMatch3(ScriptSection b)
			{
				return b.name == StringDecoder.GetString(994810510);
			}

			/// <summary>
			/// Compares the title unchanged, so letter case must match. Several IsEniExact
			/// predicates request the same decoder id and therefore accept the same titles.
			/// </summary>
			internal bool IsEniExact1(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810521);
			}

			internal bool IsEniExact2(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810514);
			}

			internal bool IsEniExact3(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810533);
			}

			internal bool IsEniExact4(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810556);
			}

			internal bool IsEniExact5(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810551);
			}

			internal bool IsEniExact6(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810521);
			}

			internal bool IsEniExact7(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811214);
			}

			internal bool IsEniExact8(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811229);
			}

			internal bool IsEniExact9(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811220);
			}

			internal bool IsEniExact10(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811247);
			}

			internal bool IsEniExact11(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810521);
			}

			internal bool IsEniExact12(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811214);
			}

			internal bool IsEniExact13(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811229);
			}

			internal bool IsEniExact14(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811220);
			}

			internal bool IsEniExact15(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811232);
			}

			/// <summary>
			/// Another exact title test. Every IsEniExact method follows the same pattern and
			/// differs only in the id passed to StringDecoder.GetString.
			/// </summary>
			internal bool IsEniExact16(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811146);
			}

			internal bool IsEniExact17(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810521);
			}

			internal bool IsEniExact18(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811154);
			}

			internal bool IsEniExact19(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811168);
			}

			internal bool IsEniExact20(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811229);
			}

			internal bool IsEniExact21(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811220);
			}

			internal bool IsEniExact22(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811190);
			}

			internal bool IsEniExact23(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811357);
			}

			internal bool IsEniExact24(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811372);
			}

			internal bool IsEniExact25(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810514);
			}

			internal bool IsEniExact26(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810533);
			}

			internal bool IsEniExact27(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810556);
			}

			internal bool IsEniExact28(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810551);
			}

			internal bool IsEniExact29(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810521);
			}

			/// <summary>
			/// Exact title test. IsEniExact43 requests the same id.
			/// </summary>
			internal bool IsEniExact30(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811389);
			}

			internal bool IsEniExact31(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810514);
			}

			internal bool IsEniExact32(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810533);
			}

			internal bool IsEniExact33(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811276);
			}

			internal bool IsEniExact34(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811264);
			}

			/// <summary>
			/// Pairs an enum value with its ToString text. A defined member yields its name, while
			/// an undefined numeric value yields the number as text.
			/// </summary>
			internal (Text.alignmentType, string) ToAlignmentPair1(Text.alignmentType b)
			{
				return (b, b.ToString());
			}

			internal bool IsEniExact35(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811280);
			}

			internal bool IsEniExact36(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994807373);
			}

			internal bool IsEniExact37(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811303);
			}

			internal bool IsEniExact38(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810959);
			}

			internal bool IsEniExact39(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810972);
			}

			internal bool IsEniExact40(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810991);
			}

			internal bool IsEniExact41(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810976);
			}

			internal bool IsEniExact42(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810521);
			}

			internal bool IsEniExact43(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811389);
			}

			internal bool IsEniExact44(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810514);
			}

			internal bool IsEniExact45(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810533);
			}

			internal bool IsEniExact46(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811276);
			}

			internal bool IsEniExact47(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811264);
			}

			/// <summary>
			/// Same mapping as ToAlignmentPair1.
			/// </summary>
			internal (Text.alignmentType, string) ToAlignmentPair2(Text.alignmentType b)
			{
				return (b, b.ToString());
			}

			internal bool IsEniExact48(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994811280);
			}

			internal bool IsEniExact49(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810959);
			}

			internal bool IsEniExact50(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810976);
			}

			/// <summary>
			/// Fourth section-name predicate, using case-sensitive ordinal equality.
			/// </summary>
			internal bool IsOhgMatch4(ScriptSection b)
			{
				return b.name == StringDecoder.GetString(994810992);
			}

			/// <summary>
			/// Exact title test against its own decoder id.
			/// </summary>
			internal bool IsEniExact51(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994826535);
			}

			internal bool IsEniExact52(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994826559);
			}

			internal bool IsEniExact53(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810905);
			}

			internal bool IsEniExact54(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810926);
			}

			internal bool IsEniExact55(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810514);
			}

			internal bool IsEniExact56(ReportLine b)
			{
				return b.title == StringDecoder.GetString(994810533);
			}

			internal bool IsEniExact57(ReportLine b)
			{
				// The last exact title predicate. It compares the title unchanged, as the others
				// in this group do.
				return b.title == StringDecoder.GetString(994810556);
			}
		}
	}

}
