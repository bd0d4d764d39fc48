namespace PrilaFens
{
    /// <summary>
    /// The length factor of an export to ETABS (ExAPI): Scale2 is ETABS's length unit factor, read
    /// from the open model (GetUnitConversionFactors), and a model length divided by it is the same
    /// length in ETABS's units. NormalizeY gives a story's height that way: the height the story is
    /// built with (BaseHeight; FrameAnalysis.Height is the Y of the story's centre of mass).
    /// </summary>
    internal sealed class ScaleNormalizer
    {
        internal double Scale2 = 1;

        internal double NormalizeY(FrameAnalysis story)
        {
            return story.GetBaseHeight() / Scale2;
        }
    }
}
