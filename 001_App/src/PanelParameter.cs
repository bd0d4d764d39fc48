using System;
using System.Collections.Generic;

using Dialogs;

/// <summary>
/// The wind settings of the model (one of its profiles): the wind speed as stored (the loads
/// divide it by 100 before use), the exposure factor, the spacing of the sections the wind load is
/// spread over, and the reference value the wind coefficients are read against. A new set starts
/// at zero; the user enters the values.
/// </summary>
[Serializable]
internal sealed class PanelParameter : CalcerBase
{
    internal static readonly TypedValueNode WindSpeed = new TypedValueNode(typeof(PanelParameter), Describe("WindSpeed"), AnnotationToolCommand.Standard);

    internal static readonly TypedValueNode ExposureFactor = new TypedValueNode(typeof(PanelParameter), Describe("ExposureFactor"), AnnotationToolCommand.Standard);

    internal static readonly TypedValueNode SectionSpacing = new TypedValueNode(typeof(PanelParameter), Describe("SectionSpacing"), AnnotationToolCommand.Standard);

    internal static readonly TypedValueNode ReferenceValue = new TypedValueNode(typeof(PanelParameter), Describe("ReferenceValue"), AnnotationToolCommand.Standard);

    internal PanelParameter(CalcerNode owner, AnnotationToolCommand command, string name) : base(owner, command)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        SetCalcerLiteral(WindSpeed, false, 0.0);
        SetCalcerLiteral(ExposureFactor, false, 0.0);
        SetCalcerLiteral(SectionSpacing, false, 0.0);
        SetCalcerLiteral(ReferenceValue, false, 0.0);
    }

    private static CalcerDescriptor Describe(string name)
    {
        return new CalcerDescriptor(new ResourceKey(12, name), name, string.Empty, string.Empty);
    }

    protected override void RegisterColumns(Dictionary<object, IPropertyItem> items)
    {
        base.RegisterColumns(items);
        AddColumn(CreateValueColumn(WindSpeed));
        AddColumn(CreateValueColumn(ExposureFactor));
        AddColumn(CreateValueColumn(SectionSpacing));
        AddColumn(CreateValueColumn(ReferenceValue));
    }

    internal DoublePropertyItem CreateValueColumn(TypedValueNode key)
    {
        return DoublePropertyItem.GetOrCreate(key, key, this, false, true, default(ColumnMode), false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
    }

    public override string ToString()
    {
        return GetName();
    }
}
