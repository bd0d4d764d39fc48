using Dialogs;

/// <summary>
/// The operator a key set names under CalcerKeys3.CalcerKeyPrimary, which BinaryOperationCalcer applies to the first value
/// of its pair and the key set's secondary host (CalcerKeySecondary), with its own host for the operator's lookups. The
/// placement calcers that store themselves there (SegmentCalcer, TransformedCalcer: TryGetPoint has exactly this shape)
/// come from another version and stay out of the build, so this version names only the operation.
/// </summary>
internal interface CalcerOperator
{
    bool TryApply(ICalcerHost first, ICalcerHost second, out object result, ICalcerHost host);
}
