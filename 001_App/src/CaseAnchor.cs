public enum CaseAnchor
{
    Default,
    Standard
}
