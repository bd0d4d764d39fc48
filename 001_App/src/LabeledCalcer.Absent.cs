internal abstract partial class LabeledCalcer
{
    // The two lengths a calc document's settings (AxisKind) show as number fields and that
    // AnnotationToolCommand resets to 0 with its other settings: framework keys in the length
    // unit, as the shape and point keys give their lengths.
    internal static readonly TypedValueNode LengthProperty = CalcerKey.FrameworkValue(typeof(LabeledCalcer), "Length", AnnotationToolCommand.Standard);

    internal static readonly TypedValueNode HeightProperty = CalcerKey.FrameworkValue(typeof(LabeledCalcer), "Height", AnnotationToolCommand.Standard);

    // The two standard rows after the name, in the order the siblings list them after the name row
    // (CurvedEntity, DesignCheckElement: __n8de3..., shown there when the label holds text, then __n4e57...).
    internal AlignmentProperty KindColumn()
    {
        return __n8de34750f79f951bf404276e();
    }

    internal AlignmentProperty InfoColumn()
    {
        return __n4e5751d054e65b50b2e6f2b0();
    }
}
