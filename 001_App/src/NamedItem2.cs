using System;

/// <summary>
/// One row of a section's property table: the group it is listed under, the property's name, its
/// label and code, its value and the unit the value is in.
/// </summary>
[Serializable]
internal sealed class NamedItem2
{
    private readonly string group;
    internal readonly string Name;
    private readonly string label;
    private readonly string code;
    private readonly double value;
    private readonly string unit;

    internal NamedItem2(string group, string name, string label, string code, double value, string unit)
    {
        this.group = group;
        Name = name;
        this.label = label;
        this.code = code;
        this.value = value;
        this.unit = unit;
    }

    internal string GetGroup() => group;

    internal string GetName() => Name;

    internal string GetCode() => code;

    internal double GetValue() => value;

    /// <summary>The row's value, read as the area where the row is the area row.</summary>
    internal double GetArea() => value;

    internal string GetUnit() => unit;

    public override string ToString()
    {
        return label + " = " + value + " " + unit;
    }
}
