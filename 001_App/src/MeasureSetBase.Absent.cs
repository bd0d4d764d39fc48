internal abstract partial class MeasureSetBase
{
    /// <summary>
    /// The value a report's third row shows: SensitivityReport builds ScalarValueReader on
    /// ThirdRowDescriptor (as FourthRowBinding on FourthRowDescriptor, which reads the set's
    /// FourthRowDescriptor), and the reader reads it from the set under this name.
    /// </summary>
    internal static CalcerKey Value => ThirdRowDescriptor;
}
