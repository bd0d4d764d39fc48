using System;
using Dialogs;

/// <summary>
/// A named segment of a report path (a measured segment, a summary): a calculated object with a
/// value (its tag), an output and a result, found again by its name.
/// </summary>
[Serializable]
internal abstract partial class IPathSegment : CalcerBase
{
    /// <summary>The tag the segment is found by.</summary>
    internal static readonly CalcerKey ValueKey = CalcerKey.Framework(typeof(IPathSegment), "Value", typeof(string));

    /// <summary>What the segment puts out.</summary>
    internal static readonly CalcerKey MainOutput = CalcerKey.Framework(typeof(IPathSegment), "Output", typeof(object));

    protected IPathSegment(CalcerNode owner, AnnotationToolCommand command, string name, params ICalcerHost[] hosts)
        : base(owner, command, name, hosts)
    {
    }

    internal string GetText() => GetName();

    internal string ReadName() => GetName();

    internal virtual void InitializeView(BuildOptions options)
    {
    }
}
