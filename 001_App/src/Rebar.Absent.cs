internal sealed partial class Rebar
{
    /// <summary>
    /// The bar's size as the importer's bar lookups compare it (HeightClosure): a bar has one size,
    /// its diameter, which the reader's other bar lookups compare too.
    /// </summary>
    internal double GetHeight() => GetDiameter();
}
