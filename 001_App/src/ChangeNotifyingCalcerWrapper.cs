/// <summary>
/// Wraps an inner calculation host and passes each host query and write straight to it, so the
/// wrapper can stand wherever a host, provider or property list is expected. The constructor stores
/// three collaborators. The command is returned by GetSource, the second host by GetFallback, and
/// the inner host does the work. OnRecalcRequired is hooked to two events on the command through
/// WeakEventManager, so the command holds the wrapper only weakly. SetCalcerLiteral reaches the
/// inner host through a dynamic call site kept in a static field. Adding and removing
/// changeProperties handlers is serialized by a private lock.
/// </summary>
internal class ChangeNotifyingCalcerWrapper : Dialogs.ICalcerHost, Dialogs.ICalcerProvider, Dialogs.IPropertyEntryList
{
    protected Dialogs.ICalcerHost inner;

    private readonly AnnotationToolCommand Context;

    private readonly Dialogs.ICalcerHost Manipulator;

    protected System.Collections.Concurrent.ConcurrentDictionary<ArgsKey, object> cache = new System.Collections.Concurrent.ConcurrentDictionary<ArgsKey, object>();

    private object eventLock = new object();

    internal ChangeNotifyingCalcerWrapper(AnnotationToolCommand b, Dialogs.ICalcerHost e, Dialogs.ICalcerHost i)
    {
        this.Context = b;
        this.Manipulator = e;
        this.inner = i;
        // WeakEventManager looks up the event by name on the source at run time, and the handler
        // is kept through a weak reference. The command can therefore outlive or drop this wrapper
        // without a strong link between them.
        System.Windows.WeakEventManager<CalcerNode, System.EventArgs>.AddHandler(b, StringDecoder.GetString(994827604), new System.EventHandler<System.EventArgs>(this.OnRecalcRequired));
        // The second event is routed to the same handler, so both events lead to one reaction.
        System.Windows.WeakEventManager<CalcerNode, System.EventArgs>.AddHandler(b, StringDecoder.GetString(994827617), new System.EventHandler<System.EventArgs>(this.OnRecalcRequired));
    }

    internal AnnotationToolCommand GetSource()
    {
        return this.Context;
    }

    internal Dialogs.ICalcerHost GetFallback()
    {
        return this.Manipulator;
    }

    System.Collections.Generic.IEnumerable<Dialogs.IPropertyItem> Dialogs.IPropertyEntryList.GetProperties()
    {
        return this.inner.GetProperties();
    }

    /// <summary>
    /// This is the backing event behind the explicit interface event below. Handlers reach it only
    /// through those locked accessors.
    /// </summary>
    internal event System.EventHandler<ItemsChangedArgs> changeProperties;

    event System.EventHandler<ItemsChangedArgs> Dialogs.IPropertyEntryList.changeProperties
    {
        add
        {
            // Taking eventLock makes the read-modify-write of the delegate field atomic when
            // handlers are added from several threads at once.
            lock (eventLock)
            {
                changeProperties += value;
            }
        }
        remove
        {
            lock (eventLock)
            {
                changeProperties -= value;
            }
        }
    }

    private void OnRecalcRequired(object sender, System.EventArgs e)
    {
    }

    bool Dialogs.ICalcerHost.TryGetValue2(CalcerKey b, out object e)
    {
        return this.TryGet(b, out e);
    }

    /// <summary>
    /// The internal TryGet and Get are what the explicit interface methods call. Code holding the
    /// concrete type gets the same forwarding without a cast.
    /// </summary>
    internal bool TryGet(CalcerKey b, out object e)
    {
        return this.inner.TryGetValue2(b, out e);
    }

    object Dialogs.ICalcerHost.GetValue(CalcerKey b)
    {
        return this.Get(b);
    }

    internal object Get(CalcerKey b)
    {
        return this.inner.GetValue(b);
    }

    bool Dialogs.ICalcerHost.TryGetSource(CalcerKey b, out Dialogs.IValueSource e)
    {
        return this.inner.TryGetSource(b, out e);
    }

    bool Dialogs.ICalcerHost.IsEmpty(CalcerKey b)
    {
        return this.inner.IsEmpty(b);
    }

    bool Dialogs.ICalcerHost.IsValid(CalcerKey b)
    {
        return this.inner.IsValid(b);
    }

    bool Dialogs.ICalcerHost.IsEnabled(CalcerKey b)
    {
        return this.inner.IsEnabled(b);
    }

    System.Nullable<bool> Dialogs.ICalcerHost.GetFlag(CalcerKey b)
    {
        return this.inner.GetFlag(b);
    }

    FilterContext Dialogs.ICalcerHost.GetCalcerRef(CalcerKey b)
    {
        return this.inner.GetCalcerRef(b);
    }

    FilterContext Dialogs.ICalcerHost.CreateCalcerRef(CalcerKey b)
    {
        return this.inner.CreateCalcerRef(b);
    }

    void Dialogs.ICalcerHost.SetCalcerLiteral(CalcerKey b, bool e, object i)
    {
        // The call site is created on the first call and reused afterwards, so the binder is built
        // only once per process.
        if (ChangeNotifyingCalcerWrapper.SiteContainer.setSite == null)
        {
            // The first three arguments bind by their compile-time types. The value argument uses
            // None, so its run-time type picks which member overload is called on the inner host.
            ChangeNotifyingCalcerWrapper.SiteContainer.setSite = System.Runtime.CompilerServices.CallSite<System.Action<System.Runtime.CompilerServices.CallSite, Dialogs.ICalcerHost, CalcerKey, bool, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(995006586), null, typeof(ChangeNotifyingCalcerWrapper), new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[4]
            {
                Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, (string)null),
                Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, (string)null),
                Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.UseCompileTimeType, (string)null),
                Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, (string)null)
            }));
        }
        // Invokes the bound member on the inner host with key, flag and value. ResultDiscarded
        // means any return value is dropped.
        ChangeNotifyingCalcerWrapper.SiteContainer.setSite.Target((System.Runtime.CompilerServices.CallSite)ChangeNotifyingCalcerWrapper.SiteContainer.setSite, this.inner, b, e, i);
    }

    void Dialogs.ICalcerHost.SetCalcer(CalcerKey b, bool e, string i, FilterContext m, CalcerKey[] p)
    {
        this.inner.SetCalcer(b, e, i, m, p);
    }

    bool Dialogs.ICalcerHost.IsSameHost(Dialogs.ICalcerHost b)
    {
        // Passing this wrapper returns true at once without asking the inner host. Any other host
        // is compared by the inner host's own rule.
        return ReferenceEquals(this, b) || this.inner.IsSameHost(b);
    }

    /// <summary>
    /// Holds the lazily created dynamic call site shared by all wrapper instances.
    /// </summary>
    private static class SiteContainer
    {
        public static System.Runtime.CompilerServices.CallSite<System.Action<System.Runtime.CompilerServices.CallSite, Dialogs.ICalcerHost, CalcerKey, bool, object>> setSite;
    }
}
