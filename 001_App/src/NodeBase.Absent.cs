abstract partial class NodeBase
{
    /// <summary>
    /// Makes the selection active or not: an active selection gives the drawing its colours and
    /// its messages (the two flags ItemRegistry.CollectAppearance reads, colour-active and
    /// message-active), as the page drawings switch on the selections they add.
    /// </summary>
    internal NodeBase SetActive(bool active)
    {
        SetOptionOne(active);
        SetOptionTwo(active);
        return this;
    }
}
