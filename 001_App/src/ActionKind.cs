/// <summary>
/// The ValueN members carry the number N that their name gives; the named members follow them.
/// </summary>
public enum ActionKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value7 = 7,
    Value8 = 8,
    Value10 = 10,
    Value13 = 13,
    CombinedShearFactor,
    PeriodFromDynamicAA,
    PeriodFromDynamicByMRSAA,
    PeriodFromDynamicBySBAA,
    // The dynamic cases the story-drift table takes (StoryDriftTable tests a case's kind for them).
    LinearDynamic,
    NonlinearDynamic
}
