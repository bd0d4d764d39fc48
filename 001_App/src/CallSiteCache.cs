using System;
using System.Runtime.CompilerServices;

/// <summary>
/// The dynamic call sites of ArgumentPairReader's argument readers, each created on first use and
/// kept here so later calls reuse it (what the compiler makes for a dynamic expression).
/// </summary>
internal static class CallSiteCache
{
    public static CallSite<Func<CallSite, object, bool>> BoolSite39;

    public static CallSite<Func<CallSite, string, object, object>> ObjectSite38;

    public static CallSite<Func<CallSite, object, bool>> BoolSite43;

    public static CallSite<Func<CallSite, string, object, object>> ObjectSite42;
}
