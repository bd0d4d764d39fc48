using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

internal sealed partial class ArgumentPairReader {
	/// <summary>
	/// The cached lambdas of the reader that no other file holds, each written from the query that uses it.
	/// </summary>
	private sealed partial class DelegateCache
	{
		/// <summary>A plan position shared by exactly two corners (a vertical face has two such).</summary>
		internal bool HasTwoPoints(IGrouping<(double X, double Y), Point3D> b)
		{
			return b.Count() == 2;
		}

		/// <summary>Stories are visited in their order.</summary>
		internal int GetCountA(StoryInfo b)
		{
			return b.GetOrder();
		}

		/// <summary>A located point keyed by its divider index (Item5); the area goes to the point with the greatest key.</summary>
		internal (int, (double, double, BuildingLevel, BuildingElement, int)) KeyByItem5((double, double, BuildingLevel, BuildingElement, int) b)
		{
			return (b.Item5, b);
		}

		internal int GetKey((int, (double, double, BuildingLevel, BuildingElement, int)) b)
		{
			return b.Item1;
		}

		/// <summary>The same keying for the foundation mats.</summary>
		internal (int, (double, double, BuildingLevel, BuildingElement, int)) PairByIndex((double, double, BuildingLevel, BuildingElement, int) b)
		{
			return (b.Item5, b);
		}

		internal int GetPairKey((int, (double, double, BuildingLevel, BuildingElement, int)) b)
		{
			return b.Item1;
		}

		/// <summary>The name of the column a text row belongs to.</summary>
		internal string GetFirstLabel((string, string, double, string, double, string) b)
		{
			return b.Item1;
		}

		// The property tests of the section reader: each Any(...) is paired with a Where(...) that reads
		// the same property, and one of the two is written out in the reader; the other is the same key
		// (the handle, parent, code, result and offset properties of ArgumentPairReader.AnalysisImport.cs; ReportRowBuilder and
		// DynamicRecordExporter write them under the same keys). The parent of a plain term section (Key4)
		// has no pair: ReportRowBuilder writes every section's parent status under this key.
		internal bool MatchesPropertyKey4((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757962);
		}

		internal bool MatchesPropertyKey5((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757979);
		}

		internal bool MatchesPropertyKey6((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757994);
		}

		internal bool MatchesPropertyKey9((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757979);
		}

		internal bool MatchesPropertyKey10((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757893);
		}

		internal bool MatchesPropertyKey13((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757893);
		}

		internal bool MatchesPropertyKey20((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758101);
		}

		// The ratio of a column section (NTColumn's fourth argument, LeftCalc): DynamicRecordExporter writes LeftCalc
		// under this key in the record's last row, as it writes RightCalc (the offset read just below) under 994758101.
		internal bool MatchesPropertyKey18((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758085);
		}

		internal bool MatchesPropertyKey19((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758085);
		}

		// The group and display-mode properties of a column section, under the keys DynamicRecordExporter writes them.
		internal bool MatchesPropertyKey21((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758141);
		}

		internal bool MatchesPropertyKey22((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758141);
		}

		internal bool MatchesPropertyKey23((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758029);
		}

		internal bool MatchesPropertyKey24((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758029);
		}

		// The expected-name property of a section (ReportRowBuilder writes expected.GetLabel() under this key)
		// and a summary's weight and enabled flag (written under these keys beside its name).
		internal bool MatchesPropertyKey7((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758010);
		}

		internal bool MatchesPropertyKey8((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758010);
		}

		internal bool MatchesPropertyKey11((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758010);
		}

		internal bool MatchesPropertyKey12((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758010);
		}

		internal bool MatchesPropertyKey14((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757928);
		}

		internal bool MatchesPropertyKey15((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757928);
		}

		internal bool MatchesPropertyKey16((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757945);
		}

		internal bool MatchesPropertyKey17((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757945);
		}

		// The name of a detail row: the brace pass below spells the same Select out as row => row.Item1.
		internal string GetSourceLabel((string, string, string[], string[], string[], string[], (string, double)[]) b)
		{
			return b.Item1;
		}

		// The model-text sections of the two importers: ImportGeometry (ArgumentPairReader.GeometryFile.cs) finds the program section by
		// this name, where the load importer checks the same header, and the load importer finds the units section by this
		// name, where ImportGeometry takes the same length unit from the row named here.
		internal bool MatchesModeA(ParsedCommand b)
		{
			return b.Name == StringDecoder.GetString(994758018);
		}

