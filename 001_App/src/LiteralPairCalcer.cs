/*
 * Holds a pair of literal values, left and right, each keyed by a static descriptor node, and
 * copies them onto another instance of the same class. ConnectTo handles each literal separately.
 * If a literal has a bound reference context, that context writes itself into the target.
 * Otherwise the stored value goes to the target through a late-bound member call, built on first
 * use and cached for all instances.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using static Microsoft.CSharp.RuntimeBinder.Binder;

[Serializable]
internal sealed class LiteralPairCalcer : CalcerBase
{
    protected readonly FaceKind Input;
    protected readonly DetailNode Output;
    protected readonly int Position;
    /// <summary>
    /// The base receives the command's own host first, followed by the given hosts; Union drops
    /// repeats, so a host passed twice, or equal to the command's host, appears once.
    /// </summary>
    internal LiteralPairCalcer(ContextProvider context, AnnotationToolCommand command, FaceKind input, DetailNode output, int position, params Dialogs.ICalcerHost[] hosts) : base(context, command, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Union(new Dialogs.ICalcerHost[] { command.GetKey06() }, hosts)))
    {
        Input = input;
        Output = output;
        Position = position;
        // Both literals start with the flag false and the value 0.0.
        SetCalcerLiteral(LeftLiteral, false, 0.0);
        SetCalcerLiteral(RightLiteral, false, 0.0);
    }

    /// <summary>
    /// These descriptor nodes are shared by every instance and act as keys for the literal's value,
    /// reference context and property item.
    /// </summary>
    internal static readonly TypedValueNode LeftLiteral = new TypedValueNode(typeof(LiteralPairCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994617307)), StringDecoder.GetString(994617228), StringDecoder.GetString(994631323), StringDecoder.GetString(994617247), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard3, null, null);
    internal static readonly TypedValueNode RightLiteral = new TypedValueNode(typeof(LiteralPairCalcer), new CalcerDescriptor(new ResourceKey((byte)12, StringDecoder.GetString(994617252)), StringDecoder.GetString(994616921), StringDecoder.GetString(994615661), StringDecoder.GetString(994617247), default((bool, byte, byte, byte, byte)?)), AnnotationToolCommand.Standard3, null, null);

    internal DetailNode GetOutput()
    => Output;
    internal int GetPosition()
    => Position;

    internal void ConnectTo(LiteralPairCalcer target)
    {
        // A null target is ignored and nothing is copied.
        if (target == null) return;
        FilterContext leftContext = GetCalcerRef(LeftLiteral);
        if (leftContext != null)
            leftContext.WriteTo(target, LeftLiteral);
        else
        {
            // No reference context exists here, so the plain stored value is copied instead.
            object leftValue = GetLiteralValue(LeftLiteral);
            // The call site is created once and reused by every later call on any instance.
            if (CallSiteCache.LeftCallSite == null)
                CallSiteCache.LeftCallSite = CreateLiteralCallSite(StringDecoder.GetString(994616939));
            // Passes the target as receiver, the literal's key node, the constant false and the
            // value.
            CallSiteCache.LeftCallSite.Target(CallSiteCache.LeftCallSite, target, LeftLiteral, false, leftValue);
        }
        FilterContext rightContext = GetCalcerRef(RightLiteral);
        if (rightContext != null)
        {
            rightContext.WriteTo(target, RightLiteral);
            // Returning here skips the value copy; the left literal was already handled above
            // either way.
            return;
        }
        object rightValue = GetLiteralValue(RightLiteral);
        if (CallSiteCache.RightCallSite == null)
            CallSiteCache.RightCallSite = CreateLiteralCallSite(StringDecoder.GetString(994616956));
        CallSiteCache.RightCallSite.Target(CallSiteCache.RightCallSite, target, RightLiteral, false, rightValue);
    }

    /// <summary>
    /// The receiver and key use their compile-time types and the bool is a constant. The value
    /// argument is bound by its runtime type, so overload choice on the target depends on what it
    /// holds; any result is discarded.
    /// </summary>
    private static CallSite<Action<CallSite, LiteralPairCalcer, TypedValueNode, bool, object>> CreateLiteralCallSite(string memberName)
    => CallSite<Action<CallSite, LiteralPairCalcer, TypedValueNode, bool, object>>.Create(InvokeMember(
        CSharpBinderFlags.InvokeSimpleName | CSharpBinderFlags.ResultDiscarded,
        memberName,
        null,
        typeof(LiteralPairCalcer),
        new[]
        {
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
        }));

    protected override void RegisterDependencies(System.Collections.Generic.Dictionary<object, Dialogs.DependencyInfo> b)
    {
        // Base dependencies are registered first, then the right literal's property item is added.
        base.RegisterDependencies(b);
        AddPropertyItem(CreateRightLink());
    }
    internal DoublePropertyItem CreateLeftLink()
    => DoublePropertyItem.GetOrCreate(LeftLiteral, LeftLiteral, this, false, true, ColumnMode.Dynamic, false, true,
        false, false, true, GetContext(), CaseTextSource, ButtonStyle.Date, null, false, null);
    internal DoublePropertyItem CreateRightLink()
    => DoublePropertyItem.GetOrCreate(RightLiteral, RightLiteral, this, false, true, ColumnMode.Dynamic, false, true,
        false, false, true, GetContext(), CaseTextSource, ButtonStyle.Date, null, false, null);

    /// <summary>
    /// Holds one lazily built call site per literal, each bound to its own member name.
    /// </summary>
    private static class CallSiteCache
    {
        public static CallSite<Action<CallSite, LiteralPairCalcer, TypedValueNode, bool, object>> LeftCallSite;
        public static CallSite<Action<CallSite, LiteralPairCalcer, TypedValueNode, bool, object>> RightCallSite;
    }
}
