/*
 * Wraps another IElementSet, forwarding children, child enumeration and kind matching to that
 * source while presenting itself as a container node. The constructor also attaches three child
 * calcers, for the child, region and point lists, each with this proxy as its owner.
 */
using Dialogs;
using System;
using System.Collections.Generic;

[Serializable]
internal sealed partial class ElementSetProxy : NamedItem3, IElementSet
{
    private readonly IElementSet Source;

    internal ElementSetProxy(ParentNode Parent, AnnotationToolCommand Command, string Path, IElementSet Source)
        : base(Parent, Command, Path, Source as CalcerBase)
    {
        this.Source = Source;

        new CompositeSymbolElement(GetNode(NamedItem3.ChildList, true), NamedItem3.ChildList, false, this);
        new RegionListCalcer(GetNode(NamedItem3.RegionList, true), NamedItem3.RegionList, false, this);
        new ItemSourceNode(GetNode(NamedItem3.PointList, true), NamedItem3.PointList, false, this);
    }

    IEnumerable<IChild> IElementSet.GetChildren()
    {
        return GetChildren();
    }

    internal IEnumerable<IChild> GetChildren()
    {
        return Source.GetChildren();
    }

    public override bool IsContainer()
    {
        return true;
    }

    /// <summary>
    /// Builds a path from the directory plus a fixed database file name. It then creates a new
    /// proxy wrapping this one under the same parent and command, and finally runs the base
    /// duplication.
    /// </summary>
    internal override void Duplicate()
    {
        string Directory = GetDirectory();
        string DBFile = Directory + "ETABS Database.edb";

        new ElementSetProxy(GetParent(), GetCommand(), DBFile, this);

        base.Duplicate();
    }

    internal override bool IsTransient()
    {
        return false;
    }

    bool IElementSet.MatchesKind(NamedItem3 Item)
    {
        return MatchesKind(Item);
    }

    internal override bool MatchesKind(NamedItem3 Item)
    {
        // Checks reference equality first, so a proxy matches itself before the decision is passed
        // to the source.
        if ((object)this == (object)Item)
            return true;

        return Source.MatchesKind(Item);
    }

    protected override void CollectOutputItems(Dictionary<object, IOutputItem> b)
    {
        base.CollectOutputItems(b);
    }

    IEnumerable<ICalcerHost> IElementSet.EnumerateChildren()
    {
        return EnumerateChildren();
    }

    internal override IEnumerable<ICalcerHost> EnumerateChildren()
    {
        return Source.EnumerateChildren();
    }

    /// <summary>
    /// Does nothing, so a refresh leaves this proxy's values as they are.
    /// </summary>
    internal override void RefreshValues()
    {
    }

    public override string ToString()
    {
        return StringDecoder.GetString(995052282) + base.ToString();
    }
}
