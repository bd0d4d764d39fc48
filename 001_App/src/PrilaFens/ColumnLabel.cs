namespace PrilaFens
{
    /// <summary>
    /// The name a new column section is given (Text2) while a numeric suffix (Suffix2) is tried until
    /// no section of the model's section list has the name.
    /// </summary>
    internal sealed class ColumnLabel
    {
        public string Text2;
        public string Suffix2;

        /// <summary>The section has the name with the current suffix.</summary>
        internal bool NameExists(NamedItem3 section)
        {
            return section != null && section.GetName() == Text2 + Suffix2;
        }
    }
}
