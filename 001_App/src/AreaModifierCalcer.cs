/*
 * Holds ten multiplier values for area objects and pushes them into a CSi model as area property
 * modifiers. The constructor seeds each value to 1.0, Populate exposes one editable double item
 * per value, and WriteToModel reads the current values back in a fixed order and applies them to
 * the selected area objects. The DynamicResult24 keys link all three stages, so adding or removing
 * a modifier means changing the constructor, a Create method, Populate and the array in
 * WriteToModel together.
 */
using System;
using System.Collections.Generic;
using CSiAPIv1;

[Serializable]    
internal sealed class AreaModifierCalcer :
    CalcItemBase
{
/// <summary>
/// Sets each of the ten keys to 1.0 before any editing, so an untouched item writes a neutral
/// multiplier. For example, with every value left at 1.0, WriteToModel sends ten ones and leaves
/// the selected areas' properties as they are.
/// </summary>
internal AreaModifierCalcer(CalcerList<CalcItemBase> owner, AnnotationToolCommand command, string name, string
    description, params Dialogs.ICalcerHost[] hosts) : base (owner, command, name, hosts)
{
    SetCalcerLiteral(DynamicResult24.HeightFactor, false, 1d);
    SetCalcerLiteral(DynamicResult24.WidthFactor, false, 1d);
    SetCalcerLiteral(DynamicResult24.DepthFactor, false, 1d);
    SetCalcerLiteral(DynamicResult24.MassFactor, false, 1d);
    SetCalcerLiteral(DynamicResult24.DampingFactor, false, 1d);
    SetCalcerLiteral(DynamicResult24.StiffnessFactor, false, 1d);
    SetCalcerLiteral(DynamicResult24.StrengthFactor, false, 1d);
    SetCalcerLiteral(DynamicResult24.DuctilityFactor, false, 1d);
    SetCalcerLiteral(DynamicResult24.UnitWeightFactor, false, 1d);
    SetCalcerLiteral(DynamicResult24.UnitLengthFactor, false, 1d);
}
/// <summary>
/// Each Create method builds the editor item for one key and passes that key as both of its first
/// two arguments. The flags, context, case text source and Reset button style are identical across
/// all ten methods; only the key changes.
/// </summary>
internal DoublePropertyItem CreateCalcerOne() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.HeightFactor, DynamicResult24.HeightFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
internal DoublePropertyItem CreateCalcerTwo() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.WidthFactor, DynamicResult24.WidthFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
internal DoublePropertyItem CreateCalcerThree() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.DepthFactor, DynamicResult24.DepthFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
internal DoublePropertyItem CreateCalcerFour() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.MassFactor, DynamicResult24.MassFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
internal DoublePropertyItem CreateCalcerFive() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.DampingFactor, DynamicResult24.DampingFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
internal DoublePropertyItem CreateCalcerSix() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.StiffnessFactor, DynamicResult24.StiffnessFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
internal DoublePropertyItem CreateCalcerSeven() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.StrengthFactor, DynamicResult24.StrengthFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
internal DoublePropertyItem CreateCalcerEight() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.DuctilityFactor, DynamicResult24.DuctilityFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
internal DoublePropertyItem CreateCalcerNine() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.UnitWeightFactor, DynamicResult24.UnitWeightFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
internal DoublePropertyItem CreateCalcerTen() 
{
    return DoublePropertyItem.GetOrCreate(DynamicResult24.UnitLengthFactor, DynamicResult24.UnitLengthFactor, this, false, true, ColumnMode.Default, false, true, false, false, true, GetPropertyContext(), CaseTextSource, ButtonStyle.Reset, null, false, null);
}
    /// <summary>
    /// Adds the ten items after the base items, in the same key order that WriteToModel uses for
    /// the modifier array.
    /// </summary>
    protected override void Populate(System.Collections.Generic.Dictionary<object, Dialogs.IPropertyItem> items)
    {
        base.Populate(items);
        AddPropertyItem(this.CreateCalcerOne());
        AddPropertyItem(this.CreateCalcerTwo());
        AddPropertyItem(this.CreateCalcerThree());
        AddPropertyItem(this.CreateCalcerFour());
        AddPropertyItem(this.CreateCalcerFive());
        AddPropertyItem(this.CreateCalcerSix());
        AddPropertyItem(this.CreateCalcerSeven());
        AddPropertyItem(this.CreateCalcerEight());
        AddPropertyItem(this.CreateCalcerNine());
        AddPropertyItem(this.CreateCalcerTen());
    }
/// <summary>
/// The worker and index parameters are not read here. The method's result is only the side effect
/// on the model.
/// </summary>
internal override void WriteToModel(CSiAPIv1.cSapModel sapModel, PausableWorker worker, int index)
{
    // With no model to write to, the method returns without reading any values.
    if (sapModel == null)
    {
        return;
    }
    double f11 = this.GetValue(DynamicResult24.HeightFactor);
    double f22 = this.GetValue(DynamicResult24.WidthFactor);
    double f12 = this.GetValue(DynamicResult24.DepthFactor);
    double m11 = this.GetValue(DynamicResult24.MassFactor);
    double m22 = this.GetValue(DynamicResult24.DampingFactor);
    double m12 = this.GetValue(DynamicResult24.StiffnessFactor);
    double v13 = this.GetValue(DynamicResult24.StrengthFactor);
    double v23 = this.GetValue(DynamicResult24.DuctilityFactor);
    double mass = this.GetValue(DynamicResult24.UnitWeightFactor);
    double weight = this.GetValue(DynamicResult24.UnitLengthFactor);
    // SetModifiers reads this array by position, so each value's slot comes only from its place in
    // this list and not from its key name. For example, a HeightFactor of 0.35 ends up in slot 0
    // and a UnitLengthFactor of 0.5 ends up in slot 9.
    double[] modifiers = new double[]{f11, f22, f12, m11, m22, m12, v13, v23, mass, weight}; 
    // With eItemType.SelectedObjects, the API ignores the name argument and assigns the modifiers
    // to every area object currently selected in the model.
    sapModel.AreaObj.SetModifiers(string.Empty, ref modifiers, CSiAPIv1.eItemType.SelectedObjects); 
}
}
