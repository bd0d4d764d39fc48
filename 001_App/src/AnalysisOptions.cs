/// <summary>
/// What a ribbon item, dialog or window shows about itself: its code (which names its help
/// page), title, description, a note, and the colour of its text (null: the default colour).
/// </summary>
internal sealed class AnalysisOptions
{
    private readonly TextCodec definition;

    private readonly (bool, byte, byte, byte, byte)? color;

    internal AnalysisOptions(TextCodec definition, string title, string description, string note, (bool, byte, byte, byte, byte)? color)
    {
        this.definition = definition;
        Title = title ?? string.Empty;
        Description = description ?? string.Empty;
        Note = note ?? string.Empty;
        this.color = color;
    }

    internal string Title { get; }

    internal string Description { get; }

    internal string Note { get; }

    /// <summary>The item's code.</summary>
    internal TextCodec GetDefinition()
    {
        return definition;
    }

    internal (bool, byte, byte, byte, byte)? GetColor()
    {
        return color;
    }
}
