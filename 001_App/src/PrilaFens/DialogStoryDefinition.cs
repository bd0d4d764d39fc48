namespace PrilaFens
{
    /// <summary>
    /// The stories of the model: names, heights and levels. Opened by WinMain through DialogShow, which rolls the edits back unless OK is clicked.
    /// </summary>
    internal sealed class DialogStoryDefinition : BuildingDialog
    {
        internal DialogStoryDefinition(AnnotationToolCommand building) : base(building, building.UIListStories, "Stories")
        {
        }
    }
}
