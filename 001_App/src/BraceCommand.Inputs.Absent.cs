/// <summary>
/// The command's inputs under the names its layout readers give them.
/// </summary>
internal sealed partial class BraceCommand {
    // The layout readers (PanelLayoutGraphic, RebarGroupDrawer, SectionCalcReport) name the
    // command's own inputs. The count and pitch are ScaleKey and LoadKey: the command's own layout
    // offsets a point by (ScaleKey - 1) * LoadKey, as the readers offset the repeats by
    // (count - 1) * pitch, and a count of 1 (ScaleKey's default) is the single span the report
    // tests.
    internal static TypedValueNode Count2 => ScaleKey;
    internal static TypedValueNode Pitch => LoadKey;
    internal static TypedValueNode PitchKey => LoadKey;
    // The plates of the built-up section the readers draw have no value of the command that is
    // written and read under another name (the command's other inputs are material values), so
    // they are keys of their own, in the form of the command's keys (lengths, read as 0 until
    // entered): Spacing is the bottom plate's width, Margin its thickness, Gap the top plate's
    // thickness, Depth the web's thickness, Inset the inset the readers read.
    internal static readonly TypedValueNode Spacing = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(Spacing)), nameof(Spacing), string.Empty, nameof(BraceCommand), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Gap = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(Gap)), nameof(Gap), string.Empty, nameof(BraceCommand), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Margin = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(Margin)), nameof(Margin), string.Empty, nameof(BraceCommand), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Depth = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(Depth)), nameof(Depth), string.Empty, nameof(BraceCommand), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
    internal static readonly TypedValueNode Inset = new TypedValueNode(typeof(BraceCommand), new CalcerDescriptor(new ResourceKey(12, nameof(Inset)), nameof(Inset), string.Empty, nameof(BraceCommand), default(System.Nullable<System.ValueTuple<bool, byte, byte, byte, byte>>)), AnnotationToolCommand.Standard, null, null);
}
