public enum DriftOrigin
{
    Center,
    Corner,
    Auto
}
