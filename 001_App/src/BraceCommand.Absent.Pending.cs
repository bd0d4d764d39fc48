/// <summary>
/// The command's inputs under the names its layout readers give them (kept apart from
/// BraceCommand.Absent.cs, which builds today, until BraceCommand.cs builds).
/// </summary>
internal sealed partial class BraceCommand {
    // The layout readers (PanelLayoutGraphic, RebarGroupDrawer, SectionCalcReport) name the
    // command's own inputs. The count and pitch are ScaleKey and LoadKey: the command's own layout
    // offsets a point by (ScaleKey - 1) * LoadKey, as the readers offset the repeats by
    // (count - 1) * pitch, and a count of 1 (ScaleKey's default) is the single span the report
    // tests. The others follow the order in which the command declares its inputs, which every
    // reader keeps (height, width, then base, top, span, span ratio, ..., minimum).
    internal static TypedValueNode Spacing => BaseKey;
    internal static TypedValueNode Gap => TopKey;
    internal static TypedValueNode Margin => SpanKey;
    internal static TypedValueNode Depth => SpanRatioKey;
    internal static TypedValueNode Count2 => ScaleKey;
    internal static TypedValueNode Pitch => LoadKey;
    internal static TypedValueNode PitchKey => LoadKey;
    internal static TypedValueNode Inset => MinimumKey;
}
