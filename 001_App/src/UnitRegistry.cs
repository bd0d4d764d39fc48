/*
 * Builds a fixed set of unit objects and turns them into ComparableItem conversion records. The
 * constructor runs seven initializers, and each one creates one BaseUnit plus the unit objects
 * built on it from a short name, a long name and a numeric factor. The Create methods read the
 * Symbol of one or more BaseUnit fields and form two symbolic expressions in a variable x. One
 * expression multiplies x by a product of base symbols and the other applies the reciprocal, so
 * composing them gives x back. Each record also carries the unit objects passed in, as
 * VariableBinding entries in parameter order.
 */
using System;

[Serializable]
internal sealed class UnitRegistry
{
    /// <summary>
    /// Static and writable, but read only while the constructor runs InitializeMasses. The
    /// Hectopond, Kilopond and TonneForce factors stored then keep their values if this field
    /// changes later.
    /// </summary>
    internal static double StandardGravity = 980.665;

    /// <summary>
    /// Each BaseUnit field below is followed by the fields that its initializer builds on that same
    /// BaseUnit. All of them are null until the constructor has run the matching initializer.
    /// </summary>
    internal BaseUnit CgsLength;
    internal ScaledUnit Gal;
    internal BaseUnit Angle;
    internal FactorUnit Radian;
    internal FactorUnit Degree;
    internal FactorUnit Revolution;
    internal BaseUnit Mass;
    internal RatioUnit Gram;
    internal RatioUnit Kilogram;
    internal RatioUnit Hectopond;
    internal RatioUnit Kilopond;
    internal RatioUnit TonneForce;
    internal BaseUnit Length;
    internal ObjectSelectionOperation Meter;
    internal ObjectSelectionOperation Centimeter;
    internal ObjectSelectionOperation Kilometer;
    internal ObjectSelectionOperation Decimeter;
    internal ObjectSelectionOperation Foot;
    internal ObjectSelectionOperation Inch;
    internal BaseUnit ImperialMassBase;
    internal MetricUnit Pound;
    internal MetricUnit Kilopound;
    internal MetricUnit KilogramPound;
    internal MetricUnit GramPound;
    internal BaseUnit Frequency;
    internal ReciprocalUnit Hertz;
    internal BaseUnit Time;
    internal CodedRecord Hour;
    internal CodedRecord Second;
    internal CodedRecord Millisecond;

    /// <summary>
    /// Touches only CgsLength and Gal, so its last place in the constructor carries no dependency.
    /// CreateFromScaledUnit and the three methods taking a ScaledUnit read CgsLength.Symbol and
    /// rely on this having run.
    /// </summary>
    private void InitializeGal()
    {
        CgsLength = new BaseUnit("Length", "m");
        Gal = new ScaledUnit(CgsLength, "mm", "inch", 1);
    }

    internal ComparableItem CreateDimensionless(string unit_dim)
    {
        // Uses the same variable x as the source value and as both conversion expressions, so
        // converting either way leaves a value unchanged, and no unit object is bound.
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        return new ComparableItem(unit_dim, v, v, v);
    }

    internal ComparableItem CreateDimensionlessFlagged(string unit_dim)
    {
        // Same identity conversion as CreateDimensionless; the trailing true passed to the
        // ComparableItem constructor is the only difference.
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        return new ComparableItem(unit_dim, v, v, v, true);
    }

