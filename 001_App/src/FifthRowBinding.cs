/// <summary>
/// The report's fifth row: its measure set's fifth row text (SensitivityReport prints it as a string).
/// </summary>
[System.Serializable]
internal sealed class FifthRowBinding : MeasureRowBinding
{
    internal FifthRowBinding(CalcerOwner b, CalcerKey e, SensitivityReport i) : base(b, e, i, RiskFactor.FifthRowDescriptor, true)
    {
    }
}
