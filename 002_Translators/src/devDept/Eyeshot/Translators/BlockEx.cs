namespace devDept.Eyeshot.Translators
{
    /// <summary>
    ///     A block as the drawing files know it: written with its entities or as an external reference file.
    /// </summary>
    [System.Serializable]
    public class BlockEx : Block
    {
        public BlockEx(string name) : base(name)
        {
        }

        /// <summary>
        /// How the block is written.
        /// </summary>
        public WriteAutodesk.blockExportType ExportMode { get; set; }

        /// <summary>
        /// The file of an external reference block; empty for a block of the drawing itself.
        /// </summary>
        public string XRefPath { get; set; }
    }
}
