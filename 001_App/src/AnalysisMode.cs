public enum AnalysisMode
{
    Plastic,
    Elastic,
    Static,
    Biaxial
}
