namespace Views
{
    public enum DrawingMode
    {
        Draw
    }
}
