internal sealed partial class LeaderBuilder : TextSectionParser {
    private RegionBuilder2 target;
    private bool isScoped;

    /// <summary>
    /// Both fields are assigned before WriteModelText runs, so they're set during that call.
    /// </summary>
    internal LeaderBuilder(RegionBuilder2 target, BindingContext context, bool isScoped)
    {
        this.target = target;
        this.isScoped = isScoped;
        this.WriteModelText(target, context);
    }
}
