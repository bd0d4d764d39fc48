/// <summary>
/// A serializable binder that passes its settings to BinderBase with one flag fixed to false, and
/// builds ConcreteBinding items that refer back to it.
/// </summary>
[System.Serializable]
internal sealed class ConcreteBinder : BinderBase
{
    internal ConcreteBinder(BindingTarget target, AnnotationToolCommand command, bool isInherited, bool isMerged, CalcerDescriptor descriptor, params Dialogs.ICalcerHost[] hosts)
        : base(target, command, isInherited, isMerged, false, descriptor, hosts)
    {
    }

    internal override BaseNode CreateItem(BindingTarget target, AnnotationToolCommand command)
    {
        // Each new item gets an empty host array, not the hosts given to this binder's
        // constructor.
        return new ConcreteBinding(target, command, this, System.Array.Empty<Dialogs.ICalcerHost>());
    }
}
