namespace PrilaFens
{
    /// <summary>Finds, among the analysis program's sections, one equal to a beam section of the model.</summary>
    internal sealed class BeamSectionMatcher
    {
        public RebarBeamSection Section;

        internal bool MatchesSection(FrameSectionData section)
        {
            return Section != null && Section.Equals(section);
        }
    }
}
