/*
 * Exposes the current value of a ValueSource<T> as a bindable Value property and raises a change
 * notification for it whenever the source signals a change. Subscriptions go through
 * WeakEventManager, so the source does not keep this binding alive.
 */
using System;
using System.Collections.Generic;
using System.Windows;

internal sealed class WeakValueBinding<T> : BindableBase where T : INotifyingSource
{
    private readonly ValueSource<T> source;

    internal WeakValueBinding(object owner, ResourceKey resourceKey, string title, string description, string unit, ValueSource<T> source, bool enabled, bool trackExtraChanges, bool option, HorizontalAlignment alignment)
        : base(owner, new CalcerDescriptor(resourceKey, title, description, unit, default((bool, byte, byte, byte, byte)?)), null, StringDecoder.GetString(994697725), typeof(T), enabled, ButtonStyle.Label)
    {
        this.source = source;
        Source = this;
        WeakEventManager<INotifyingSource, EventArgs>.AddHandler((INotifyingSource)source, StringDecoder.GetString(994827604), new EventHandler<EventArgs>(OnSourceChanged));
        // trackExtraChanges subscribes the same handler to a second source event, so either event
        // refreshes Value.
        if (trackExtraChanges)
        {
            WeakEventManager<INotifyingSource, EventArgs>.AddHandler((INotifyingSource)source, StringDecoder.GetString(994827617), new EventHandler<EventArgs>(OnSourceChanged));
        }
    }

    public T Value
    {
        get
        {
            // Read from the source on every get; nothing is cached here.
            return source.GetValue();
        }
    }

    private void OnSourceChanged(object sender, EventArgs e)
    {
        RaisePropertyChanged(StringDecoder.GetString(994697725));
    }

    public override bool Equals(object b)
    {
        // Equality depends only on the GetIdentity results, compared with the default object
        // comparer.
        return b is WeakValueBinding<T> e && EqualityComparer<object>.Default.Equals(GetIdentity(), e.GetIdentity());
    }
}
