internal abstract partial class ToolBase : ScenarioCommandBase
{
    internal ToolBase(ToolContext _env, ToolSettings _temp) : base(_env, _temp)
    {
    }

    internal AnnotationToolCommand GetFaTarget()
    {
        // The host must be a StopLayout; otherwise the as cast yields null and the call throws.
        return ((object)GetHost() as StopLayout).GetDrawing();
    }
}
