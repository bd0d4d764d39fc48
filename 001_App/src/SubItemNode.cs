/*
 * Shows a section width as a numeric value and defines an abstract calcer base that keeps a
 * building element scope. SubItemNode parses text into a NumericValue. For a scene object, it
 * finds the vertex whose primary key is that same object and returns its section width, or zero
 * when the section is missing or has one particular name. LinkedBaseRule keeps its BuildingElement
 * for callers of GetScopeInfo and passes reference application straight to the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;

[Serializable]
internal sealed class SubItemNode : NodeBase
{
    internal SubItemNode(ItemRegistry b, List<NodeBase> e, string i,
        System.Action m, System.Action<NodeBase> p,
        System.Action<NodeBase, bool, ChangeArgs> r, bool s, System.Action<NodeBase> x) : base(b, e, i, m, p, r, s, x)
    {
        Context = new ResourceKey(21, StringDecoder.GetString(995008502));
    }

    internal override object FindValue(string b, RegionBuilder2
        e)
    {
        // double.Parse throws on text that is not a number; this node passes 10 and 80 to each
        // NumericValue it makes.
        return new NumericValue(double.Parse(b), 10, 80, StringDecoder.GetString(994829432), true, true);
    }
    protected override IEnumerable<object> ResolveValues(ViewDisplayState b, object e, RegionBuilder2 i, object m, bool p)
    {
        if (e is SceneObject owner)
        {
            // ReferenceEquals matches by identity, and only the first matching vertex is used.
            var item = ItemSource.GetVertices(i).Where(candidate => ReferenceEquals(candidate.GetPrimaryKey(), owner)).FirstOrDefault();
            if (item != null)
            {
                var width = item.SectionWidth;
                if (item.GetSection() == null || item.GetSection().GetName() == StringDecoder.GetString(994825198))
                {
                    return new object[] { new NumericValue(0, 10, 80, StringDecoder.GetString(994829432), true, true) };
                }
                return new object[]
                {
                    new NumericValue(width, 10, 80, StringDecoder.GetString(994829432), true, true)
                };
            }
        }

        // Any other owner, or no matching vertex, gives an empty array.
        return new object[0];
    }
}
[Serializable]
internal abstract class LinkedBaseRule : CalcerBase
{
    private BuildingElement _scope;

    internal LinkedBaseRule(CalcerContext b,
        AnnotationToolCommand e, BuildingElement i) : base(b, e, Array.Empty<ICalcerHost>())
    {
        _scope = i;
    }
    internal BuildingElement GetScopeInfo()
    {
        return _scope;
    }
    protected override void ApplyReferences(Dictionary<object, Dialogs.IPropertyItem> b)
    {
        base.ApplyReferences(b);
    }
}
