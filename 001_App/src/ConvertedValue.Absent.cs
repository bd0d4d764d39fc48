/// <summary>
/// Material constants under the names the analysis-model reader and the section reports give
/// them. The modulus, Poisson's ratio and thermal coefficient are the material's own columns
/// (the reader's setters write "the same values" the constructor stores, ArgumentPairReader.MaterialImport.cs);
/// the weight carries no descriptor of its own.
/// </summary>
internal partial class ConvertedValue
{
    internal static TypedValueNode ElasticModulus => StatusColumn;
    internal static TypedValueNode PoissonRatio => ActionColumn;
    internal static TypedValueNode ThermalCoefficient => NoteColumn;
    internal static readonly CalcerKey WeightProperty = CalcerKey.Framework(typeof(ConvertedValue), "WeightProperty", typeof(double));
}
