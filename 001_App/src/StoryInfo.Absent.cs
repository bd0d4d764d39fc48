using System.Linq;

/// <summary>
/// Members of the storey that its callers use and no other file holds.
/// </summary>
internal sealed partial class StoryInfo {

    /// <summary>
    /// The number of foundations (footings, piles, mats, strips) among the storey's elements.
    /// Tools that place pedestals or columns on foundations warn when it is 0.
    /// </summary>
    internal int FoundationCount()
        => this.GetDescendantItems().Count(x => x is FoundationElement || x is FoundMat);

    /// <summary>
    /// The storey at Order 0 is the base of the chain: deleting storeys leaves it in place.
    /// </summary>
    internal bool IsAtEnd() => this.GetOrder() == 0;

    /// <summary>
    /// Takes the storey out of the list of storeys it was made in (the same way a storey's
    /// structure leaves the model's list), then removes it as a node.
    /// </summary>
    internal void Detach() {
        (((CalcerNode)this).GetOwnerNode() as CalcerList<StoryInfo>)?.RemoveValue(this);
        this.Remove();
    }

    /// <summary>
    /// The storey structures drawn with the storey: its children, its own structure first. A
    /// structure's level is the one whose storey's children hold it (ArcEntity),
    /// so a storey's drawing takes the members of these structures (AnalysisDrawing.Add).
    /// </summary>
    internal BuildingElement[] LoadMaterial()
        => (this.GetChildrenCache() ?? new object[0]).OfType<BuildingElement>().ToArray();

    // The booklet's pages and the pier report ask for the same structures under these names.
    internal BuildingElement[] GetDrawingScope() => LoadMaterial();

    internal BuildingElement[] GetMaterialType() => LoadMaterial();

    /// <summary>
    /// The storey's attribute row: its category (the storey's kind among the command's slab
    /// decks), the one classifying setting among its rows. RegionBuilder2's cached lambda takes
    /// the row's Value, as a row's value is read (object).
    /// </summary>
    internal CalcItem<BlockSource> GetAttribute() => CreateCategoryRelation();

    /// <summary>
    /// Whether the storey takes a new group's condition (AnnotationToolCommand.IsSatisfyRestrain walks the building and every
    /// storey with it): a storey that holds no value for the condition gets its default, as the validation gives every storey
    /// each group's value (AnnotationToolCommand.ValidateElementRules), and it is satisfied when the condition then gives a
    /// value here. The change is recorded, so the caller can take it back when another host refuses.
    /// </summary>
    internal bool IsSatisfyForSelection(CalcerKey condition)
    {
        if (condition == null)
        {
            return false;
        }
        if (IsEmpty(condition))
        {
            SetCalcerLiteral(condition, true, condition.DefaultValue);
        }
        return IsValid(condition);
    }
}
