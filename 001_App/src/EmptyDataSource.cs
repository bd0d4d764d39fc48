using System;
using System.Linq;
using Dialogs;

/// <summary>
/// A host with no values of its own that reads each key from the hosts given, the first that has a
/// source for it winning; the source is evaluated against this host, so a calculation reached
/// through it sees all the hosts (ValuePair: the object and its scope). With no hosts every key
/// reads its default.
/// </summary>
[Serializable]
internal class EmptyDataSource : ICalcerHost
{
    private readonly ICalcerHost[] hosts;

    [field: NonSerialized]
    public event EventHandler<PropertyChangeArgs> changeProperties;

    internal EmptyDataSource(params ICalcerHost[] hosts)
    {
        this.hosts = (hosts ?? Array.Empty<ICalcerHost>()).Where(h => h != null).ToArray();
    }

    internal ICalcerHost[] GetHosts()
    {
        return hosts;
    }

    public bool TryGetSource(CalcerKey key, out IValueSource source)
    {
        foreach (ICalcerHost host in hosts)
        {
            if (host.TryGetSource(key, out source))
            {
                return true;
            }
        }
        source = null;
        return false;
    }

    public bool TryGetValue2(CalcerKey key, out object value)
    {
        if (TryGetSource(key, out IValueSource source) && source.TryEvaluate(this, out value))
        {
            return true;
        }
        value = key?.DefaultValue;
        return false;
    }

    internal bool TryGet(CalcerKey key, out object value)
    {
        return TryGetValue2(key, out value);
    }

    // The same read under the names the files give it.
    internal bool TryGetValue(CalcerKey key, out object value) => TryGetValue2(key, out value);
    internal bool GetValue(CalcerKey key, out object value) => TryGetValue2(key, out value);
    internal bool TryResolve(CalcerKey key, out object value) => TryGetValue2(key, out value);
    internal bool TryLookup(CalcerKey key, out object value) => TryGetValue2(key, out value);
    internal bool ReadValue(CalcerKey key, out object value) => TryGetValue2(key, out value);
    internal bool TryRead(CalcerKey key, out object value) => TryGetValue2(key, out value);
    internal bool TryEvaluate(CalcerKey key, out object value) => TryGetValue2(key, out value);
    internal dynamic Resolve(CalcerKey key) => GetValue(key);
    internal dynamic Get(CalcerKey key) => GetValue(key);

    public dynamic GetValue(CalcerKey key)
    {
        TryGetValue2(key, out object value);
        return value;
    }

    internal dynamic Evaluate(CalcerKey key)
    {
        return GetValue(key);
    }

    public bool IsEmpty(CalcerKey key)
    {
        return !TryGetSource(key, out IValueSource _);
    }

    public bool IsValid(CalcerKey key)
    {
        return TryGetSource(key, out IValueSource source) && source.TryEvaluate(this, out object _);
    }

    public bool IsEnabled(CalcerKey key)
    {
        return !(TryGetSource(key, out IValueSource source) && source.IsReadOnly());
    }

    public bool? GetFlag(CalcerKey key)
    {
        return TryGetSource(key, out IValueSource source) ? source.IsReadOnly() : (bool?)null;
    }

    public FilterContext GetCalcerRef(CalcerKey key)
    {
        return hosts.Select(h => h.GetCalcerRef(key)).FirstOrDefault(c => c != null);
    }

    public FilterContext CreateCalcerRef(CalcerKey key)
    {
        return GetCalcerRef(key) ?? key?.GetDependency();
    }

    /// <summary>Writes go to the first host.</summary>
    public void SetCalcerLiteral(CalcerKey key, bool record, object value)
    {
        if (hosts.Length > 0)
        {
            hosts[0].SetCalcerLiteral(key, record, value);
            changeProperties?.Invoke(this, null);
        }
    }

    public void SetCalcer(CalcerKey key, bool record, string name, FilterContext calculation, CalcerKey[] inputs)
    {
        if (hosts.Length > 0)
        {
            hosts[0].SetCalcer(key, record, name, calculation, inputs);
            changeProperties?.Invoke(this, null);
        }
    }

    public bool IsSameHost(ICalcerHost host)
    {
        return ReferenceEquals(this, host) || hosts.Any(h => h.IsSameHost(host));
    }

    public System.Collections.Generic.IEnumerable<IPropertyItem> GetProperties()
    {
        return hosts.SelectMany(h => h.GetProperties());
    }
}
