/*
 * Computes a number for a calculation host: it reads a shape, looks up a factor from the host's
 * first paired source combined with that shape, requires several more host values, then returns
 * spacing times curvature times factor. Every path returns true, so missing inputs show up only in
 * the result, as 0.0 or an empty list.
 */
using System;
using System.Collections.Generic;
using Dialogs;
[System.Serializable]
internal sealed class ProductEvaluator :
  ValueSourceBase
{
  private ShapeElement
    shapeElement;
  internal ProductEvaluator(
      CalcerContext context,
      CalcerKey key,
      ShapeElement element) :
    base(context, key, false, StringDecoder.GetString(994725065))
  {
    shapeElement = element;
  }
  internal override bool TryEvaluate(ICalcerHost host, out
    object result)
  {
    ICalcerHost
      source;
    // A ValuePair host supplies its first member as the lookup source; any other host falls back
    // to an empty source.
    ValuePair pair =
        host as
        ValuePair;
    if (pair != null)
    {
      source = pair.First();
    }
    else
    {
      source = new EmptyDataSource(
        Array.Empty<
          ICalcerHost>());
    }
    var
      success = true;
    ConvertedValue
      shape;
    double
      factor,
      spacing,
      curvature,
      product;
    object
      shapeValue;
    if (!host.TryGetValue2(
      CalcElementBase.
        Shape,
      out shapeValue))
    {
      result = 0.0;
      return true;
    }
    // Casts through dynamic convert at run time, so a value of an unconvertible type throws
    // instead of returning false.
    shape = (dynamic)shapeValue;
    object
      lookupValue;
    // The factor comes from a new pair of source and shape, not from the host itself.
    if (!new ValuePair(
      source,
      shape).TryGetValue2(
        OperatorKind.PrimaryProperty,
        out
        lookupValue))
    {
      result = 0.0;
      return true;
    }
    factor = (dynamic)lookupValue;
    object
      spacingValue;
    // From here on a missing value yields an empty list rather than 0.0, so callers must check the
    // result's type.
    if (!host.TryGetValue2(EntityRecord.
      Spacing, out spacingValue))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    spacing = (dynamic)spacingValue;
    object
      stiffnessValue;
    if (!host.TryGetValue2(ShapeElement.
      FinalStiffness, out stiffnessValue))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    double
      stiffness = (dynamic)stiffnessValue;
    object
      curvatureValue;
    if (!host.TryGetValue2(EntityRecord.
      Curvature, out curvatureValue))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    curvature = (dynamic)curvatureValue;
    object
      limitValue;
    if (!host.TryGetValue2(ShapeElement.
      LimitValue, out limitValue))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    double
      limit = (dynamic)limitValue;
    object
      heightValue;
    if (!host.TryGetValue2(ShapeElement.
      Height, out heightValue))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    double
      height = (dynamic)heightValue;
    if (!host.TryGetValue2(ShapeElement.
      IsLocked, out lookupValue))
    {
      result = new List<IEnumerable<(string, object[])>>();
      return true;
    }
    bool
      locked = (dynamic)lookupValue;
    // Spacing 2, curvature 0.5 and factor 3 give 1.0 * 3 = 3.0, boxed as a double.
    product = spacing * curvature;
    result = product * factor;
    return success;
  }
}
