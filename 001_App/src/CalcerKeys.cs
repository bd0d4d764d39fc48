using System;
using Dialogs;

/// <summary>
/// A named set of values of the model (the stiffness modifiers of a frame or area and the like),
/// chosen from a list where an element refers to one; the keys it holds are declared here.
/// </summary>
[Serializable]
internal class CalcerKeys : CalcerBase
{
    internal static readonly TypedValueNode ModifierArea = CalcerKey.FrameworkValue(typeof(CalcerKeys), "ModifierArea", AnnotationToolCommand.Standard2);
    internal static readonly TypedValueNode ModifierInertia22 = CalcerKey.FrameworkValue(typeof(CalcerKeys), "ModifierInertia22", AnnotationToolCommand.Standard2);
    internal static readonly TypedValueNode ModifierInertia33 = CalcerKey.FrameworkValue(typeof(CalcerKeys), "ModifierInertia33", AnnotationToolCommand.Standard2);
    internal static readonly TypedValueNode ModifierMass = CalcerKey.FrameworkValue(typeof(CalcerKeys), "ModifierMass", AnnotationToolCommand.Standard2);
    internal static readonly TypedValueNode ModifierShearArea2 = CalcerKey.FrameworkValue(typeof(CalcerKeys), "ModifierShearArea2", AnnotationToolCommand.Standard2);
    internal static readonly TypedValueNode ModifierShearArea3 = CalcerKey.FrameworkValue(typeof(CalcerKeys), "ModifierShearArea3", AnnotationToolCommand.Standard2);
    internal static readonly TypedValueNode ModifierTorsion = CalcerKey.FrameworkValue(typeof(CalcerKeys), "ModifierTorsion", AnnotationToolCommand.Standard2);
    internal static readonly TypedValueNode ModifierWeight = CalcerKey.FrameworkValue(typeof(CalcerKeys), "ModifierWeight", AnnotationToolCommand.Standard2);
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
