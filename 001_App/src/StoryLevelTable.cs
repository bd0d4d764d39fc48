/// <summary>
/// The level keys of the story tables. The scenario panel keeps its level choice under
/// <see cref="LevelLiteral"/> beside the drift table's mode and name literals; the value is a
/// ChoiceValue (ChoiceKind.Third when none was saved), offered from ChoiceValue.GetChoices().
/// </summary>
internal static class StoryLevelTable
{
    internal static readonly CalcerProperty LevelLiteral = CalcerKey.Framework(typeof(StoryLevelTable), "LevelLiteral", typeof(ChoiceValue));
}
