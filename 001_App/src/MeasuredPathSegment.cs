using System;
using System.Collections.Generic;
using Dialogs;

/// <summary>
/// A path segment that owns a set of measurements and publishes its output.
/// </summary>
[Serializable]
internal sealed class MeasuredPathSegment : IPathSegment
{
    internal CalcerHolder<MeasureSetBase> Binding;

    internal MeasuredPathSegment(ModelNode owner, AnnotationToolCommand command, string name, AnchorPosition anchor, bool isVisible, params ICalcerHost[] inputs)
        : base(owner, command, name, inputs)
    {
        // Binding must exist before the measure set below, which receives it.
        Binding = new CalcerHolder<MeasureSetBase>(this, GetContext(), false, false);
        // The measure set's name is this segment's name plus a suffix.
        new SensitivityMeasureSet(Binding, GetCommand(), GetName() + StringDecoder.GetString(994606267), anchor, true, isVisible, Array.Empty<ICalcerHost>());
        new PathOutputCalcer(CreateOutput(IPathSegment.MainOutput, false), IPathSegment.MainOutput, this);
        // Registered only after the binding and output are set up.
        GetCommand().GetSourceTable().DoAddValue(this);
    }

    internal MeasureSetBase GetChildItem()
    {
        return Binding.GetValue();
    }

    /// <summary>
    /// Reads the segment's values (its measurements and its output) again when the view is set up.
    /// </summary>
    internal void UpdateSegments()
    {
        Invalidate();
    }

    internal override void InitializeView(BuildOptions options)
    {
        base.InitializeView(options);
        UpdateSegments();
    }

    protected override void CollectParts(Dictionary<object, IModelPart> parts)
    {
        base.CollectParts(parts);
        foreach (IModelPart part in Binding.GetValue().GetColumns())
        {
            AddPart(part);
        }
        // The output part is added after all measurement parts.
        AddPart(GetOutputPart());
    }
}
