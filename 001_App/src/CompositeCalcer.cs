/*
 * Combines several calcer hosts into one, so that a single dialog can read and edit a key across
 * all of them at once. Reads query every wrapped host and return the shared answer only when all
 * hosts agree; otherwise they return null or false. Writes are forwarded to each host in
 * enumeration order. BindingEvaluator separately reads or writes a value at a binding path through
 * one shared hidden dependency object, which it rebinds on each call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Data;

using static StringDecoder;

public static class BindingEvaluator
{
    /// <summary>
    /// A single host is shared by every call, and each call replaces the binding on TargetProperty,
    /// so a value read or written belongs only to the latest binding.
    /// </summary>
    private static readonly BindingHost host = new BindingHost();

    /// <summary>
    /// Binds the path one-time and then reads the target property, so the result is the path's
    /// value at the moment of binding rather than a live value.
    /// </summary>
    internal static object GetBoundValue(object source, string path)
    {
        Binding binding = (new Binding(path)
        {
            Mode = BindingMode.OneTime,
            Source = source
        });
        BindingOperations.SetBinding(host, BindingHost.TargetProperty, binding);
        return host.GetValue(BindingHost.TargetProperty);
    }

    /// <summary>
    /// Writes value through a two-way binding onto the path, which only reaches the source
    /// if the binding pushes target changes back.
    /// </summary>
    internal static void SetBoundValue(object source, string path, object value)
    {
        Binding binding = (new Binding(path)
        {
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            Source = source
        });
        BindingOperations.SetBinding(host, BindingHost.TargetProperty, binding);
        // The binding has to be in place before this line; without it, the value would simply stay
        // on the host as a local value.
        host.SetValue(BindingHost.TargetProperty, value);
    }

    private sealed class BindingHost : DependencyObject
    {
        /// <summary>
        /// The property is untyped and defaults to null, so it can hold whatever the bound path
        /// yields.
        /// </summary>
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(GetString(994697725), typeof(object), typeof(BindingHost), new UIPropertyMetadata(default));
    }
}

internal sealed class CompositeCalcer : Dialogs.ICalcerHost, Dialogs.ICalcerProvider, Dialogs.IPropertyEntryList
{
    /// <summary>
    /// This lock object is used only by the explicit interface event accessors.
    /// </summary>
    private readonly object syncRoot = new object();
    /// <summary>
    /// Each read and write enumerates this collection anew. The methods that call First need at
    /// least one host, because First throws InvalidOperationException on an empty sequence.
    /// </summary>
    private IEnumerable<Dialogs.ICalcerHost> hosts;
    private EventHandler<ItemsChangedArgs> changeHandler;
    /// <summary>
    /// IsEnabled takes a checkpoint on this tracker and hands it back when a host is disabled.
    /// </summary>
    private ChangeTracker tracker;

    internal CompositeCalcer(IEnumerable<Dialogs.ICalcerHost> hosts, ChangeTracker tracker)
    {
        this.hosts = hosts;
        this.tracker = tracker;
    }

    internal event EventHandler<ItemsChangedArgs> changeProperties
    {
        add
        {
            // Lock-free add: Delegate.Combine is retried until CompareExchange finds the field
            // unchanged since it was read, so a concurrent subscription is not lost.
            EventHandler<ItemsChangedArgs> current = this.changeHandler;
            EventHandler<ItemsChangedArgs> previous;
            do
            {
                previous = current;
                EventHandler<ItemsChangedArgs> combined = (EventHandler<ItemsChangedArgs>)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref this.changeHandler, combined, previous);
            }
            while ((object)current != (object)previous);
        }
        remove
        {
            // Lock-free remove, using the same retry loop with Delegate.Remove.
            EventHandler<ItemsChangedArgs> current = this.changeHandler;
            EventHandler<ItemsChangedArgs> previous;
            do
            {
                previous = current;
                EventHandler<ItemsChangedArgs> reduced = (EventHandler<ItemsChangedArgs>)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref this.changeHandler, reduced, previous);
            }
            while ((object)current != (object)previous);
        }
    }

    /// <summary>
    /// The interface event wraps the compare-exchange accessors above in a lock on syncRoot.
    /// </summary>
    event EventHandler<ItemsChangedArgs> Dialogs.IPropertyEntryList.changeProperties
    {
        add
        {
            lock (this.syncRoot)
            {
                this.changeProperties += value;
            }
        }
        remove
        {
            lock (this.syncRoot)
            {
                this.changeProperties -= value;
            }
        }
    }

    /// <summary>
    /// For each host, writes that host's own current value for the key back as a literal with flag
    /// false, or key.DefaultValue when that host yields no value.
    /// </summary>
    internal void PropagateChange(CalcerKey key)
    {
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            if (host.TryGetValue2(key, out object found))
            {
                object value = found;
                host.SetCalcerLiteral(key, false, value);
                continue;
            }
            host.SetCalcerLiteral(key, false, key.DefaultValue);
        }
    }

    /// <summary>
    /// Forwards the notification with this composite as sender and null arguments, so handlers
    /// cannot rely on args.
    /// </summary>
    private void OnItemsChanged(object sender, ItemsChangedArgs args)
    {
        if (this.changeHandler != null)
        {
            this.changeHandler(this, null);
        }
    }

    /// <summary>
    /// Builds the composite from each item's data source in item order; the host list is fixed once
    /// it is created.
    /// </summary>
    internal static CompositeCalcer FromItems(AlignmentProperty[] items, ChangeTracker tracker)
    {
        List<Dialogs.ICalcerHost> list = new List<Dialogs.ICalcerHost>();
        foreach (AlignmentProperty item in items)
        {
            list.Add(item.GetDataSource());
        }
        return new CompositeCalcer(list, tracker);
    }

    IEnumerable<Dialogs.IPropertyItem> Dialogs.IPropertyEntryList.GetProperties()
    {
        return new Dialogs.IPropertyItem[0];
    }

    /// <summary>
    /// Returns true only if every host enables the key, and also true when there are no hosts. The
    /// checkpoint taken before the loop is handed back to the tracker only on the false path.
    /// </summary>
    bool Dialogs.ICalcerHost.IsEnabled(CalcerKey key)
    {
        int checkpoint = this.tracker.CreateCheckpoint();
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            if (!host.IsEnabled(key))
            {
                this.tracker.RestoreCheckpoint(checkpoint);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The composite exposes no single value source, so this always reports none.
    /// </summary>
    bool Dialogs.ICalcerHost.TryGetSource(CalcerKey key, out Dialogs.IValueSource source)
    {
        source = null;
        return false;
    }

    private IEnumerable<CalcerKey> GetDependentKeys()
    {
        return new CalcerKey[0];
    }

    bool Dialogs.ICalcerHost.TryGetValue2(CalcerKey key, out object value)
    {
        return this.TryEvaluate(key, out value);
    }

    /// <summary>
    /// The first host's value becomes the candidate without checking whether its lookup succeeded.
    /// Each host that yields a value, including the first, is compared with it through a public
    /// static method on object invoked by reflection; hosts that yield nothing are skipped. A
    /// single mismatch returns false with value null; otherwise the candidate is returned.
    /// </summary>
    internal bool TryEvaluate(CalcerKey key, out object value)
    {
        System.Linq.Enumerable.First(this.hosts).TryGetValue2(key, out object first);
        value = null;
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            if (host.TryGetValue2(key, out object other))
            {
                // The dynamic result must be a boolean at runtime, because the next line negates
                // it.
                dynamic same = typeof(object).InvokeMember(GetString(994995647), BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, new object[] { first, other });
                if (!same)
                {
                    return false;
                }
            }
        }
        value = first;
        return true;
    }

    object Dialogs.ICalcerHost.GetValue(CalcerKey key)
    {
        return this.Evaluate(key);
    }

    /// <summary>
    /// Disagreement collapses to null, which callers cannot tell apart from an agreed null value.
    /// </summary>
    internal object Evaluate(CalcerKey key)
    {
        if (this.TryEvaluate(key, out object value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Every host must be valid; an empty host list counts as valid.
    /// </summary>
    bool Dialogs.ICalcerHost.IsValid(CalcerKey key)
    {
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            if (!host.IsValid(key))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only when every host is empty for the key.
    /// </summary>
    bool Dialogs.ICalcerHost.IsEmpty(CalcerKey key)
    {
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            if (!host.IsEmpty(key))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Tri-state merge: returns the first host's flag when every host returns an equal flag, else
    /// null. Example: true, true gives true; true, false gives null.
    /// </summary>
    bool? Dialogs.ICalcerHost.GetFlag(CalcerKey key)
    {
        bool? flag = System.Linq.Enumerable.First(this.hosts).GetFlag(key);
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            if (!Equals(host.GetFlag(key), flag))
            {
                return null;
            }
        }
        return flag;
    }

    /// <summary>
    /// Returns the shared context only when every host's context equals the first one under
    /// FilterContext's Equals; otherwise returns null.
    /// </summary>
    FilterContext Dialogs.ICalcerHost.GetCalcerRef(CalcerKey key)
    {
        FilterContext context = System.Linq.Enumerable.First(this.hosts).GetCalcerRef(key);
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            if (!Equals(host.GetCalcerRef(key), context))
            {
                return null;
            }
        }
        return context;
    }

    /// <summary>
    /// Calls CreateCalcerRef on every host, on the first one twice, and returns the first result
    /// only if every result equals it.
    /// </summary>
    FilterContext Dialogs.ICalcerHost.CreateCalcerRef(CalcerKey key)
    {
        FilterContext context = System.Linq.Enumerable.First(this.hosts).CreateCalcerRef(key);
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            if (!Equals(host.CreateCalcerRef(key), context))
            {
                return null;
            }
        }
        return context;
    }

    /// <summary>
    /// Writes go to each host in order with no agreement check; an exception from one host stops
    /// the loop and leaves the earlier hosts already changed.
    /// </summary>
    void Dialogs.ICalcerHost.SetCalcerLiteral(CalcerKey key, bool flag, dynamic value)
    {
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            host.SetCalcerLiteral(key, flag, value);
        }
    }

    void Dialogs.ICalcerHost.SetCalcer(CalcerKey key, bool flag, string text, FilterContext context, CalcerKey[] dependencies)
    {
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            host.SetCalcer(key, flag, text, context, dependencies);
        }
    }

    /// <summary>
    /// True when other is this composite itself, or when every wrapped host counts other as the
    /// same host; with no hosts it is also true.
    /// </summary>
    bool Dialogs.ICalcerHost.IsSameHost(Dialogs.ICalcerHost other)
    {
        if (this.Equals(other))
        {
            return true;
        }
        foreach (Dialogs.ICalcerHost host in this.hosts)
        {
            if (!host.IsSameHost(other))
            {
                return false;
            }
        }
        return true;
    }
}
