/*
 * Maps a section's host-supplied inputs to a 2D point. The TryEvaluate override reads nine keyed
 * values, then picks a formula from the section kind and the selector read under colorKey. The x
 * coordinate is a tabulated step value at the given depth plus a width-dependent flange term,
 * scaled by the lowLiteral value. The y coordinate adds a sine term to a depth-based term, both
 * driven by the unitWeightKey value. StepTables supplies the per-kind values, and the three kind
 * branches differ only in which kind they pass to it.
 */
using devDept.Geometry;
using System;

internal sealed partial class BindingSiteCache : EvaluatorBase
{
    internal sealed partial class ArithmeticSiteGroup : SiteGroupBase
    {
        /// <summary>
        /// Computes a member's 2D placement for the section kind read from the host. Every missing
        /// input only clears the returned flag and later values are still read; once all are read,
        /// a cleared flag returns false with the origin.
        /// </summary>
        internal override bool TryEvaluate(CalcerInterop.ICalcerHost b, out object e)
        {
            // Starts true and is only ever cleared; it is also the value returned on every path
            // that computes a point.
            bool i = true;
            object r;
            if (!b.TryGetValue2(BindingSiteCache.colorKey, out r)) { i = false; }

            object z;
            if (!b.TryGetValue2(BindingSiteCache.lowLiteral, out z))
            {
                i = false;
            };
            object p;
            if (!b.TryGetValue2(BindingSiteCache.unitWeightKey, out p))
            {
                i = false;
            };
            object a;
            if (!b.TryGetValue2(BindingSiteCache.baseCalcerKey, out a))
            {
                i = false;
            };
            SectionState _A = (dynamic)a;

            object c;
            if (!b.TryGetValue2(BindingSiteCache.depthKey, out c))
            { i = false; };

            // A null value is read as 0.0 rather than failing the cast; the other numeric and
            // boolean inputs below follow the same pattern.
            double m = c == null ? default(double) : (double)(dynamic)c;

            object n;
            if (!b.TryGetValue2(BindingSiteCache.flangeThicknessKey, out n))
            {
                i = false;
            };
            double x = n == null ? default(double) : (double)(dynamic)n;

            object q;
            if (!b.TryGetValue2(BindingSiteCache.stemThicknessKey, out q))
            {
                i = false;
            };
            double t = q == null ? default(double) : (double)(dynamic)q;

            object u;
            if (!b.TryGetValue2(BindingSiteCache.topWidthKey, out u))
            {
                i = false;
            };
            double y = u == null ? default(double) : (double)(dynamic)u;

            object w;
            if (!b.TryGetValue2(BindingSiteCache.tensionModifierKey, out w))
            {
                i = false;
            };
            bool d = w == null ? default(bool) : (bool)(dynamic)w;

            if (!i)
            {
                e = new Point2D(0, 0);
                return false;
            }

            // The tension modifier never applies to tertiary sections, so the sine term in y is
            // always zero for them.
            if (_A.Kind == SectionKind.Tertiary)
            {
                d = false;
            }

            double o = (dynamic)c / 2.0;
            double s = 0;
            // s is a quarter of the depth when the modifier is set, else 0; depth 8 with the flag
            // gives s = 2, the amplitude of the sine term.
            if (d)
            {
                s = (dynamic)c / 4.0;
            }

            // Selector 0, any other selector value and any kind outside the three handled all end
            // with this origin and still return true.
            e = new Point2D(0, 0);

            if (_A.Kind == SectionKind.Primary)
            {
                if ((dynamic)r == 0)
                {
                    e = new Point2D(0, 0);
                }
                if ((dynamic)r == 1)
                {
                    // Selector 1 takes the x base from the Second row and the y factor from the
                    // Sixth row, both looked up at depth m.
                    double __ = StepTables.LookupValue(SectionKind.Primary, ComponentIndex.Second, m);
                    double _ = StepTables.LookupValue(SectionKind.Primary, ComponentIndex.Sixth, m);

                    // Each width step beyond 1 adds one flange thickness: top width 3 and flange
                    // 0.5 give __ + 1.0.
                    double dy = __ + (y - 1) * x;

                    double dx = _;

                    // p is used both as an angle in radians and as a plain factor on the tabulated
                    // value.
                    e = new Point2D(dy * (dynamic)z, Math.Sin((dynamic)p) * s + dx * (dynamic)p);
                    return i;
                }
                if ((dynamic)r == 2)
                {
                    // Selector 2 uses the First row for x and the raw depth m in place of a table
                    // lookup for y.
                    double dy = StepTables.LookupValue(SectionKind.Primary, ComponentIndex.First, m) + (y - 1) * x;
                    double __ = m;
                    // With depth 8, the flag set and p = 0.5: y = sin(0.5)·2 + 8·0.5, about 0.96 +
                    // 4 = 4.96.
                    e = new Point2D(dy * (dynamic)z, Math.Sin((dynamic)p) * s + __ * (dynamic)p);
                    return i;
                }
            }
            else if (_A.Kind == SectionKind.Secondary)
            {
                // Same formulas as the primary branch, with lookups against the Secondary rows.
                if ((dynamic)r == 0)
                {
                    e = new Point2D(0, 0);
                }
                if ((dynamic)r == 1)
                {
                    double __ = StepTables.LookupValue(SectionKind.Secondary, ComponentIndex.Second, m);
                    double _ = StepTables.LookupValue(SectionKind.Secondary, ComponentIndex.Sixth, m);

                    double dy = __ + (y - 1) * x;

                    double dx = _;

                    e = new Point2D(dy * (dynamic)z, Math.Sin((dynamic)p) * s + dx * (dynamic)p);
                    return i;
                }
                if ((dynamic)r == 2)
                {
                    double dy = StepTables.LookupValue(SectionKind.Secondary, ComponentIndex.First, m) + (y - 1) * x;
                    double __ = m;
                    e = new Point2D(dy * (dynamic)z, Math.Sin((dynamic)p) * s + __ * (dynamic)p);
                    return i;
                }
            }
            else if (_A.Kind == SectionKind.Tertiary)
            {
                // Here s is already 0, so y reduces to the tabulated value, or the depth, times p.
                if ((dynamic)r == 0)
                {
                    e = new Point2D(0, 0);
                }
                if ((dynamic)r == 1)
                {
                    double __ = StepTables.LookupValue(SectionKind.Tertiary, ComponentIndex.Second, m);
                    double _ = StepTables.LookupValue(SectionKind.Tertiary, ComponentIndex.Sixth, m);

                    double dy = __ + (y - 1) * x;

                    double dx = _;

                    e = new Point2D(dy * (dynamic)z, Math.Sin((dynamic)p) * s + dx * (dynamic)p);
                    return i;
                }
                if ((dynamic)r == 2)
                {
                    double dy = StepTables.LookupValue(SectionKind.Tertiary, ComponentIndex.First, m) + (y - 1) * x;
                    double __ = m;
                    e = new Point2D(dy * (dynamic)z, Math.Sin((dynamic)p) * s + __ * (dynamic)p);
                    return i;
                }
            }

            // e still holds the origin here, and i is true because the missing-input case returned
            // earlier.
            return i;
        }
    }
}
