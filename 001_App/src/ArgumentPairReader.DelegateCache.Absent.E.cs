using System.Linq;

internal sealed partial class ArgumentPairReader {
	/// <summary>
	/// The cached lambdas of the model-text reader's combination and section queries (list E's part; the rest are in
	/// ArgumentPairReader.DelegateCache.Absent.cs).
	/// </summary>
	private sealed partial class DelegateCache
	{
		// The design flags of a combination row. The reader fills the row's lists from its design lines: Item3 with the
		// tokens after the concrete keyword (994759268, the default concrete's name), Item4 after the steel keyword
		// (994759248, the default steel's name), Item5 after the third keyword (994810012). The brace pass spells the
		// fourth flag out as "a token of Item5 equal to 994824017" (MatchesExactValue4), the strength design token; the
		// first two flags test the concrete and steel lists for that same token. The third flag tests the steel list a
		// second time, so it is the steel list's other design token: no first-commit code holds its text, so it is read
		// as any steel token that is not the strength one.
		internal bool MatchesExactValue1(string b)
		{
			return b == StringDecoder.GetString(994824017);
		}

		internal bool MatchesExactValue2(string b)
		{
			return b == StringDecoder.GetString(994824017);
		}

		internal bool MatchesExactValue3(string b)
		{
			return !string.IsNullOrEmpty(b) && b != StringDecoder.GetString(994824017);
		}

		// The brace pass: the same three tests on the same lists (its fourth flag is spelled out inline).
		internal bool MatchesExactValue5(string b)
		{
			return MatchesExactValue1(b);
		}

		internal bool MatchesExactValue6(string b)
		{
			return MatchesExactValue2(b);
		}

		internal bool MatchesExactValue7(string b)
		{
			return MatchesExactValue3(b);
		}

		// The program row of the program section (994758018): ImportGeometry (ArgumentPairReader.GeometryFile.cs) filters the same
		// section with MatchesStateC and reads the same first character of the third argument.
		internal bool MatchesStateA(InvocationText b)
		{
			return MatchesStateC(b);
		}

		// The sections below are found by the rows their loops read; no first-commit code names the sections themselves.
		// The load-factor set: its loop reads only rows named 994759516.
		internal bool MatchesModeB(ParsedCommand b)
		{
			return b.Items.Any(item => item.name == StringDecoder.GetString(994759516));
		}

		// The groups: rows named 994757893 (flag records) and 994759547 (name-value pairs).
		internal bool MatchesModeC(ParsedCommand b)
		{
			return b.Items.Any(item => item.name == StringDecoder.GetString(994757893) || item.name == StringDecoder.GetString(994759547));
		}

		// The curves: rows named 994759430, whose point rows carry 994759447 as their second argument.
		internal bool MatchesModeD(ParsedCommand b)
		{
			return b.Items.Any(item => item.name == StringDecoder.GetString(994759430) && item.arguments.Count > 1
				&& item.arguments[1] is string kind && kind == StringDecoder.GetString(994759447));
		}
	}
}
