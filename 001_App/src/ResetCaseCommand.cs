/// <summary>
/// The keys of the three formulas a level rule is written with (BuildingRuleEvaluator reads them
/// from its host as text, parses them and evaluates them over the level's three values and the
/// storey's amount). The code spells them only by their obfuscated names; they are
/// framework keys of text, as BuildingLevel's own keys are.
/// </summary>
internal static class ResetCaseCommand
{
    internal static readonly CalcerKey FirstFormulaKey = CalcerKey.Framework(typeof(ResetCaseCommand), "FirstFormula", typeof(string));

    internal static readonly CalcerKey SecondFormulaKey = CalcerKey.Framework(typeof(ResetCaseCommand), "SecondFormula", typeof(string));

    internal static readonly CalcerKey ThirdFormulaKey = CalcerKey.Framework(typeof(ResetCaseCommand), "ThirdFormula", typeof(string));
}
