namespace Dialogs
{
    /// <summary>
    /// A rebar series of a section drawing (ChartSeries): its kind, bar, section, the values that
    /// place it (points, counts, bars; read by position), three numbers and its two end spans.
    /// </summary>
    internal interface ISeriesParameters
    {
        SeriesSource GetSource();

        Rebar GetRebar();

        CircleSection GetSection();

        dynamic[] Elements { get; }

        double GetFirstValue();

        double GetSecondValue();

        double GetThirdValue();

        EdgeSpan GetStartSpan();

        EdgeSpan GetEndSpan();

        /// <summary>The same series moved by the transformation.</summary>
        ISeriesParameters Transform(devDept.Geometry.Transformation transformation);
    }
}
