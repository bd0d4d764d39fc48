/// <summary>
/// What the leader export is made with (WinMain: new BindingContext(model, log path, full model, 2016 format), handed to
/// LeaderBuilder beside the model), as the ETABS export is made with its CodeFilters: the built model, the path of the log
/// written beside the exported file, whether the whole model is exported and whether the 2016 format is written.
/// </summary>
internal sealed class BindingContext
{
    private readonly RegionBuilder2 model;
    private readonly string logPath;
    private readonly bool fullModel;
    private readonly bool is2016;

    internal BindingContext(RegionBuilder2 model, string logPath, bool fullModel, bool is2016)
    {
        this.model = model;
        this.logPath = logPath;
        this.fullModel = fullModel;
        this.is2016 = is2016;
    }

    internal RegionBuilder2 GetModel() => model;

    internal string GetLogPath() => logPath;

    internal bool IsFullModel() => fullModel;

    internal bool Is2016() => is2016;
}
