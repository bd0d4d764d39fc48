namespace ETABS_Integration.Model.ETABS_Object.Data.Files
{
    internal sealed partial class Brace
    {
        /// <summary>
        /// The brace's own name as the section report names it: the name the section has in its
        /// property file (the importer makes a brace with the frame's name in the file, which the
        /// constructor keeps under FileNameKey).
        /// </summary>
        internal static CalcerKey NameKey => FileNameKey;
    }
}
