using System;
using Dialogs;

/// <summary>
/// The place of one member in a section group (CalcerKeys3.Placements): the member, where along
/// the group it starts and how long it runs (reversed when mirrored), its position (x, y) and
/// turn (degrees) in the group's plane, the pens it is drawn with, and, for a section brought on
/// by grip points, the two grips of the member and the two of the group they meet. Made with the
/// group's placement list as owner, it joins that list.
/// </summary>
[Serializable]
internal sealed class PlacedItem : CalcerBase
{
    internal static readonly CalcerKey MemberKey = Key("Member", typeof(object));
    internal static readonly CalcerKey FirstKey = Key("Start", typeof(double));
    internal static readonly CalcerKey SecondKey = Key("Length", typeof(double));
    internal static readonly CalcerKey ThirdKey = Key("Mirrored", typeof(bool));
    internal static readonly CalcerKey FourthKey = Key("X", typeof(double));
    internal static readonly CalcerKey FifthKey = Key("Y", typeof(double));
    internal static readonly CalcerKey AngleKey = Key("Angle", typeof(double));
    internal static readonly CalcerKey PensKey = Key("Pens", typeof(CalcerRecord));
    internal static readonly CalcerKey GripsKey = Key("Grips", typeof(ICalcerHost[]));

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(PlacedItem), name, valueType);
    }

    internal PlacedItem(CalcerNode owner, AnnotationToolCommand command, CalcerBase member, double start, double length, bool mirrored, double x, double y, double angle, CalcerRecord pens, params ICalcerHost[] hosts) : base(owner, command, hosts)
    {
        SetCalcerLiteral(MemberKey, false, member);
        SetCalcerLiteral(FirstKey, false, start);
        SetCalcerLiteral(SecondKey, false, length);
        SetCalcerLiteral(ThirdKey, false, mirrored);
        SetCalcerLiteral(FourthKey, false, x);
        SetCalcerLiteral(FifthKey, false, y);
        SetCalcerLiteral(AngleKey, false, angle);
        SetCalcerLiteral(PensKey, false, pens);
        member?.AddDependency(this);
    }

    internal CalcerBase GetMember()
    {
        return GetValue(MemberKey) as CalcerBase;
    }

    /// <summary>The grips of the member (sub1, sub2) and of the group (multi1, multi2) the placement joins.</summary>
    internal void SetGrips(ICalcerHost sub1, ICalcerHost sub2, ICalcerHost multi1, ICalcerHost multi2)
    {
        SetCalcerLiteral(GripsKey, false, new[] { sub1, sub2, multi1, multi2 });
    }

    internal ICalcerHost[] GetGrips()
    {
        return GetValue(GripsKey) as ICalcerHost[] ?? Array.Empty<ICalcerHost>();
    }
}
