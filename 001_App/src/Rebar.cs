using System;
using Dialogs;

/// <summary>
/// A reinforcing bar size of the model's bar list: its name, diameter (model length unit),
/// anchorage, surface (smooth or deformed) and steel grade. Sections and designs refer to bars
/// of this list; the area and radius follow from the diameter.
/// </summary>
[Serializable]
internal sealed partial class Rebar : CalcerBase
{
    internal static readonly CalcerKey DiameterKey = Key("Diameter", typeof(double));
    internal static readonly CalcerKey KindKey = Key("Anchor", typeof(CaseAnchor));
    internal static readonly CalcerKey SectionKey = Key("Surface", typeof(CaseLayer));
    internal static readonly CalcerKey Operator = Key("Grade", typeof(object));

    /// <summary>The names the section and design files read the same keys by.</summary>
    internal static CalcerKey Diameter => DiameterKey;
    internal static CalcerKey Value => DiameterKey;
    internal static CalcerKey Size => DiameterKey;
    internal static CalcerKey Kind => KindKey;
    // The grade is the bar's steel (a Dimension, as AnnotationToolCommand.DefaultContent builds the bars): the material readers name it so (RegionBuilder2.CellsAndMaterials, RectangularColumnPattern, ElementCommandHandler).
    internal static CalcerKey DimensionKey => Operator;
    // The section and design readers take the bar's steel as Rebar.Label2 too (a Dimension: ChartSeriesCalcer, SectionPlotCalcer,
    // BeamDesign, ColumnDesign ...), where WinScenario and RectangularColumnPattern read it as Operator; not the caption of CalcerKeys2.
    internal static new CalcerKey Label2 => Operator;

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(Rebar), name, valueType);
    }

    /// <param name="owner">The bar list the bar is made in.</param>
    /// <param name="command">The model.</param>
    /// <param name="name">The bar's name.</param>
    /// <param name="anchor">The anchorage.</param>
    /// <param name="surface">Smooth, deformed, light or heavy.</param>
    /// <param name="diameter">The diameter.</param>
    /// <param name="grade">The steel grade.</param>
    internal Rebar(CalcerNode owner, AnnotationToolCommand command, string name, CaseAnchor anchor, CaseLayer surface, double diameter, object grade) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(KindKey, false, anchor);
        SetCalcerLiteral(SectionKey, false, surface);
        SetCalcerLiteral(DiameterKey, false, diameter);
        SetCalcerLiteral(Operator, false, grade);
    }

    internal double GetDiameter()
    {
        return GetValue(DiameterKey) is double d ? d : 0d;
    }

    internal double GetRadius()
    {
        return GetDiameter() / 2d;
    }

    /// <summary>The cross-section area of one bar.</summary>
    internal double GetArea()
    {
        double d = GetDiameter();
        return Math.PI * d * d / 4d;
    }

    internal double Area => GetArea();

    internal CaseLayer GetSurface()
    {
        return GetValue(SectionKey) is CaseLayer layer ? layer : default(CaseLayer);
    }

    internal object GetGrade()
    {
        return GetValue(Operator);
    }

    /// <summary>The bar's name, which serves as its code in the design tables.</summary>
    internal string GetCode()
    {
        return GetName();
    }

    internal string Caption()
    {
        return GetName();
    }

    internal string Describe() => Caption();

    /// <summary>The bar's label in the reports and lookups (its name, as Caption).</summary>
    internal string GetLabel() => GetName();

    public override string ToString()
    {
        return GetName();
    }
}
