/*
 * Computes one numeric result from values that the host looks up by literal keys, converting each
 * value through the C# runtime binder. Each conversion uses a call site that is created on first
 * use and then shared by all instances. A missing value stops the evaluation at once with a result
 * of zero. Otherwise, a nonzero Kind on the category value doubles E, and the result is
 * D*C/(E+C)*F.
 */
using Dialogs;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Runtime.CompilerServices;

[Serializable]
internal sealed class FormulaEvaluator2 : ValueSourceBase
{
  /// <summary>
  /// Holds one lazily created conversion site per lookup step, so each dynamic conversion is bound
  /// once and then reused.
  /// </summary>
  private static class CallSiteCache
  {
    public static CallSite<Func<CallSite, object, ConvertedValue>> ResultSite;
    public static CallSite<Func<CallSite, object, double>> SecondValueSite, ThirdValueSite, FourthValueSite, FifthValueSite, SixthValueSite;
    public static CallSite<Func<CallSite, object, EndStyleType>> FlagSite;
  }

  private DeckFilledSection section;
  /// <summary>
  /// Keeps the section for this evaluator; the base receives the owner, the literal, false and a
  /// decoded string.
  /// </summary>
  internal FormulaEvaluator2(CalcerNode owner, CalcerKey literal, DeckFilledSection section) : base(owner, literal, false, StringDecoder.GetString(994725065)) => this.section = section;
  internal override bool TryEvaluate(ICalcerHost host, out object result)
  {
    double inputE;
    ValuePair pair = host as ValuePair;
    if (pair != null) pair.First();
    else new EmptyDataSource(Array.Empty<ICalcerHost>());
    double inputC;
    bool success = true;        double inputD, inputF, denominator;
    object rawSelf;
    // This is the first of several lookups that share one rule: if a lookup fails, the result is 0
    // and the method still returns true, so a missing input reads as zero rather than as failure.
    if (!host.TryGetValue2(DeckFilledSection.SelfLiteral, out rawSelf)) { result = 0d; return true; }
    if (CallSiteCache.ResultSite == null) CallSiteCache.ResultSite = CallSite<Func<CallSite, object, ConvertedValue>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(ConvertedValue), typeof(FormulaEvaluator2)));
    CallSiteCache.ResultSite.Target(CallSiteCache.ResultSite, rawSelf);
    object rawA;
    if (!host.TryGetValue2(DeckFilledSection.InputALiteral, out rawA)) { result = 0d; return true; }
    if (CallSiteCache.SecondValueSite == null) CallSiteCache.SecondValueSite = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(FormulaEvaluator2)));
    CallSiteCache.SecondValueSite.Target(CallSiteCache.SecondValueSite, rawA);
    object rawC;
    if (!host.TryGetValue2(DeckFilledSection.InputCLiteral, out rawC)) { result = 0d; return true; }
    if (CallSiteCache.ThirdValueSite == null) CallSiteCache.ThirdValueSite = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(FormulaEvaluator2)));
    // The conversion to double is bound at run time from the stored value's actual type.
    inputC = CallSiteCache.ThirdValueSite.Target(CallSiteCache.ThirdValueSite, rawC);
    object rawD;
    if (!host.TryGetValue2(DeckFilledSection.InputDLiteral, out rawD)) { result = 0d; return true; }
    if (CallSiteCache.FourthValueSite == null) CallSiteCache.FourthValueSite = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(FormulaEvaluator2)));
    inputD = CallSiteCache.FourthValueSite.Target(CallSiteCache.FourthValueSite, rawD);
    object rawE;
    if (!host.TryGetValue2(DeckFilledSection.InputELiteral, out rawE)) { result = 0d; return true; }
    if (CallSiteCache.FifthValueSite == null) CallSiteCache.FifthValueSite = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(FormulaEvaluator2)));
    inputE = CallSiteCache.FifthValueSite.Target(CallSiteCache.FifthValueSite, rawE);
    object rawF;
    if (!host.TryGetValue2(DeckFilledSection.InputFLiteral, out rawF)) { result = 0d; return true; }
    if (CallSiteCache.SixthValueSite == null) CallSiteCache.SixthValueSite = CallSite<Func<CallSite, object, double>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(double), typeof(FormulaEvaluator2)));
    inputF = CallSiteCache.SixthValueSite.Target(CallSiteCache.SixthValueSite, rawF);
    object rawCategory;
    if (!host.TryGetValue2(DeckFilledSection.CategoryLiteral, out rawCategory)) { result = 0d; return true; }
    // Any nonzero Kind doubles E before E goes into the denominator.
    if (CallSiteCache.FlagSite == null) CallSiteCache.FlagSite = CallSite<Func<CallSite, object, EndStyleType>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(EndStyleType), typeof(FormulaEvaluator2)));        if ((int)CallSiteCache.FlagSite.Target(CallSiteCache.FlagSite, rawCategory).Kind != 0) inputE *= 2d;
    // When E+C is 0, double division gives an infinity, or NaN when D*C is also 0, rather than
    // throwing.
    denominator = inputE + inputC;
    // The expression evaluates left to right. For example, C=2, D=3, E=1, F=4 gives 6/3*4 = 8, and
    // with a nonzero Kind, E becomes 2, so 6/4*4 = 6.
    result = inputD * inputC / denominator * inputF;
    // Success is never set to false, so this line always returns true.
    return success;
  }
}
