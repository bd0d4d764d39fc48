/*
 * Builds one circular chart series for a named item. The host supplies the unit, the item list and
 * a dimension, and the item's area sets the circle's diameter. When the host is a ValuePair, its
 * first member becomes the data source for two evaluated values; otherwise an empty source is
 * used. A missing item or dimension makes the method report failure with an empty result.
 */
using Dialogs;
using ETABSv1;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

[Serializable]
internal sealed class DiameterShapeBuilder : ShapeBuilderBase {
    internal DiameterShapeBuilder(BuilderContext context, ParameterKey key) : base(context, key, false, StringDecoder.GetString(994725065)) {
    }

    internal override bool TryEvaluate(ICalcerHost host, out object results) {
        bool success = true;
        ICalcerHost source;
        if (host is ValuePair pair) {
            source = pair.First();
        } else {
            source = new EmptyDataSource(new ICalcerHost[] { });
        }

        // Millimetre is the default when the host gives no unit, so the shape branch below also
        // runs in that case.
        LengthUnit unit = LengthUnit.Millimeter;
        if(host.TryGetValue2(ContextKey.Unit, out dynamic unitValue)) {
            unit = ((ArcSegmentValue)unitValue).Unit;
        }    
        if(unit == LengthUnit.Centimeter || unit == LengthUnit.Millimeter) {
            // Before resolving items, the unit key is set to millimetre in a store paired with the
            // host. If the lookup fails, the result is empty and false is returned.
            ValuePair unitHost = new ValuePair(new KeyedValueStore(new (ParameterKey, object)[] {
                (ContextKey.Unit, new ArcSegmentValue(LengthUnit.Millimeter))
            }), host);
            if(!unitHost.TryResolve(NamedItem3.Properties, out dynamic items)) {
                results = new ShapeResult[] { };
                return false;
            }
            // Diameter comes from the circle area formula: an area of 314.16 gives sqrt(314.16 * 4
            // / pi) = 20. If no item matches the name, an empty result and false are returned.
            NamedItem2 matched = System.Linq.Enumerable.Where((IEnumerable<NamedItem2>)items, item => item.Name == StringDecoder.GetString(994819526)).FirstOrDefault();
            if(matched == null) {
                results = new ShapeResult[] { };
                return false;
            }
            double area = matched.GetArea();
            // A missing dimension yields an empty result and false.
            if(!host.TryGetValue2(NamedItem3.Units, out dynamic dimensionValue)) {
                results = new ShapeResult[] { };
                return false;
            }

            Dimension dimension = dimensionValue;
            // Both values below are evaluated from the dimension paired with the source chosen at
            // the start, not from the host itself.
            ValuePair scoped = new ValuePair( source, dimension);
            double cover = scoped.Evaluate(Dimension.YieldStress);
            double spacing = scoped.Evaluate(ConvertedValue.ElasticModulus);
            CircleSection circle = new CircleSection(string .Empty, System .Math.Sqrt(area * 4 /Math.PI), dimension);
            // The series holds the circle, the literal 5, the two evaluated values, two angle
            // ranges from 10 to 90, and an origin at (0, 0).
            ChartSeries series = new ChartSeries(new EntityTag(EntityKind.None), null , circle, 5 , cover , spacing , new EdgeSpan(RangeKind.Angle , 10, 90), new EdgeSpan(RangeKind.Angle, 10, 90), new devDept.Geometry.Point2D(0, 0));
            results = new ShapeResult[] { series };
            return success;
        } else {
            results = new ShapeResult[] { };
            return success;
        }
    }
}
