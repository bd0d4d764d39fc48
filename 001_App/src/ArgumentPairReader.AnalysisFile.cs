/*
 * Reads a text model file chosen by the user and fills an ExportDataSet with the row, group,
 * curve, member and detail records it holds. LoadModel works in three stages. First it splits each
 * line into tokens, joining quoted runs into single tokens. Next it groups those tokens into
 * ParsedCommand sections: a marker line opens a section and each later line adds an item to it.
 * Last it checks that a header and a length unit are present, then walks named sections through
 * small state machines. Each state machine keeps an open record and flushes it when the next
 * record starts and again after the loop. InvokeOwnMethod lets the parser call helper methods of
 * this class by name at run time.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;


internal sealed partial class ArgumentPairReader : ScenarioCommandBase
{
	#region -> Analysis <-
	/// <summary>
	/// Leaves ImportedData empty when the dialog is cancelled. Throws when header or unit
	/// validation fails, or when a required section is absent.
	/// </summary>
	private void LoadModel(out ExportDataSet ImportedData)
	{
		// Created before the dialog opens, so a cancelled dialog still hands the caller a
		// non-null, empty data set.
		ImportedData = new ExportDataSet();
		Microsoft.Win32.OpenFileDialog OpenFileDialog = new Microsoft.Win32.OpenFileDialog
		{
			Filter = StringDecoder.GetString(994758779),
			Multiselect = false,
			AddExtension = true,
			CheckFileExists = true,
			CheckPathExists = true
		};

		// ShowDialog returns a nullable bool, and false (cancel) skips all parsing.
		if (OpenFileDialog.ShowDialog().Value)
		{
			PrilaFens.WinMain.AddImports(new System.IO.FileInfo(OpenFileDialog.FileName).FullName);
			EntryCollection Collection = new EntryCollection();
			// Stays null until the first section marker line, so item lines before any marker are
			// ignored.
			ParsedCommand Current = null;
			String[] Lines = System.IO.File.ReadAllLines(OpenFileDialog.FileName);

			// Validation
			bool CheckHeader = false;
			bool CheckUnits = false;
			string ULengthType = string.Empty;
			Double UnitFactor = 1;
			char[] Separators = new char[] { ' ', '\t', '\n' };

			// Quote state and the partial quoted text are declared per line, so a quote left open
			// at the end of a line is dropped rather than carried into the next line.
			foreach (String Line in Lines)
			{
				List<String> Tokens = new List<String>();
				String[] Words = Line.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
				String Quoted = string.Empty;
				bool InQuotes = false;
				foreach (String Word in Words)
				{
					// A word that both starts and ends with a quote, such as "abc", does not open
					// quote mode. It falls through to the plain branch and is added with its
					// quotes kept.
					if (!InQuotes && Word.First() == '"')
					{
						if (Word.Length == 1 || Word.Last() != '"')
						{
							InQuotes = true;
							// A lone quote mark only switches quote mode on; the quoted text
							// starts with the next word.
							if (Word.Length == 1)
								continue;
							Quoted = Word.Substring(1);
							continue;
						}
					}
					// Closes the run on a word ending in a quote, joining the words with the
					// decoded separator and stripping the closing quote. For example, "two words"
					// becomes one token.
					if (InQuotes && Word.First() != '"' && Word.Last() == '"')
					{
						InQuotes = false;
						Quoted = Quoted + StringDecoder.GetString(994829768) + Word.Remove(Word.Length - 1);
						Tokens.Add(Quoted);
						Quoted = string.Empty;
					}
					else if (InQuotes)
					{
						// While inside quotes, words are appended to the pending quoted text
						// instead of becoming tokens.
						if (Quoted == string.Empty)
							Quoted = Word;
						else
							Quoted = Quoted + StringDecoder.GetString(994829768) + Word;
					}
					else
						Tokens.Add(Word);
				}
				String[] Fields = Tokens.ToArray();
				if (Fields.Length != 0)
				{
					// A marker line needs at least one more field, which becomes the section name.
					// Any later line needs two or more fields, so one-word lines are skipped.
					if (Fields[0] == StringDecoder.GetString(994758662) && Fields.Length > 1)
					{
						Current = new ParsedCommand(string.Join(StringDecoder.GetString(994829768), Fields.Skip(1).ToArray()));
						Collection.Entries.Add(Current);
					}
					else if (Current != null && Fields.Length > 1)
						Current.AddCommand(Fields[0], Fields.Skip(1).ToArray());
				}
			}

			// Header check: a section matching MatchesModeA must exist, or First throws. It must
			// also hold an item matching MatchesStateA. Reading the first character of that item's
			// third argument requires it to be a non-empty string.
			foreach (InvocationText Entry in Collection.Entries.Where(DelegateCache.Instance.MatchesModeA).First().Items.Where(DelegateCache.Instance.MatchesStateA))
			{
				_ = (Entry.arguments[2] as string)[0];
				CheckHeader = true;
				break;
			}

			// Unit check: only the first item matching MatchesStateB in the named section is read.
			// Its second argument names the length unit.
			foreach (InvocationText Entry in Collection.Entries.Where(T => T.Name == StringDecoder.GetString(994811516)).First().Items.Where(DelegateCache.Instance.MatchesStateB))
			{
				ULengthType = Entry.arguments[1];
				String LengthUnit = ULengthType.ToLower();
				// The lowercased unit picks one of five factors. A name not in the list keeps
				// factor 1 but still counts as found.
				if (LengthUnit == StringDecoder.GetString(994821724))
					UnitFactor = 1;
				else if (LengthUnit == StringDecoder.GetString(994793738))
					UnitFactor = 2.54;
				else if (LengthUnit == StringDecoder.GetString(994793757))
					UnitFactor = 30.48;
				else if (LengthUnit == StringDecoder.GetString(994793748))
					UnitFactor = 0.1;
				else if (LengthUnit == StringDecoder.GetString(994832168))
					UnitFactor = 100;
				CheckUnits = true;
				break;
			}

			// The same message is shown to the user and then thrown, so the caller gets an
			// exception after the dialog closes.
			if (!CheckHeader || !CheckUnits)
			{
				System.Windows.MessageBox.Show(StringDecoder.GetString(994758686), StringDecoder.GetString(994805244), System.Windows.MessageBoxButton.OK);
				throw new Exception(StringDecoder.GetString(994758686));
			}

			ImportedData.textRows = new List<(string, string, double, string, double, string)>();
			ImportedData.tableRows = new List<(string, string, double, string[], string, string, double, double)>();
			// Text rows read arguments at even indices. The extended form needs more than ten
			// arguments plus a keyword at index 5; otherwise the last three fields stay empty or
			// zero.
			foreach (InvocationText Entry in Collection.Entries.Where(T => T.Name == StringDecoder.GetString(994758074)).First().Items)
			{
				if (Entry.name == StringDecoder.GetString(994758709))
				{
					if (Entry.arguments.Count > 10 && Entry.arguments[5] == StringDecoder.GetString(994758855))
						ImportedData.textRows.Add((Entry.arguments[0], Entry.arguments[2], Entry.arguments[4], Entry.arguments[6], Entry.arguments[8], Entry.arguments[10]));
					else
						ImportedData.textRows.Add((Entry.arguments[0], Entry.arguments[2], Entry.arguments[4], string.Empty, 0.0, string.Empty));
				}
				else if (Entry.name == StringDecoder.GetString(994758864))
				{
					String RowName = Entry.arguments[0];
					String RowKind = Entry.arguments[1];
					String[] RowItems = new String[0];
					Double FirstValue = 0;
					String FirstText = string.Empty;
					String SecondText = string.Empty;
					Double SecondValue = 0;
					Double ThirdValue = 0;
					// Table rows are key/value lists. A recognised key takes the next argument as
					// its value, and keys not present leave their defaults (empty array, 0, empty
					// string).
					dynamic[] Values = Entry.arguments.ToArray();
					for (Int32 Index = 0; Index < Values.Length; Index++)
					{
						if (Values[Index] is string Key1 && Key1 == StringDecoder.GetString(994758886))
						{
							// Stepping past the value here keeps a value from being tested as a
							// key on the next pass.
							Index++;
							// The row items are produced by a helper resolved by name through
							// InvokeOwnMethod, with the argument's runtime type choosing the
							// overload.
							RowItems = InvokeOwnMethod(StringDecoder.GetString(994758904), Values[Index]);
						}
						else if (Values[Index] is string Key2 && Key2 == StringDecoder.GetString(994758797))
						{
							Index++;
							FirstValue = Values[Index];
						}
						else if (Values[Index] is string Key3 && Key3 == StringDecoder.GetString(994758791))
						{
							Index++;
							FirstText = Values[Index];
						}
						else if (Values[Index] is string Key4 && Key4 == StringDecoder.GetString(994758804))
						{
							Index++;
							SecondText = Values[Index];
						}
						else if (Values[Index] is string Key5 && Key5 == StringDecoder.GetString(994758822))
						{
							Index++;
							SecondValue = Values[Index];
						}
						else if (Values[Index] is string Key6 && Key6 == StringDecoder.GetString(994758833))
						{
							Index++;
							ThirdValue = Values[Index];
						}
					}
					ImportedData.tableRows.Add((RowName, RowKind, FirstValue, RowItems, FirstText, SecondText, SecondValue, ThirdValue));
				}
			}

			ImportedData.namedValues = new List<(string, double)>();
			// Only items with the expected name count. One key sets the title, and the optional
			// scale needs more than three arguments. Another key adds a named value from arguments
			// 1 and 3.
			foreach (InvocationText Entry in Collection.Entries.Where(DelegateCache.Instance.MatchesModeB).First().Items)
			{
				if (Entry.name == StringDecoder.GetString(994759516))
				{
					if (Entry.arguments[0] == StringDecoder.GetString(994759507))
					{
						ImportedData.title = Entry.arguments[1];
						if (Entry.arguments.Count > 3)
							ImportedData.scale = Entry.arguments[3];
					}
					else if (Entry.arguments[0] == StringDecoder.GetString(994759526) && Entry.arguments.Count > 3)
						ImportedData.namedValues.Add((Entry.arguments[1], Entry.arguments[3]));
				}
			}

			ImportedData.groupRecords = new List<(string, (string, string)[])>();
			ImportedData.pairWithValues = new List<(string, (string, double)[])>();
			// Group records come in two kinds: one built from named string pairs, and one
			// collected into runs of consecutive entries that share argument 0.
			ParsedCommand Groups = Collection.Entries.Where(DelegateCache.Instance.MatchesModeC).First();
			String GroupName = string.Empty;
			List<(string, double)> GroupValues = new List<(string, double)>();
			foreach (InvocationText Entry in Groups.Items)
			{
				if (Entry.name == StringDecoder.GetString(994757893))
					ImportedData.groupRecords.Add((Entry.arguments[0], ParseNamedStringPairs(Entry.arguments)));
				else if (Entry.name == StringDecoder.GetString(994759547))
				{
					// A new run starts whenever argument 0 changes. For example, A x 1, A y 2, B z
					// 3 gives (A, [(x,1),(y,2)]) and (B, [(z,3)]). A name that comes back after
					// another name forms a second record.
					if (GroupName != Entry.arguments[0])
					{
						if (CollectionHelpers.HasItems(GroupValues))
							ImportedData.pairWithValues.Add((GroupName, GroupValues.ToArray()));
						GroupName = Entry.arguments[0];
						GroupValues = new List<(string, double)>();
					}
					// Entries with two or fewer arguments add nothing. A run made only of such
					// entries is never flushed, because its list stays empty.
					if (Entry.arguments.Count > 2)
						GroupValues.Add((Entry.arguments[1], Entry.arguments[2]));
				}
			}
			// Flushes the last open run, which no later name change would close.
			if (CollectionHelpers.HasItems(GroupValues))
				ImportedData.pairWithValues.Add((GroupName, GroupValues.ToArray()));

			ImportedData.tagRecords = new List<(string, string, double, string, (double, double)[])>();
			// Unlike the other sections, the curve section is optional (FirstOrDefault), so a file
			// without it still loads with no tag records.
			ParsedCommand Curves = Collection.Entries.Where(DelegateCache.Instance.MatchesModeD).FirstOrDefault();
			if (Curves != null)
			{
				String CurveName = string.Empty;
				List<(double, double)> Points = new List<(double, double)>();
				String CurveSegment = string.Empty;
				Double CurveStep = 0.05;
				String CurveTolerance = string.Empty;
				foreach (InvocationText Entry in Curves.Items)
				{
					// A curve header is any item with the header name whose second argument is not
					// the point marker. It flushes the previous curve's points before starting a
					// new curve.
					if (Entry.name == StringDecoder.GetString(994759430) && Entry.arguments[1] != StringDecoder.GetString(994759447))
					{
						if (CollectionHelpers.HasItems(Points))
							ImportedData.tagRecords.Add((CurveName, CurveSegment, CurveStep, CurveTolerance, Points.ToArray()));
						Points = new List<(double, double)>();
						CurveName = Entry.arguments[0];
						// Segment, step and tolerance are looked up by key in the header's
						// arguments. Missing keys fall back to the defaults given here; the step
						// defaults to 0.05, matching the initial value.
						CurveSegment = LookupOrDefault(StringDecoder.GetString(994759461), Entry.arguments, StringDecoder.GetString(994758275));
						CurveStep = LookupOrDefault(StringDecoder.GetString(994759482), Entry.arguments, 0.05);
						CurveTolerance = LookupOrDefault(StringDecoder.GetString(994759626), Entry.arguments, StringDecoder.GetString(994758288));
					}
					else if (Entry.arguments[1] == StringDecoder.GetString(994759447) && Entry.arguments.Count > 2)
						Points.Add(InvokeOwnMethod(StringDecoder.GetString(994759656), Entry.arguments[2]));
				}
				// Point lines that come before any header are flushed here under an empty name
				// with the initial defaults.
				if (CollectionHelpers.HasItems(Points))
					ImportedData.tagRecords.Add((CurveName, CurveSegment, CurveStep, CurveTolerance, Points.ToArray()));
			}

			ImportedData.compositeRecords = new List<(string, string, (string, object)[], (string, object, double, object, string)[], (string, List<(string, object)>, List<(string, string, string, double, string, string, double)>)[])>();
			// Member section: a member header opens a member. Load lines and group lines attach to
			// the open member, and any other line adds member fields. Groups nest inside members
			// and hold their own fields and item rows.
			ParsedCommand Members = Collection.Entries.Where(T => T.Name == StringDecoder.GetString(994757641)).First();
			String MemberName = string.Empty;
			String MemberKind = string.Empty;
			List<(string, object)> MemberFields = new List<(string, object)>();
			List<(string, object, double, object, string)> MemberLoads = new List<(string, object, double, object, string)>();
			List<(string, List<(string, object)>, List<(string, string, string, double, string, string, double)>)> MemberGroups = new List<(string, List<(string, object)>, List<(string, string, string, double, string, string, double)>)>();
			List<(string, string, string, double, string, string, double)> GroupItems = new List<(string, string, string, double, string, string, double)>();
			List<(string, dynamic)> GroupFields = new List<(string, dynamic)>();
			foreach (InvocationText Entry in Members.Items)
			{
				// A member header first closes any open group and member. It then starts fresh
				// lists and reads the member's fields from argument 3 onward.
				if (Entry.arguments[1] == StringDecoder.GetString(994801269))
				{
					// MemberGroups stores the GroupFields and GroupItems lists themselves, which
					// is why new lists are allocated after each flush. Clearing the old ones would
					// empty the stored group.
					if (CollectionHelpers.HasItems(GroupFields))
						MemberGroups.Add((GroupFields.Where(DelegateCache.Instance.MatchesTag4).First().Item2, GroupFields, GroupItems));
					// A member with no fields is not emitted, even if it has loads or groups.
					if (CollectionHelpers.HasItems(MemberFields))
						ImportedData.compositeRecords.Add((MemberName, MemberKind, MemberFields.ToArray(), MemberLoads.ToArray(), MemberGroups.ToArray()));
					MemberName = Entry.arguments[0];
					MemberKind = Entry.arguments[2];
					MemberFields = new List<(string, object)>();
					MemberLoads = new List<(string, object, double, object, string)>();
					MemberGroups = new List<(string, List<(string, object)>, List<(string, string, string, double, string, string, double)>)>();
					GroupItems = new List<(string, string, string, double, string, string, double)>();
					GroupFields = new List<(string, dynamic)>();
					MemberFields.AddRange(ReadStringObjectPairs(Entry.arguments, 3));
				}
				else if (Entry.arguments[1] == StringDecoder.GetString(994759111) || Entry.arguments[1] == StringDecoder.GetString(994759125) || Entry.arguments[1] == StringDecoder.GetString(994759677))
				{
					// Load fields depend on the member kind. This kind stores a direction,
					// defaulting to the decoded string, and a single value, each found after its
					// key.
					if (MemberKind == StringDecoder.GetString(994758309))
					{
						String LoadDirection = StringDecoder.GetString(994802120);
						if (TryGetValueAfterKey(Entry.arguments, StringDecoder.GetString(994759670), out dynamic FoundDirection))
							LoadDirection = FoundDirection;
						Double LoadValue = 0;
						if (TryGetValueAfterKey(Entry.arguments, StringDecoder.GetString(994759553), out dynamic FoundValue))
							LoadValue = FoundValue;
						MemberLoads.Add((Entry.arguments[1], Entry.arguments[2], LoadValue, LoadDirection, string.Empty));
						continue;
					}
					if (MemberKind == StringDecoder.GetString(994758321))
					{
						Double FirstLoad = 0;
						if (TryGetValueAfterKey(Entry.arguments, StringDecoder.GetString(994759553), out dynamic FoundFirst))
							FirstLoad = FoundFirst;
						Double SecondLoad = 0;
						if (TryGetValueAfterKey(Entry.arguments, StringDecoder.GetString(994759569), out dynamic FoundSecond))
							SecondLoad = FoundSecond;
						// For this kind, the double slot takes the value found after the second
						// key and the object slot takes the first.
						MemberLoads.Add((Entry.arguments[1], Entry.arguments[2], SecondLoad, FirstLoad, string.Empty));
						continue;
					}
					// Factor, offset and reference keys are only looked for at argument 3, 5 or 7,
					// with the value in the next slot. A key in any later slot leaves the default.
					Double Factor = 1;
					if (Entry.arguments.Count > 3 && Entry.arguments[3] == StringDecoder.GetString(994799309))
						Factor = Entry.arguments[4];
					else if (Entry.arguments.Count > 5 && Entry.arguments[5] == StringDecoder.GetString(994799309))
						Factor = Entry.arguments[6];
					else if (Entry.arguments.Count > 7 && Entry.arguments[7] == StringDecoder.GetString(994799309))
						Factor = Entry.arguments[8];
					Double Offset = 0;
					if (Entry.arguments.Count > 3 && Entry.arguments[3] == StringDecoder.GetString(994759588))
						Offset = Entry.arguments[4];
					else if (Entry.arguments.Count > 5 && Entry.arguments[5] == StringDecoder.GetString(994759588))
						Offset = Entry.arguments[6];
					else if (Entry.arguments.Count > 7 && Entry.arguments[7] == StringDecoder.GetString(994759588))
						Offset = Entry.arguments[8];
					String Reference = string.Empty;
					if (Entry.arguments.Count > 3 && Entry.arguments[3] == StringDecoder.GetString(994759608))
						Reference = Entry.arguments[4];
					else if (Entry.arguments.Count > 5 && Entry.arguments[5] == StringDecoder.GetString(994759608))
						Reference = Entry.arguments[6];
					else if (Entry.arguments.Count > 7 && Entry.arguments[7] == StringDecoder.GetString(994759608))
						Reference = Entry.arguments[8];
					Double LengthScale = 1;
					// Only the second load type whose second argument starts with 'U' is scaled by
					// the file's unit factor. For example, a factor of 10 with a unit factor of
					// 2.54 is stored as 25.4.
					if (Entry.arguments[1] == StringDecoder.GetString(994759125) && (Entry.arguments[2] is string LoadKind && LoadKind.First() == 'U'))
						LengthScale = UnitFactor;
					MemberLoads.Add((Entry.arguments[1], Entry.arguments[2], Factor * LengthScale, Offset, Reference));
				}
				else if (Entry.arguments[1] == StringDecoder.GetString(994757908))
				{
					// A group line with the item keyword at argument 3 is an item row. Its texts
					// sit at arguments 4, 6 and 8, and its other values are found among the
					// key/value pairs.
					if (Entry.arguments.Count > 3 && Entry.arguments[3] == StringDecoder.GetString(994759245))
					{
						IEnumerable<(string, dynamic)> Pairs = ReadStringObjectPairs(Entry.arguments, 1);
						String FirstText = Entry.arguments[4];
						String SecondText = Entry.arguments[6];
						String ThirdText = Entry.arguments[8];
						Double FirstValue = 0;
						(string, dynamic) Pair = Pairs.Where(T => T.Item1 == StringDecoder.GetString(994757656)).FirstOrDefault();
						// FirstOrDefault on a value tuple yields (null, null) when nothing
						// matches, so a null key means the default is kept.
						if (Pair.Item1 != null)
							FirstValue = Pair.Item2;
						String FourthText = string.Empty;
						Pair = Pairs.Where(DelegateCache.Instance.MatchesTag1).FirstOrDefault();
						if (Pair.Item1 != null)
							FourthText = Pair.Item2;
						String FifthText = string.Empty;
						Pair = Pairs.Where(DelegateCache.Instance.MatchesTag2).FirstOrDefault();
						if (Pair.Item1 != null)
							FifthText = Pair.Item2;
						Double SecondValue = 0;
						Pair = Pairs.Where(DelegateCache.Instance.MatchesTag3).FirstOrDefault();
						if (Pair.Item1 != null)
							SecondValue = Pair.Item2;
						GroupItems.Add((FirstText, SecondText, ThirdText, FirstValue, FourthText, FifthText, SecondValue));
					}
					else
					{
						// Any other group line starts a new group, after closing the open one
						// under the value of its first pair matching MatchesTag4.
						if (CollectionHelpers.HasItems(GroupFields))
						{
							MemberGroups.Add((GroupFields.Where(DelegateCache.Instance.MatchesTag4).First().Item2, GroupFields, GroupItems));
							GroupFields = new List<(string, dynamic)>();
							GroupItems = new List<(string, string, string, double, string, string, double)>();
						}
						GroupFields.AddRange(ReadStringObjectPairs(Entry.arguments, 1));
						GroupItems = new List<(string, string, string, double, string, string, double)>();
					}
				}
				else
				{
					// A plain field line also closes the open group. Its key here is the first
					// pair whose key equals the group marker.
					if (CollectionHelpers.HasItems(GroupFields))
					{
						MemberGroups.Add((GroupFields.Where(T => T.Item1 == StringDecoder.GetString(994757908)).First().Item2, GroupFields, GroupItems));
						GroupFields = new List<(string, dynamic)>();
						GroupItems = new List<(string, string, string, double, string, string, double)>();
					}
					MemberFields.AddRange(ReadStringObjectPairs(Entry.arguments, 1));
				}
			}
			// Closes the group and member still open when the section ends.
			if (CollectionHelpers.HasItems(GroupFields))
				MemberGroups.Add((GroupFields.Where(DelegateCache.Instance.MatchesTag4).First().Item2, GroupFields, GroupItems));
			if (CollectionHelpers.HasItems(MemberFields))
				ImportedData.compositeRecords.Add((MemberName, MemberKind, MemberFields.ToArray(), MemberLoads.ToArray(), MemberGroups.ToArray()));

			ImportedData.detailRows = new List<(string, string, string[], string[], string[], string[], (string, double)[])>();
			// Detail section: a header line opens a detail. List lines fill one of four string
			// lists chosen by argument 2, and two value kinds add (argument 2, argument 4) pairs.
			ParsedCommand Details = Collection.Entries.Where(T => T.Name == StringDecoder.GetString(994757680)).First();
			String DetailName = string.Empty;
			String DetailKind = string.Empty;
			String[] FirstList = new String[0];
			String[] SecondList = new String[0];
			String[] ThirdList = new String[0];
			String[] FourthList = new String[0];
			List<(string, double)> DetailValues = new List<(string, double)>();
			foreach (InvocationText Entry in Details.Items)
			{
				if (Entry.arguments[1] == StringDecoder.GetString(994801269))
				{
					// Details with no values are dropped, whatever lists they hold.
					if (CollectionHelpers.HasItems(DetailValues))
						ImportedData.detailRows.Add((DetailName, DetailKind, FirstList, SecondList, ThirdList, FourthList, DetailValues.ToArray()));
					DetailName = Entry.arguments[0];
					DetailKind = Entry.arguments[2];
					FirstList = new String[0];
					SecondList = new String[0];
					ThirdList = new String[0];
					FourthList = new String[0];
					DetailValues = new List<(string, double)>();
				}
				else if (Entry.arguments[1] == StringDecoder.GetString(994759261))
				{
					if (Entry.arguments[2] == StringDecoder.GetString(994759248))
					{
						List<String> Values = new List<String>();
						// Takes every other argument from index 4. For example, arguments [n, m,
						// k, x, a, y, b] give [a, b]. A later list line of the same kind replaces
						// the earlier one.
						for (Int32 Index = 4; Index < Entry.arguments.Count; Index += 2)
							Values.Add(Entry.arguments[Index]);
						SecondList = Values.ToArray();
					}
					if (Entry.arguments[2] == StringDecoder.GetString(994759268))
					{
						List<String> Values = new List<String>();
						for (Int32 Index = 4; Index < Entry.arguments.Count; Index += 2)
							Values.Add(Entry.arguments[Index]);
						FirstList = Values.ToArray();
					}
					if (Entry.arguments[2] == StringDecoder.GetString(994810012))
					{
						List<String> Values = new List<String>();
						for (Int32 Index = 4; Index < Entry.arguments.Count; Index += 2)
							Values.Add(Entry.arguments[Index]);
						ThirdList = Values.ToArray();
					}
					if (Entry.arguments[2] == StringDecoder.GetString(994759285))
					{
						List<String> Values = new List<String>();
						for (Int32 Index = 4; Index < Entry.arguments.Count; Index += 2)
							Values.Add(Entry.arguments[Index]);
						FourthList = Values.ToArray();
					}
				}
				else if (Entry.arguments[1] == StringDecoder.GetString(994759173) || Entry.arguments[1] == StringDecoder.GetString(994759194))
					DetailValues.Add((Entry.arguments[2], Entry.arguments[4]));
			}
			// Flushes the final detail, which no later header would close.
			if (CollectionHelpers.HasItems(DetailValues))
				ImportedData.detailRows.Add((DetailName, DetailKind, FirstList, SecondList, ThirdList, FourthList, DetailValues.ToArray()));
		}
	}
	#endregion

	/// <summary>
	/// Calls an instance method of this class by name with one argument. Overload resolution
	/// happens at run time on the argument's actual type, and the result comes back as dynamic.
	/// </summary>
	private dynamic InvokeOwnMethod(String MethodName, object Argument)
	{
		// Binding with this class as the context type gives the call access to private members.
		// The receiver uses its compile-time type, while the argument is bound by its runtime
		// type.
		CallSite<Func<CallSite, ArgumentPairReader, object, object>> Site = CallSite<Func<CallSite, ArgumentPairReader, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName, MethodName, null, typeof(ArgumentPairReader), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
		return Site.Target(Site, this, Argument);
	}
}
