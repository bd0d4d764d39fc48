/// <summary>
/// Pairs a FrameAnalysis element with a CommandDescriptor; both are set at construction and can
/// each be read or replaced afterwards on its own.
/// </summary>
internal sealed class ElementHolder
{
    private FrameAnalysis element;
    private CommandDescriptor info;

    internal ElementHolder(FrameAnalysis element, CommandDescriptor info)
    {
        this.element = element;
        this.info = info;
    }

    internal CommandDescriptor GetInfo() => info;
    internal void SetInfo(CommandDescriptor value) => info = value;

    internal FrameAnalysis GetElement() => element;
    internal void SetElement(FrameAnalysis value) => element = value;
}