		internal bool MatchesModeE(ParsedCommand b)
		{
			return b.Name == StringDecoder.GetString(994811516);
		}

		internal bool MatchesStateB(InvocationText b)
		{
			return b.name == StringDecoder.GetString(994811405);
		}

		// The frame section a beam falls back to when its own section name matches none: MatchSegmentBounds
		// (ArgumentPairReader.SectionMatching.cs) looks the same frame sections up by this name for an empty or "none" section.
		internal bool MatchesTypeName(NamedItem3 b)
		{
			return b.GetName() == StringDecoder.GetString(994825198);
		}

		// The six option flags of a table column (ElementSchema's first..sixth, ElementFlag's Option1..6): the importer spells
		// the fourth token out inline, and SensitivityReport.BuildReport writes the same six flags as these tokens in the same
		// order (its fourth is that very token).
		internal bool MatchesUpperToken1(string b)
		{
			return b.ToUpper() == StringDecoder.GetString(994826535);
		}

		internal bool MatchesUpperToken2(string b)
		{
			return b.ToUpper() == StringDecoder.GetString(994757274);
		}

		internal bool MatchesUpperToken3(string b)
		{
			return b.ToUpper() == StringDecoder.GetString(994757294);
		}

		internal bool MatchesUpperToken4(string b)
		{
			return b.ToUpper() == StringDecoder.GetString(994757282);
		}

		internal bool MatchesUpperToken5(string b)
		{
			return b.ToUpper() == StringDecoder.GetString(994757302);
		}

		// The fourth flag of a combination row (its fifth field): the brace pass below spells the same Any out on the same field.
		internal bool MatchesExactValue4(string b)
		{
			return b == StringDecoder.GetString(994824017);
		}

		// The two texts of a summary's item line after its factor: ReportRowBuilder writes the line as phase, type, value,
		// factor (994757656), then the spec label and the offset-item/load-case label under these keys, then the magnitude
		// (994799309); the reader's tuple keeps that order (FourthText, FifthText, SecondValue).
		internal bool MatchesTag1((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757650);
		}

		internal bool MatchesTag2((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757667);
		}

		// The magnitude of a summary's item line: after the factor, the only number the line carries.
		internal bool MatchesTag3((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994799309);
		}

		// A group header's name: the header line is known by this key in its first pair, and the section
		// reader takes the group's name from the same key (ArgumentPairReader.AnalysisImport.cs, summaries).
		internal bool MatchesTag4((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757908);
		}

		// The second element set of the structure pass: AssignRegionLabels (ArgumentPairReader.SectionMatching.cs) selects the same
		// pair (points, primary key as ArcEntity) from the same members, as the first set's select just above it does.
		internal (List<Point3D>, ArcEntity) SplitPointsWithType(DynamicValue b)
		{
			return (new List<Point3D>(b.GetPointList()), (ArcEntity)b.GetPrimaryKey());
		}

		// A corner's story offset (its level index relative to the arc's story); the arc moves to the story at the
		// greatest offset of its corners (StoryInfo.GetAncestor), the cached Func<corner, int> CountedItemCount.
		internal int GetCountB(PlacementCalcer b)
		{
			return b.GetStoryOffset();
		}

		// The handle, parent, expected-name and result properties of the remaining section kinds: each Any/Where pair
		// reads the same property that the sibling kinds of ArgumentPairReader.AnalysisImport.cs spell out inline (the handle code
		// 994757979, the parent 994757962, the expected name 994758010 of ExpectedNamed, the result 994757893 of
		// PrimaryItems).
		internal bool MatchesPropertyKey1((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757979);
		}

		internal bool MatchesPropertyKey2((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757979);
		}

		internal bool MatchesPropertyKey3((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757962);
		}

		internal bool MatchesPropertyKey25((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758010);
		}

		internal bool MatchesPropertyKey26((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994758010);
		}

		internal bool MatchesPropertyKey27((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757979);
		}

		internal bool MatchesPropertyKey28((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757979);
		}

		internal bool MatchesPropertyKey29((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757893);
		}

		internal bool MatchesPropertyKey30((string, object) b)
		{
			return b.Item1 == StringDecoder.GetString(994757893);
		}

