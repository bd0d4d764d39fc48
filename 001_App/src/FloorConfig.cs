using System;

/// <summary>
/// The settings a floor is drawn with: the input it comes from (a project object or the kind of
/// input) and the floor section; the floor cover is the section the floor is covered with.
/// </summary>
[Serializable]
internal sealed class FloorConfig
{
    internal readonly object InputType;
    internal readonly object Section;

    internal FloorConfig(object inputType, object section)
    {
        InputType = inputType;
        Section = section;
    }

    /// <summary>The object the floor was picked from, when the input is one.</summary>
    internal object FloorObject => InputType;

    /// <summary>The cover of the floor: its section.</summary>
    internal object FloorCover => Section;
}
