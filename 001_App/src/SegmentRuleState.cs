/// <summary>
/// Whether a segment handle carries a segment rule (StairPolyScenario asks for True when it
/// puts the dimension switches on a stair's end handle).
/// </summary>
internal enum SegmentRuleState
{
    False,
    True
}
