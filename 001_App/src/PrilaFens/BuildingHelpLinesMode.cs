namespace PrilaFens
{
    public enum BuildingHelpLinesMode
    {
        GridLines,
        FloorLines
    }
}
