internal sealed partial class ColumnDesignItem
{
    /// <summary>
    /// The closure of InsertAfter: the copied item, and the test of the items that go before the
    /// new one. They are the items ordered before the copied one, since the items from the copied
    /// one's order on follow the new item; so every item is renumbered once.
    /// </summary>
    private sealed class LevelSlot
    {
        public LiteralCalcer rebar;

        internal bool RebarDataSame(LiteralCalcer e)
        {
            return e.ReadOrder() < rebar.ReadOrder();
        }
    }
}
