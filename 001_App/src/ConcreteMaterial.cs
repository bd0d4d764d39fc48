using System;

/// <summary>
/// A concrete of the model's material list: a material (ConvertedValue: unit weight, modulus of
/// elasticity, Poisson's ratio, thermal coefficient) with its compressive strength fc.
/// </summary>
[Serializable]
internal sealed class ConcreteMaterial : ConvertedValue
{
    internal static readonly CalcerKey StrengthKey = CalcerKey.Framework(typeof(ConcreteMaterial), "Fc", typeof(double));

    /// <summary>The name the section and design steps read the strength key by.</summary>
    internal static CalcerKey ayjz => StrengthKey;
    internal static CalcerKey avow => StrengthKey;

    /// <param name="owner">The material list the concrete is made in.</param>
    /// <param name="command">The model.</param>
    /// <param name="name">The concrete's name.</param>
    /// <param name="unitWeight">The unit weight.</param>
    /// <param name="elasticity">The modulus of elasticity.</param>
    /// <param name="poisson">Poisson's ratio.</param>
    /// <param name="thermal">The thermal expansion coefficient.</param>
    /// <param name="strength">The compressive strength fc.</param>
    internal ConcreteMaterial(CalcerNode owner, AnnotationToolCommand command, string name, double unitWeight, double elasticity, double poisson, double thermal, double strength)
        : base(owner, command, name, new CalcerTypeCode(CalcerTypeCodeValue.Concrete), new CalcerUnitSystem(CalcerUnitSystemValue.KgfCm), true, true, unitWeight, elasticity, poisson, thermal)
    {
        SetCalcerLiteral(StrengthKey, false, strength);
    }

    /// <summary>The compressive strength fc.</summary>
    internal double GetStrength()
    {
        return GetValue(StrengthKey) is double fc ? fc : 0d;
    }
}
