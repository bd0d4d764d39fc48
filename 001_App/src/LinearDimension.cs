using System;
using Dialogs;

/// <summary>
/// A material of the line kind (CalcerTypeCodeValue.Line, metric units), as the layout's
/// CreateSegment gives one: the section-outline builder (RegionBuilder) takes the regions of its
/// sections with the steel-type materials, Dimension and this one, and leaves out the others.
/// </summary>
[Serializable]
internal sealed class LinearDimension : ConvertedValue
{
    internal LinearDimension(CalcerNode parent, AnnotationToolCommand command, string name, double baseValue, double statusValue, double actionValue, double noteValue)
        : base(parent, command, name, new CalcerTypeCode(CalcerTypeCodeValue.Line), new CalcerUnitSystem(CalcerUnitSystemValue.Metric), false, false, baseValue, statusValue, actionValue, noteValue)
    {
    }
}
