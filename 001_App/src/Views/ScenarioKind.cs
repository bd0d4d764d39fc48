namespace Views
{
    public enum ScenarioKind
    {
        Analysis,
        Design,
        Detailing
    }
}
