/// <summary>
/// Factory binder whose only node type is ItemThresholdNode (Comment.SecondSeries); the fixed false passed to the base sits
/// between the two option flags and the descriptor.
/// </summary>
[System.Serializable]
internal sealed class CalcerNodeFactory : BinderBase {
    internal CalcerNodeFactory(
        CalcerContext context,
        AnnotationToolCommand command,
        bool firstOption,
        bool secondOption,
        CalcerDescriptor descriptor,
        params Dialogs.ICalcerHost[] hosts) : base(context, command, firstOption, secondOption, false, descriptor, hosts) {
    }
    internal override BaseNode CreateItem(CalcerNode context, AnnotationToolCommand command) {
        return new UI.Base.Settings.ItemThresholdNode(context, command, this);
    }
}
