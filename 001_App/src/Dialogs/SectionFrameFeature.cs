/*
 * Builds the outline of a row of I-shaped sections from dimension values read through a calc host.
 * TryEvaluate reads each dimension and emits three thick line segments per section (web, top
 * flange, bottom flange). The row is centred on x = 0, and the segments are returned as an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Point2D = devDept.Geometry.Point2D;
using Point3D = devDept.Geometry.Point3D;

namespace Dialogs
{
    /// <summary>
    /// Helper class for a repeating row of I-shaped sections.
    /// </summary>
    [Serializable]
    internal sealed class SectionFrameFeature : FeatureEvaluator
    {
        protected readonly ShapeParameters PropertyKeys;

        internal SectionFrameFeature(BuilderContext definition, ValueKey key, ShapeParameters parameters)
            : base(definition, key, false, StringDecoder.GetString(994725065))
        {
            PropertyKeys = parameters;
        }

        /// <summary>
        /// A failed lookup clears ok, but evaluation goes on with 0 for that dimension. The array
        /// is still built, and the return value only reports whether every input was found.
        /// </summary>
        internal override bool TryEvaluate(ICalcerHost host, out System.Object result)
        {
            System.Boolean ok = true;
            if (host is ValuePair pair) { pair.First(); pair.Second(); }

            System.Collections.Generic.List<IBeamSpec> segments = new System.Collections.Generic.List<IBeamSpec>();
            if (!host.TryGetValue2(NamedItem3.CalcValueKey, out System.Object
                styleValue
            )) ok = false; OperatorKind lineStyle = (dynamic)styleValue;
            if (!host.TryGetValue2(ShapeParameters.SpanLimit, out System.Object
                heightValue
            )) ok = false; System.Double height = (dynamic)(heightValue ?? default(System.Double));
            if (!host.TryGetValue2(ShapeParameters.MinClearance, out System.Object
                topWidthValue
            )) ok = false; System.Double topWidth = (dynamic)(topWidthValue ?? default(System.Double));
            if (!host.TryGetValue2(ShapeParameters.ClearanceLeft, out System.Object
                bottomWidthValue
            )) ok = false; System.Double bottomWidth = (dynamic)(bottomWidthValue ?? default(System.Double));
            if (!host.TryGetValue2(ShapeParameters.ReductionFactor, out System.Object
                topThicknessValue
            )) ok = false; System.Double topThickness = (dynamic)(topThicknessValue ?? default(System.Double));
            if (!host.TryGetValue2(ShapeParameters.SafetyFactor, out System.Object
                bottomThicknessValue
            )) ok = false; System.Double bottomThickness = (dynamic)(bottomThicknessValue ?? default(System.Double));
            if (!host.TryGetValue2(ShapeParameters.LoadFactor, out System.Object
                webThicknessValue
            )) ok = false; System.Double webThickness = (dynamic)(webThicknessValue ?? default(System.Double));
            // The value read under Spacing serves as the section count. Because it is a double, a
            // count of 2.5 still runs the loop for z = 0, 1 and 2.
            if (!host.TryGetValue2(ShapeParameters.Spacing, out System.Object
                countValue
            )) ok = false; System.Double count = (dynamic)(countValue ?? default(System.Double));
            if (!host.TryGetValue2(ShapeParameters.ClearanceRight, out System.Object
                trailValue
            )) ok = false; System.Double trailLength = (dynamic)(trailValue ?? default(System.Double));
            // Both are 10, so sections sit 10 units apart. pitch centres the row and step advances
            // along it.
            System.Double step = 10; System.Double pitch = 10;
            for (System.Int32 z = 0; z < count; z++)
            {
                // For count = 3, a = -(3-1)*10/2 + z*10 gives -10, 0 and 10.
                System.Double a = -(count - 1) * pitch / 2 + (z * step);
                // The web joins the two flange centrelines, each set half its thickness inside the
                // height. For height 100 and both thicknesses 10, it spans y = -45 to 45.
                segments.Add(new SegmentDimension(new Point3D(a, -height / 2 + bottomThickness / 2), new Point3D(a, height / 2 - topThickness / 2), webThickness, lineStyle, null, false));
                segments.Add(new SegmentDimension(new Point3D(a - topWidth / 2, height / 2 - topThickness / 2), new Point3D(a + topWidth / 2, height / 2 - topThickness / 2), topThickness, lineStyle, null, false));
                // The bottom flange mirrors the top one using bottomWidth and bottomThickness.
                segments.Add(new SegmentDimension(new Point3D(a - bottomWidth / 2, -height / 2 + bottomThickness / 2), new Point3D(a + bottomWidth / 2, -height / 2 + bottomThickness / 2), bottomThickness, lineStyle, null, false));
            }
            // Each section adds three segments, in web, top, bottom order.
            result = segments.ToArray(); return ok;
        }
    }
}
