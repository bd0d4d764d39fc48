using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A load combination read from the analysis program: its name, the way it combines (linear,
/// envelope, SRSS, absolute ...), its type as the program names it, the tables it was read from,
/// and the load cases (azfg) and combinations (azfh) it is made of, each with its scale factor.
/// </summary>
[Serializable]
internal sealed partial class Column
{
    internal readonly string Name;
    internal readonly AnnotationFlags Kind;
    internal readonly string TypeName;
    internal readonly object[] Sources;

    /// <summary>The load cases of the combination, each with its scale factor.</summary>
    internal readonly List<(LoadCase, double)> azfg = new List<(LoadCase, double)>();

    /// <summary>The combinations this combination includes, each with its scale factor.</summary>
    internal readonly List<(Column, double)> azfh = new List<(Column, double)>();

    internal Column(string name, AnnotationFlags kind, string typeName, object first, object second, object third, object fourth)
    {
        Name = name;
        Kind = kind;
        TypeName = typeName;
        Sources = new[] { first, second, third, fourth };
    }

    /// <summary>The names the joint pattern reader uses for the two lists.</summary>
    internal List<(LoadCase, double)> fromLoadCase => azfg;

    internal List<(Column, double)> fromPulloutCase => azfh;

    /// <summary>Combines by adding (linearly or by absolute values): a combination of the gravity kind.</summary>
    internal bool IsFlagG()
    {
        return Kind == AnnotationFlags.LinearAdd || Kind == AnnotationFlags.LinearAdditive || Kind == AnnotationFlags.AbsoluteAdd;
    }

    /// <summary>Combines as an envelope or square root of sum of squares: a combination of the other kind.</summary>
    internal bool IsFlagO()
    {
        return Kind == AnnotationFlags.Envelope || Kind == AnnotationFlags.Srss;
    }

    /// <summary>A combination is in use when it holds any case or combination.</summary>
    internal bool IsActive()
    {
        return azfg.Count > 0 || azfh.Count > 0;
    }

    internal bool IsValid()
    {
        return !string.IsNullOrEmpty(Name) && IsActive();
    }

    internal bool IsLayerFlagged()
    {
        return Kind == AnnotationFlags.FromSelection;
    }

    /// <summary>
    /// Adds the load cases this combination is made of to the list, with their scale factors
    /// multiplied by the factor given; included combinations are followed down (a combination that
    /// includes itself again is not followed a second time).
    /// </summary>
    internal void CollectLoadCases(List<(LoadCase, double)> cases, double factor)
    {
        CollectLoadCases(cases, factor, new HashSet<Column>());
    }

    private void CollectLoadCases(List<(LoadCase, double)> cases, double factor, HashSet<Column> visited)
    {
        if (!visited.Add(this))
        {
            return;
        }
        foreach ((LoadCase loadCase, double scale) in azfg)
        {
            cases.Add((loadCase, scale * factor));
        }
        foreach ((Column combination, double scale) in azfh)
        {
            combination?.CollectLoadCases(cases, scale * factor, visited);
        }
        visited.Remove(this);
    }

    /// <summary>The load cases of the combination with their factors, as the result tables' review column shows them.</summary>
    internal string FormatLoadCases()
    {
        var cases = new List<(LoadCase, double)>();
        CollectLoadCases(cases, 1d);
        return string.Join(" + ", cases.GroupBy(c => c.Item1).Select(g => g.Sum(c => c.Item2).ToString("0.###") + " " + g.Key.Name));
    }

    public override string ToString()
    {
        return Name;
    }
}
