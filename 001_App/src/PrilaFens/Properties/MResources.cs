namespace PrilaFens.Properties
{
    /// <summary>
    /// The program's resource texts that the code reads by resource name. No resource file of the
    /// program holds them; each is the text its one caller shows.
    /// </summary>
    internal static class MResources
    {
        /// <summary>
        /// The text of a pick-list editor (BlockSource's story list): the same text that every other
        /// pick-list editor passes at that place (194 CalcItem editors pass this id there, the other
        /// story lists among them).
        /// </summary>
        internal static string _010500600 => StringDecoder.GetString(994812518);
    }
}
