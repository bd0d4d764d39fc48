/*
 * Builds a single circular column feature from a calculation host, taking material data from the
 * first element when the host is a ValuePair and from an empty source otherwise. For the Default
 * or Alternate unit it reads a named property as an area, derives the circle's diameter, and pairs
 * it with yield stress and elastic modulus in one ChartSeries result.
 */
using Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[Serializable]
internal sealed class CircleFeatureBuilder : FeatureBuilderBase
{
    internal CircleFeatureBuilder(BuilderContext b, PropertyKey e) : base(b, e, false, StringDecoder.GetString(994725065))
    {
    }

    internal override bool TryEvaluate(ICalcerHost b, out object? e)
    {
        bool a = true;

        ICalcerHost d;
        if (b is ValuePair pair)
        {
            d = pair.First();
        }
        else
        {
            d = new EmptyDataSource(new ICalcerHost[0]);
        }
        // The unit starts as Default, so a host without a unit entry takes the feature-building
        // path.
        LengthUnit unit = LengthUnit.Default;
        if (b.TryGetValue2(ContextKey.Unit, out object value))
        {
            unit = ((ArcSegmentValue)(dynamic)value).Unit;
        }
        if (unit == LengthUnit.Alternate || unit == LengthUnit.Default)
        {
            // The host is wrapped with a store whose Unit entry is Default before Properties are
            // read.
            ValuePair obj = new ValuePair(new KeyedValueStore(new (PropertyKey, object?)[1]
            {
                (ContextKey.Unit, new ArcSegmentValue(LengthUnit.Default))
            }), b);
            if (!obj.TryGetValue(NamedItem3.Properties, out object value2))
            {
                // Without Properties the method returns an empty array and reports failure.
                e = new ShapeResult[0];
                return false;
            }

            var arg = (IEnumerable<NamedItem2>)(dynamic)value2;
            // The matched property value is treated as an area A, and the diameter is sqrt(4A/π);
            // for example, A = π gives a diameter of 2.
            double hb = arg.Where((NamedItem2 item) => item.Name == StringDecoder.GetString(994819526)).FirstOrDefault().GetValue();
            if (!b.TryGetValue2(NamedItem3.Units, out object? value3))
            {
                // A missing Units entry only clears the success flag, and the feature is still
                // built and returned.
                a = false;
            }

            Dimension dimension = (dynamic)value3;
            ValuePair obj2 = new ValuePair(d, dimension);
            double num = obj2.GetValue(Dimension.YieldStress);
            double num2 = obj2.GetValue(ConvertedValue.ElasticModulus);
            CircleSection shape = new CircleSection(string.Empty, Math.Sqrt((4.0 * hb) / Math.PI), dimension);
            ChartSeries obj3 = new ChartSeries(new EntityTag(EntityKind.Column), null, shape, 5.0, num, num2, new EdgeSpan(RangeKind.Angular, 10.0, 90.0), new EdgeSpan(RangeKind.Angular, 10.0, 90.0), new object[1] { new devDept.Geometry.Point2D(0.0, 0.0) });
            e = new ShapeResult[1] { obj3 };
            return a;
        }

        // Any unit other than Alternate or Default yields no feature but still reports success.
        e = new ShapeResult[0];
        return a;
    }
}
