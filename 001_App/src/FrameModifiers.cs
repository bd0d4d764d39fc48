/*
 * Keeps eight frame property modifier factors as calcer literals, shows each as an editable number
 * in a dialog, and writes them to a CSi model. The constructor seeds the literals, Populate adds
 * one property item per literal after the base items, and ApplyToModel reads the current values
 * back and sends them in a single call. One set of CalcerKeys connects these three stages, so a
 * new modifier needs a literal, a builder and a slot in the array.
 */
using System;
using System.Collections.Generic;
using System.Windows;

[Serializable]
internal sealed class FrameModifiers : CalcItemBase
{
  internal FrameModifiers(CalcerList<CalcItemBase> b, AnnotationToolCommand e, string i, string m, params Dialogs.ICalcerHost[] p) :
    base(b, e, i, p)
  {
    // Each factor starts at 1.0, a multiplier that leaves its section property unchanged until the
    // user edits it.
    SetCalcerLiteral(CalcerKeys.ModifierArea, false, 1.0);
    SetCalcerLiteral(CalcerKeys.ModifierShearArea2, false, 1.0);
    SetCalcerLiteral(CalcerKeys.ModifierShearArea3, false, 1.0);
    SetCalcerLiteral(CalcerKeys.ModifierTorsion, false, 1.0);
    SetCalcerLiteral(CalcerKeys.ModifierInertia22, false, 1.0);
    SetCalcerLiteral(CalcerKeys.ModifierInertia33, false, 1.0);
    SetCalcerLiteral(CalcerKeys.ModifierMass, false, 1.0);
    SetCalcerLiteral(CalcerKeys.ModifierWeight, false, 1.0);
  }
  internal DoublePropertyItem BuildModifier1()
  {
    // The same key fills both of the first two arguments, which ties the item to the literal
    // seeded in the constructor; the other arguments are identical across all eight builders, so
    // only the key differs.
    return DoublePropertyItem.GetOrCreate(CalcerKeys.ModifierArea, CalcerKeys.ModifierArea, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
  }
  internal DoublePropertyItem BuildModifier2()
  {
    return DoublePropertyItem.GetOrCreate(CalcerKeys.ModifierShearArea2, CalcerKeys.ModifierShearArea2, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
  }
  internal DoublePropertyItem BuildModifier3()
  {
    return DoublePropertyItem.GetOrCreate(CalcerKeys.ModifierShearArea3, CalcerKeys.ModifierShearArea3, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
  }
  internal DoublePropertyItem BuildModifier4()
  {
    return DoublePropertyItem.GetOrCreate(CalcerKeys.ModifierTorsion, CalcerKeys.ModifierTorsion, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
  }
  internal DoublePropertyItem BuildModifier5()
  {
    return DoublePropertyItem.GetOrCreate(CalcerKeys.ModifierInertia22, CalcerKeys.ModifierInertia22, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
  }
  internal DoublePropertyItem BuildModifier6()
  {
    return DoublePropertyItem.GetOrCreate(CalcerKeys.ModifierInertia33, CalcerKeys.ModifierInertia33, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
  }
  internal DoublePropertyItem BuildModifier7()
  {
    return DoublePropertyItem.GetOrCreate(CalcerKeys.ModifierMass, CalcerKeys.ModifierMass, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
  }
  internal DoublePropertyItem BuildModifier8()
  {
    return DoublePropertyItem.GetOrCreate(CalcerKeys.ModifierWeight, CalcerKeys.ModifierWeight, this, false, true, ColumnMode.Default, false, true, false, false, true, GetContext(), CaseTextSource, ButtonStyle.Hidden, null, false, null);
  }
  protected override void Populate(Dictionary<object, Dialogs.IPropertyItem> b)
  {
    // Base items go in first, then the eight modifiers in a fixed order, which is the order they
    // appear in the dialog.
    base.Populate(b);
    AddItem(BuildModifier1());
    AddItem(BuildModifier2());
    AddItem(BuildModifier3());
    AddItem(BuildModifier4());
    AddItem(BuildModifier5());
    AddItem(BuildModifier6());
    AddItem(BuildModifier7());
    AddItem(BuildModifier8());
  }
  internal override void ApplyToModel(CSiAPIv1.cSapModel b, PausableWorker e, int i)
  {
    // With no model there is nothing to set, so the method returns before reading any values.
    if (b == null)
      return;
    double m = GetCalcerValue(CalcerKeys.ModifierArea);
    double p = GetCalcerValue(CalcerKeys.ModifierShearArea2);
    double r = GetCalcerValue(CalcerKeys.ModifierShearArea3);
    double s = GetCalcerValue(CalcerKeys.ModifierTorsion);
    double x = GetCalcerValue(CalcerKeys.ModifierInertia22);
    double y = GetCalcerValue(CalcerKeys.ModifierInertia33);
    double z = GetCalcerValue(CalcerKeys.ModifierMass);
    double @as = GetCalcerValue(CalcerKeys.ModifierWeight);
    // The order is area, shear 2, shear 3, torsion, inertia 22, inertia 33, mass, weight, which is
    // the positional order SetModifiers reads. Reordering these would assign factors to the wrong
    // properties.
    double[] by = { m, p, r, s, x, y, z, @as };
    // With eItemType.SelectedObjects the name is ignored and the factors go to every frame
    // currently selected in the model.
    b.FrameObj.SetModifiers(string.Empty, ref by, CSiAPIv1.eItemType.SelectedObjects);
  }
}
