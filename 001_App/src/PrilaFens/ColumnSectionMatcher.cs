namespace PrilaFens
{
    /// <summary>Finds, among the analysis program's sections, one equal to a column section of the model.</summary>
    internal sealed class ColumnSectionMatcher
    {
        public ColumnSection Section;

        internal bool MatchesSection(FrameSectionData section)
        {
            return Section != null && Section.Equals(section);
        }
    }
}
