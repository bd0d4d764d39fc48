/*
 * Holds a named set of coordinates built from (label, x, y) tuples. The separate first tuple means
 * the set has at least one point, and the name can be changed later.
 */
using System.Linq;

internal sealed class NamedPointSet : ItemSet<NamedCoordinate>
{
    private string name;

    public NamedPointSet(FrameSectionDesigner designer, string name, (string, double, double) first, params (string, double, double)[] rest)
        : base(designer, new NamedCoordinate(first), rest.Select(point => new NamedCoordinate(point)).ToArray())
    {
        this.name = name;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }
}
