/*
 * Defines two binders whose only behaviour is building one node type each, and a design sheet that
 * owns a call-site binding. The binders pass their flags, descriptor and hosts to the base with a
 * fixed false as the fifth argument, and CreateItem hands back a new node tied to the binder. The
 * sheet lists header, title, body and its binding's tree view as entries.
 */
using System;
using System.Collections.Generic;
using Dialogs;

[Serializable]
internal sealed class ElementBinding2 : BinderBase
{
    internal ElementBinding2(NodeOwner owner, AnnotationToolCommand command, bool firstFlag, bool secondFlag, CalcerDescriptor descriptor, params ICalcerHost[] hosts)
        : base(owner, command, firstFlag, secondFlag, false, descriptor, hosts)
    {
    }

    internal override BaseNode CreateItem(NodeOwner owner, AnnotationToolCommand command)
    {
        // Each call builds a new node that refers back to this binder but gets an empty host list,
        // whatever hosts the binder itself was given.
        return new ArrayEvaluationNode(owner, command, this, Array.Empty<ICalcerHost>());
    }
}

[Serializable]
internal sealed class BindingSheet : DesignSheet
{
    /// <summary>
    /// Set once in the constructor and later read by PopulateEntries to supply the sheet's fourth
    /// entry.
    /// </summary>
    internal BinderBase callBinding;

    internal BindingSheet(NodeOwner owner, AnnotationToolCommand command, string name)
        : base(owner, command, name)
    {
        // The descriptor takes a typed resource key plus three decoded strings and leaves its
        // optional tuple null; no hosts are attached.
        callBinding = new Auto_ETABS_5.CallSiteBinding(this, command, false, false,
            new CalcerDescriptor(
                new ResourceKey((byte)7, StringDecoder.GetString(995020846)),
                StringDecoder.GetString(995020995),
                StringDecoder.GetString(995021044),
                StringDecoder.GetString(995020928),
                default((bool, byte, byte, byte, byte)?)),
            Array.Empty<ICalcerHost>());
    }

    protected override void PopulateEntries(Dictionary<object, ICalcerEntry> entries)
    {
        AddEntry(GetHeaderEntry());
        AddEntry(GetTitleEntry());
        AddEntry(GetBodyEntry());
        // The call-site entry is added last, after the header, title and body entries, so it comes
        // after the three standard entries in the dictionary.
        // A held binding is shown by its tree view, as Comment, SummaryTable and NTColumn show theirs.
        AddEntry(callBinding.CreateTreeView());
    }
}

[Serializable]
internal sealed class ContainerElement : BinderBase
{
    internal ContainerElement(NodeOwner owner, AnnotationToolCommand command, bool firstFlag, bool secondFlag, CalcerDescriptor descriptor, params ICalcerHost[] hosts)
        : base(owner, command, firstFlag, secondFlag, false, descriptor, hosts)
    {
    }

    internal override BaseNode CreateItem(NodeOwner owner, AnnotationToolCommand command)
    {
        // Mirrors ElementBinding2.CreateItem but yields a container node, again with no hosts.
        return new ContainerNode(owner, command, this, Array.Empty<ICalcerHost>());
    }
}
