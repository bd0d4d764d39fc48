/// <summary>
/// The report's sixth row: its measure set's sixth row text.
/// </summary>
[System.Serializable]
internal sealed class SixthRowBinding : MeasureRowBinding
{
    internal SixthRowBinding(CalcerOwner b, CalcerKey e, SensitivityReport i) : base(b, e, i, RiskFactor.SixthRowDescriptor, true)
    {
    }
}
