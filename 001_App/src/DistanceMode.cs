public enum DistanceMode
{
    Absolute
}
