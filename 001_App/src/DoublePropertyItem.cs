/*
 * Serves as a property-grid row for a number. The row reads the raw value from its data source by
 * data key, passes it to a member of the result computed for its node through a dynamic call, and
 * shows the outcome as text. Edited text is parsed back with EvaluateText and written as a
 * literal. Instances are shared through a dictionary of weak references keyed by item key, node
 * and calcer keys, unless a flag forces a new one. PropertyItemCollection uses Equals to group
 * matching rows from several lists, and FindFirst merges each group into one CompositeValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Policy;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using devDept.Eyeshot.Entities;
using DaDB.UI.PropertyItemValue;

internal class DoublePropertyItem : AlignmentProperty, IDoubleForUI, Dialogs.IValueEditor, System.ComponentModel.INotifyDataErrorInfo, System.ComponentModel.INotifyPropertyChanged, Dialogs.IMatchable, Dialogs.IPropertyItem
{
    private TypedValueNode Context;

    internal DoublePropertyItem(object b, TypedValueNode e, Dialogs.ICalcerHost i, bool m, bool p, ColumnMode r, bool s, bool x, bool y, bool z, bool @as, CalcerContext by, System.Collections.Generic.Dictionary<object, System.WeakReference> da, ButtonStyle df, CalcerDescriptor @do = null, Dialogs.ICalcResolver dx = null, bool dy = false)
        : base(b, e, i, m, p, r, s, x, y, z, @as, by, da, df, @do, dx, dy)
    {
        Context = e;
        Instance = this;
        PropertyName = string.Empty;
        PropertyType = typeof(IDoubleForUI);
    }

    string IDoubleForUI.Suffix => Suffix;

    /// <summary>
    /// The suffix is recomputed on every read from the node's cached result, so it follows changes
    /// to that result.
    /// </summary>
    public string Suffix => ResultCache.GetOrCompute(Context).GetName();

    string Dialogs.IValueEditor.ValueString
    {
        get => ValueString;
        set => ValueString = value;
    }

    public virtual string ValueString
    {
        get
        {
            if (DoublePropertyItem.SiteContainer.convertSite == null)
            {
                // The Convert binder turns the dynamic result into a string at run time. A result
                // with no conversion to string makes the binder throw.
                DoublePropertyItem.SiteContainer.convertSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, string>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.Convert(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, typeof(string), typeof(DoublePropertyItem)));
            }
            System.Func<System.Runtime.CompilerServices.CallSite, object, string> target = DoublePropertyItem.SiteContainer.convertSite.Target;
            System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, string>> site = DoublePropertyItem.SiteContainer.convertSite;
            if (DoublePropertyItem.SiteContainer.invokeSite == null)
            {
                // The cached result binds by its compile-time type ComparableItem. The raw value
                // binds by its run-time type, so the overload used depends on the stored value's
                // actual type.
                DoublePropertyItem.SiteContainer.invokeSite = System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, ComparableItem, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, StringDecoder.GetString(994996360), (System.Collections.Generic.IEnumerable<System.Type>)null, (System.Type)typeof(DoublePropertyItem), (System.Collections.Generic.IEnumerable<Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo>)new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[2]
                {
                    Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, (string)null),
                    Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, (string)null)
                }));
            }
            // The value is read from the data source under this row's data key, passed to the
            // invoked member on the computed result, and converted to the returned text.
            return target(site, DoublePropertyItem.SiteContainer.invokeSite.Target(DoublePropertyItem.SiteContainer.invokeSite, ResultCache.GetOrCompute(this.Context), this.dataSource.GetValue(this.GetDataKey())));
        }
        set
        {
            // In a read-only session the assignment is ignored, and nothing is parsed or stored.
            if (session.IsReadOnly())
            {
                return;
            }
            // The text is parsed into a double by the node's computed result. It is then stored as
            // a literal under the data key, with the flag passed as false.
            double num = ResultCache.GetOrCompute(Context).EvaluateText(value);
            dataSource.SetCalcerLiteral(GetDataKey(), false, num);
            // Unless rww is set, records an entry naming this row's header and then calls Commit.
            if (!isBusy)
            {
                session.AddStopPoint(StringDecoder.GetString(994805923) + ((Dialogs.IDisplayable)this).GetHeader());
                session.Commit();
            }
        }
    }

    internal double GetValue()
    {
        // The number comes from a round trip through text: ValueString is formatted, then parsed
        // again. The result therefore carries only the precision the text keeps.
        return ResultCache.GetOrCompute(Context).EvaluateText(ValueString);
    }

    string IDoubleForUI.ValueWithSuffix
    {
        get
        {
            return ValueWithSuffix;
        }
        set
        {
        }
    }

    public string ValueWithSuffix
    {
        get
        {
            // The value text, a decoded separator and the suffix are joined. Assigning either
            // ValueWithSuffix setter has no effect, so edits go through ValueString.
            return ValueString + StringDecoder.GetString(994829768) + ((IDoubleForUI)this).Suffix;
        }
        set
        {
        }
    }

    internal string GetTypeName()
    {
        return StringDecoder.GetString(994996381);
    }

    protected override void OnSourceChanged(object sender, System.EventArgs e)
    {
        base.OnSourceChanged(sender, e);
        // After the base handling, change notices go out for two property names so that bindings
        // read them again. The first is the same decoded string that GetTypeName returns.
        OnPropertyChanged(StringDecoder.GetString(994996381));
        OnPropertyChanged(StringDecoder.GetString(994996399));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetLabel()
    {
        // The label and the caption are built from the same position text. They differ only in the
        // decoded trailing piece.
        return StringDecoder.GetString(994830660) + GetPosition().ToString() + StringDecoder.GetString(994996409);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetCaption()
    {
        return StringDecoder.GetString(994830660) + GetPosition().ToString() + StringDecoder.GetString(994835602);
    }

    internal static DoublePropertyItem GetOrCreate(object b, TypedValueNode e, CalcerKeys2 i, bool m, bool p, ColumnMode r, bool s, bool x, bool y, bool z, bool @as, CalcerContext by, System.Collections.Generic.Dictionary<object, System.WeakReference> da, ButtonStyle df, CalcerDescriptor @do = null, bool dx = false, Dialogs.ICalcResolver dy = null)
    {
        CacheKey cacheKey = new CacheKey(b, e, i);

        // With dx false, a live cached row is returned. For example, two calls with equal b, e and
        // i return the same instance until it is collected. After that, Target is null and a new
        // row replaces the entry. With dx true, the cache is neither read nor written.
        if (!dx && da.TryGetValue(cacheKey, out var value) && value.Target != null)
        {
            return (DoublePropertyItem)value.Target;
        }
        DoublePropertyItem doublePropertyItem = new DoublePropertyItem(b, e, i, m, p, r, s, x, y, z, @as, by, da, df, @do, dy, dx);
        if (!dx)
        {
            da[cacheKey] = new System.WeakReference(doublePropertyItem, false);
        }
        return doublePropertyItem;
    }

    internal override AlignmentProperty Evaluate(CalcerKeys2 b, ColumnMode e, bool i)
    {
        CacheKey key = new CacheKey(GetKey(), this.Context, b);

        // This follows the same pattern as GetOrCreate. The new row copies this row's key, node,
        // flags, session, cache and editor, and takes the given calcer keys, column mode and flag.
        if (!ForceCreateNew && WeakCache.TryGetValue(key, out var value) && value.Target != null)
        {
            return (DoublePropertyItem)value.Target;
        }
        DoublePropertyItem doublePropertyItem = new DoublePropertyItem(((Dialogs.IPropertyItem)this).Key, this.Context, b, IsReadOnly, GetReadOnlyFlag(), e, i, ((Dialogs.IPropertyValueItem)this).IsVisible(), ((Dialogs.IPropertyValueItem)this).IsSelected(), ((Dialogs.IPropertyValueItem)this).IsExpanded(), GetFlagT(), session, WeakCache, Editor, null, ((Dialogs.IPropertyValueItem)this).GetPresenter(), ForceCreateNew);
        if (!ForceCreateNew)
        {
            WeakCache[key] = new System.WeakReference(doublePropertyItem, false);
        }
        return doublePropertyItem;
    }

    [System.Runtime.CompilerServices.SpecialName]
    bool Dialogs.IMatchable.IsReady()
    {
        return GetIsBusy();
    }

    Dialogs.IPropertyItem Dialogs.IMatchable.FindFirst(System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> b)
    {
        return this.FindFirst(b);
    }

    [System.Runtime.CompilerServices.SpecialName]
    bool Dialogs.IMatchable.IsCompleted()
    {
        // This result decides whether PropertyItemCollection treats the row as mergeable when it
        // combines lists.
        return GetFlagT();
    }

    public override bool Equals(object obj)
    {
        DoublePropertyItem other = obj as DoublePropertyItem;
        // Two rows are equal when item key, data key, descriptor, header, display name and flag
        // all match. Merging uses this both to drop duplicates and to group rows.
        return (object)other != null
            && System.Collections.Generic.EqualityComparer<object>.Default.Equals(((Dialogs.IPropertyItem)this).Key, ((Dialogs.IPropertyItem)other).Key)
            && System.Collections.Generic.EqualityComparer<object>.Default.Equals(GetDataKey(), other.GetDataKey())
            && System.Collections.Generic.EqualityComparer<object>.Default.Equals(((Dialogs.IDisplayable)this).GetDescriptor(), ((Dialogs.IDisplayable)other).GetDescriptor())
            && System.Collections.Generic.EqualityComparer<object>.Default.Equals(((Dialogs.IDisplayable)this).GetHeader(), ((Dialogs.IDisplayable)other).GetHeader())
            && System.Collections.Generic.EqualityComparer<object>.Default.Equals(((Dialogs.IDisplayable)this).GetDisplayName(), ((Dialogs.IDisplayable)other).GetDisplayName())
            && System.Collections.Generic.EqualityComparer<object>.Default.Equals(GetFlagT(), other.GetFlagT());
    }

    internal override Dialogs.IPropertyItem FindFirst(System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> b)
    {
        // Every row in the group is cast to DoublePropertyItem, and a row of another type throws
        // during ToArray. The combined value shares this row's weak cache.
        return new CompositeValue(b.Cast<DoublePropertyItem>().ToArray(), WeakCache);
    }

    /// <summary>
    /// No Equals override is defined, so dictionary lookups use the default field-by-field struct
    /// equality of item, node and calcer keys.
    /// </summary>
    private struct CacheKey
    {
        private object item;

        private CalcerKey calcerContext;

        private CalcerKeys2 modelEntity;

        internal CacheKey(object item, CalcerKey calcerContext, CalcerKeys2 modelEntity)
        {
            this.item = item;
            this.calcerContext = calcerContext;
            this.modelEntity = modelEntity;
        }
    }

    /// <summary>
    /// Holds the two lazily created dynamic call sites that every row uses for ValueString.
    /// </summary>
    private static class SiteContainer
    {
        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, ComparableItem, object, object>> invokeSite;

        public static System.Runtime.CompilerServices.CallSite<System.Func<System.Runtime.CompilerServices.CallSite, object, string>> convertSite;
    }
}
