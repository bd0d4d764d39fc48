/*
 * Computes a boxed (X, Y, elevation) triple by reading eight inputs from the host and, where it
 * applies, lifting the elevation by the height of a sphere at the point's plan distance from a
 * center. The inputs arrive as object, so every comparison, arithmetic step and conversion goes
 * through dynamic call sites that are built on first use and cached in the nested CallSites class.
 * When rise exceeds half span, the point is returned at base plus offset with no lift. Otherwise a
 * sphere radius is derived from span and rise, the plan distance from center to point is measured,
 * and the cap height is added when the point lies within the span.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

/// <summary>
/// The call-site cache is held in a nested static class rather than in instance fields, so
/// serializing an instance carries none of the binder delegates.
/// </summary>
[Serializable]
internal sealed class ValueTripleSolver : ValueSourceBase
{
    internal ValueTripleSolver(CalcerNode parent, CalcerKey key) : base(
        parent, key, false, StringDecoder.GetString(994725065))
    {
    }

    /// <summary>
    /// Gives true when all eight lookups succeed, or on the early rise-above-span branch, with
    /// result set to a boxed ValueTuple&lt;double, double, double&gt;. It gives false with a null
    /// result when a lookup fails and that early branch is not taken. The lookups come first, then
    /// one or the other branch; no path calls back into the host.
    /// </summary>
    internal override bool TryEvaluate(CalcerInterop.ICalcerHost host, out object result)
    {
        // Starts true and is cleared by any failed lookup. Each lookup still runs after a failure,
        // so every out variable is assigned before the dynamic code reads it.
        bool complete = true;
        object
            rise,
            span,
            pointX,
            pointY;
        double
            sphereRadius,
            planDistance,
            heightGain;
        object offset, baseElevation;
        double capHeight;
        object
            centerX;
        // The center coordinates are used only on the main path, to measure the plan distance to
        // the point.
        if (!host.TryGetValue2(
            ValueKeys.CenterX,
            out centerX))
        {
            complete = false;
        }
        object
            centerY;
        if (!host.TryGetValue2(
            ValueKeys.CenterY,
            out centerY))
        {
            complete = false;
        }
        // The offset is added to the base elevation on both output paths and is never fed into the
        // sphere geometry.
        if (!host.TryGetValue2(
            ValueKeys.Elevation,
            out offset))
        {
            complete = false;
        }
        if (!host.TryGetValue2(
            ValueKeys.HalfSpan,
            out span))
        {
            complete = false;
        }
        if (!host.TryGetValue2(
            ValueKeys.Rise,
            out rise))
        {
            complete = false;
        }
        // The BuildingLevel keys supply the point's X and Y and the base elevation. X and Y pass
        // through to the result unchanged.
        if (!host.TryGetValue2(
            BuildingLevel.FirstKey,
            out pointX))
        {
            complete = false;
        }
        if (!host.TryGetValue2(
            BuildingLevel.SecondKey,
            out pointY))
        {
            complete = false;
        }
        if (!host.TryGetValue2(
            BuildingLevel.ThirdKey,
            out baseElevation))
        {
            complete = false;
        }

        // Each site is created once, on first use, and reused by every later call on any instance.
        // The null check is what keeps the binder from running on each evaluation.
        if (CallSites.IsTrueSite == null)
        {
            CallSites.IsTrueSite = CallSite<Func<CallSite, object, bool>>.Create(
                Binder.UnaryOperation(
                    CSharpBinderFlags.None,
                    ExpressionType.IsTrue, typeof(ValueTripleSolver),
                    new CSharpArgumentInfo[]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
        }
        if (CallSites.GreaterThanSite == null)
        {
            CallSites.GreaterThanSite = CallSite<Func<CallSite, object, object, object>>.Create(
                Binder.BinaryOperation(
                    CSharpBinderFlags.None,
                    ExpressionType.GreaterThan, typeof(ValueTripleSolver),
                    new CSharpArgumentInfo[]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
        }

        // The comparison is bound at run time from the actual types of rise and span, and IsTrue
        // then reduces the dynamic result to a bool. A value whose type has no greater-than
        // operator would fail when the site is bound.
        bool riseAboveSpan = CallSites.IsTrueSite.Target(
            CallSites.IsTrueSite,
            CallSites.GreaterThanSite.Target(CallSites.GreaterThanSite, rise, span));
        // A rise above half span skips the sphere math altogether: the triple becomes the point
        // with base plus offset, and no lift is added.
        if (riseAboveSpan)
        {
            if (CallSites.DoubleOfR == null)
            {
                // ConvertExplicit lets the binder apply cast-style conversions, such as decimal or
                // long to double, that an implicit conversion would reject.
                CallSites.DoubleOfR = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(double), typeof(ValueTripleSolver)));
            }
            // Each converted value has its own call site, so each site caches a binding for the
            // one argument it sees.
            double flatX = CallSites.DoubleOfR.Target(CallSites.DoubleOfR, pointX);
            if (CallSites.DoubleOfS == null)
            {
                CallSites.DoubleOfS = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(double), typeof(ValueTripleSolver)));
            }
            double flatY = CallSites.DoubleOfS.Target(CallSites.DoubleOfS, pointY);
            if (CallSites.DoubleOfBy == null)
            {
                CallSites.DoubleOfBy = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(double), typeof(ValueTripleSolver)));
            }
            double flatBase = CallSites.DoubleOfBy.Target(CallSites.DoubleOfBy, baseElevation);
            if (CallSites.DoubleOfAs == null)
            {
                CallSites.DoubleOfAs = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(double), typeof(ValueTripleSolver)));
            }

            // The elevation is passed through RoundValue before it is stored in the tuple, just as on
            // the main path.
            result = (object)new ValueTuple<double, double, double>(flatX, flatY,
                AnnotationToolCommand.RoundValue(flatBase + CallSites.DoubleOfAs.Target(
                    CallSites.DoubleOfAs, offset)));
            // Returns true here without the complete check that governs the main path.
            return true;
        }

        // This site uses an implicit conversion, unlike the explicit ones used for the output
        // values, so the quotient it converts must already be implicitly convertible to double.
        if (CallSites.ImplicitDoubleSite == null)
        {
            CallSites.ImplicitDoubleSite = CallSite<Func<CallSite, object, double>>.Create(
                Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ValueTripleSolver)));
        }
        if (CallSites.DivideSite == null)
        {
            CallSites.DivideSite = CallSite<Func<CallSite, object, object, object>>.Create(
                Binder.BinaryOperation(
                    CSharpBinderFlags.None,
                    ExpressionType.Divide, typeof(ValueTripleSolver),
                    new CSharpArgumentInfo[]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
        }
        if (CallSites.AddSquaresSite == null)
        {
            CallSites.AddSquaresSite = CallSite<Func<CallSite, object, object, object>>.Create(
                Binder.BinaryOperation(
                    CSharpBinderFlags.None,
                    ExpressionType.Add, typeof(ValueTripleSolver),
                    new CSharpArgumentInfo[]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
        }
        // Binds a static member of Math whose name comes from StringDecoder. The first argument is
        // the Math type itself, flagged IsStaticType, and the third is the constant 2 with its
        // compile-time type.
        if (CallSites.MathPowFirstSite == null)
        {
            CallSites.MathPowFirstSite = CallSite<Func<CallSite, Type, object, double, object>>.Create(
                Binder.InvokeMember(
                    CSharpBinderFlags.None,
                    StringDecoder.GetString(994612118),
                    null, typeof(ValueTripleSolver),
                    new CSharpArgumentInfo[]
                    {
                        CSharpArgumentInfo.Create(
                            CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(
                            CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
                    }));
        }
        // The same decoded member is called with span and 2 here and with rise and 2 below. The
        // two results are then added dynamically to form the numerator of the radius.
        object spanSquared = CallSites.MathPowFirstSite.Target(
            CallSites.MathPowFirstSite, typeof(Math), span, 2d);
        if (CallSites.MathPowSecondSite == null)
        {
            CallSites.MathPowSecondSite = CallSite<Func<CallSite, Type, object, double, object>>.Create(
                Binder.InvokeMember(
                    CSharpBinderFlags.None,
                    StringDecoder.GetString(994612118),
                    null, typeof(ValueTripleSolver),
                    new CSharpArgumentInfo[]
                    {
                        CSharpArgumentInfo.Create(
                            CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(
                            CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
                    }));
        }
        // The addition is bound dynamically, so its result type follows from the types the two
        // member calls return.
        object sumOfSquares = CallSites.AddSquaresSite.Target(
            CallSites.AddSquaresSite, spanSquared,
            CallSites.MathPowSecondSite.Target(CallSites.MathPowSecondSite, typeof(Math), rise, 2d));
        if (CallSites.MultiplySite == null)
        {
            // The left operand is the compile-time constant 2.0, so the product with rise is
            // promoted to double whenever rise is numeric.
            CallSites.MultiplySite = CallSite<Func<CallSite, double, object, object>>.Create(
                Binder.BinaryOperation(
                    CSharpBinderFlags.None,
                    ExpressionType.Multiply, typeof(ValueTripleSolver),
                    new CSharpArgumentInfo[]
                    {
                        CSharpArgumentInfo.Create(
                            CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
        }
        // The radius is the sum above divided by 2 × rise, then converted to double. For example,
        // a sum of 20 with a rise of 2 gives a radius of 5. With double operands, a zero rise
        // yields infinity or NaN rather than an exception, and the guard below catches both.
        sphereRadius = CallSites.ImplicitDoubleSite.Target(
            CallSites.ImplicitDoubleSite,
            CallSites.DivideSite.Target(
                CallSites.DivideSite, sumOfSquares,
                CallSites.MultiplySite.Target(CallSites.MultiplySite, 2d, rise)));

        // The main path builds a result only when every lookup succeeded. The radius above has
        // already been computed from whatever values the host returned.
        if (complete)
        {
            if (CallSites.DoubleOfRaw == null)
            {
                CallSites.DoubleOfRaw = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ValueTripleSolver)));
            }
            if (CallSites.MathMemberSite == null)
            {
                // Binds a second Math member, also named through StringDecoder, that takes a
                // single argument: the dynamic sum of the two squared-difference terms.
                CallSites.MathMemberSite = CallSite<Func<CallSite, Type, object, object>>.Create(
                    Binder.InvokeMember(
                        CSharpBinderFlags.None,
                        StringDecoder.GetString(994612136),
                        null, typeof(ValueTripleSolver),
                        new CSharpArgumentInfo[]
                        {
                            CSharpArgumentInfo.Create(
                                CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                        }));
            }
            if (CallSites.AddSite == null)
            {
                CallSites.AddSite = CallSite<Func<CallSite, object, object, object>>.Create(
                    Binder.BinaryOperation(
                        CSharpBinderFlags.None,
                        ExpressionType.Add, typeof(ValueTripleSolver),
                        new CSharpArgumentInfo[]
                        {
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                        }));
            }
            if (CallSites.MathPowLegSite == null)
            {
                CallSites.MathPowLegSite = CallSite<Func<CallSite, Type, object, double, object>>.Create(
                    Binder.InvokeMember(
                        CSharpBinderFlags.None,
                        StringDecoder.GetString(994612118),
                        null, typeof(ValueTripleSolver),
                        new CSharpArgumentInfo[]
                        {
                            CSharpArgumentInfo.Create(
                                CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                            CSharpArgumentInfo.Create(
                                CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
                        }));
            }
            if (CallSites.SubtractRSite == null)
            {
                CallSites.SubtractRSite = CallSite<Func<CallSite, object, object, object>>.Create(
                    Binder.BinaryOperation(
                        CSharpBinderFlags.None,
                        ExpressionType.Subtract, typeof(ValueTripleSolver),
                        new CSharpArgumentInfo[]
                        {
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                        }));
            }
            // The X difference is centerX minus pointX. Since the decoded member is called with a
            // constant 2, the sign of the difference does not change the distance term.
            object deltaXSquared = CallSites.MathPowLegSite.Target(
                CallSites.MathPowLegSite, typeof(Math),
                CallSites.SubtractRSite.Target(CallSites.SubtractRSite, centerX, pointX), 2d);
            if (CallSites.MathPowLetSite == null)
            {
                CallSites.MathPowLetSite = CallSite<Func<CallSite, Type, object, double, object>>.Create(
                    Binder.InvokeMember(
                        CSharpBinderFlags.None,
                        StringDecoder.GetString(994612118),
                        null, typeof(ValueTripleSolver),
                        new CSharpArgumentInfo[]
                        {
                            CSharpArgumentInfo.Create(
                                CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                            CSharpArgumentInfo.Create(
                                CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
                        }));
            }
            if (CallSites.SubtractSSite == null)
            {
                CallSites.SubtractSSite = CallSite<Func<CallSite, object, object, object>>.Create(
                    Binder.BinaryOperation(
                        CSharpBinderFlags.None,
                        ExpressionType.Subtract, typeof(ValueTripleSolver),
                        new CSharpArgumentInfo[]
                        {
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                        }));
            }
            // The plan distance combines the X and Y terms through the single-argument Math
            // member, and the result is converted to double so it can be used in the plain Math
            // calls below.
            planDistance = CallSites.DoubleOfRaw.Target(
                CallSites.DoubleOfRaw,
                CallSites.MathMemberSite.Target(
                    CallSites.MathMemberSite, typeof(Math),
                    CallSites.AddSite.Target(
                        CallSites.AddSite, deltaXSquared,
                        CallSites.MathPowLetSite.Target(
                            CallSites.MathPowLetSite, typeof(Math),
                            CallSites.SubtractSSite.Target(CallSites.SubtractSSite, centerY, pointY), 2d))));

            // The lift defaults to zero, so a point outside the span or a non-finite radius leaves
            // the elevation at base plus offset.
            heightGain = 0.0;
            if (CallSites.IsTrueCheckSite == null)
            {
                CallSites.IsTrueCheckSite = CallSite<Func<CallSite, object, bool>>.Create(
                    Binder.UnaryOperation(
                        CSharpBinderFlags.None,
                        ExpressionType.IsTrue, typeof(ValueTripleSolver),
                        new CSharpArgumentInfo[]
                        {
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                        }));
            }
            if (CallSites.LessOrEqualSite == null)
            {
                // The double distance is the left operand and span stays dynamic, so this
                // comparison binds against whatever runtime type span has.
                CallSites.LessOrEqualSite = CallSite<Func<CallSite, double, object, object>>.Create(
                    Binder.BinaryOperation(
                        CSharpBinderFlags.None,
                        ExpressionType.LessThanOrEqual, typeof(ValueTripleSolver),
                        new CSharpArgumentInfo[]
                        {
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                        }));
            }

            // A point exactly on the span edge counts as inside, since the test is less than or
            // equal.
            bool insideSpan = CallSites.IsTrueCheckSite.Target(
                CallSites.IsTrueCheckSite,
                CallSites.LessOrEqualSite.Target(CallSites.LessOrEqualSite, planDistance, span));
            // Both checks are required: the cap height is computed only when the point lies within
            // the span and the radius is a finite number, which excludes the zero-rise case.
            if (insideSpan && !double.IsInfinity(sphereRadius) && !double.IsNaN(sphereRadius))
            {
                // For a radius of 5 and a plan distance of 3, this gives sqrt(25 − 9) = 4. If the
                // distance were greater than the radius, the result would be NaN.
                capHeight = Math.Sqrt(Math.Pow(sphereRadius, 2d) - Math.Pow(planDistance, 2d));
                if (CallSites.DoubleOfRnd == null)
                {
                    CallSites.DoubleOfRnd = CallSite<Func<CallSite, object, double>>.Create(
                        Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(ValueTripleSolver)));
                }
                if (CallSites.SubtractFromSite == null)
                {
                    CallSites.SubtractFromSite = CallSite<Func<CallSite, double, object, object>>.Create(
                        Binder.BinaryOperation(
                            CSharpBinderFlags.None,
                            ExpressionType.Subtract, typeof(ValueTripleSolver),
                            new CSharpArgumentInfo[]
                            {
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                            }));
                }
                if (CallSites.SubtractXSite == null)
                {
                    CallSites.SubtractXSite = CallSite<Func<CallSite, double, object, object>>.Create(
                        Binder.BinaryOperation(
                            CSharpBinderFlags.None,
                            ExpressionType.Subtract, typeof(ValueTripleSolver),
                            new CSharpArgumentInfo[]
                            {
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                            }));
                }
                // The lift is the cap height minus (radius − rise). With a radius of 5, a rise of
                // 2 and a distance of 3, that is 4 − 3 = 1. At distance 0 it equals the rise
                // itself.
                heightGain = CallSites.DoubleOfRnd.Target(
                    CallSites.DoubleOfRnd,
                    CallSites.SubtractFromSite.Target(
                        CallSites.SubtractFromSite, capHeight,
                        CallSites.SubtractXSite.Target(CallSites.SubtractXSite, sphereRadius, rise)));
            }

            if (CallSites.DoubleOfTry == null)
            {
                CallSites.DoubleOfTry = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(double), typeof(ValueTripleSolver)));
            }
            // Separate conversion sites are used here from those on the early branch, so each
            // branch caches its own bindings for the point values.
            double resultX = CallSites.DoubleOfTry.Target(CallSites.DoubleOfTry, pointX);
            if (CallSites.DoubleOfTyp == null)
            {
                CallSites.DoubleOfTyp = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(double), typeof(ValueTripleSolver)));
            }
            double resultY = CallSites.DoubleOfTyp.Target(CallSites.DoubleOfTyp, pointY);
            if (CallSites.DoubleOfVar == null)
            {
                CallSites.DoubleOfVar = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(double), typeof(ValueTripleSolver)));
            }
            double resultBase = CallSites.DoubleOfVar.Target(CallSites.DoubleOfVar, baseElevation);
            if (CallSites.DoubleOfAsSecond == null)
            {
                CallSites.DoubleOfAsSecond = CallSite<Func<CallSite, object, double>>.Create(
                    Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(double), typeof(ValueTripleSolver)));
            }

            // The elevation is base + offset + heightGain, passed through RoundValue. X and Y are
            // returned unchanged from the point.
            result = (object)new ValueTuple<double, double, double>(resultX, resultY,
                AnnotationToolCommand.RoundValue(resultBase + CallSites.DoubleOfAsSecond.Target(
                    CallSites.DoubleOfAsSecond, offset) + heightGain));
        }
        else
        {
            // Any missed lookup discards the computed geometry and leaves result null.
            result = null;
        }

        // On this path, the return value tells the caller whether result holds a triple.
        return complete;
    }

    /// <summary>
    /// One static field per dynamic operation in the method. Each field is null until the first
    /// evaluation that reaches that operation, and every instance of the solver shares them.
    /// </summary>
    private static class CallSites
    {
        public static CallSite<Func<CallSite, object, object, object>> GreaterThanSite;
        public static CallSite<Func<CallSite, object, bool>> IsTrueSite;
        public static CallSite<Func<CallSite, object, double>> DoubleOfR;
        public static CallSite<Func<CallSite, object, double>> DoubleOfS;
        public static CallSite<Func<CallSite, object, double>> DoubleOfBy;
        public static CallSite<Func<CallSite, object, double>> DoubleOfAs;
        public static CallSite<Func<CallSite, Type, object, double, object>> MathPowFirstSite;
        public static CallSite<Func<CallSite, Type, object, double, object>> MathPowSecondSite;
        public static CallSite<Func<CallSite, object, object, object>> AddSquaresSite;
        /// <summary>
        /// The first parameter is typed double to match the constant 2.0 passed at the call, while
        /// rise stays object.
        /// </summary>
        public static CallSite<Func<CallSite, double, object, object>> MultiplySite;
        public static CallSite<Func<CallSite, object, object, object>> DivideSite;
        public static CallSite<Func<CallSite, object, double>> ImplicitDoubleSite;
        public static CallSite<Func<CallSite, object, object, object>> SubtractRSite;
        public static CallSite<Func<CallSite, Type, object, double, object>> MathPowLegSite;
        public static CallSite<Func<CallSite, object, object, object>> SubtractSSite;
        public static CallSite<Func<CallSite, Type, object, double, object>> MathPowLetSite;
        public static CallSite<Func<CallSite, object, object, object>> AddSite;
        public static CallSite<Func<CallSite, Type, object, object>> MathMemberSite;
        public static CallSite<Func<CallSite, object, double>> DoubleOfRaw;
        /// <summary>
        /// The first parameter is double because the plan distance has already been converted
        /// before the comparison with span.
        /// </summary>
        public static CallSite<Func<CallSite, double, object, object>> LessOrEqualSite;
        public static CallSite<Func<CallSite, object, bool>> IsTrueCheckSite;
        /// <summary>
        /// The inner subtraction of the lift: radius minus rise.
        /// </summary>
        public static CallSite<Func<CallSite, double, object, object>> SubtractXSite;
        /// <summary>
        /// The outer subtraction of the lift: cap height minus the result of SubtractXSite.
        /// </summary>
        public static CallSite<Func<CallSite, double, object, object>> SubtractFromSite;
        public static CallSite<Func<CallSite, object, double>> DoubleOfRnd;
        public static CallSite<Func<CallSite, object, double>> DoubleOfTry;
        public static CallSite<Func<CallSite, object, double>> DoubleOfTyp;
        public static CallSite<Func<CallSite, object, double>> DoubleOfVar;
        /// <summary>
        /// Converts the offset for the main-path elevation, kept separate from DoubleOfAs, which
        /// serves the early branch.
        /// </summary>
        public static CallSite<Func<CallSite, object, double>> DoubleOfAsSecond;
    }
}
