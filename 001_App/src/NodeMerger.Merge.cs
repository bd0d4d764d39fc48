/*
 * Copies this node's state onto another node b. MergeFrom first runs the base merge, then merges
 * lists and writes the source, a run of scalar properties and the choice items onto b. Each scalar
 * goes through MergeValue, which prefers a filter found for the key and otherwise hands the
 * current non-null value to InvokeSetter. InvokeSetter builds a dynamic member call whose name
 * comes from StringDecoder for the given id. It caches that call site per key type and id in
 * SetterSites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CalcerContracts;
using Microsoft.CSharp.RuntimeBinder;

internal sealed partial class NodeMerger : SceneObject, ISDD
{
    internal override void MergeFrom(SceneObject b)
    {
        // A null b is ignored. Any other b gets the base merge, but the node-specific steps below
        // run only when b is a NodeMerger.
        if (b == null) return;
        base.MergeFrom(b);
        if (!(b is NodeMerger)) return;

        MergeList(ItemsProperty, b);
        var source = FindValue(SourceProperty);
        // Unlike MergeValue, the plain source value is passed to the setter even when it is null.
        if (source != null) source.WriteTo(b, SourceProperty);
        else
        {
            object sourceValue = GetValue(SourceProperty);
            InvokeSetter(994648148, b, SourceProperty, sourceValue);
        }
        MergeValue(994648169, b, RatioProperty);
        MergeValue(994648162, b, MinimumProperty);
        MergeValue(994648183, b, ExtentProperty);
        MergeValue(994648072, b, ScaleProperty);
        MergeValue(994648093, b, IsEnabledProperty);
        MergeValue(994648086, b, IsVisibleProperty);
        MergeValue(994648107, b, StretchProperty);
        MergeValue(994648124, b, OffsetProperty);
        MergeValue(994648113, b, LabelProperty);
        MergeValue(994648266, b, CaptionProperty);
        MergeValue(994648287, b, CommandProperty);
        MergeValue(994648272, b, ParameterProperty);
        MergeValue(994648293, b, TargetProperty);
        MergeValue(994648318, b, TagProperty);
        MergeValue(994648307, b, SpacingProperty);
        MergeValue(994648196, b, HeaderProperty);
        MergeValue(994648217, b, DataProperty);
        MergeValue(994648210, b, FormatProperty);
        MergeValue(994648231, b, DisplayProperty);
        MergeValue(994648248, b, GlyphProperty);
        MergeList(ChildrenProperty, b);
        MergeList(LinksProperty, b);
        MergeList(ResourcesProperty, b);

        // Choice items are copied into a new array before being set on b. An element that is not a
        // ChildItem2 makes the foreach throw an InvalidCastException.
        IList choices = GetValue(ChoiceProperty);
        List<ChildItem2> items = new List<ChildItem2>();
        foreach (ChildItem2 item in choices) items.Add(item);
        b.SetCalcerLiteral(ChoiceProperty, false, items.ToArray());
    }

    private void MergeValue(int nameId, SceneObject b, PropertyKey key)
    {
        // A filter found for the key takes precedence and writes itself to b. Only without one is
        // the plain value read, and a null value leaves b untouched.
        FilterContext filter = FindValue(key);
        if (filter != null)
        {
            filter.WriteTo(b, key);
            return;
        }
        dynamic value = GetValue(key);
        if (value != null)
        {
            object argument = value;
            InvokeSetter(nameId, b, key, argument);
        }
    }

    /// <summary>
    /// Same steps as the PropertyKey overload, for TypedValueNode keys.
    /// </summary>
    private void MergeValue(int nameId, SceneObject b, TypedValueNode key)
    {
        FilterContext filter = FindValue(key);
        if (filter != null)
        {
            filter.WriteTo(b, key);
            return;
        }
        dynamic value = GetValue(key);
        if (value != null)
        {
            object argument = value;
            InvokeSetter(nameId, b, key, argument);
        }
    }

    private static void InvokeSetter<TKey>(int nameId, SceneObject target, TKey key, object value)
    {
        CallSite<Action<CallSite, SceneObject, TKey, bool, object>> site;
        // The lock makes lookup and insertion on the shared dictionary one step, so concurrent
        // callers store one site per id. The site itself is invoked outside the lock.
        lock (SetterSites<TKey>.Sites)
        {
            if (!SetterSites<TKey>.Sites.TryGetValue(nameId, out site))
            {
                // The four argument infos cover target, key, the constant false and value. Only
                // value is bound by its runtime type, so member resolution follows its actual
                // type, and any result is discarded.
                site = CallSite<Action<CallSite, SceneObject, TKey, bool, object>>.Create(Binder.InvokeMember(
                    CSharpBinderFlags.ResultDiscarded,
                    StringDecoder.GetString(nameId),
                    null,
                    typeof(NodeMerger),
                    new[]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
                    }));
                SetterSites<TKey>.Sites[nameId] = site;
            }
        }
        site.Target(site, target, key, false, value);
    }

    /// <summary>
    /// There is one dictionary per TKey because the call site's delegate type depends on the key
    /// type.
    /// </summary>
    private static class SetterSites<TKey>
    {
        internal static readonly Dictionary<int, CallSite<Action<CallSite, SceneObject, TKey, bool, object>>> Sites =
            new Dictionary<int, CallSite<Action<CallSite, SceneObject, TKey, bool, object>>>();
    }
}
