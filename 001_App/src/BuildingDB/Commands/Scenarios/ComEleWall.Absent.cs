namespace BuildingDB.Commands.Scenarios
{
    /// <summary>
    /// The defaults WallTool looks up when a wall command starts, under the names it gives them.
    /// Its twin WallPlacementPanel runs the same lookups (shear section, arch section, material
    /// band, level, each falling back to the first entry) against the texts below, so these are
    /// the same texts.
    /// </summary>
    public static partial class ComEleWall
    {
        internal static string enumERCShearWall => WallNameText;

        internal static string enumEBCBrickWall => WallTitleText;

        internal static string enumERCWallMaterial1 => WallLevelText;

        internal static string enumWallLevel => WallThicknessText;
    }
}
