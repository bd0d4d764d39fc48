/// <summary>Members of the entity base that its callers name and its file does not hold.</summary>
internal partial class EntityBase
{
    /// <summary>
    /// Whether the entity can be exported or cloned (ScenarioIoCommands): both write it with the program's own serializer
    /// (Serializer, a binary formatter), which takes only serializable types.
    /// </summary>
    internal bool __n9a1e152f193c8db511dc43e8()
    {
        return GetType().IsSerializable;
    }
}
