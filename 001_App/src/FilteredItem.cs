/*
 * Property item that also carries grouping data: a named item, a host, an order, an exclusive flag
 * and a host predicate. IGroupItem is implemented explicitly, so these values can be reached only
 * through that interface.
 */
using System;
using System.Collections.Generic;
using Dialogs;

internal sealed partial class FilteredItem : PropertyItem, IGroupItem {
    private readonly NamedItem3 namedItem;
    private ICalcerHost host;
    private readonly int order;
    private readonly Func<ICalcerHost, bool> filter;
    private readonly bool exclusive;

    internal FilteredItem(object owner, CalcerDescriptor descriptor, object value, string name, Type valueType, bool firstOption, bool secondOption,
        NamedItem3 namedItem, ICalcerHost host, int order, Func<ICalcerHost, bool> filter, bool exclusive)
        : base(owner, descriptor, value, name, valueType, firstOption, secondOption) {
        this.namedItem = namedItem;
        this.host = host;
        this.order = order;
        this.exclusive = exclusive;
        this.filter = filter;
    }

    NamedItem3 IGroupItem.GetNamedItem() {
        return namedItem;
    }

    ICalcerHost IGroupItem.GetHost() {
        return host;
    }

    int IGroupItem.GetOrder() {
        return order;
    }

    bool IGroupItem.IsExclusive() {
        return exclusive;
    }

    bool IGroupItem.Accepts(ICalcerHost candidate) {
        // The stored predicate decides which hosts the group accepts, and a null filter makes this
        // call throw.
        return filter(candidate);
    }

    public override bool Equals(object obj) {
        // Equality rests only on GetInstance, so order, host and filter are ignored, and null or
        // any other type compares unequal.
        return obj is FilteredItem other && EqualityComparer<object>.Default.Equals(GetInstance(), other.GetInstance());
    }
}
