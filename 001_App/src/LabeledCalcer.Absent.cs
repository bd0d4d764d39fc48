internal abstract partial class LabeledCalcer
{
    // The two lengths a calc document's settings (AxisKind) show as number fields and that
    // AnnotationToolCommand resets to 0 with its other settings: framework keys in the length
    // unit, as the shape and point keys give their lengths.
    internal static readonly TypedValueNode LengthProperty = CalcerKey.FrameworkValue(typeof(LabeledCalcer), "Length", AnnotationToolCommand.Standard);

    internal static readonly TypedValueNode HeightProperty = CalcerKey.FrameworkValue(typeof(LabeledCalcer), "Height", AnnotationToolCommand.Standard);

    // The two standard rows after the name, in the order the siblings list them after the name row
    // (CurvedEntity, DesignCheckElement: CommentRow, shown there when the label holds text, then CaptionRow).
    internal AlignmentProperty KindColumn()
    {
        return CommentRow();
    }

    internal AlignmentProperty InfoColumn()
    {
        return CaptionRow();
    }
}
