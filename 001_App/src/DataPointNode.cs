/// <summary>
/// Turns text or a scene object into a single numeric value. FindValue parses the text directly,
/// while ResolveValues finds the region vertex whose primary key is the given scene object and
/// reports the larger of the two values held by that vertex's merger. Both paths build a
/// NumericValue with the same fixed trailing arguments.
/// </summary>
[System.Serializable]
internal sealed class DataPointNode : NodeBase {
    internal DataPointNode(
        ItemRegistry registry,
        System.Collections.Generic.List<NodeBase> children, 
        string name, 
        System.Action onChanged, 
        System.Action<NodeBase> onAdded, 
        System.Action<NodeBase, bool, ChangeArgs> onStateChanged, 
        bool isExpanded, 
        System.Action<NodeBase> onRemoved) : base(registry, children, name, onChanged, onAdded, onStateChanged, isExpanded, onRemoved) {
        // Every instance gets the same Context from the constructor, whatever children or
        // callbacks are passed.
        this.Context = new ResourceKey(21, StringDecoder.GetString(995007639));
    }

    internal override object FindValue(
        string text, 
        RegionBuilder2 region) {
        // double.Parse uses the current culture and throws on null or non-numeric text rather than
        // returning an empty result.
        return new NumericValue(
            double.Parse(text), 
            0.4, 
            1, 
            string.Empty, 
            true, 
            true);
    }

    protected override System.Collections.Generic.IEnumerable<object> ResolveValues(
        ViewDisplayState state, 
        object source, 
        RegionBuilder2 region, 
        object context, 
        bool refresh) {
        // Each test must pass in turn, and the vertex match uses reference equality, so only the
        // identical scene object counts. For example, ValueA 2.3456 and ValueB -1 give a maximum
        // of 2.3456, which rounds to 2.346.
        if (source is SceneObject sceneObject &&
            System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(ItemSource.GetVertices(region), candidate => ReferenceEquals(candidate.GetPrimaryKey(), sceneObject))) is FramePlanItem item &&
            item.GetPrimaryKey() is NodeMerger merger &&
            System.Math.Max(merger.ValueA, merger.ValueB) is var value && 0 <= value) {
            return new object[] { new NumericValue(
                System.Math.Round(value, 3, System.MidpointRounding.ToEven), 
                0.4, 
                1, 
                string.Empty, 
                true, 
                true) };
        }
        // Reached when source is not a SceneObject, no vertex matches, the key is not a
        // NodeMerger, or the maximum is negative.
        return new object[0];
    }
}
