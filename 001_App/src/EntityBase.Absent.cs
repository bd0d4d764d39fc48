/// <summary>Members of the entity base that its callers name and its file does not hold.</summary>
internal partial class EntityBase
{
    /// <summary>
    /// Whether the entity can be exported or cloned (ScenarioIoCommands): both write it with the program's own serializer
    /// (Serializer, a binary formatter), which takes only serializable types.
    /// </summary>
    internal bool CanSerialize()
    {
        return GetType().IsSerializable;
    }
}
