using System;
using System.Runtime.CompilerServices;

/// <summary>
/// The dynamic call sites of ArgumentPairReader, each created on first use and kept here so
/// later calls reuse it (what the compiler makes for a dynamic expression).
/// </summary>
internal static class CallSiteCache2
{
    public static CallSite<Func<CallSite, object, bool>> IsEnabled;

    public static CallSite<Func<CallSite, object, bool>> IsOpen;

    public static CallSite<Func<CallSite, string, object, object>> ApplyNamed;

    public static CallSite<Func<CallSite, string, object, object>> JoinWith;

    public static CallSite<Func<CallSite, object, object>> Unwrap;

    public static CallSite<Func<CallSite, object, object>> Negate;

    public static CallSite<Func<CallSite, object, object>> Promote;

    public static CallSite<Func<CallSite, object, object>> Box;

    public static CallSite<Action<CallSite, ArrayEvaluationNode, TypedValueNode, bool, object>> AssignIndexed;

    public static CallSite<Action<CallSite, ConcreteBinding, TypedValueNode, bool, object>> AssignField;

    public static CallSite<Action<CallSite, SummaryCalcer, CalcerKey, bool, object>> AssignByName;
}
