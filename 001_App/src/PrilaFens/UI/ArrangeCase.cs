namespace PrilaFens.UI
{
    public enum ArrangeCase
    {
        PropertyHorizental,
        Command,
        PropertyVertical,
        Property,
        PropertyLevel
    }
}
