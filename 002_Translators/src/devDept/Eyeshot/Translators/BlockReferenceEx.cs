using devDept.Eyeshot.Entities;

namespace devDept.Eyeshot.Translators
{
    /// <summary>
    ///     A reference to a block read from a drawing file.
    /// </summary>
    [System.Serializable]
    public class BlockReferenceEx : BlockReference
    {
        public BlockReferenceEx(double x, double y, double z, string blockName, double scaleX, double scaleY, double scaleZ, double rotation)
            : base(x, y, z, blockName, scaleX, scaleY, scaleZ, rotation)
        {
        }
    }
}
