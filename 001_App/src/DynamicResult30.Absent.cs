/// <summary>
/// The five switches the model importer sets on a mass source from its group record (ArgumentPairReader.AnalysisImport: each is true
/// only when its value is the fixed yes-token). Nothing ties them to the six option flags beyond the order of reading, so
/// they are keys of their own, bools with no default as the six are; the importer writes them, nothing else reads them yet.
/// </summary>
internal sealed partial class DynamicResult30
{
	internal static readonly
		CalcerKey
		SwitchKey1 =
			CalcerKey . Framework (
				typeof (
					DynamicResult30 ),
				"Switch1",
				typeof (bool) );

	internal static readonly
		CalcerKey
		SwitchKey2 =
			CalcerKey . Framework (
				typeof (
					DynamicResult30 ),
				"Switch2",
				typeof (bool) );

	internal static readonly
		CalcerKey
		SwitchKey3 =
			CalcerKey . Framework (
				typeof (
					DynamicResult30 ),
				"Switch3",
				typeof (bool) );

	internal static readonly
		CalcerKey
		SwitchKey4 =
			CalcerKey . Framework (
				typeof (
					DynamicResult30 ),
				"Switch4",
				typeof (bool) );

	internal static readonly
		CalcerKey
		SwitchKey5 =
			CalcerKey . Framework (
				typeof (
					DynamicResult30 ),
				"Switch5",
				typeof (bool) );
}
