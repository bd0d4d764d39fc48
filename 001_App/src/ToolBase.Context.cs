/// <summary>
/// The names the tools reach their host, their edit session and their drawing by. Each tool
/// records its steps in the host's edit session; StartRestorePoint holds the state a tool started from (Cancel
/// goes back to it) and StepRestorePoint the state after its last finished step.
/// </summary>
internal abstract partial class ToolBase
{
    protected int? StartRestorePoint;
    protected int? StepRestorePoint;

    /// <summary>The selection a tool took when it started.</summary>
    protected object SavedSelection;

    internal ToolContext nry() => GetHost();

    internal ToolContext GetLayout() => GetHost();

    internal ToolContext ManagerScenario() => GetHost();

    internal ToolContext Owner => GetHost();

    internal ToolContext GetView() => GetHost();

    internal EditSession nrt() => GetContext();

    internal EditSession GetModel() => GetContext();

    internal EditSession GetHistory() => GetContext();

    internal EditSession GetDocument() => GetContext();

    internal EditSession GetRoot() => GetContext();

    internal EditSession GetScenarioManager() => GetContext();

    internal EditSession GetProject() => GetContext();

    internal EditSession getProject() => GetContext();

    internal EditSession GetProjectView() => GetContext();

    internal EditSession GetRT() => GetContext();

    internal EditSession GetUserInterface() => GetContext();

    internal EditSession GetTools() => GetContext();

    internal EditSession GetScenDB() => GetContext();

    internal EditSession GetObjectSet() => GetContext();

    /// <summary>The drawing the tool works on.</summary>
    internal AnnotationToolCommand fob() => GetFaTarget();

    internal AnnotationToolCommand GetAnnotationCommand() => GetFaTarget();

    internal AnnotationToolCommand GetActiveCommand() => GetFaTarget();

    /// <summary>The drawing the tool edits (the drawing of its host's layout).</summary>
    internal AnnotationToolCommand GetBuilding() => (GetHost() as StopLayout)?.GetDrawing();
}
