/// <summary>
/// The concrete's compressive strength fc (CalculatedColumnInfo) under the names the section and
/// report code read it by.
/// </summary>
internal sealed partial class CalculatedColumn
{
    internal static TypedValueNode avow => CalculatedColumnInfo;
}