    internal ComparableItem CreateFromFactorUnit(string unit_dim, FactorUnit unit_to_rad)
    {

        // The forward expression is x·A with A the Angle symbol, the reverse is x/A, and the
        // single FactorUnit is the only binding. This one-unit shape repeats below for other base
        // units.
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        var to_base = v * Angle.Symbol;
        var to_unit = v / Angle.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_rad });
    }

    internal ComparableItem CreateFromRatioUnit(string unit_dim, RatioUnit unit_to_degree)
    {
        // Same one-unit shape as CreateFromFactorUnit, built on the Mass symbol with the RatioUnit
        // as binding.
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        var to_base = v * Mass.Symbol;
        var to_unit = v / Mass.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_degree });
    }

    internal ComparableItem CreateFromDerivedUnit(string unit_dim, ObjectSelectionOperation unit_to_second)
    {
        // Same shape on the Length symbol; the ObjectSelectionOperation is the binding.
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        var to_base = v * Length.Symbol;
        var to_unit = v / Length.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_second });
    }

    internal ComparableItem CreateFromMetricUnit(string unit_dim, MetricUnit unit_to_kg)
    {
        // Same shape on the ImperialMassBase symbol, a BaseUnit object separate from Mass even
        // though both were created with the symbol text "kg".
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        var to_base = v * ImperialMassBase.Symbol;
        var to_unit = v / ImperialMassBase.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg });
    }

    internal ComparableItem CreateFromReciprocalUnit(string unit_dim, ReciprocalUnit unit_to_celcius)
    {
        // Multiplies by the Frequency symbol going to base. CreateFromInverseUnit further down
        // uses the same base and binding type with the two directions swapped.
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        var to_base = v * Frequency.Symbol;
        var to_unit = v / Frequency.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_celcius });
    }

    internal ComparableItem CreateFromScaledUnit(string unit_dim, ScaledUnit unit_to_m)
    {
        // Same shape on the CgsLength symbol, which exists only once InitializeGal has run.
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        var to_base = v * CgsLength.Symbol;
        var to_unit = v / CgsLength.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_m });
    }

    internal ComparableItem CreateFromScaledAndDerivedUnits(string unit_dim, ScaledUnit unit_meter, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // The forward expression is x·C/(L·L), with C the CgsLength symbol and L the Length
        // symbol, and the reverse x·L·L/C is its exact inverse. The cast makes the first L a
        // SymbolicExpression, so the product is formed with that type's operators. The bindings
        // are the ScaledUnit, then the ObjectSelectionOperation.
        var to_base = v * CgsLength.Symbol / (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol));
        var to_unit = v * (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol)) / CgsLength.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_meter, unit_to_second });
    }

    internal ComparableItem CreateFromScaledAndDerivedCube(string unit_dim, ScaledUnit unit_meter, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // As CreateFromScaledAndDerivedUnits but with L cubed: x·C/(L·L·L) forward and x·L·L·L/C
        // back.
        var to_base = v * CgsLength.Symbol / (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol) * (Length.Symbol));
        var to_unit = v * (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol) * (Length.Symbol)) / CgsLength.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_meter, unit_to_second });
    }

    internal ComparableItem CreateFromScaledAndMetricUnits(string unit_dim, ScaledUnit unit_meter, MetricUnit unit_to_kg)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        var to_base = v * CgsLength.Symbol / (ImperialMassBase.Symbol);
        var to_unit = v * ImperialMassBase.Symbol / CgsLength.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_meter, unit_to_kg });
    }

    internal ComparableItem CreateFromTimeUnit(string unit_dim, CodedRecord unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // One-unit shape on the Time symbol with the CodedRecord as binding.
        var to_base = v * Time.Symbol;
        var to_unit = v / Time.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_second });
    }

    internal ComparableItem CreateFromDerivedAndTimeUnits(string unit_dim, ObjectSelectionOperation unit_to_second, CodedRecord unit_newton)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Forward is x·L/(T·T) with T the Time symbol, reverse is x·T·T/L. The bindings are the
        // ObjectSelectionOperation, then the CodedRecord, matching the parameter order.
        var to_base = v * Length.Symbol / (((MathNet.Symbolics.SymbolicExpression)Time.Symbol) * (Time.Symbol));
        var to_unit = v * (((MathNet.Symbolics.SymbolicExpression)Time.Symbol) * (Time.Symbol)) / Length.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_second, unit_newton });
    }

    internal ComparableItem CreateFromDerivedAndTimeRatio(string unit_dim, ObjectSelectionOperation unit_to_second, CodedRecord unit_newton)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Uses only the first power of T: x·L/T forward and x·T/L back, with the same bindings as
        // CreateFromDerivedAndTimeUnits.
        var to_base = v * Length.Symbol / (Time.Symbol);
        var to_unit = v * Time.Symbol / Length.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_second, unit_newton });
    }

    internal ComparableItem CreateFromFactorAndTimeUnits(string unit_dim, FactorUnit unit_to_N, CodedRecord unit_newton)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Forward is x·A/T with A the Angle symbol, reverse is x·T/A. The bindings are the
        // FactorUnit, then the CodedRecord.
        var to_base = v * Angle.Symbol / (Time.Symbol);
        var to_unit = v * Time.Symbol / Angle.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_N, unit_newton });
    }

    internal ComparableItem CreateFromRatioAndFactorUnits(string unit_dim, RatioUnit unit_to_pa, FactorUnit unit_newton)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Forward is x·M/A with M the Mass symbol, reverse is x·A/M. The bindings are the
        // RatioUnit, then the FactorUnit.
        var to_base = v * Mass.Symbol / (Angle.Symbol);
        var to_unit = v * (Angle.Symbol) / Mass.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_pa, unit_newton });
    }

    internal ComparableItem CreateFromRatioDerivedAndFactor(string unit_dim, RatioUnit unit_to_pa, ObjectSelectionOperation unit_to_second, FactorUnit unit_newton)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Combines three base symbols: x·M·L/A forward and x·A/(M·L) back.
        var to_base = v * Mass.Symbol * Length.Symbol / Angle.Symbol;
        // The cast on the Mass symbol makes M·L a SymbolicExpression product before x·A is divided
        // by it.
        var to_unit = v * (Angle.Symbol) / ((MathNet.Symbolics.SymbolicExpression)Mass.Symbol * Length.Symbol);

        // The bindings are the RatioUnit, the ObjectSelectionOperation and the FactorUnit, in that
        // order.
        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_pa, unit_to_second, unit_newton });
    }

    internal ComparableItem CreateFromRatioAndDerivedUnits(string unit_dim, RatioUnit unit_to_kg, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Forward is x·M·L, reverse is x/(M·L).
        var to_base = v * Mass.Symbol * Length.Symbol;
        var to_unit = v / (((MathNet.Symbolics.SymbolicExpression)Mass.Symbol) * (Length.Symbol));

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg, unit_to_second });
    }

    internal ComparableItem CreateFromRatioDerivedSquared(string unit_dim, RatioUnit unit_to_kg, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // The L in numerator and denominator cancel algebraically, so the pair amounts to x·M
        // forward and x/M back. The ObjectSelectionOperation is still bound alongside the
        // RatioUnit.
        var to_base = v * Mass.Symbol * (Length.Symbol) / (Length.Symbol);
        var to_unit = v * (Length.Symbol) / (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Mass.Symbol));

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg, unit_to_second });
    }

    internal ComparableItem CreateFromMetricAndDerivedUnits(string unit_dim, MetricUnit unit_to_kg, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        var to_base = v * (ImperialMassBase.Symbol) * Length.Symbol * Length.Symbol;
        var to_unit = v / (((MathNet.Symbolics.SymbolicExpression)ImperialMassBase.Symbol) * (Length.Symbol) * (Length.Symbol));

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg, unit_to_second });
    }

    internal ComparableItem CreateFromRatioAndDerivedInverse(string unit_dim, RatioUnit unit_to_kg, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Forward is x·M/L, reverse is x·L/M.
        var to_base = v * (Mass.Symbol) / Length.Symbol;
        var to_unit = v * Length.Symbol / (Mass.Symbol);

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg, unit_to_second });
    }

    internal ComparableItem CreateFromRatioAndDerivedSquareInverse(string unit_dim, RatioUnit unit_to_kg, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Forward is x·M/(L·L), reverse is x·L·L/M.
        var to_base = v * (Mass.Symbol) / (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol));
        var to_unit = v * (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol)) / (Mass.Symbol);

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg, unit_to_second });
    }

    internal ComparableItem CreateFromRatioAndDerivedCube(string unit_dim, RatioUnit unit_to_kg, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Forward is x·M/(L·L·L), reverse is x·L·L·L/M.
        var to_base = v * (Mass.Symbol) / (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol) * (Length.Symbol));
        var to_unit = v * (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol) * (Length.Symbol)) / (Mass.Symbol);

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg, unit_to_second });
    }

    internal ComparableItem CreateFromMetricRatioAndDerived(string unit_dim, MetricUnit unit_to_kg, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // ImperialMassBase counterpart of CreateFromRatioAndDerivedInverse: x·I/L forward and
        // x·L/I back.
        var to_base = v * (ImperialMassBase.Symbol) / Length.Symbol;
        var to_unit = v * Length.Symbol / (ImperialMassBase.Symbol);

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg, unit_to_second });
    }

    internal ComparableItem CreateFromMetricAndDerivedSquared(string unit_dim, MetricUnit unit_to_kg, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Forward is x·I/(L·L), reverse is x·L·L/I.
        var to_base = v * (ImperialMassBase.Symbol) / (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol));
        var to_unit = v * (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol)) / (ImperialMassBase.Symbol);

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg, unit_to_second });
    }

    internal ComparableItem CreateFromMetricAndDerivedCube(string unit_dim, MetricUnit unit_to_kg, ObjectSelectionOperation unit_to_second)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Forward is x·I/(L·L·L), reverse is x·L·L·L/I.
        var to_base = v * (ImperialMassBase.Symbol) / (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol) * (Length.Symbol));
        var to_unit = v * (((MathNet.Symbolics.SymbolicExpression)Length.Symbol) * (Length.Symbol) * (Length.Symbol)) / (ImperialMassBase.Symbol);

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_kg, unit_to_second });
    }

    internal ComparableItem CreateFromInverseUnit(string unit_dim, ReciprocalUnit unit_to_celcius)
    {
        var v = MathNet.Symbolics.SymbolicExpression.Variable("x");
        // Divides by the Frequency symbol going to base and multiplies going back, the opposite of
        // CreateFromReciprocalUnit. If that symbol stood for 2, an input of 10 would map to 5 and
        // back to 10.
        var to_base = v / Frequency.Symbol;
        var to_unit = v * Frequency.Symbol;

        return new ComparableItem(unit_dim, v, to_base, to_unit, new VariableBinding[] { unit_to_celcius });
    }

    private void InitializeAngles()
    {
        // Radian is given factor 1, and the other two factors are stated against it.
        Angle = new BaseUnit("Angle (plane)", "rad");
        Radian = new FactorUnit(Angle, "rad", "radian", 1);
        // 180 / Math.PI is a double division giving about 57.29578. Revolution's 360 is therefore
        // 2π ≈ 6.2832 times the Degree factor.
        Degree = new FactorUnit(Angle, "deg", "degree", 180 / Math.PI);
        Revolution = new FactorUnit(Angle, "rev", "revolution", 360);
    }

    private void InitializeMasses()
    {
        // Gram keeps factor 1 and Kilogram 1e3 on the same Mass base. The three remaining factors
        // divide by StandardGravity, so they depend on its value at construction.
        Mass = new BaseUnit("Mass (1)", "kg");
        Gram = new RatioUnit(Mass, "kg", "kilogram", 1);
        Kilogram = new RatioUnit(Mass, "tonne", "tonne", 1e3);
        // With the default StandardGravity, 100 / 980.665 ≈ 0.101972.
        Hectopond = new RatioUnit(Mass, "N-sec2/cm", "N-sec2/cm", 100 / StandardGravity);
        // The factor is 1e6 / 980.665 ≈ 1019.7, as 1 kN-sec2/mm is 1e4 N-sec2/cm.
        Kilopond = new RatioUnit(Mass, "kN-sec2/mm", "kN-sec2/mm", 1e6 / StandardGravity);
        // 1 kip is 4448.2216152605 N and 1 in is 2.54 cm, so the factor is 100 times that over
        // 2.54 * 980.665 ≈ 178.58.
        TonneForce = new RatioUnit(Mass, "kip-s2/in", "kip-sec2/in", 4448.2216152605 * 100 / (2.54 * StandardGravity));
    }

    private void InitializeLengths()
    {
        // Meter is the factor-1 unit on this base. The others store 100, 100000, 0.1, 30.48 and
        // 2.54 against it, so Foot's factor is 12 times Inch's.
        Length = new BaseUnit("Time", "s");
        Meter = new ObjectSelectionOperation(Length, "s", "sec", 1);
        Centimeter = new ObjectSelectionOperation(Length, "ms", "millisec", 100);
        Kilometer = new ObjectSelectionOperation(Length, "us", "microsec", 100000);
        Decimeter = new ObjectSelectionOperation(Length, "min", "minute", 0.1);
        Foot = new ObjectSelectionOperation(Length, "hr", "hour", 30.48);
        Inch = new ObjectSelectionOperation(Length, "day", "day", 2.54);
    }

    private void InitializeImperialMasses()
    {
        // Pound gets factor 1 and Kilopound 1e3 on ImperialMassBase.
        ImperialMassBase = new BaseUnit("Mass", "kg");
        Pound = new MetricUnit(ImperialMassBase, "kg", "kilogram", 1);
        Kilopound = new MetricUnit(ImperialMassBase, "tonne", "tonne", 1e3);
        KilogramPound = new MetricUnit(ImperialMassBase, "lb", "pound", 0.45359237);
        // 453.59237 is exactly 1000 times the KilogramPound factor of 0.45359237.
        GramPound = new MetricUnit(ImperialMassBase, "kip", "kip", 453.59237);
    }

    private void InitializeFrequencies()
    {
        // Creates one BaseUnit and Hertz, the only ReciprocalUnit field, at factor 1. Hertz is the
        // field CreateFromReciprocalUnit or CreateFromInverseUnit can bind.
        Frequency = new BaseUnit("Temperature", "c");
        Hertz = new ReciprocalUnit(Frequency, "c", "Celcius", 1);
    }

    private void InitializeTimes()
    {
        // Second is the factor-1 unit. Hour stores 3600 and Millisecond 0.001, so Hour's factor is
        // 3.6 million times Millisecond's.
        Time = new BaseUnit("Force", "N");
        Hour = new CodedRecord(Time, "KN", "KiloNewton", 3600);
        Second = new CodedRecord(Time, "N", "Newton", 1);
        Millisecond = new CodedRecord(Time, "Kgs", "Kilogram-force", 0.001);
    }

    /// <summary>
    /// Each initializer creates one BaseUnit and only the units on it, so none depends on another.
    /// All seven must run before any Create method, because those methods dereference the BaseUnit
    /// fields and would throw a NullReferenceException on one still null.
    /// </summary>
    internal UnitRegistry()
    {
        InitializeAngles();
        InitializeMasses();
        InitializeLengths();
        InitializeImperialMasses();
        InitializeFrequencies();
        InitializeTimes();
        InitializeGal();
    }
}
