using System.Collections.Generic;

namespace PrilaFens
{
    /// <summary>Finds the analysis program's section named after a beam section of the model.</summary>
    internal sealed class BeamEntryMatcher
    {
        public KeyValuePair<NamedItem3, RebarBeamSection> Pair;

        internal bool PairKeyMatches(FrameSectionData section)
        {
            return section.GetName() == Pair.Key.ReadName();
        }
    }
}
