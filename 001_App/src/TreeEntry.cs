/*
 * Holds one labelled, indexed entry under a CaseOffset parent, with a list of TileStyle children.
 * Equality ignores the label and children.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using oy = OxyPlot;
using Microsoft;
using Microsoft.CSharp.RuntimeBinder;
using Dialogs;

[Serializable]
internal sealed class TreeEntry
{
    internal CaseOffset Parent;
    private int index;
    private string label;
    internal List<TileStyle> Children;
    internal TreeEntry(
        int b,
        string e,
        CaseOffset i)
    {
        Parent = i;
        index = b;
        label = e;
        Children = new List<TileStyle>();
    }
    internal int GetIndex()
    {
        return index;
    }
    internal void SetIndex(int b)
    {
        index = b;
    }
    internal string GetLabel()
    {
        return label;
    }
    internal void SetLabel(string b)
    {
        label = b;
    }
    public override string ToString()
    {
        return label;
    }
    public bool IsSameAs(TreeEntry b)
    {
        // Two entries are the same when their parents report the same Id and their indexes match.
        // Both entries need a non-null Parent for this check.
        return b != null && Parent.GetId() == b.Parent.GetId() && index == b.index;
    }
    public override bool Equals(object b)
    {
        return IsSameAs(b as TreeEntry);
    }
}
