[System.Serializable]
internal sealed partial class DynamicGeometryOperations : DynamicOperationBase {
    /// <summary>
    /// Holds the constructor's value argument; it is readonly, so it stays fixed after
    /// construction.
    /// </summary>
    protected readonly CalcerProperty ValueStore;
    protected readonly BindingSiteCache Metadata;
    /// <summary>
    /// Passes context and target to the base with a false flag and a decoded string, then stores
    /// value and metadata.
    /// </summary>
    internal DynamicGeometryOperations(CalcerNode context, CalcerProperty target, CalcerProperty value, BindingSiteCache metadata) : base(context, target, false, StringDecoder.GetString2(994725065)) {
        ValueStore = value;
        Metadata = metadata;
    }
}
