using System;
using Dialogs;

/// <summary>
/// A named set of values of the model (the stiffness modifiers of a frame or area and the like),
/// chosen from a list where an element refers to one; the keys it holds are declared here.
/// </summary>
[Serializable]
internal class CalcerKeys : CalcerBase
{
    internal static readonly CalcerKey ModifierArea = CalcerKey.Framework(typeof(CalcerKeys), "ModifierArea", typeof(double));
    internal static readonly CalcerKey ModifierInertia22 = CalcerKey.Framework(typeof(CalcerKeys), "ModifierInertia22", typeof(double));
    internal static readonly CalcerKey ModifierInertia33 = CalcerKey.Framework(typeof(CalcerKeys), "ModifierInertia33", typeof(double));
    internal static readonly CalcerKey ModifierMass = CalcerKey.Framework(typeof(CalcerKeys), "ModifierMass", typeof(double));
    internal static readonly CalcerKey ModifierShearArea2 = CalcerKey.Framework(typeof(CalcerKeys), "ModifierShearArea2", typeof(double));
    internal static readonly CalcerKey ModifierShearArea3 = CalcerKey.Framework(typeof(CalcerKeys), "ModifierShearArea3", typeof(double));
    internal static readonly CalcerKey ModifierTorsion = CalcerKey.Framework(typeof(CalcerKeys), "ModifierTorsion", typeof(double));
    internal static readonly CalcerKey ModifierWeight = CalcerKey.Framework(typeof(CalcerKeys), "ModifierWeight", typeof(double));
    internal static readonly CalcerKey AreaKey = CalcerKey.Framework(typeof(CalcerKeys), "AreaKey", typeof(double));
    internal static readonly CalcerKey CountKey = CalcerKey.Framework(typeof(CalcerKeys), "CountKey", typeof(int));
    internal static readonly CalcerKey DepthKey = CalcerKey.Framework(typeof(CalcerKeys), "DepthKey", typeof(double));
    internal static readonly CalcerKey Element = CalcerKey.Framework(typeof(CalcerKeys), "Element", typeof(object));
    internal static readonly CalcerKey GradeKey = CalcerKey.Framework(typeof(CalcerKeys), "GradeKey", typeof(object));
    internal static readonly CalcerKey IdKey = CalcerKey.Framework(typeof(CalcerKeys), "IdKey", typeof(object));
    internal static readonly CalcerKey LengthKey = CalcerKey.Framework(typeof(CalcerKeys), "LengthKey", typeof(double));
    internal static readonly CalcerKey MaterialKey = CalcerKey.Framework(typeof(CalcerKeys), "MaterialKey", typeof(object));
    internal static readonly CalcerKey NameKey = CalcerKey.Framework(typeof(CalcerKeys), "NameKey", typeof(string));
    internal static readonly CalcerKey OutputKey = CalcerKey.Framework(typeof(CalcerKeys), "OutputKey", typeof(object));
    internal static readonly CalcerKey StateKey = CalcerKey.Framework(typeof(CalcerKeys), "StateKey", typeof(object));
    internal static readonly CalcerKey TypeKey = CalcerKey.Framework(typeof(CalcerKeys), "TypeKey", typeof(object));
    internal static readonly CalcerKey WidthKey = CalcerKey.Framework(typeof(CalcerKeys), "WidthKey", typeof(double));

    internal CalcerKeys(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(ItemCountKey, false, name);
        // Modifiers start at 1 (no change of the section's property).
        SetCalcerLiteral(ModifierArea, false, 1.0);
        SetCalcerLiteral(ModifierInertia22, false, 1.0);
        SetCalcerLiteral(ModifierInertia33, false, 1.0);
        SetCalcerLiteral(ModifierMass, false, 1.0);
        SetCalcerLiteral(ModifierShearArea2, false, 1.0);
        SetCalcerLiteral(ModifierShearArea3, false, 1.0);
        SetCalcerLiteral(ModifierTorsion, false, 1.0);
        SetCalcerLiteral(ModifierWeight, false, 1.0);
    }
}
