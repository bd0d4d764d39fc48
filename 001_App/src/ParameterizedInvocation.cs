/// <summary>
/// Binder that passes its arguments to BinderBase with the fifth base argument fixed to false, and
/// creates ParameterizedCall items linked back to itself.
/// </summary>
[System.Serializable]
internal sealed class ParameterizedInvocation : BinderBase {
    internal ParameterizedInvocation(CalcerNode context, AnnotationToolCommand command, bool firstFlag, bool secondFlag, CalcerDescriptor descriptor, params Dialogs.ICalcerHost[] hosts) : base(context, command, firstFlag, secondFlag, false, descriptor, hosts) {
    }
    internal override BaseNode CreateItem(CalcerNode context, AnnotationToolCommand command) {
        // Each call gets an empty host array, so hosts given to the constructor stay with the
        // binder.
        return new ParameterizedCall(context, command, this, System.Array.Empty<Dialogs.ICalcerHost>());
    }
}
