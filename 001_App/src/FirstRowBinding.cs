/// <summary>
/// The report's first row: its measure set's first value (SensitivityReport prints the same value in its report).
/// </summary>
[System.Serializable]
internal sealed class FirstRowBinding : MeasureRowBinding
{
    internal FirstRowBinding(CalcerOwner b, CalcerKey e, SensitivityReport i) : base(b, e, i, RiskFactor.FirstValueDescriptor, false)
    {
    }
}
