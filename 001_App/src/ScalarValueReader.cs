/// <summary>
/// Reads the sensitivity report's risk-factor value as a double. It pairs the host's first source,
/// or an empty source for other hosts, with the report's risk factor, then looks up
/// RiskFactor.Value; a failed lookup returns false with a null result.
/// </summary>
[System.Serializable]
internal sealed class ScalarValueReader : ValueReaderBase
{
    private SensitivityReport report;

    internal ScalarValueReader(ReaderContext context, CalcerKey key, SensitivityReport sensitivityReport)
        : base(context, key, false, StringDecoder.GetString(994725065))
    {
        report = sensitivityReport;
    }

    internal override bool TryEvaluate(Dialogs.ICalcerHost host, out object result)
    {
        var source = host is ValuePair valuePair ? 
            valuePair.First() : 
            new EmptyDataSource(new Dialogs.ICalcerHost[0]);

        new ValuePair(source, report);

        var riskFactor = report.GetRiskFactor();
        var factorPair = new ValuePair(source, riskFactor);

        if (!factorPair.TryLookup(RiskFactor.Value, out dynamic value))
        {
            result = null;
            return false;
        }

        // Dynamic conversion; a value with no implicit conversion to double throws at run time
        // instead of returning false.
        double amount = value;
        result = amount;
        return true;
    }
}
