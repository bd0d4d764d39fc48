/*
 * Holds a text label and two double values, set together by the constructor and then read or
 * replaced one at a time with no checks.
 */
using System;
/// <summary>
/// Lets formatter-based serializers write and restore the three private fields.
/// </summary>
[Serializable]
internal sealed class LabeledReading
{
    private string label;

    private double firstValue;

    private double secondValue;

    internal LabeledReading(string label, double firstValue, double secondValue)
    {
        this.label=label;
        this.firstValue=firstValue;
        this.secondValue=secondValue;
    }

    internal string GetLabel() => label;

    internal void SetLabel(string value)
    {
        label=value;
    }

    internal double GetFirstValue() => firstValue;

    internal void SetFirstValue(double value)
    {
        firstValue=value;
    }

    internal double GetSecondValue() => secondValue;

    internal void SetSecondValue(double value)
    {
        secondValue=value;
    }
}
