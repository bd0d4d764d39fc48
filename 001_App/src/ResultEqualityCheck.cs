/*
 * Decides whether a step's result is true by reading six values from the host by key and comparing
 * two of them. Each value is fetched with TryGetValue2 and passed through a dynamic conversion
 * site that is created lazily and stored in CallSiteCache. Only the base, top and minimum
 * conversions decide the outcome. The result is true exactly when the minimum is 0 and base equals
 * top. Otherwise the result is false, and the return value reports whether every lookup found its
 * key.
 */
using System;

[Serializable]
internal sealed class ResultEqualityCheck : CalcerStep {
	/// <summary>
	/// Set once at construction; TryEvaluate reads keys such as HeightKey through the BraceCommand
	/// type, not through this instance.
	/// </summary>
	protected readonly BraceCommand Source;
	internal ResultEqualityCheck(CalcerOwner owner, CalcKey key, BraceCommand source) : base(owner, key, false, StringDecoder.GetString(994725065)) {
		Source = source;
	}
	/// <summary>
	/// Always sets result to a bool. For example, minimum 0, base 3.5 and top 3.5 give result true
	/// and return true even if the height or scale key was missing. Base 3.5 and top 4 give false
	/// and return whether all six lookups succeeded.
	/// </summary>
	internal override bool TryEvaluate(CalcerInterop.ICalcerHost host, out object result) {
		bool success = true;
		ValuePair pair = host as ValuePair;
		// A ValuePair host has First and then Second called on it before any lookup is made.
		if (pair != null) {
			pair.First();
			pair.Second();
		}

		double baseSize, topSize;
		object groupValue;
		// A missing key clears success but does not stop evaluation, so the remaining keys are
		// still read.
		if (!host.TryGetValue2(NamedItem3.CalcValueKey, out groupValue)) {
			success = false;
		}

		// Each site is built on first use and then reused by every instance, because CallSiteCache
		// is static.
		if (CallSiteCache.ResultSite == null) {
			CallSiteCache.ResultSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, OperatorKind>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(OperatorKind), typeof(ResultEqualityCheck)));
		}

		if (groupValue != null) {
			// The converted value is not kept, but the call still runs the runtime conversion,
			// which throws if the value cannot become the target type.
			CallSiteCache.ResultSite.Target(CallSiteCache.ResultSite, groupValue);
		}
		object heightValue;
		if (!host.TryGetValue2(BraceCommand.HeightKey, out heightValue)) {
			success = false;
		}

		if (CallSiteCache.FirstValueSite == null) {
			CallSiteCache.FirstValueSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ResultEqualityCheck)));
		}

		if (heightValue != null) {
			CallSiteCache.FirstValueSite.Target(CallSiteCache.FirstValueSite, heightValue);
		}
		object baseValue;
		if (!host.TryGetValue2(BraceCommand.BaseKey, out baseValue)) {
			success = false;
		}

		if (CallSiteCache.SecondValueSite == null) {
			CallSiteCache.SecondValueSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ResultEqualityCheck)));
		}

		// A null base becomes NaN, and because NaN never equals anything, the base == top test
		// then fails.
		baseSize = baseValue != null ? CallSiteCache.SecondValueSite.Target(CallSiteCache.SecondValueSite, baseValue) : double.NaN;
		object topValue;
		if (!host.TryGetValue2(BraceCommand.TopKey, out topValue)) {
			success = false;
		}

		if (CallSiteCache.ThirdValueSite == null) {
			CallSiteCache.ThirdValueSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ResultEqualityCheck)));
		}

		topSize = topValue != null ? CallSiteCache.ThirdValueSite.Target(CallSiteCache.ThirdValueSite, topValue) : double.NaN;
		object pitchValue;
		if (!host.TryGetValue2(BraceCommand.PitchKey, out pitchValue)) {
			success = false;
		}

		if (CallSiteCache.FourthValueSite == null) {
			CallSiteCache.FourthValueSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ResultEqualityCheck)));
		}

		if (pitchValue != null) {
			CallSiteCache.FourthValueSite.Target(CallSiteCache.FourthValueSite, pitchValue);
		}
		object minimumValue;
		if (!host.TryGetValue2(BraceCommand.MinimumKey, out minimumValue)) {
			success = false;
		}

		if (CallSiteCache.FifthValueSite == null) {
			CallSiteCache.FifthValueSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ResultEqualityCheck)));
		}

		// A null minimum becomes NaN, which likewise fails the zero test.
		double minimum = minimumValue != null ? CallSiteCache.FifthValueSite.Target(CallSiteCache.FifthValueSite, minimumValue) : double.NaN;
		object scaleValue;
		if (!host.TryGetValue2(BraceCommand.ScaleKey, out scaleValue)) {
			success = false;
		}

		if (CallSiteCache.SixthValueSite == null) {
			CallSiteCache.SixthValueSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(double), typeof(ResultEqualityCheck)));
		}

		if (scaleValue != null) {
			CallSiteCache.SixthValueSite.Target(CallSiteCache.SixthValueSite, scaleValue);
		}
		// This branch returns true regardless of success, so a true outcome takes precedence over
		// missing keys that do not affect it.
		if (minimum == 0 && baseSize == topSize) {
			result = true;
			return true;
		} else {
			result = false;
			return success;
		}
	}

	/// <summary>
	/// Holds one conversion site per value read: one that converts to OperatorKind and six that
	/// convert to double.
	/// </summary>
	private static class CallSiteCache {
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, OperatorKind>> ResultSite;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> FirstValueSite;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> SecondValueSite;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> ThirdValueSite;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> FourthValueSite;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> FifthValueSite;
		public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, double>> SixthValueSite;
	}
}
