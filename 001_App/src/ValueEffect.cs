/*
 * Turns parameter text into a NumericValue, and offers the tolerance of a selected scene object's
 * measure as its only listed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
internal sealed class ValueEffect : NodeBase
{
  internal ValueEffect(ItemRegistry n, List<NodeBase> e, string i, Action a, Action<NodeBase> u, Action<NodeBase, bool, ChangeArgs> p, bool s, Action<NodeBase> x) : base(n, e, i, a, u, p, s, x)
  {
    Context = new ResourceKey(21, StringDecoder.GetString(994992355));
  }

  internal override object FindValue(string parameterText, RegionBuilder2 builder)
  {
    // double.Parse uses the current culture and throws on text that is not a number.
    return new NumericValue(double.Parse(parameterText), 5, 30, StringDecoder.GetString(994829432), true, true);
  }

  protected override IEnumerable<object> ResolveValues(ViewDisplayState displayState, object parameter, RegionBuilder2 builder, object objectInstance, bool listStandardValuesOnly)
  {
    if (parameter is SceneObject item)
    {
      // Matches by reference identity, not Equals, and takes the first positive measure whose
      // primary key is this exact object.
      var measure = ((IEnumerable<DynamicValue>)ItemSource.GetPositiveMeasures(builder)).Where(l => (object)l.GetPrimaryKey() == (object)item).FirstOrDefault();
      if (measure != null)
      {
        var tolerance = measure.Tolerance;
        // A zero or negative tolerance yields no values, the same as when no measure matches.
        if (tolerance <= 0)
        {
          return new object[0];
        }
        return new object[]{new NumericValue(tolerance, 5, 30, StringDecoder.GetString(994829432), true, true)};
      }
    }
    return new object[0];
  }
}
