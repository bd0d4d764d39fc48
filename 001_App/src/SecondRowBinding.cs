/// <summary>
/// The report's second row: its measure set's second value.
/// </summary>
[System.Serializable]
internal sealed class SecondRowBinding : MeasureRowBinding
{
    internal SecondRowBinding(CalcerOwner b, CalcerKey e, SensitivityReport i) : base(b, e, i, RiskFactor.SecondValueDescriptor, false)
    {
    }
}