		// The two element sets of the structure pass (IsNotFlagged: the floor elements cast to IFlaggedElement; IsFlagged:
		// the ones SplitPointsWithType casts to ArcEntity): both are cast to DynamicValue after the filter, as WinMain's
		// IsRebarItem tests b is DynamicValue && b.GetPrimaryKey() is ArcEntity.
		internal bool IsNotFlagged(StructuralMember b)
		{
			return b is DynamicValue && b.GetPrimaryKey() is IFlaggedElement;
		}

		internal bool IsFlagged(StructuralMember b)
		{
			return b is DynamicValue && b.GetPrimaryKey() is ArcEntity;
		}

		// The fallback section of a floor area whose name matches none: the wall-panel loop beside it falls back the same
		// way to the section of this name (ArgumentPairReader.GeometryImport.cs), and MatchSegmentBounds to the frame section of it.
		internal bool MatchesKindName(RequestHandlerBase b)
		{
			return b.GetName() == StringDecoder.GetString(994825198);
		}

		// The levels ResolveStackPoint makes are of the default cell kind, and it finds one again by its value
		// (ElevationFilter reads BuildingLevel.DynamicValue); the kind is read as AnnotationToolCommand.FindMatchingEntry
		// reads it, and the levels are visited by that value.
		internal bool EvaluateDynamicFlag(BuildingLevel b)
		{
			return b.ReadValue(BuildingLevel.DynamicFlagKey) is CalcConvertedValue kind && kind.CellKind == CalcCellKind.Default;
		}

		internal double GetDynamicAttribute(BuildingLevel b)
		{
			return b.ReadValue(BuildingLevel.DynamicValue);
		}

		// ImportGeometry's (ArgumentPairReader.GeometryFile.cs) sections and rows whose names no first-commit code holds: neither
		// importer spells them out and nothing writes this text, so each filter takes its section or row by the shape of
		// what the loop reads from it (AddCommand makes numbers double and leaves text a string). The program row: the
		// loop reads the first character of its third argument, a text.
		internal bool MatchesStateC(InvocationText b)
		{
			return b.arguments.Count > 2 && b.arguments[2] is string text && text.Length > 0;
		}

		// The storeys: every row gives a name first and a height third. The point section (named in the method) has rows
		// of the same shape; of the rest, the storeys are the first such section of the file, and First() takes it.
		internal bool MatchesModeF(ParsedCommand b)
		{
			return b.Name != StringDecoder.GetString(994758409) && b.Items.Count > 0
				&& b.Items.All(item => item.arguments.Count > 2 && item.arguments[0] is string && item.arguments[2] is double);
		}

		// The polylines: each row read (more than three arguments) gives its name, then at the third place the point count
		// n, the n point names and the n storey indices.
		internal bool MatchesModeI(ParsedCommand b)
		{
			IEnumerable<InvocationText> rows = b.Items.Where(item => item.arguments.Count > 3);
			return rows.Any() && rows.All(item => item.arguments[0] is string && item.arguments[2] is double count && count >= 1
				&& item.arguments.Count >= 3 + 2 * (int)count
				&& item.arguments.Skip(3).Take((int)count).All(name => name is string)
				&& item.arguments.Skip(3 + (int)count).Take((int)count).All(level => level is double));
		}

		// The defaults and, for an older file, the group names: the loops keep only the text first argument of a row (and
		// nothing reads the lists they fill), so the sections are those the method does not name that give such rows.
		internal bool MatchesModeG(ParsedCommand b)
		{
			return !IsNamedGeometrySection(b) && b.Items.Any(MatchesStateD);
		}

		internal bool MatchesStateD(InvocationText b)
		{
			return b.arguments.Count > 0 && b.arguments[0] is string;
		}

		internal bool MatchesModeH(ParsedCommand b)
		{
			return !IsNamedGeometrySection(b) && b.Items.Count > 0 && b.Items.All(MatchesStateD);
		}

		// The sections ImportGeometry finds by name: program, units, the three group sections, points, lines, frames, areas.
		private static bool IsNamedGeometrySection(ParsedCommand b)
		{
			return new[] { 994758018, 994811516, 994758479, 994758485, 994758499, 994758409, 994758437, 994758609, 994758626 }
				.Any(id => b.Name == StringDecoder.GetString(id));
		}
	}
}
