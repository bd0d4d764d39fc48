/// <summary>
/// Material constants that the analysis-model reader sets on the materials and the section
/// reports read, and no file declares. They carry no descriptor of their own; what the reader
/// sets under a key, a report reads under the same key.
/// </summary>
internal partial class ConvertedValue
{
    internal static readonly CalcerKey ElasticModulus = CalcerKey.Framework(typeof(ConvertedValue), "ElasticModulus", typeof(double));
    internal static readonly CalcerKey PoissonRatio = CalcerKey.Framework(typeof(ConvertedValue), "PoissonRatio", typeof(double));
    internal static readonly CalcerKey ThermalCoefficient = CalcerKey.Framework(typeof(ConvertedValue), "ThermalCoefficient", typeof(double));
    internal static readonly CalcerKey WeightProperty = CalcerKey.Framework(typeof(ConvertedValue), "WeightProperty", typeof(double));
}
