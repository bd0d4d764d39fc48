/// <summary>Members of the group parameter that its callers name and its file does not hold.</summary>
internal sealed partial class FilterContext
{
    // The condition a new group sets on the building and on every storey (AnnotationToolCommand.IsSatisfyRestrain): its value
    // cell, the one the validation hands to each storey for every group of the scope (ValidateElementRules: GetCalcCell()).
    internal Calcer GetCondition() => GetCalcCell();

    // The group's column template the storey grids key their columns by (StoriesWindow, CMPropertyWindow:
    // GetTemplate().GetResourceKey()): the value cell, whose resource key is the group's cell key (GetCellKey).
    internal Calcer GetTemplate() => GetCalcCell();
}
