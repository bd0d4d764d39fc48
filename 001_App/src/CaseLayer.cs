public enum CaseLayer
{
    Smooth,
    Deformed,
    Light,
    Heavy
}
