/// <summary>
/// The switches of the rule under the obfuscated names the stair tool sets them by
/// (StairPolyScenario casts a handle's rule to this class and sets them to true). The names run
/// in the obfuscator's sequence over the rule's keys in declaration order (anxn the first,
/// ShowStartDimension, ... anyd the seventeenth, CenterTextOnLine); every one the tool sets is a
/// bool switch there.
/// </summary>
internal sealed partial class SegmentOffsetRule
{
    internal static ValueNode anxn => ShowStartDimension;
    internal static ValueNode anxq => ShowStartExtension;
    internal static ValueNode anxr => ShowEndExtension;
    internal static ValueNode anxw => ShowFirstLabel;
    internal static ValueNode anxx => ShowSecondLabel;
    internal static ValueNode anyc => ShowTextBorder;
    internal static ValueNode anyd => CenterTextOnLine;
}
