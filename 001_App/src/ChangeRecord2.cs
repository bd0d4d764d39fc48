/*
 * Holds an abstract, undoable change made of an array of entries and two optional values, leaving
 * subclasses to apply and revert the state. The constructor computes a hash code once, from the
 * entries and both values, and GetHashCode returns it. The entries are folded in with the default
 * comparer. The two values are folded in through dynamically bound call sites, which are created
 * on first use and cached in static fields, with one set for each value.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

internal abstract class ChangeRecord2 {
    protected ChangeEntry[] Items;
    protected object Primary;
    protected object Secondary;
    private int hashCode;
    internal abstract void ApplyState();
    internal abstract void RevertState();
    internal ChangeRecord2(ChangeEntry[] items, object primary = null, object secondary = null) {
        Items = items;
        Primary = primary;
        Secondary = secondary;
        // This is the starting seed. When items is null the loop is skipped, so the hash then
        // comes only from the seed and the two values.
        hashCode = 60046172;
        if (items != null) {
            foreach (ChangeEntry item in items) {
                // Each entry multiplies the running hash by -1521134295 and adds that entry's
                // hash. For one entry with hash h, the result is 60046172 * -1521134295 + h,
                // truncated to int.
                hashCode = hashCode * -1521134295 + EqualityComparer<ChangeEntry>.Default.GetHashCode(item);
            }
        }
        // Primary and secondary each use their own cached call sites, so the binding made for one
        // value is never shared with the other.
        hashCode = CombineHash(hashCode, primary, ref CallSiteCache.HashSiteFirst, ref CallSiteCache.AddSiteFirst, ref CallSiteCache.ConvertSiteFirst);
        hashCode = CombineHash(hashCode, secondary, ref CallSiteCache.HashSiteSecond, ref CallSiteCache.AddSiteSecond, ref CallSiteCache.ConvertSiteSecond);
    }
    private static int CombineHash(int seed, object value,
        ref CallSite<Func<CallSite, EqualityComparer<object>, object, object>> hashSite,
        ref CallSite<Func<CallSite, int, object, object>> addSite,
        ref CallSite<Func<CallSite, object, int>> convertSite) {
        // Each site is created only when its cache field is null. The ref parameters store it back
        // into the static field, so later constructions reuse it.
        if (convertSite == null) {
            convertSite = CallSite<Func<CallSite, object, int>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(int), typeof(ChangeRecord2)));
        }
        if (addSite == null) {
            addSite = CallSite<Func<CallSite, int, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.Add, typeof(ChangeRecord2), new CSharpArgumentInfo[] {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
            }));
        }
        int scaled = seed * -1521134295;
        if (hashSite == null) {
            hashSite = CallSite<Func<CallSite, EqualityComparer<object>, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994994982), null, typeof(ChangeRecord2), new CSharpArgumentInfo[] {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
            }));
        }
        // Calls the member named by the decoded string on the default object comparer, passing
        // value, and binds the call at runtime.
        object valueHash = hashSite.Target(hashSite, EqualityComparer<object>.Default, value);
        object sum = addSite.Target(addSite, scaled, valueHash);
        // Converts the dynamically typed sum back to int to give the new running hash.
        return convertSite.Target(convertSite, sum);
    }
    internal ChangeEntry[] GetItems() {
        return Items;
    }
    internal object PrimaryValue {
        get {
            return Primary;
        }
    }
    internal object SecondaryValue {
        get {
            return Secondary;
        }
    }
    /// <summary>
    /// Returns the value fixed at construction. If a subclass reassigns the protected fields, the
    /// hash is not recomputed.
    /// </summary>
    public override int GetHashCode() {
        return hashCode;
    }
    public static bool operator ==(ChangeRecord2 left, ChangeRecord2 right) {
        return EqualityComparer<ChangeRecord2>.Default.Equals(left, right);
    }
    public static bool operator !=(ChangeRecord2 left, ChangeRecord2 right) {
        return !(left == right);
    }
    /// <summary>
    /// Holds the shared call sites for CombineHash. They are static, so every instance reuses them.
    /// </summary>
    private static class CallSiteCache {
        public static CallSite<Func<CallSite, EqualityComparer<object>, object, object>> HashSiteFirst;
        public static CallSite<Func<CallSite, int, object, object>> AddSiteFirst;
        public static CallSite<Func<CallSite, object, int>> ConvertSiteFirst;
        public static CallSite<Func<CallSite, EqualityComparer<object>, object, object>> HashSiteSecond;
        public static CallSite<Func<CallSite, int, object, object>> AddSiteSecond;
        public static CallSite<Func<CallSite, object, int>> ConvertSiteSecond;
    }
}
