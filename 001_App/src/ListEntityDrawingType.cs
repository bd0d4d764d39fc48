public enum ListEntityDrawingType
{
    CreateLinearPath
}
