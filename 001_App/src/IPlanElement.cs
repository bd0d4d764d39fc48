/// <summary>An object of the plan view that can be picked (the view keeps the ones picked).</summary>
internal interface IPlanElement
{
}
