/// <summary>
/// Adds no state or behaviour of its own to ItemBase; construction only passes true, true to the
/// base constructor.
/// </summary>
internal sealed class ScenarioAxisStub : ItemBase
{
    internal ScenarioAxisStub(BuildingLevel b) : base(true, true)
    {
    }
}
