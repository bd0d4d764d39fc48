namespace Dialogs
{
    /// <summary>The series a section's placements list holds (NamedItem3.PointList): a rebar series.</summary>
    internal interface BDSRRIS : ISeriesParameters
    {
    }
}
