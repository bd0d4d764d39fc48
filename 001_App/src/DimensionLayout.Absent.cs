using System;
using System.Runtime.CompilerServices;

/// <summary>
/// The dynamic-conversion call-site holders that DimensionLayout.Labels.cs fills on first use (the
/// compiler's site containers for its dynamic reads), which no other file holds.
/// </summary>
internal sealed partial class DimensionLayout
{
    internal static class NumericSiteCache
    {
        internal static CallSite<Func<CallSite, object, double>> NumericSite;
    }

    internal static class MixedSiteCache
    {
        internal static CallSite<Func<CallSite, object, double>> NumericSite;

        internal static CallSite<Func<CallSite, object, CutSettings>> ResultSite;

        internal static CallSite<Func<CallSite, object, bool>> BoolSite;
    }
}
