/*
 * Wraps one calculated value, identified by a key, on a host object as a bindable property item
 * for the dialog property views. Instances are handed out through GetOrCreate and Evaluate, which
 * share a dictionary of weak references keyed by owner, key and host, so callers reuse a live
 * instance unless creation is forced. Reads go straight to the host; writes go through dynamically
 * bound host calls and then record a stop point on the shared editing session. Host notifications
 * reach the item through weak event handlers and are turned into property-change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using DaDB.UI;
using Microsoft.CSharp.RuntimeBinder;

internal class AlignmentProperty : BindableBase, Dialogs.IPropertyItemView, Dialogs.IDisplayable, Dialogs.IPropertyItem, Dialogs.ICalcerOwner, Dialogs.IPropertyValueItem, Dialogs.IMatchable
{
  /// <summary>
  /// When true, GetOrCreate and Evaluate skip the weak cache and never store the new instance;
  /// Evaluate copies it to every instance it creates.
  /// </summary>
  protected readonly bool ForceCreateNew;
  private ColumnMode columnMode;
  /// <summary>
  /// Shared with every instance created through GetOrCreate or Evaluate from the same caller, so
  /// they all see one cache.
  /// </summary>
  protected Dictionary<object, WeakReference> WeakCache;
  protected readonly Dialogs.ICalcerHost dataSource;
  private readonly CalcerKey calcerKey;
  internal bool readOnlyFlag;
  internal bool isEnabled;
  internal bool useLoader;
  internal bool flagR;
  internal bool flagS;
  internal bool flagT;
  internal EditingManager session;
  internal Dialogs.ICalcResolver viewFactory;
  protected bool isBusy;

  /// <summary>
  /// Only a host that is an ObservableCalcerHost gets event subscriptions; a null host or any other
  /// host type leaves the item without change notifications.
  /// </summary>
  internal AlignmentProperty(
    object owner,
    CalcerKey key,
    Dialogs.ICalcerHost host,
    bool isReadOnly,
    bool readOnly,
    ColumnMode mode,
    bool enabled,
    bool loader,
    bool r,
    bool s,
    bool t,
    EditingManager editingManager,
    Dictionary<object, WeakReference> cache,
    ButtonStyle buttonStyle,
    CalcerDescriptor descriptor = null,
    Dialogs.ICalcResolver resolver = null,
    bool forceCreateNew = false)
    : base(owner, descriptor ?? key.GetDescriptor(), null, StringDecoder.GetString(994697725), key.GetValueType(), isReadOnly, buttonStyle)
  {
    this.ForceCreateNew = forceCreateNew;
    this.columnMode = mode;
    this.calcerKey = key;
    this.session = editingManager;
    this.dataSource = host;
    this.readOnlyFlag = readOnly;
    this.isEnabled = enabled;
    this.useLoader = loader;
    this.flagR = r;
    this.flagS = s;
    this.flagT = t;
    this.WeakCache = cache;
    this.viewFactory = resolver;
    this.Instance = this;
    if (host == null)
      return;
    if (host is ObservableCalcerHost source)
    {
      // The weak event manager keeps the host from holding this item alive through the handler, so
      // cached instances can still be collected.
      WeakEventManager<ObservableCalcerHost, EventArgs>.AddHandler(source, StringDecoder.GetString(994827604), new EventHandler<EventArgs>(this.OnSourceChanged));
      if (!readOnly)
        return;
      // The second event is subscribed only when readOnly is true.
      WeakEventManager<ObservableCalcerHost, EventArgs>.AddHandler(source, StringDecoder.GetString(994827617), new EventHandler<EventArgs>(this.OnSourceChanged));
    }
  }

  /// <summary>
  /// Determines whether a new instance should be created - or a cached instance can be used - 
  /// whenever calling <see cref="GetOrCreate" />.
  /// </summary>
  public bool ForceCreateNewUI2 => this.ForceCreateNew;

  bool Dialogs.IMatchable.IsReady() => this.GetIsBusy();

  Dialogs.IPropertyItem Dialogs.IMatchable.FindFirst(IEnumerable<Dialogs.IPropertyItem> items) => this.FindFirst(items);

  bool Dialogs.IMatchable.IsCompleted() => this.GetFlagT();

  internal ColumnMode GetOwner4() => this.columnMode;

  /// <summary>
  /// For example, a first call for owner A, key K and host H builds an instance and stores a weak
  /// reference under (A, K, H); a later call with the same three values returns that instance while
  /// it is alive. Once it is collected the Target is null, so a new instance is built and replaces
  /// the entry.
  /// </summary>
  internal static AlignmentProperty GetOrCreate(
    object owner,
    CalcerKey key,
    CalcerKeys2 host,
    bool isReadOnly,
    bool readOnly,
    ColumnMode mode,
    bool enabled,
    bool loader,
    bool r,
    bool s,
    bool t,
    EditingManager editingManager,
    Dictionary<object, WeakReference> cache,
    ButtonStyle buttonStyle = ButtonStyle.Default,
    CalcerDescriptor descriptor = null,
    bool forceCreateNew = false,
    Dialogs.ICalcResolver resolver = null,
    bool option = false,
    HorizontalAlignment alignment = HorizontalAlignment.Left)
  {
    AlignmentProperty.CacheKey cacheKey = new AlignmentProperty.CacheKey(owner, key, host);
    WeakReference weakReference;
    if (!forceCreateNew && cache.TryGetValue(cacheKey, out weakReference) && weakReference.Target != null)
      return (AlignmentProperty) weakReference.Target;
    // The returned item is not added to the cache when forceCreateNew is true, so each forced call
    // yields a distinct object.
    AlignmentProperty property = new AlignmentProperty(owner, key, host, isReadOnly, readOnly, mode, enabled, loader, r, s, t, editingManager, cache, buttonStyle, descriptor, resolver, forceCreateNew);
    if (!forceCreateNew)
      cache[cacheKey] = new WeakReference(property);
    return property;
  }

  /// <summary>
  /// Builds an equivalent item bound to another host, carrying over this item's flags, session,
  /// cache, resolver and force setting, with the column mode and enabled state supplied by the
  /// caller.
  /// </summary>
  internal virtual AlignmentProperty Evaluate(
    CalcerKeys2 host,
    ColumnMode mode,
    bool enabled)
  {
    AlignmentProperty.CacheKey cacheKey = new AlignmentProperty.CacheKey(this.GetKey(), this.calcerKey, host);
    WeakReference weakReference;
    if (!this.ForceCreateNew && this.WeakCache.TryGetValue(cacheKey, out weakReference) && weakReference.Target != null)
      return (AlignmentProperty) weakReference.Target;
    // The interface calls return the stored flags: IsVisible gives useLoader, IsSelected gives
    // flagR and IsExpanded gives flagS, so each flag keeps its position in the new instance.
    // Passing a null descriptor makes the base constructor use the key's own descriptor.
    AlignmentProperty property = new AlignmentProperty(((Dialogs.IPropertyItem) this).Key, this.calcerKey, host, this.IsReadOnly, this.GetReadOnlyFlag(), mode, enabled, ((Dialogs.IPropertyValueItem) this).IsVisible(), ((Dialogs.IPropertyValueItem) this).IsSelected(), ((Dialogs.IPropertyValueItem) this).IsExpanded(), this.GetFlagT(), this.session, this.WeakCache, ((Dialogs.IDisplayable) this).GetFormatter(), null, ((Dialogs.IPropertyValueItem) this).GetPresenter(), this.ForceCreateNew);
    if (!this.ForceCreateNew)
      this.WeakCache[cacheKey] = new WeakReference(property);
    return property;
  }

  AlignmentProperty Dialogs.ICalcerOwner.Evaluate(CalcerKeys2 host, ColumnMode mode, bool enabled) => this.Evaluate(host, mode, enabled);

  CalcerKey Dialogs.ICalcerOwner.GetCalcer() => this.GetDataKey();

  ColumnMode Dialogs.ICalcerOwner.GetOwner() => this.GetOwner4();

  ColumnMode Dialogs.IPropertyValueItem.GetOwner() => this.GetOwner4();

  string Dialogs.IPropertyValueItem.GetCaption() => this.GetCaption();

  Dialogs.ICalcerHost Dialogs.IPropertyValueItem.GetHost() => this.GetDataSource();

  internal Dialogs.ICalcerHost GetDataSource() => this.dataSource;

  CalcerKey Dialogs.IPropertyValueItem.GetCalcer() => this.GetDataKey();

  internal CalcerKey GetDataKey() => this.calcerKey;

  bool Dialogs.IPropertyValueItem.IsLocked() => this.GetIsEnabled();

  internal bool GetIsEnabled() => this.isEnabled;

  object Dialogs.IPropertyValueItem.Value => this.CurrentValue;

  /// <summary>
  /// Defaults to Value, so reading it queries the host each time; nothing is stored locally.
  /// </summary>
  internal virtual object CurrentValue => this.Value;

  bool Dialogs.IPropertyValueItem.IsVisible() => this.GetUseLoader();

  internal bool GetUseLoader() => this.useLoader;

  bool Dialogs.IPropertyValueItem.IsSelected() => this.GetFlagR();

  internal bool GetFlagR() => this.flagR;

  bool Dialogs.IPropertyValueItem.IsExpanded() => this.GetFlagS();

  internal bool GetFlagS() => this.flagS;

  internal bool GetFlagT() => this.flagT;

  internal bool GetReadOnlyFlag() => this.readOnlyFlag;

  Dialogs.ICalcResolver Dialogs.IPropertyValueItem.GetPresenter() => this.GetFactory();

  internal Dialogs.ICalcResolver GetFactory() => this.viewFactory;

  internal bool GetIsBusy() => this.isBusy;

  internal void SetIsBusy(bool busy) => this.isBusy = busy;

  public virtual object Value
  {
    get => this.dataSource.GetValue(this.calcerKey);
    set
    {
      // Writes are dropped entirely while the session reports that it is jumping, so neither the
      // host nor the session is touched.
      if (this.session.IsJumping())
        return;
      // An array value is merged into the host's current array when one exists, otherwise written
      // as given; all other values go to a third host call.
      if (value is ArrayValue arrayValue)
      {
        // Call sites are created on first use and kept in static fields, so every instance shares
        // one binding cache per operation.
        if (AlignmentProperty.BinderSites.ValueGetter == null)
          AlignmentProperty.BinderSites.ValueGetter = CallSite<Func<CallSite, object, ArrayValue>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof (ArrayValue), typeof (AlignmentProperty)));
        // The host's current value is converted dynamically; if that value is null the result is
        // null and the else branch writes the new array without merging.
        ArrayValue currentValue = AlignmentProperty.BinderSites.ValueGetter.Target((CallSite) AlignmentProperty.BinderSites.ValueGetter, this.dataSource.GetValue(this.calcerKey));
        if (currentValue != null)
        {
          // The host is the receiver, bound by its compile-time type; the key and the constant
          // false are fixed, and only the value is bound by its runtime type.
          if (AlignmentProperty.BinderSites.ValueSetter == null)
            AlignmentProperty.BinderSites.ValueSetter = CallSite<Action<CallSite, Dialogs.ICalcerHost, CalcerKey, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994997057), (IEnumerable<Type>) null, typeof (AlignmentProperty), (IEnumerable<CSharpArgumentInfo>) new CSharpArgumentInfo[4]
            {
              CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
              CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
              CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
              CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null)
            }));
          AlignmentProperty.BinderSites.ValueSetter.Target((CallSite) AlignmentProperty.BinderSites.ValueSetter, this.dataSource, this.calcerKey, false, currentValue.Merge(arrayValue));
        }
        else
        {
          if (AlignmentProperty.BinderSites.ValueArraySetter == null)
            AlignmentProperty.BinderSites.ValueArraySetter = CallSite<Action<CallSite, Dialogs.ICalcerHost, CalcerKey, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994997082), (IEnumerable<Type>) null, typeof (AlignmentProperty), (IEnumerable<CSharpArgumentInfo>) new CSharpArgumentInfo[4]
            {
              CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
              CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
              CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
              CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null)
            }));
          AlignmentProperty.BinderSites.ValueArraySetter.Target((CallSite) AlignmentProperty.BinderSites.ValueArraySetter, this.dataSource, this.calcerKey, false, value);
        }
      }
      else
      {
        if (AlignmentProperty.BinderSites.ValueSetterFallback == null)
          AlignmentProperty.BinderSites.ValueSetterFallback = CallSite<Action<CallSite, Dialogs.ICalcerHost, CalcerKey, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, StringDecoder.GetString(994997103), (IEnumerable<Type>) null, typeof (AlignmentProperty), (IEnumerable<CSharpArgumentInfo>) new CSharpArgumentInfo[4]
          {
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant | CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null)
          }));
        AlignmentProperty.BinderSites.ValueSetterFallback.Target((CallSite) AlignmentProperty.BinderSites.ValueSetterFallback, this.dataSource, this.calcerKey, false, value);
      }
      // While isBusy is set the host is still updated but no stop point is recorded and the saved
      // index is not swapped.
      if (this.isBusy)
        return;
      // The stop point text joins a fixed prefix with this item's header.
      this.session.AddStopPoint(StringDecoder.GetString(994805923) + ((Dialogs.IDisplayable) this).GetHeader());
      this.session.SwapSavedIndex();
    }
  }

  bool Dialogs.IPropertyValueItem.IsDirty() => this.IsDirty();

  [SpecialName]
  internal virtual bool IsDirty() => this.dataSource.IsEmpty(this.calcerKey);

  /// <summary>
  /// The position comes from the session's node id for this item's key, so labels change whenever
  /// the session renumbers nodes.
  /// </summary>
  internal virtual int GetPosition() => this.session.GetNodeId(this.Key);

  /// <summary>
  /// GetLabel and GetDescription2 build the same text; GetCaption below differs only in its suffix.
  /// </summary>
  internal virtual string GetLabel() => StringDecoder.GetString(994830660) + this.GetPosition().ToString() + StringDecoder.GetString(994997088);

  internal virtual string GetDescription2() => StringDecoder.GetString(994830660) + this.GetPosition().ToString() + StringDecoder.GetString(994997088);

  [SpecialName]
  internal virtual string GetCaption() => StringDecoder.GetString(994830660) + this.GetPosition().ToString() + StringDecoder.GetString(994835602);

  /// <summary>
  /// Raises a change for the same property name passed to the base constructor and for one more
  /// name, so bound views re-read the value from the host.
  /// </summary>
  protected virtual void OnSourceChanged(object sender, EventArgs e)
  {
    this.OnPropertyChanged(StringDecoder.GetString(994697725));
    this.OnPropertyChanged(StringDecoder.GetString(994805974));
  }

  /// <summary>
  /// Two items are equal only when key, data key, header, display name and flagT all match; column
  /// mode, the host and the other flags are not compared.
  /// </summary>
  public override bool Equals(object obj)
  {
    AlignmentProperty other = obj as AlignmentProperty;
    return other != null
      && EqualityComparer<object>.Default.Equals(((Dialogs.IPropertyItem) this).Key, ((Dialogs.IPropertyItem) other).Key)
      && EqualityComparer<object>.Default.Equals((object) this.GetDataKey(), (object) other.GetDataKey())
      && EqualityComparer<object>.Default.Equals((object) ((Dialogs.IDisplayable) this).GetHeader(), (object) ((Dialogs.IDisplayable) other).GetHeader())
      && EqualityComparer<object>.Default.Equals(((Dialogs.IDisplayable) this).GetDisplayName(), ((Dialogs.IDisplayable) other).GetDisplayName())
      && EqualityComparer<object>.Default.Equals((object) this.GetFlagT(), (object) other.GetFlagT());
  }

  /// <summary>
  /// Wraps all given items into one CompositeValue2 that shares this item's cache; Cast throws
  /// InvalidCastException if any item is not an AlignmentProperty.
  /// </summary>
  internal virtual Dialogs.IPropertyItem FindFirst(IEnumerable<Dialogs.IPropertyItem> items) => (Dialogs.IPropertyItem) new CompositeValue2(items.Cast<AlignmentProperty>().ToArray<AlignmentProperty>(), this.WeakCache);

  /// <summary>Represents the key of the WeakReference dictionary.</summary>
  private struct CacheKey
  {
    private object owner;
    private CalcerKey key;
    private CalcerKeys2 host;

    internal CacheKey(
      object owner,
      CalcerKey key,
      CalcerKeys2 host)
    {
      this.owner = owner;
      this.key = key;
      this.host = host;
    }
  }

  /// <summary>
  /// Holds the lazily created dynamic call sites used by the Value setter.
  /// </summary>
  private static class BinderSites
  {
    public static CallSite<Func<CallSite, object, ArrayValue>> ValueGetter;
    public static CallSite<Action<CallSite, Dialogs.ICalcerHost, CalcerKey, bool, object>> ValueSetter;
    public static CallSite<Action<CallSite, Dialogs.ICalcerHost, CalcerKey, bool, object>> ValueArraySetter;
    public static CallSite<Action<CallSite, Dialogs.ICalcerHost, CalcerKey, bool, object>> ValueSetterFallback;
  }
}
