using System;
using Dialogs;

/// <summary>
/// A child row of a summary calcer's body (SerializableBindingNode): its construction phase, its
/// code and, by the code, the pipe shape (Primary) or the element rule (Secondary) it names, with
/// the values the summary report reads back.
/// </summary>
[Serializable]
internal sealed class BoundChildNode : BaseNode
{
    internal static readonly CalcerKey PhaseKey = Key("Phase", typeof(Group2));
    internal static readonly CalcerKey CodeKey = Key("Code", typeof(Code));
    internal static readonly CalcerKey ShapeKey = Key("Shape", typeof(object));
    internal static readonly CalcerKey StoryKey = Key("Story", typeof(StoryInfo));
    internal static readonly CalcerKey LengthKey = Key("Length", typeof(double));
    internal static readonly CalcerKey FactorKey = Key("Factor", typeof(double));
    internal static readonly CalcerKey SpecKey = Key("Spec", typeof(object));
    internal static readonly CalcerKey MagnitudeKey = Key("Magnitude", typeof(double));
    internal static readonly CalcerKey OffsetKey = Key("Offset", typeof(IOffsetItem));
    internal static readonly CalcerKey LoadCaseKey = Key("LoadCase", typeof(LoadCaseElement));

    /// <summary>The names the summary report reads the same keys by: the phase is the row's group,
    /// and by the code the value is the shape (Primary) or the story (Secondary).</summary>
    internal static CalcerKey GroupKey => PhaseKey;
    internal static CalcerKey PrimaryValueKey => ShapeKey;
    internal static CalcerKey SecondaryValueKey => StoryKey;

    private static CalcerKey Key(string name, Type valueType)
    {
        return CalcerKey.Framework(typeof(BoundChildNode), name, valueType);
    }

    internal BoundChildNode(CalcerNode owner, AnnotationToolCommand command, BinderBase binder, params ICalcerHost[] hosts) : base(owner, command, binder, hosts)
    {
    }
}
